/*
 * Data of the items the previews show and the IDs that name them. Each ID reduces to one unique-ID
 * string, which drives Equals, GetHashCode and ToString. A folder's string is its folder ID, a
 * mail's is the folder's string, a slash and the mail ID, and an attachment's is its item's
 * string, an underscore and its position. IDs can therefore serve as dictionary keys and print as
 * that string.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    public enum ItemType { Email, Calendar, Contact }

    public enum IPMClassType { CONTACT, MAILCONTAINER, MAIL, ATTACHMENT }

    /// <summary>A reader (the source a folder of items was read from) and its mailbox.</summary>
    [Serializable]
    public class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;
    }

    /// <summary>Base of the item IDs: two IDs are equal when their unique IDs are.</summary>
    [Serializable]
    public abstract class UniqueItemID
    {
        public abstract string GetUniqueID();

        public override bool Equals(object obj)
        {
            UniqueItemID other = obj as UniqueItemID;
            // The types must match exactly, so an AppointmentID and a MailID with the same string
            // are not equal, though both get the same hash.
            return other != null && other.GetType() == GetType() && other.GetUniqueID() == GetUniqueID();
        }

        public override int GetHashCode()
        {
            string id = GetUniqueID();
            // A null unique ID hashes to 0.
            return id == null ? 0 : id.GetHashCode();
        }

        public override string ToString()
        {
            return GetUniqueID();
        }
    }

    [Serializable]
    public class FolderID : UniqueItemID
    {
        public MailboxID m_objMailboxId;
        public string m_strFolderID;

        public static FolderID GetFolderObject(string uniqueFolderID)
        {
            // Only the folder string is set; the mailbox stays null, and it plays no part in
            // equality.
            return new FolderID { m_strFolderID = uniqueFolderID };
        }

        public string GetUniqueFolderID()
        {
            return m_strFolderID;
        }

        public override string GetUniqueID()
        {
            return m_strFolderID;
        }
    }

    [Serializable]
    public class MailID : UniqueItemID
    {
        public FolderID m_objFolderID;
        /// <summary>The item's ID inside its folder.</summary>
        public string m_strMailID;
        /// <summary>Where the item can be read from (the .eml file's path).</summary>
        public string m_strGenericID;

        public override string GetUniqueID()
        {
            // Example: folder "F1" and mail "7" give "F1/7"; with no folder the result is "7", and
            // a folder whose ID is null gives "/7".
            return (m_objFolderID == null ? "" : m_objFolderID.GetUniqueFolderID() + "/") + m_strMailID;
        }
    }

    [Serializable]
    public class AppointmentID : MailID
    {
    }

    [Serializable]
    public class ContactID : MailID
    {
    }

    [Serializable]
    public class AttachmentID : UniqueItemID
    {
        /// <summary>The ID of the item that holds the attachment.</summary>
        public MailID m_objItemID;
        /// <summary>The attachment's position in its item.</summary>
        public string m_strAttachmentID;
        /// <summary>
        /// Defaults to ATTACHMENT, so new attachment IDs need not set it.
        /// </summary>
        public IPMClassType m_objItemType = IPMClassType.ATTACHMENT;

        public override string GetUniqueID()
        {
            // Example: item "F1/7" and attachment "2" give "F1/7_2"; with no item the result is
            // "_2".
            return (m_objItemID == null ? "" : m_objItemID.GetUniqueID()) + "_" + m_strAttachmentID;
        }
    }

    /// <summary>A mail message as the grids and the preview show it.</summary>
    public class Mail
    {
        /// <summary>
        /// When this points at an existing file, convertEmailItemToEml copies it instead of
        /// building a new message.
        /// </summary>
        public string m_strEMLFilePath;
        public MailID ItemID { get; set; }
        public string SenderName { get; set; }
        public string SenderEmailAddress { get; set; }
        public string To { get; set; }
        public string Subject { get; set; }
        /// <summary>
        /// DateTime.MinValue means the time is not set, and the preview shows no Date line.
        /// </summary>
        public DateTime ReceivedTime { get; set; }
        public long Size { get; set; }
        public string Body { get; set; }
        public string HTMLBody { get; set; }
        public string RTFBody { get; set; }
        /// <summary>
        /// Decoded with InternetCodepage only when HTMLBody is empty.
        /// </summary>
        public byte[] ByteArrHtmlBody { get; set; }
        public int InternetCodepage { get; set; }
    }

    public class Attachment
    {
        public AttachmentID Attachment_ID { get; set; }
        public string FileName { get; set; }
        public long FileSize { get; set; }
        public bool IsEmbeded { get; set; }
        /// <summary>The Mail an embedded message attachment holds.</summary>
        public object EmbeddedMessage { get; set; }
        /// <summary>
        /// Null on an attachment that is not embedded makes the preview fetch the full attachment
        /// by Attachment_ID.
        /// </summary>
        public byte[] AsArray { get; set; }
    }

    public class AppointmentItem
    {
        public MailID ItemID { get; set; }
        public string Subject { get; set; }
        public string Organizer { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// DateTime.MinValue for Start or End means the time is not set, and the preview leaves
        /// that line out.
        /// </summary>
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Body { get; set; }
    }

    public class ContactItem
    {
        public MailID ItemID { get; set; }
        public string FullName { get; set; }
        public string Email1Address { get; set; }
        public string CompanyName { get; set; }
        public string Body { get; set; }
    }
}
