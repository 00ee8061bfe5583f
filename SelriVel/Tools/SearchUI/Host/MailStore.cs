/*
 * Indexes one folder of .eml files through the EMLSearch engine and turns search result IDs back
 * into items. The constructor derives a single ID from the folder's full path and uses it for the
 * reader, mailbox and folder. IndexAll must run before any search: it rebuilds that folder's
 * index, reads each file into field tables through ReadItem, and feeds them to the engine with a
 * shared worker counter. LoadItem reopens the .eml file whose path a MailID carries and rebuilds a
 * Mail, AppointmentItem or Attachment from it. Attachment IDs are positions in AttachmentParts, so
 * indexing and loading must both use that same list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using MimeKit;
using PrinoVex.ISearch;
using PrinoVex.ISearch.EMLSearch;
using TORTEZA.SysMessagingItems;

namespace SelriVel.Tools.SearchUI
{
    /// <summary>
    /// The host's part: reads a folder of .eml files with MimeKit, indexes each through the engine
    /// (CreateIndex / Index / CloseIndex) under &lt;storageRoot&gt;/Index/&lt;ReaderID&gt;, hands attachment
    /// bytes to the engine, and loads the item a search result names.
    /// </summary>
    public class MailStore
    {
        /// <summary>
        /// These names go to the engine as SearchableFieldNames, with
        /// ConcatAllSearchableFieldsIntoNewField set, for each indexed item.
        /// </summary>
        private static readonly string[] SearchableFields = { "Subject", "SenderName", "SenderEmailAddress", "To", "CC", "Body", "AttachmentFilename", "Organizer", "Location", "RequiredAttendees" };
        private readonly string m_MailFolder;
        private readonly FolderID m_Folder;

        public EMLSearch Engine { get; private set; }
        public string IndexRoot { get; private set; }
        public List<string> ReaderIDs { get; private set; }
        public List<string> IndexedFiles { get; private set; }

        public MailStore(string mailFolder, string storageRoot)
        {
            m_MailFolder = Path.GetFullPath(mailFolder);
            IndexRoot = Path.Combine(storageRoot, "Index");
            // Reader and folder IDs become index folder names and query terms: letters and digits only.
            string readerID = "reader" + ((uint)m_MailFolder.Aggregate(17, (h, c) => h * 31 + c)).ToString("x8");
            m_Folder = new FolderID { m_strFolderID = readerID, m_objMailboxId = new MailboxID { m_strReaderID = readerID, m_strMailboxID = readerID } };
            ReaderIDs = new List<string> { readerID };
            IndexedFiles = new List<string>();
            Engine = new EMLSearch();
            // The tag the engine passes goes through LoadItem. For an AttachmentID set in
            // ReadItem, that returns the Attachment with its decoded bytes.
            Engine.EventGetIndexAttachmentData += tag => LoadItem(tag);
        }

        public void IndexAll()
        {
            string indexPath = Path.Combine(IndexRoot, m_Folder.m_strFolderID);
            string attachFolder = Path.Combine(IndexRoot, "AttachmentFiles");
            // The folder's previous index is deleted so that each run rebuilds it from the files
            // present now.
            if (Directory.Exists(indexPath))
                Directory.Delete(indexPath, true);
            Directory.CreateDirectory(attachFolder);
            WorkerCounter counter;
            Engine.CreateIndex(indexPath, m_Folder.m_strFolderID, m_MailFolder, out counter, m_Folder.m_strFolderID);
            // Only the folder's top level is read. The ordinal sort gives the same file order on
            // every run, whatever the culture.
            foreach (string file in Directory.GetFiles(m_MailFolder, "*.eml").OrderBy(f => f, StringComparer.Ordinal))
            {
                IndexParams item;
                try { item = ReadItem(file); }
                catch (Exception) { continue; } // not a readable mail: left out
                item.objWorkerCount = counter;
                item.AttachFolderPath = attachFolder;
                Engine.Index(item);
                IndexedFiles.Add(file);
                // The counter comes from CreateIndex and is shared by every Index call and by
                // CloseIndex. Feeding waits while more than 25 workers are active.
                while (counter.ActiveWorkerCount > 25)
                    Thread.Sleep(10);
            }
            Engine.CloseIndex(counter, m_Folder.m_strFolderID, m_MailFolder);
            // The temporary attachment folder is removed only after CloseIndex has finished with
            // the counter.
            Directory.Delete(attachFolder, true);
        }

        /// <summary>Result.ItemID → Mail, Attachment or AppointmentItem; null for an unknown ID.</summary>
        public object LoadItem(object itemID)
        {
            AttachmentID attachmentID = itemID as AttachmentID;
            // An AttachmentID carries its mail in m_objItemID. Any other ID must be a MailID,
            // which includes AppointmentID, or the result is null.
            MailID mailID = attachmentID != null ? attachmentID.m_objItemID : itemID as MailID;
            // A file removed since indexing also gives null.
            if (mailID == null || !File.Exists(mailID.m_strGenericID))
                return null;
            MimeMessage message = MimeMessage.Load(mailID.m_strGenericID);
            if (attachmentID != null)
            {
                // The attachment ID is the position string written in ReadItem; for example, "2"
                // picks the third entry of AttachmentParts. A position past the end gives null.
                int index = int.Parse(attachmentID.m_strAttachmentID);
                List<MimeEntity> parts = AttachmentParts(message);
                return index < parts.Count ? ToAttachment(parts[index], attachmentID) : null;
            }
            if (mailID is AppointmentID)
            {
                // SUMMARY falls back to the mail's subject. Missing or unparseable dates come back
                // as DateTime.MinValue.
                Dictionary<string, string> ev = ReadEvent(message);
                return new AppointmentItem
                {
                    ItemID = mailID, Subject = Value(ev, "SUMMARY") ?? message.Subject, Organizer = Value(ev, "ORGANIZER"),
                    Location = Value(ev, "LOCATION"), Start = ParseDate(Value(ev, "DTSTART")), End = ParseDate(Value(ev, "DTEND")), Body = IndexClass.TextOf(message)
                };
            }
            // Passing the path makes the mail's Size the file length.
            Mail mail = ToMail(message, mailID.m_strGenericID);
            mail.ItemID = mailID;
            return mail;
        }

        private IndexParams ReadItem(string file)
        {
            MimeMessage message = MimeMessage.Load(file);
            Dictionary<string, string> ev = ReadEvent(message);
            // A mail with a text/calendar part is indexed as an appointment, and LoadItem later
            // tells the two kinds apart by this ID type.
            MailID id = ev != null ? new AppointmentID() : new MailID();
            id.m_objFolderID = m_Folder;
            id.m_strMailID = Path.GetFileName(file);
            // The full path kept here is what LoadItem and the attachment lookups reopen.
            id.m_strGenericID = file;

            Hashtable fields = new Hashtable();
            Hashtable dates = new Hashtable();
            fields["ItemType"] = (ev != null ? ISearch.ItemType.Calendar : ISearch.ItemType.MAIL).ToString();
            fields["m_strFolderID"] = m_Folder.m_strFolderID;
            fields["Subject"] = message.Subject ?? "";
            MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
            fields["SenderName"] = from != null ? from.Name ?? "" : "";
            fields["SenderEmailAddress"] = from != null ? from.Address ?? "" : "";
            fields["To"] = message.To.ToString();
            fields["CC"] = message.Cc.ToString();
            fields["Body"] = IndexClass.TextOf(message);
            // Importance is stored as its numeric enum value in text form.
            fields["Importance"] = ((int)message.Importance).ToString();
            // Both dates come from the Date header, converted to local time.
            dates["ReceivedDateTime"] = message.Date.LocalDateTime;
            dates["SentOn"] = message.Date.LocalDateTime;
            if (ev != null)
            {
                fields["Organizer"] = Value(ev, "ORGANIZER") ?? "";
                fields["Location"] = Value(ev, "LOCATION") ?? "";
                fields["RequiredAttendees"] = message.To.ToString();
                foreach (string key in new[] { "Start", "End" })
                {
                    // For example, "Start" reads DTSTART. A date that fails to parse returns
                    // MinValue and is left out of the table.
                    DateTime date = ParseDate(Value(ev, "DT" + key.ToUpperInvariant()));
                    if (date != DateTime.MinValue)
                        dates[key] = date;
                }
            }

            List<MimeEntity> parts = AttachmentParts(message);
            ISearch.AttachField[] attachments = new ISearch.AttachField[parts.Count];
            for (int i = 0; i < parts.Count; i++)
            {
                string name = FileNameOf(parts[i]);
                // Each AttachID holds its index i into parts, which ties the engine's attachment
                // back to the same part in LoadItem.
                attachments[i] = new ISearch.AttachField { AttachName = name, AttachExt = Path.GetExtension(name).ToLowerInvariant(), AttachID = new AttachmentID { m_objItemID = id, m_strAttachmentID = i.ToString() } };
            }
            // The field takes the literal values "Yes" or "NoAttachment".
            fields["HasAttachment"] = parts.Count > 0 ? "Yes" : "NoAttachment";

            return new IndexParams
            {
                FilePath = file, Fields = fields, DateFields = dates, Id = id, AttachmentObj = attachments, FolderID = m_Folder.m_strFolderID,
                IsDeleteAttachFile = true, ConcatAllSearchableFieldsIntoNewField = true, SearchableFieldNames = SearchableFields.ToList()
            };
        }

        /// <summary>The attachments and embedded messages of a mail, in a fixed order (their AttachmentID is the position).</summary>
        private static List<MimeEntity> AttachmentParts(MimeMessage message)
        {
            // Calendar parts are left out, so an invitation's event is not counted as an
            // attachment and does not shift the positions.
            return message.Attachments.Where(p => !p.ContentType.IsMimeType("text", "calendar")).ToList();
        }

        private static string FileNameOf(MimeEntity part)
        {
            MessagePart embedded = part as MessagePart;
            // The name comes from Content-Disposition first, then from the Content-Type name.
            string name = part.ContentDisposition != null ? part.ContentDisposition.FileName : null;
            name = name ?? part.ContentType.Name;
            if (embedded != null)
                return (name ?? embedded.Message.Subject ?? "message") + (Path.GetExtension(name ?? "") == ".eml" ? "" : ".eml");
            return name ?? "attachment";
        }

        private static Attachment ToAttachment(MimeEntity part, AttachmentID id)
        {
            Attachment attachment = new Attachment { Attachment_ID = id, FileName = FileNameOf(part) };
            using (MemoryStream stream = new MemoryStream())
            {
                MessagePart embedded = part as MessagePart;
                if (embedded != null)
                {
                    // An embedded message is written out as its raw MIME bytes and also converted
                    // to a Mail with no path, so its Size is the length of its text.
                    embedded.Message.WriteTo(stream);
                    attachment.IsEmbeded = true;
                    attachment.EmbeddedMessage = ToMail(embedded.Message, null);
                }
                else
                    ((MimePart)part).Content.DecodeTo(stream);
                attachment.AsArray = stream.ToArray();
            }
            attachment.FileSize = attachment.AsArray.Length;
            return attachment;
        }

        private static Mail ToMail(MimeMessage message, string path)
        {
            MailboxAddress from = message.From.Mailboxes.FirstOrDefault();
            string text = IndexClass.TextOf(message);
            // Without an HTML body, the plain text is HTML-encoded inside a pre block. Codepage
            // 65001 matches the UTF-8 bytes made just below.
            Mail mail = new Mail
            {
                SenderName = from != null ? from.Name : "", SenderEmailAddress = from != null ? from.Address : "", To = message.To.ToString(),
                Subject = message.Subject ?? "", ReceivedTime = message.Date.LocalDateTime, Body = text, InternetCodepage = 65001,
                HTMLBody = message.HtmlBody ?? "<html><body><pre>" + WebUtility.HtmlEncode(text) + "</pre></body></html>",
                Size = path != null ? new FileInfo(path).Length : text.Length, m_strEMLFilePath = path
            };
            mail.ByteArrHtmlBody = System.Text.Encoding.UTF8.GetBytes(mail.HTMLBody);
            return mail;
        }

        /// <summary>The VEVENT properties of the mail's text/calendar part, or null when it has none.</summary>
        private static Dictionary<string, string> ReadEvent(MimeMessage message)
        {
            // Only the first text/calendar part among the body parts is read.
            TextPart part = message.BodyParts.OfType<TextPart>().FirstOrDefault(p => p.ContentType.IsMimeType("text", "calendar"));
            if (part == null)
                return null;
            Dictionary<string, string> ev = new Dictionary<string, string>();
            // Folded lines, a line break followed by a space, are joined first; for example,
            // "LOCATION:Room\r\n 12" becomes "LOCATION:Room12".
            string text = part.Text.Replace("\r\n ", "").Replace("\n ", "");
            foreach (string line in text.Split('\n'))
            {
                int colon = line.IndexOf(':');
                // Lines without a colon, or starting with one, are skipped.
                if (colon <= 0)
                    continue;
                // Parameters after ';' are dropped, so "DTSTART;TZID=X:value" is stored under
                // DTSTART. Splitting at the first colon keeps any colons inside the value.
                string key = line.Substring(0, colon).Split(';')[0].Trim().ToUpperInvariant();
                string value = line.Substring(colon + 1).Trim();
                // The first 7 characters, the "mailto:" prefix, are removed.
                if (key == "ORGANIZER" && value.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase))
                    value = value.Substring(7);
                // The first occurrence of a key wins, and later repeats are ignored.
                if (!ev.ContainsKey(key))
                    ev[key] = value;
            }
            return ev;
        }

        private static string Value(Dictionary<string, string> ev, string key)
        {
            string value;
            return ev != null && ev.TryGetValue(key, out value) ? value : null;
        }

        private static DateTime ParseDate(string value)
        {
            DateTime date;
            // A trailing Z is stripped before parsing, and the date is then treated as UTC and
            // converted to local time. A value without Z is returned as parsed. Null or
            // unparseable input gives DateTime.MinValue.
            if (value != null && DateTime.TryParseExact(value.TrimEnd('Z'), new[] { "yyyyMMdd'T'HHmmss", "yyyyMMdd" }, System.Globalization.CultureInfo.InvariantCulture,
                    System.Globalization.DateTimeStyles.None, out date))
                return value.EndsWith("Z") ? DateTime.SpecifyKind(date, DateTimeKind.Utc).ToLocalTime() : date;
            return DateTime.MinValue;
        }
    }
}
