using System;
using TORTEZA.SysMessagingItems;

namespace SysFramework.Widgets.SysMessagingPreviewList.TabControls
{
    /// <summary>
    /// Preview of an attachment: its name and its text with the hits highlighted, or the mail an
    /// embedded message holds.
    /// </summary>
    public class SysAttachmentPreviewTabControl : SysPreviewTabControl
    {
        private readonly string m_AppPath;
        private readonly string m_PreviewPath;

        public SysAttachmentPreviewTabControl(string appPath, string previewPath)
        {
            m_AppPath = appPath;
            m_PreviewPath = previewPath;
        }

        protected override void ShowItem(object p_item)
        {
            Attachment attachment = p_item as Attachment;
            if (attachment == null) return;
            if (!attachment.IsEmbeded && attachment.AsArray == null)
            {
                // a row of the results grid may carry only the attachment's name and ID
                Attachment full = RequestItem(attachment.Attachment_ID) as Attachment;
                if (full != null) attachment = full;
            }
            AddField("Attachment", "FileName", attachment.FileName);
            if (attachment.IsEmbeded && attachment.EmbeddedMessage is Mail)
            {
                AddLine("");
                AddMail((Mail)attachment.EmbeddedMessage);
                return;
            }
            string name = attachment.FileName ?? "";
            string text = name.EndsWith(".pdf", StringComparison.OrdinalIgnoreCase) ? GetPdfText(attachment.AsArray) : GetText(attachment.AsArray);
            if (text == null)
                AddLine("\nNo preview available.");
            else if (name.EndsWith(".htm", StringComparison.OrdinalIgnoreCase) || name.EndsWith(".html", StringComparison.OrdinalIgnoreCase))
                AddHtmlBody(text);
            else
                AddTextBody(text);
        }

        /// <summary>The text of a PDF attachment, read by the engine's PDF parser from a temporary copy.</summary>
        private static string GetPdfText(byte[] p_bytes)
        {
            if (p_bytes == null || p_bytes.Length == 0) return null;
            string path = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllBytes(path, p_bytes);
                return new PrinoVex.ISearch.EMLSearch.PDFParser().ExtractText(path);
            }
            finally
            {
                System.IO.File.Delete(path);
            }
        }
    }
}
