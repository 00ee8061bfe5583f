/*
 * Shows a ContactItem: name, e-mail address and company, each marked with the hits for its own
 * field name, then the notes body; any other object leaves the pane empty.
 */
using TORTEZA.SysMessagingItems;

namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>Preview of a contact: its fields and notes with the hits highlighted.</summary>
    public class SysContactPreviewTabControl : SysPreviewTabControl
    {
        protected override void ShowItem(object p_item)
        {
            ContactItem contact = p_item as ContactItem;
            if (contact == null) return;
            AddField("Name", "FullName", contact.FullName);
            AddField("E-mail", "Email1Address", contact.Email1Address);
            AddField("Company", "CompanyName", contact.CompanyName);
            AddTextBody(contact.Body);
        }
    }
}
