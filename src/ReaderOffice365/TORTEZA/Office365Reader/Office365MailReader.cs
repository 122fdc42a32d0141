/*
 * Reads Office 365 mailboxes through Exchange Web Services as an ICloudReader and IReader2
 * implementation; this part holds the reader's shared state, its two constructors and the login
 * sequence. Each constructor first checks a fixed key. One then copies admin credentials, the user
 * list, the destination path and the demo flag from O365CreateParams; the other calls DeSerialize
 * with a file path. AuthenticateUser drives tryAuthentication, which calls
 * AuthenticateUserOfGivenVersion for one Exchange version and then binds the message folder root,
 * stepping down from Exchange 2013 to 2007 SP1 while that probe asks to go on. Engine events for
 * bad credentials and unknown users fill two lists, and GenerateReaderAndMailboxId builds the
 * Mailbox object for one user id.
 */
namespace TORTEZA.Office365Reader
{
    using TORTEZA.MailExaminerCommon;

    using TORTEZA.Reader;
    using TORTEZA.Reader.Reader2;
    using TORTEZA.Reader.Reader2.ICloudReader;

    using TORTEZA.SysMessagingItems;

    using Microsoft.Exchange.WebServices.Data;

    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Security.Cryptography;

    internal partial class Office365MailReader : ICloudReader, IReader2
    {
        #region Global Variables
        private ManualResetEvent StopingEvent = null;
        private string m_AdminUser = null;
        private string m_AdminPass = null;
        private string m_UserName = null;
        private string folderID = null;
        private string m_CurrentFolderPath = null;
        private FolderID m_SysMsgFolderID = null;

        private string m_ClassName = "Office365MailReader";

        public int m_intThreadCounter = 0;

        public ManualResetEvent m_ManualResetEvent = null;
        public ManualResetEvent m_ManualAttachResetEvent = null;
        public  Dictionary<string, AttachmentEntry> m_Attachmnets = new Dictionary<string, AttachmentEntry>();
        /// <summary>
        /// Filled by m_ObjOffice365Engine_InvalidCredentialsEvent, which adds each reported user id
        /// at most once.
        /// </summary>
        public List<string> m_wrongUserPasswordList = new List<string>();
        /// <summary>
        /// Filled by m_ObjOffice365Engine_UserNotFoundEvent, which adds each reported user id at
        /// most once.
        /// </summary>
        public List<string> m_userNotFoundList = new List<string>();
        /// <summary>
        /// The CreateCloudParams constructor assigns the list from O365CreateParams by reference,
        /// so after that this field and the caller share one list object.
        /// </summary>
        public List<string> m_O365UserList = new List<string>();
        public List<string> m_O365CompltedUsersList = new List<string>();



        public ArrayList m_IncludeFolders = null;
        private List<string> m_CompletedList = null;

        public string m_DestinationTempPath = null;
        public string m_FromFilterDate = null;
        public string m_ToFilterDate = null;
        /// <summary>
        /// Only the CreateCloudParams constructor creates this dictionary; the CreateParam
        /// constructor does not create it itself.
        /// </summary>
        public Dictionary<string, MailBoxrEntry> m_UserList = null;
        /// <summary>
        /// Like m_UserList, this is created only in the CreateCloudParams constructor.
        /// </summary>
        public Dictionary<string, List<string>> m_ItemIdList_To_Resume = null;
        public bool m_IsIncludeFolders = false;
        /// <summary>
        /// Set by AuthenticateUserOfGivenVersion to whether m_objExchangeService was non-null after
        /// its attempt; an exception there leaves it unchanged.
        /// </summary>
        public bool m_isLogin = false;

        /// <summary>
        /// Defaults to true, is overwritten from userImpersonation in the CreateCloudParams
        /// constructor, and is passed unchanged to Office365Engine.Authenticate.
        /// </summary>
        public bool m_isImpersonation = true;
        public bool m_isRestart = false;
        public bool m_isNetConnection_notavailable = false;
        private bool m_ConnectionError = false;

        #region Retrieve Folders
        internal bool m_Calendar = false;
        internal bool m_Contacts = false;
        internal bool m_Mails = false;
        internal bool m_Tasks = false;
        internal bool m_IsDemo = false;
        internal bool m_IsArchive = false;
        #endregion


        private bool m_IsAllDemoLimitCompleted = false;
        internal  bool m_Isdemoversion = false;
        #region Progressbar
        bool m_IsCalCompelte = false;
        bool m_IsMailComplete = false;
        bool m_IsContactComplete = false;
        bool m_IsTaskComplete = false;
        int m_MailCount = 0;
        int m_CalCount = 0;
        int m_ContactCount = 0;
        int m_TaskCount = 0;
        internal int m_MaxThreadCount = 20;
        public int m_Completed = 0;
        private float m_Foldercount = 0;
        private float m_FolderCompltedCNT = 0;
        private bool m_ISFolderCountRetrieved = false;
        #endregion

