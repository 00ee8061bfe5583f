/*
 * Shows one check box per item type in the given dictionary, each checked according to that
 * entry's value, above Save and Cancel buttons. The form sizes itself to the number of boxes. Save
 * rebuilds the type-to-bool map from the boxes and raises OnSaveSettingsClick, but only if at
 * least one box is checked; otherwise it shows a warning. Cancel raises OnCancelButtonClickEvent.
 * Neither button closes the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SysFramework.Tools;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// "Look for" settings: one check box per item type the search may cover. Save raises
    /// OnSaveSettingsClick with a new dictionary of the choices; at least one must be checked.
    /// </summary>
    public class SearchSettingsForm : Form
    {
        public delegate void SaveSettingsClick(Dictionary<MessagingItemType, bool> selectedMessagingItemType);
        public delegate void CancelClick();

        public event SaveSettingsClick OnSaveSettingsClick;
        public event CancelClick OnCancelButtonClickEvent;

        /// <summary>
        /// Keeps each check box under its item type, so btnSave_Click can read the states back in
        /// the order the constructor received them.
        /// </summary>
        readonly Dictionary<MessagingItemType, CheckBox> m_checkBoxes = new Dictionary<MessagingItemType, CheckBox>();

        public SearchSettingsForm(Dictionary<MessagingItemType, bool> selectedMessagingItemType)
        {
            Text = MessageClass.PRODUCT_NAME;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            ShowInTaskbar = false;
            // The form grows and shrinks to its content, because the number of boxes depends on
            // the dictionary passed in.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            FlowLayoutPanel layout = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, AutoSize = true, Padding = new Padding(8) };
            layout.Controls.Add(new Label { Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_TOOLTIP_LOOKFOR"), AutoSize = true });
            foreach (KeyValuePair<MessagingItemType, bool> pair in selectedMessagingItemType)
            {
                // The resource key is built from the enum name, so a member X reads
                // "SEARCHUSERCONTROL_CRITERIA_X". The one exception is CONTACTITEM, which reads
                // "SEARCHUSERCONTROL_CRITERIA_CONTACT".
                string key = pair.Key == MessagingItemType.CONTACTITEM ? "CONTACT" : pair.Key.ToString();
                CheckBox box = new CheckBox { Text = ResourceFetcher.GetString("SEARCHUSERCONTROL_CRITERIA_" + key), Checked = pair.Value, AutoSize = true };
                m_checkBoxes.Add(pair.Key, box);
                layout.Controls.Add(box);
            }

            Button btnSave = new Button { Text = "Save", AutoSize = true };
            Button btnCancel = new Button { Text = "Cancel", AutoSize = true };
            btnSave.Click += btnSave_Click;
            btnCancel.Click += (s, e) => { if (OnCancelButtonClickEvent != null) OnCancelButtonClickEvent(); };
            // Enter runs Save and Escape runs Cancel, and neither sets a DialogResult.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel { AutoSize = true };
            buttons.Controls.Add(btnSave);
            buttons.Controls.Add(btnCancel);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
        }

        void btnSave_Click(object sender, EventArgs e)
        {
            // A new dictionary is built, so the one passed to the constructor is not changed.
            // Unchecked types are included with the value false.
            Dictionary<MessagingItemType, bool> selected = new Dictionary<MessagingItemType, bool>();
            bool anyChecked = false;
            foreach (KeyValuePair<MessagingItemType, CheckBox> pair in m_checkBoxes)
            {
                selected.Add(pair.Key, pair.Value.Checked);
                // The flag collects the boxes with OR. For example, three boxes all unchecked
                // leave it false, so the warning is shown and the event is not raised.
                anyChecked |= pair.Value.Checked;
            }
            if (!anyChecked)
                SysUtil.ShowAlert(MessageClass.PRODUCT_NAME, MessageClass.NO_ITEM_CHECKED_FORSEARCH, Choice.OK, IconType.Warning);
            else if (OnSaveSettingsClick != null)
                OnSaveSettingsClick(selected);
        }
    }
}
