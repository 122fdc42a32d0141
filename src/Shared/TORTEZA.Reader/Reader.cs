/*
 * Declares the reader contract. IReader raises untyped events for each mailbox, folder, mail and
 * attachment, plus progress and folder completion, and exposes scan, stop, serialize, deserialize
 * and attachment lookup. IReader2 adds typed events for tasks, journals, distribution lists,
 * notes, contacts and appointments, and IReaderFactory2 is the factory that must return an
 * IReader2. The ICloudReader types are serializable payloads for mailbox completion and stop
 * requests.
 */
using System;

namespace TORTEZA.Reader
{
    #region Delegates
    /// <summary>
    /// These four delegates take object, so a listener must cast to whatever item type the reader
    /// sends.
    /// </summary>
    public delegate void MailboxFound(object p_obj);
    public delegate void FolderFound(object p_obj);
    public delegate void MailFound(object p_obj);
    public delegate void AttachmentFound(object p_obj);
    public delegate void UpdatePercentage(int p_iPercentage);
    /// <summary>
    /// Unlike the object-typed delegates above, folder completion carries a typed
    /// ClsFolderCompletion.
    /// </summary>
    public delegate void FolderItemsCompletion(TORTEZA.MailExaminerCommon.ClsFolderCompletion p_objFolderCompletion);
    #endregion

    /// <summary>The basic reader contract (the program's ReaderManager drives it through IReader2/ICloudReader).</summary>
    public partial interface IReader
    {
        event MailboxFound eGetMailbox;
        event FolderFound eGetFolder;
        event MailFound eGetMail;
        event AttachmentFound eGetAttachment;
        event UpdatePercentage eGetPercentage;
        event FolderItemsCompletion eFolderItemsCompletion;

        /// <summary>
        /// Both a settable property and GetReaderGuid expose the reader's Guid; an implementation
        /// decides whether they return the same value.
        /// </summary>
        Guid m_ReaderGuid { get; set; }
        string m_strDestFolderPath { get; set; }
        string m_strSrcFilePath { get; set; }

        Guid GetReaderGuid();
        void Reset();
        bool Scan(TORTEZA.MailExaminerCommon.ScanParams p_objScanParams);
        bool Serialize(string p_strFilePath);
        bool DeSerialize(string p_strFilePath);
        bool StopProcess();
        TORTEZA.SysMessagingItems.Attachment GetAttachment(TORTEZA.SysMessagingItems.AttachmentID p_objAttachmentID);
    }

    /// <summary>
    /// Base of the reader factories. TORTEZA.ReaderManager.ReaderManager accepts a factory only when its base chain holds
    /// an abstract class named exactly IReaderFactory.
    /// </summary>
    public abstract partial class IReaderFactory
    {
    }
}

namespace TORTEZA.Reader.Reader2
{
    #region Delegates
    /// <summary>
    /// These delegates are typed, so listeners of IReader2 receive each item without casting.
    /// </summary>
    public delegate void TaskFound(TORTEZA.SysMessagingItems.TaskItem p_objTask);
    public delegate void JournalFound(TORTEZA.SysMessagingItems.JournalItem p_objJournal);
    public delegate void DistributionListFound(TORTEZA.SysMessagingItems.DistListItem p_objDistList);
    public delegate void ContactFound(TORTEZA.SysMessagingItems.ContactItem p_objContact);
    public delegate void CalendarFound(TORTEZA.SysMessagingItems.AppointmentItem p_objAppointment);
    public delegate void NoteFound(TORTEZA.SysMessagingItems.NoteItem p_objNote);
    #endregion

    /// <summary>Reader contract with the non-mail item events.</summary>
    public partial interface IReader2 : TORTEZA.Reader.IReader
    {
        event TaskFound eventTaskFound;
        event JournalFound eventJournalFound;
        event DistributionListFound eventDistListFound;
        event NoteFound eventNoteFound;
        event ContactFound eventContactFound;
        event CalendarFound eventCalendarFound;
    }

    public abstract partial class IReaderFactory2 : TORTEZA.Reader.IReaderFactory
    {
        /// <summary>
        /// Each concrete factory must build its IReader2 from the CreateParam and the key string it
        /// is given.
        /// </summary>
        public abstract IReader2 CreateInstance(TORTEZA.MailExaminerCommon.CreateParam p_objCreateParam, string p_strKey);
    }
}

namespace TORTEZA.Reader.Reader2.ICloudReader
{
    /// <summary>Raised when a mailbox is read to the end (or given up).</summary>
    [Serializable]
    public partial class ClsMailboxCompletion
    {
        /// <summary>
        /// Plain public fields; because the class is [Serializable], they travel with the object
        /// when it is serialized.
        /// </summary>
        public string UserName;
        public int ErrorCode;
    }

    [Serializable]
    public partial class ClsStopProcessParams
    {
    }
}
