/*
 * Combo box entry that shows one string and carries another: ToString gives the shown text, which
 * a ComboBox displays, and ItemName gives the hidden one.
 */
namespace SelriVel.Tools.SearchUI.Classes
{
    public class ComboBoxItem
    {
        string displayValue;
        string hiddenValue;
        public ComboBoxItem(string ItemDisplayName, string ItemName)
        {
            displayValue = ItemDisplayName;
            hiddenValue = ItemName;
        }

        public string ItemName
        {
            get { return hiddenValue; }
        }

        public override string ToString()
        {
            return displayValue;
        }
    }
}
