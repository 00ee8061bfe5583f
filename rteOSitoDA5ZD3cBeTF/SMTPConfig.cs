/*
 * Holds a serializable messaging entry's name, display name, item type, tooltip and selection
 * flag; tooltip and flag use get/set methods rather than properties.
 */
using System;
using SelriVel.Tools.SearchUI;

namespace rteOSitoDA5ZD3cBeTF
{
    /// <summary>
    /// Serializable marks the private fields for field-based serializers.
    /// </summary>
    [Serializable]
    class SMTPConfig
    {
        private string tooltip;
        private bool isSelected;

        public string Name { get; set; }

        public string GetTooltip() => tooltip;

        public void SetTooltip(string value) => tooltip = value;

        public string Display_name { get; set; }
        public MessagingItemType ItemType { get; set; }

        public bool GetIsSelected() => isSelected;

        public void SetIsSelected(bool value) => isSelected = value;
    }
}