        #region ICloudReader Memebers

        public ErrorCode_Messages LastErrorCode;
        private DownloadParams m_downloadParams = null;
        private Office365Engine m_ObjOffice365Engine = null;
        /// <summary>
        /// Assigned only when Authenticate is actually called, which needs non-empty admin user and
        /// password; otherwise it keeps whatever it held before.
        /// </summary>
        private ExchangeService m_objExchangeService;
        private TORTEZA.SysMessagingItems.Mailbox m_objMailbox = null;
        internal  int m_DemoItemCount;
        internal int m_DemoMailCount;

        /// <summary>
        /// The CreateCloudParams constructor gives each reader a fresh Guid, and
        /// GenerateReaderAndMailboxId uses it as the reader part of every MailboxID.
        /// </summary>
        internal  Guid m_GUID;

        private object ObjLock = new object();
        private bool m_IsStop = false;
        #endregion

        #region Event Handlers
        private DocumentFailure DocumentFailureHandler;
        private DocumentFound DocumentFoundHandler;
        private MailboxCompletion MailboxCompletionHandler;
        private CalendarFound CalendarFoundHandler;
        private ContactFound ContactFoundHandler;
        private DistributionListFound distListCallback;
        private JournalFound journalFoundHandler;
        private NoteFound noteFoundHandler;
        private TaskFound onTaskFound;
        private FolderItemsCompletion FolderItemsCompletedCallback;
        private AttachmentFound attachmentFoundHandler;
        private FolderFound FolderFoundCallback;
        private MailFound MailFoundHandler;
        private MailboxFound MailboxFoundHandler;
        private UpdatePercentage onUpdatePercentage;
        private TaskFound onReaderTaskFound;
        private ItemDownloadError itemDownloadErrorHandler;
        private CalendarEntry CalendarEntryHandler;
        private ContactEntry contactEntryHandler;
        private Documentdownload documentDownloadHandler;
        private NetworkFailure networkFailureHandler;
        private SetLastErrorCode lastErrorCodeHandler;
        #endregion


        #endregion

