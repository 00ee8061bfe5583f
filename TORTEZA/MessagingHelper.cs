/*
 * Saves a Mail as an .eml file. When the mail still points at an existing .eml file, that file is
 * copied over the target; otherwise MimeKit builds a message from the sender, the subject and the
 * bodies. A null mail or any exception gives false.
 */
using System;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    public class MailManipulator
    {
        /// <summary>Writes the mail as an .eml file at emlPath; false when it cannot be written.</summary>
        public bool convertEmailItemToEml(ref Mail mail, string emlPath, string tempDir)
        {
            if (mail == null)
                return false;
            try
            {
                // The target folder is created first; for a bare file name GetDirectoryName
                // returns an empty string, CreateDirectory then throws, and the method returns
                // false.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(emlPath));
                if (!string.IsNullOrEmpty(mail.m_strEMLFilePath) && System.IO.File.Exists(mail.m_strEMLFilePath))
                {
                    System.IO.File.Copy(mail.m_strEMLFilePath, emlPath, true);
                    return true;
                }
                MimeMessage message = new MimeMessage();
                if (!string.IsNullOrEmpty(mail.SenderEmailAddress))
                    message.From.Add(new MailboxAddress(mail.SenderName ?? "", mail.SenderEmailAddress));
                message.Subject = mail.Subject ?? "";
                // With both bodies set, BodyBuilder makes a multipart/alternative holding the text
                // and HTML versions.
                BodyBuilder body = new BodyBuilder { TextBody = mail.Body, HtmlBody = mail.HTMLBody };
                message.Body = body.ToMessageBody();
                message.WriteTo(emlPath);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
