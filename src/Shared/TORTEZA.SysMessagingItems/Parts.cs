/*
 * Holds the data types for an item's attachments, distribution list members and file metadata. It
 * also adds to AppointmentItem and Mail an attachment count, a second name for the mail's id, a
 * member-by-member copy and a step that drops attachment data. Clone gives the copy its own
 * attachment list, so Dispose on the copy clears only that list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>An attachment of an item; EmbeddedMessage holds an attached item (Mail, ContactItem, ...).</summary>
    [Serializable]
    public partial class Attachment
    {
        public AttachmentID Attachment_ID { get; set; }
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public string Extension { get; set; }
        public string PathName { get; set; }
        public string Attachment_Path { get; set; }
        public string ContentID { get; set; }
        public byte[] AsArray { get; set; }
        public int FileSize { get; set; }
        public int Position { get; set; }
        /// <summary>
        /// Starts at -1 rather than the int default 0, so a value of 0 comes only from an explicit
        /// assignment.
        /// </summary>
        public int AttachmentLinkID { get; set; } = -1;
        public bool AttachmentContactPhoto { get; set; }
        public bool IsEmbeded { get; set; }
        public bool IsOLEObject { get; set; }
        public bool Hidden { get; set; }
        public DateTime LastModificationTime { get; set; }
        /// <summary>
        /// Typed as object, so code reading it has to test the runtime type of the attached item
        /// before using it.
        /// </summary>
        public object EmbeddedMessage { get; set; }
    }

    /// <summary>A member of a distribution list, or a recipient of an appointment.</summary>
    [Serializable]
    public partial class DistListEntry
    {
        public string Name { get; set; }
        public string EmailID { get; set; }
        public string Type { get; set; }
        public string EntryID { get; set; }
        public string flags { get; set; }
    }

    /// <summary>A loose document (cloud readers).</summary>
    [Serializable]
    public partial class DocumentItem : GenericMessageItem
    {
    }

    /// <summary>File metadata of an attachment or a loose document.</summary>
    [Serializable]
    public partial class MetaDataProperties
    {
        public TORTEZA.SysMessagingItems.FileType AttchmentType { get; set; }
        public string FileName { get; set; }
        public string Extension { get; set; }
        public long Size { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsHidden { get; set; }
        public FileAttributes Attributes { get; set; }
        public string FileType { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime LastModifiedDate { get; set; }
        public DateTime LastAccessTimeDate { get; set; }
        /// <summary>
        /// A field rather than a property, created for each instance, so it is not null on a new
        /// object.
        /// </summary>
        public Dictionary<string, string> m_ExtraProperty = new Dictionary<string, string>();
    }

    public partial class AppointmentItem
    {
        /// <summary>Number of attachments (read by HashCodeCalculator).</summary>
        public int AttachmentCount
        {
            get { return Attachments == null ? 0 : Attachments.Count; }
        }
    }

    public partial class Mail : IDisposable
    {
        /// <summary>Number of attachments (read by HashCodeCalculator).</summary>
        public int AttachmentCount
        {
            get { return Attachments == null ? 0 : Attachments.Count; }
        }

        /// <summary>The reader's name for m_objMail_ID (one id, two names).</summary>
        public MailID m_objMailID
        {
            // Reads and writes the same field, so a change made through either name is seen
            // through the other.
            get { return m_objMail_ID; }
            set { m_objMail_ID = value; }
        }

        /// <summary>Copies every member of p_objSource into this mail.</summary>
        public void Clone(Mail p_objSource)
        {
            if (p_objSource == null)
                return;
            // GetFields with DeclaredOnly returns only one class's own fields, and a base class's
            // private fields, auto-property backing fields among them, are not visible from Mail.
            // The loop therefore climbs each base type in turn up to object.
            for (Type objType = typeof(Mail); objType != null && objType != typeof(object); objType = objType.BaseType)
            {
                foreach (FieldInfo objField in objType.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Copies references only: after this loop the two mails share the same lists,
                    // arrays and embedded objects.
                    objField.SetValue(this, objField.GetValue(p_objSource));
                }
            }
            // Replaces the shared list with a new ArrayList holding the same attachment objects,
            // so adding to or clearing one mail's list leaves the other's alone.
            if (p_objSource.Attachments != null)
                Attachments = new ArrayList(p_objSource.Attachments);
            // Hashtable.Clone makes a new table with the same keys and values, for the same
            // reason.
            if (p_objSource.m_objCustomPropertiesHash != null)
                m_objCustomPropertiesHash = (Hashtable)p_objSource.m_objCustomPropertiesHash.Clone();
        }

        /// <summary>Drops the attachment data held by the mail.</summary>
        public void Dispose()
        {
            if (Attachments != null)
                Attachments.Clear();
            // Only this mail's reference is dropped; a clone made earlier still holds the same
            // byte array.
            ByteArrHtmlBody = null;
        }
    }
}
