/*
 * Builds string keys for a reader's mailboxes, folders and items by nesting ids: an ItemID owns a
 * FolderID, which owns a MailboxID, and each GetUniqueID appends its own part to its container's
 * key with an underscore. Item kinds differ only in the field they supply through the abstract
 * ItemKey. For reader "R1", mailbox "mbx", folder "F9" and mail "M3", a MailID yields
 * "R1_mbx_F9_M3". Every class is [Serializable] with public fields and a parameterless
 * constructor, so the ids can be serialized together with the Mailbox, Folder and item objects
 * that hold them.
 */
using System;

namespace TORTEZA.SysMessagingItems
{
    // Identifiers of mailboxes, folders and items. Each id knows the reader, the mailbox and the folder it
    // belongs to; GetUniqueID() joins them into one key.

    [Serializable]
    public partial class MailboxID
    {
        public string m_strReaderID;
        public string m_strMailboxID;

        public MailboxID()
        {
        }

        public MailboxID(string p_strReaderID, string p_strMailboxID)
        {
            m_strReaderID = p_strReaderID;
            m_strMailboxID = p_strMailboxID;
        }

        /// <summary>
        /// A null part is concatenated as an empty string, so new MailboxID().GetUniqueID() returns
        /// "_" rather than throwing.
        /// </summary>
        public virtual string GetUniqueID()
        {
            return m_strReaderID + "_" + m_strMailboxID;
        }
    }

    [Serializable]
    public partial class FolderID
    {
        public MailboxID m_objMailboxId;
        public string m_strFolderID;

        /// <summary>
        /// The inner MailboxID is created here so GetUniqueID can call through it even on an empty
        /// id; with both parts unset the key is "__".
        /// </summary>
        public FolderID()
        {
            m_objMailboxId = new MailboxID();
        }

        public FolderID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_objMailboxId = new MailboxID(p_strReaderID, p_strMailboxID);
            m_strFolderID = p_strFolderID;
        }

        /// <summary>
        /// Keys nest: the folder key is the mailbox key plus "_" plus m_strFolderID, so "R1_mbx" +
        /// "_" + "F9" gives "R1_mbx_F9".
        /// </summary>
        public virtual string GetUniqueID()
        {
            return m_objMailboxId.GetUniqueID() + "_" + m_strFolderID;
        }
    }

    /// <summary>Base of the item ids: the folder id plus the item's own id.</summary>
    [Serializable]
    public abstract partial class ItemID
    {
        public FolderID m_objFolderID;

        /// <summary>
        /// Every parameterless subclass constructor runs this, so m_objFolderID is never null after
        /// new, and an unset MailID keys as "___". BinaryFormatter runs no constructor when it
        /// deserializes, so in that case the field holds whatever was serialized.
        /// </summary>
        protected ItemID()
        {
            m_objFolderID = new FolderID();
        }

        protected ItemID(string p_strReaderID, string p_strMailboxID, string p_strFolderID)
        {
            m_objFolderID = new FolderID(p_strReaderID, p_strMailboxID, p_strFolderID);
        }

        /// <summary>
        /// Each subclass returns its own id field here, and GetUniqueID below appends it after the
        /// folder key.
        /// </summary>
        protected abstract string ItemKey { get; }

        public virtual string GetUniqueID()
        {
            return m_objFolderID.GetUniqueID() + "_" + ItemKey;
        }
    }

    [Serializable]
    public partial class MailID : ItemID
    {
        public string m_strMailID;

        /// <summary>
        /// Implicitly calls the protected ItemID() constructor, which creates the empty FolderID.
        /// </summary>
        public MailID() { }

        public MailID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strMailID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            m_strMailID = p_strMailID;
        }

        protected override string ItemKey { get { return m_strMailID; } }
    }

    [Serializable]
    public partial class AppointmentID : ItemID
    {
        public string strCalendarID;

        public AppointmentID() { }

        public AppointmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strCalendarID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strCalendarID = p_strCalendarID;
        }

        protected override string ItemKey { get { return strCalendarID; } }
    }

    [Serializable]
    public partial class ContactID : ItemID
    {
        public string strContactID;

        public ContactID() { }

        public ContactID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strContactID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strContactID = p_strContactID;
        }

        protected override string ItemKey { get { return strContactID; } }
    }

    [Serializable]
    public partial class TaskID : ItemID
    {
        public string strTaskID;

        public TaskID() { }

        public TaskID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strTaskID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strTaskID = p_strTaskID;
        }

        protected override string ItemKey { get { return strTaskID; } }
    }

    [Serializable]
    public partial class DistributionListID : ItemID
    {
        public string strDistributionListID;

        public DistributionListID() { }

        public DistributionListID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strDistributionListID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strDistributionListID = p_strDistributionListID;
        }

        protected override string ItemKey { get { return strDistributionListID; } }
    }

    [Serializable]
    public partial class JournalID : ItemID
    {
        public string strJournalID;

        public JournalID() { }

        public JournalID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strJournalID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strJournalID = p_strJournalID;
        }

        protected override string ItemKey { get { return strJournalID; } }
    }

    [Serializable]
    public partial class NoteID : ItemID
    {
        public string strNoteID;

        public NoteID() { }

        public NoteID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strNoteID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            strNoteID = p_strNoteID;
        }

        protected override string ItemKey { get { return strNoteID; } }
    }

    /// <summary>Id of an attachment: the item's id plus the attachment's own id.</summary>
    [Serializable]
    public partial class AttachmentID : ItemID
    {
        public string m_strItemID;
        public string m_strAttachmentID;

        public AttachmentID() { }

        /// <summary>
        /// An AttachmentID is placed in the attachment's folder, but it keeps the owning item only
        /// as the string m_strItemID, not as a MailID or another ItemID.
        /// </summary>
        public AttachmentID(string p_strReaderID, string p_strMailboxID, string p_strFolderID, string p_strItemID, string p_strAttachmentID)
            : base(p_strReaderID, p_strMailboxID, p_strFolderID)
        {
            m_strItemID = p_strItemID;
            m_strAttachmentID = p_strAttachmentID;
        }

        /// <summary>
        /// The key puts the item id before the attachment id: item "M3" with attachment "A1" in
        /// folder "R1_mbx_F9" gives "R1_mbx_F9_M3_A1", which begins with that mail's own MailID
        /// key.
        /// </summary>
        protected override string ItemKey { get { return m_strItemID + "_" + m_strAttachmentID; } }
    }
}
