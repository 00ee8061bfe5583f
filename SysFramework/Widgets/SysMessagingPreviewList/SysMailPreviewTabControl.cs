/*
 * Shows a Mail through the shared AddMail, which also fetches the full mail when the given one
 * carries no body; any other object leaves the pane empty.
 */
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;

namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>Preview of a mail: its headers and its body with the hits highlighted.</summary>
    public class SysMailPreviewTabControl : SysPreviewTabControl
    {
        /// <summary>
        /// Static, so one value serves every mail pane.
        /// </summary>
        public static string AttachmentIconPathXML;

        private readonly string m_AppPath;
        private readonly string m_PreviewPath;

        public SysMailPreviewTabControl(string appPath, string previewPath)
        {
            m_AppPath = appPath;
            m_PreviewPath = previewPath;
        }

        public bool ShowCommentsView { get; set; }

        public bool ShowAttachmentView { get; set; }

        public Orientation SplitterOrientation { get; set; }

        protected override void ShowItem(object p_item)
        {
            Mail mail = p_item as Mail;
            if (mail != null) AddMail(mail);
        }
    }
}
