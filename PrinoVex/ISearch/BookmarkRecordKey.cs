/*
 * Turns an identifier object into a stable key: the Base64 text of a SHA-256 hash taken over
 * either a string built from fields read by reflection or, when those fields don't give enough,
 * the object's binary-serialized bytes. The one-argument Create serializes the object and passes
 * both to the two-argument Create, which prefers the field string. ReadField lets every lookup
 * work on types not referenced here, trying an instance field of the given name first and then a
 * property.
 */
using System;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace PrinoVex.ISearch
{
    public static class BookmarkRecordKey
    {
        public static string Create(object id)
        {
            byte[] serializedId = null;
            if (id != null)
            {
                // If serialization throws for any reason the bytes stay null, so the key can then
                // come only from the reflected fields.
                try
                {
                    using (var stream = new MemoryStream())
                    {
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, id);
                        serializedId = stream.ToArray();
                    }
                }
                catch
                {
                    serializedId = null;
                }
            }
            return Create(id, serializedId);
        }

        public static string Create(object id, byte[] serializedId)
        {
            if (id == null)
                return null;

            object value = id;
            object attachment = null;
            // For an attachment identifier the wrapped item supplies folder, mailbox and message
            // values, and the attachment adds its own id as a final segment.
            if (id.GetType().Name == "AttachmentID")
            {
                attachment = id;
                value = ReadField(id, "m_objItemID");
            }

            object folder = ReadField(value, "m_objFolderID");
            object mailbox = ReadField(folder, "m_objMailboxId");
            string mailId = Convert.ToString(ReadField(value, "m_strMailID"));
            // The mail id wins; the generic id is read only when the mail id is null or empty.
            string genericId = String.IsNullOrEmpty(mailId) ? Convert.ToString(ReadField(value, "m_strGenericID")) : mailId;
            string material = null;
            if (mailbox != null && !String.IsNullOrEmpty(genericId))
            {
                // Segments are joined with the unit separator character, and the type's full name
                // leads, so two identifier types with equal field values still hash differently.
                material = id.GetType().FullName + "\u001f" +
                    Convert.ToString(ReadField(mailbox, "m_strReaderID")) + "\u001f" +
                    Convert.ToString(ReadField(mailbox, "m_strMailboxID")) + "\u001f" +
                    Convert.ToString(ReadField(folder, "m_strFolderID")) + "\u001f" +
                    genericId + (attachment == null ? String.Empty : "\u001f" + Convert.ToString(ReadField(attachment, "m_strAttachmentID")));
            }

            // Null comes back only when the field string wasn't built, for example because the
            // mailbox is null, and serialization also failed or was not given.
            if (material == null && serializedId == null)
                return null;

            using (var sha = SHA256.Create())
            {
                var bytes = material == null ? serializedId : Encoding.UTF8.GetBytes(material);
                // SHA-256 always yields 32 bytes, so every key is a 44-character Base64 string.
                return Convert.ToBase64String(sha.ComputeHash(bytes));
            }
        }

        /// <summary>
        /// Returns null for a null object or a missing member, so chained reads such as item to
        /// folder to mailbox yield null instead of throwing.
        /// </summary>
        private static object ReadField(object value, String name)
        {
            if (value == null)
                return null;

            var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field != null)
                return field.GetValue(value);

            var property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            return property == null ? null : property.GetValue(value, null);
        }
    }
}