        #region Properties
        /// <summary>
        /// Reads and writes folderID directly, with no checks.
        /// </summary>
        public string m_FolderID
        {
            get { return folderID; }
            set { folderID = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Rejects an empty or null key with ArgumentNullException and any other value than the
        /// fixed one with a plain Exception, before any state is set.
        /// </summary>
        public Office365MailReader(CreateCloudParams p_objCreateInstanceParams, string p_strkey)
        {

            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
                throw new Exception();
            m_UserList = new Dictionary<string, MailBoxrEntry>();
            m_ItemIdList_To_Resume = new Dictionary<string, List<string>>();
            // Casting through object compiles for any type; at run time it throws
            // InvalidCastException unless the argument really is an O365CreateParams.
            O365CreateParams o = (O365CreateParams)(object)p_objCreateInstanceParams;
            m_AdminUser = o.o365AdminID;
            m_AdminPass = o.O365AdminPassword;
            m_isImpersonation = o.userImpersonation;

            m_O365UserList = o.o365UserList;

            m_DestinationTempPath = o.m_strDestinationPath;
            m_IsDemo = o.m_IsDemoVersion;
            m_GUID = Guid.NewGuid();
            // Creates the engine up front; AuthenticateUserOfGivenVersion also creates it if the
            // field is still null.
            if (m_ObjOffice365Engine == null)
                m_ObjOffice365Engine = new Office365Engine();
        }

        /// <summary>
        /// Restoring constructor: the same key check, then the engine is created and DeSerialize
        /// runs when a path is given; credentials, user lists and m_GUID are not assigned here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Office365MailReader(CreateParam p_oParams, string p_strkey)
        {

            if (string.IsNullOrEmpty(p_strkey))
                throw new ArgumentNullException(p_strkey);
            if (!("{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}".Equals(p_strkey)))
                throw new Exception();

            if (m_ObjOffice365Engine == null)
                m_ObjOffice365Engine = new Office365Engine();


            // A null or empty path skips the restore and leaves every field at its initializer
            // value.
            if (!string.IsNullOrEmpty(p_oParams.m_strDeSerialiseFilePath))
            {
                DeSerialize(p_oParams.m_strDeSerialiseFilePath);
            }

        }
        #endregion

        #region Methods

        /// <summary>
        ///  Generating identity id for reader and mailbox id
        /// </summary>
        /// <param name="p_O365UserID">Office 365 user id of the mailbox</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GenerateReaderAndMailboxId(string p_O365UserID)
        {
            MailboxID objMailboxId = null;
            try
            {
                // An empty user id or admin password returns early, so m_objMailbox keeps its
                // previous value.
                if (string.IsNullOrEmpty(p_O365UserID))
                    return;
                if (string.IsNullOrEmpty(m_AdminPass))
                    return;
                // The reader part comes from m_GUID and the mailbox part is a new Guid on each
                // call, so two calls for the same user give two different MailboxIDs.
                objMailboxId = new MailboxID(m_GUID.ToString(), System.Guid.NewGuid().ToString());
                m_objMailbox = new TORTEZA.SysMessagingItems.Mailbox(objMailboxId, p_O365UserID);

            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the caller cannot tell whether m_objMailbox was
                // replaced.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->GenerateReaderAndMailboxId()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }


        #region exchange authentication
        /// <summary>
        /// For an given exchange version,try authentication.
        /// </summary>
        /// <param name="p_version">exchange </param>
        /// <returns>true or false on successful authentication.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AuthenticateUserOfGivenVersion(Office365Engine.ExchangeServerVersion p_version)
        {
            try
            {
                if (m_ObjOffice365Engine == null)
                    m_ObjOffice365Engine = new Office365Engine();

                // Removing before adding keeps exactly one subscription per event however often
                // this runs, because removing a delegate that was never added does nothing.
                m_ObjOffice365Engine.InvalidCredentialsEvent -= new Office365Engine.InvalidCredentials(m_ObjOffice365Engine_InvalidCredentialsEvent);
                m_ObjOffice365Engine.UserNotFoundEvent -= new Office365Engine.UserNotFound(m_ObjOffice365Engine_UserNotFoundEvent);

                m_ObjOffice365Engine.InvalidCredentialsEvent += new Office365Engine.InvalidCredentials(m_ObjOffice365Engine_InvalidCredentialsEvent);
                m_ObjOffice365Engine.UserNotFoundEvent += new Office365Engine.UserNotFound(m_ObjOffice365Engine_UserNotFoundEvent);

                // Both branches make the same Authenticate call, passing m_AdminUser as the first
                // two arguments; only the guard before it is written differently.
                if (m_isImpersonation)
                {
                    if (!string.IsNullOrEmpty(m_AdminUser) && !string.IsNullOrEmpty(m_AdminPass)
                        && !string.IsNullOrEmpty(m_AdminUser))
                        m_objExchangeService = m_ObjOffice365Engine.Authenticate(m_AdminUser,
                            m_AdminUser, m_AdminPass, p_version, m_isImpersonation);
                }
                else
                {
                    if (!string.IsNullOrEmpty(m_AdminUser)
                        && !string.IsNullOrEmpty(m_AdminPass))
                        m_objExchangeService = m_ObjOffice365Engine.Authenticate(m_AdminUser,
                            m_AdminUser, m_AdminPass, p_version, m_isImpersonation);
                }

                // A non-null service counts as a successful login for this version, and m_isLogin
                // mirrors the returned value.
                if (m_objExchangeService != null)
                {
                    //---Added to enable "KeepAlive" for long running processes
                    m_objExchangeService.KeepAlive = true;
                    m_isLogin = true;
                    return m_isLogin;
                }
                else
                {
                    m_isLogin = false;
                    return m_isLogin;
                }
            }
            catch (Exception ex)
            {
                // Any exception here returns false and leaves m_isLogin and m_objExchangeService
                // as they were.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->AuthenticateUser()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                return false;
            }
        }

        /// <summary>
        /// p_result reports whether login for this version succeeded, while the return value tells
        /// AuthenticateUser whether to try an older version. It is true only when the try block
        /// threw and binding the Root folder then threw as well; a clean pass, or a failure after
        /// which Root still binds, returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool tryAuthentication(Office365Engine.ExchangeServerVersion p_version, out bool p_result)
        {
            bool retVal = false;
            p_result = false;
            try
            {
                p_result = this.AuthenticateUserOfGivenVersion(p_version);
                if (p_result && m_objExchangeService != null)
                {
                    // Bind makes a server round trip, so it probes whether the chosen version
                    // works against the mailbox; the folder object itself is not used.
                    Microsoft.Exchange.WebServices.Data.Folder oTempRootFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(m_objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot);
                }
            }
            catch (Exception ex)
            {

                ExceptionLogger.logError("Class-> " + m_ClassName + "->tryAuthentication() :: ", ex);
                ExceptionLogger.logError("Class-> " + m_ClassName + "->tryAuthentication()Stack Trace :: " + ex.StackTrace, null);
                // A second probe against Root decides the return value: success gives false
                // (stop), failure gives true (try the next version).
                try
                {
                    Microsoft.Exchange.WebServices.Data.Folder oTempFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(m_objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Root);
                    retVal = false;
                }
                catch (Exception ex1)
                {
                    ExceptionLogger.logError("Class-> " + m_ClassName + "->tryAuthentication() ::====WellKnownFolderName.Root==== ", ex1);
                    ExceptionLogger.logError("Class-> " + m_ClassName + "->tryAuthentication()Stack Trace :: " + ex1.StackTrace, null);
                    retVal = true;
                }


            }
            return retVal;

        }

        /// <summary>
        /// Authenticate user 
        /// </summary>
        /// <returns>true or false on successful athentication</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AuthenticateUser()
        {
            // isContinue ends up holding the login result of the last version tried, and that is
            // what the method returns.
            bool isContinue = false;
            bool exchangeAuthCompleted = false;
            try
            {
                // Versions are tried in the order 2013, 2010 SP2, 2010 SP1, 2010, 2007 SP1, each
                // only if the previous tryAuthentication returned true. Example: 2013 logs in and
                // its root bind works, so tryAuthentication returns false, nothing else runs and
                // the method returns true.
                exchangeAuthCompleted = tryAuthentication(Office365Engine.ExchangeServerVersion.Exchange2013, out isContinue);
                if (exchangeAuthCompleted)
                {
                    // These informational messages go through logError like the real errors.
                    ExceptionLogger.logError(":::::::::Authenticating with ExchangeServerVersion.Exchange2010_SP2::::::::", null);
                    exchangeAuthCompleted = tryAuthentication(Office365Engine.ExchangeServerVersion.Exchange2010_SP2, out isContinue);

                    if (exchangeAuthCompleted)
                    {
                        ExceptionLogger.logError(":::::::::Authenticating with ExchangeServerVersion.Exchange2010_SP1::::::::", null);
                        exchangeAuthCompleted = tryAuthentication(Office365Engine.ExchangeServerVersion.EXCHANGE2010SP1, out isContinue);
                        if (exchangeAuthCompleted)
                        {
                            ExceptionLogger.logError(":::::::::Authenticating with ExchangeServerVersion.Exchange2010::::::::", null);
                            exchangeAuthCompleted = tryAuthentication(Office365Engine.ExchangeServerVersion.EXCHANGE2010, out isContinue);
                        }
                        // If the 2010 SP1 step returned false, exchangeAuthCompleted is still
                        // false here, so 2007 SP1 runs only after 2010 also asked to continue.
                        if (exchangeAuthCompleted)
                        {
                            ExceptionLogger.logError(":::::::::Authenticating with ExchangeServerVersion.EXCHANGE2007SP1::::::::", null);
                            exchangeAuthCompleted = tryAuthentication(Office365Engine.ExchangeServerVersion.EXCHANGE2007SP1, out isContinue);
                        }

                    }


                }
            }
            catch (ServiceVersionException ex)
            {
                // A ServiceVersionException is logged and the method still returns the current
                // isContinue.
                ExceptionLogger.logError("Class-> " + m_ClassName, ex);
            }

            if (!isContinue)
                ExceptionLogger.logError("Class-> " + m_ClassName + " :::: Final authentication failed.tried all exchange versions.", null);

            // Returns whether the last version tried logged in, not the last return value of
            // tryAuthentication.
            return isContinue;
        }



        /// <summary>
        /// Subscribed by AuthenticateUserOfGivenVersion; records each reported id once and does
        /// nothing if the list is null.
        /// </summary>
        private void m_ObjOffice365Engine_UserNotFoundEvent(string office365UserId)
        {
            try
            {
                if (m_userNotFoundList != null)
                {
                    if (!m_userNotFoundList.Contains(office365UserId))
                        m_userNotFoundList.Add(office365UserId);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->m_ObjOffice365Engine_UserNotFoundEvent()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }

        /// <summary>
        /// Subscribed by AuthenticateUserOfGivenVersion; records each id reported with bad
        /// credentials once and does nothing if the list is null.
        /// </summary>
        private void m_ObjOffice365Engine_InvalidCredentialsEvent(string office365UserId)
        {
            try
            {
                if (m_wrongUserPasswordList != null)
                {
                    if (!m_wrongUserPasswordList.Contains(office365UserId))
                        m_wrongUserPasswordList.Add(office365UserId);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->m_ObjOffice365Engine_InvalidCredentialsEvent()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }
        #endregion

        #endregion
    }
}
