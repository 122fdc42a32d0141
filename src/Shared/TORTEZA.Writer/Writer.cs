using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer.SysWriterCommon;

namespace TORTEZA.Writer
{
    #region Delegates
    public delegate void ExportSuccess(ItemInfo p_objItemInfo);
    public delegate void ExportFailure(ItemInfo p_objItemInfo);
    public delegate void ExportDriveFull();
    public delegate void ExportFileNameChanged(ExportFileInfo p_objExportFileInfo);
    #endregion

    #region Enums
    /// <summary>
    /// Kind of an exported item. The parts spell the kinds differently (PST: EMAIL, CONTACT...; MSG: Mail,
    /// Contact, TasK...; AppManager: Attachment); one enum holds all names, the same kind sharing one value.
    /// </summary>
    public enum ItemType
    {
        /// <summary>
        /// Aliases share one underlying value, so a switch cannot list both Mail and EMAIL.
        /// ToString or Enum.GetName on a shared value may return either spelling, so compare
        /// values, never names.
        /// </summary>
        EMAIL = 0, Mail = EMAIL,
        CONTACT = 1, Contact = CONTACT,
        DISTLIST = 2,
        APPOINTMENT = 3, Appointment = APPOINTMENT, CALENDAR = APPOINTMENT,
        TASK = 4, TasK = TASK,
        NOTE = 5, Note = NOTE, STICKYNOTE = NOTE,
        JOURNAL = 6, Journal = JOURNAL,
        /// <summary>
        /// Attachment has no alias. A new kind needs a fresh number unless it is another spelling
        /// of an existing one.
        /// </summary>
        Attachment = 7
    }
    #endregion

    /// <summary>The writer contract: implemented by the PST, MSG and vCard writers.</summary>
    public partial interface IWriter
    {
        event ExportSuccess OnExportSuccess;
        event ExportFailure OnExportFailure;
        event ExportDriveFull OnExportDriveFull;
        /// <summary>
        /// The lower-case "on" is part of the contract; implementing classes must declare the event
        /// with exactly this name.
        /// </summary>
        event ExportFileNameChanged onExportFileNameChanged;

        bool DiskFullContinue { get; set; }

        bool AddFolder(Folder p_objFolder);
        bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);
        bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);
        bool AddItem(Folder p_objFolder, CreateParams p_objParams);
        void Release();
        /// <summary>
        /// The vCard writer creates its GUID once, in its constructor, so the value stays the same
        /// for the whole life of one writer instance.
        /// </summary>
        Guid GetWriterID();
    }

    /// <summary>
    /// Base of the writer factories. TORTEZA.WriterManager.WriterManager accepts a factory only when its direct base is an
    /// abstract class and its base chain holds a class named exactly IWriterFactory.
    /// </summary>
    public abstract partial class IWriterFactory
    {
        /// <summary>
        /// WriterManager finds this method by the name "CreateInstance" and by the runtime types of
        /// the arguments it is given. It calls the method on an instance made with the factory's
        /// public parameterless constructor, so renaming the method or dropping that constructor
        /// makes GetWriter return null.
        /// </summary>
        public abstract IWriter CreateInstance(CreateWriterParams p_objCreateParam);
    }

    /// <summary>Demo text and flag handed to the writers.</summary>
    public partial class DemoLimitationDetails
    {
        public string HTMLDEMOTEXT;
        public bool IS_DEMO_VERSION;
    }

    /// <summary>What the caller hands to IWriter.AddItem.</summary>
    public partial class CreateParams
    {
        public GenericMessageItem objGenericMsgItem;
        public string TempStorageFolderPath;
        public string DestinationFolderPath;
        /// <summary>
        /// The vCard writer overwrites this field with its sanitized form, with invalid file name
        /// characters turned into '_', before adding ".vcf".
        /// </summary>
        public string DestinationFileNameWithoutExtension;
        public string ShortFolderPath;
        public string CssStyleSheetFilePath;
        public DemoLimitationDetails demoLimitationDetails;
    }

    /// <summary>CreateParams with a destination path of its own (vCard writer: one .vcf per mailbox).</summary>
    public partial class CreateParamsEx : CreateParams
    {
        /// <summary>
        /// The vCard writer takes this path only from the first item of each mailbox. Later items
        /// of the same mailbox go to the same place, whatever they carry here.
        /// </summary>
        public string m_DestinationPath;
    }

    /// <summary>Result of exporting one item (raised with OnExportSuccess / OnExportFailure).</summary>
    public partial class ItemInfo
    {
        public string Subject;
        public ItemType Type;
        public string EmlPath;
        public string SavedFilePath;
        public string ReaderID;
        public bool FileNameChanged;
        public string OriginalFilePath;
        public string ErrorMsg;
        public string ExportedEntryID;
        public string MD5;
        public string SHA1;
        public string FolderPath;
    }

    public partial class ExportFileInfo
    {
        public string OriginalFileName;
        public string ChangedFileName;
    }
}

namespace TORTEZA.Writer.SysWriterCommon
{
    public enum Mode
    {
        Normal,
        APPEND
    }

    public enum WriterSubTypes
    {
        TYPE_NONE,
        TYPE_MSG,
        VCard
    }

    /// <summary>What the caller hands to IWriterFactory.CreateInstance.</summary>
    public partial class CreateWriterParams
    {
        public string p_strPath;
        public Mode objMode;
        public long SizeLimit;
        public WriterSubTypes objWriterSubTypes;
    }
}
