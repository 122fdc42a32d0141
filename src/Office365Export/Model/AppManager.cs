/*
 * Exports one Office 365 mailbox to PST, MSG or EML output by pairing a reader manager that scans
 * the mailbox with a writer manager that produces the output. StartMigration sets up both and runs
 * a blocking scan. Reader callbacks register folders in a shared dictionary and push items into a
 * four-slot blocking collection, which a dedicated writer thread drains and routes by item type to
 * the add methods. Counters, a per-folder CSV report and a failure report created on first need
 * track results, and events pass counts, percentages and status to the caller. StopReader,
 * ResumeReader and the drive-full handler coordinate through the pause flag and the completion
 * event.
 */
using System;
using System.Collections.Generic;
using Organisation;
using Office365Export.Classes;
using System.Globalization;
using System.Collections;
using System.Collections.Concurrent;
using System.Threading;
using System.Diagnostics;
using System.Threading.Tasks;
using System.IO;
using TORTEZA.OFFICE365READER.Office365MailReader;
using TORTEZA.PersonalAccountReader.MailItems;
using TORTEZA.TASKREADER.TaskReader;
using TORTEZA.CALENDARREADER.CalendarReader;
using TORTEZA.NOTEREADER.NoteReader;
using TORTEZA.CONTACTREADER.ContactReader;
using TORTEZA.JOURNALREADER.JournalReader;
using TORTEZA.DISTLISTREADER.DistListReader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.ADExchangeHelper;
using log4net;
using TORTEZA.READERMANAGER.ReaderManager;
using TORTEZA.SysMessagingItems;
using TORTEZA.WRITERMAANGER.WriterManager;
using TORTEZA.Reader;
using TORTEZA.KernelOffice365;
using TORTEZA.BlackBerryMessengerReader.BlackBerry;
using System.Reflection;
using System.Windows.Forms;


namespace Office365Export.Model
{
    /// <summary>
    /// State is per instance. The constructor creates and wires both managers, but the blocking
    /// collection, writer thread, stopwatch and report objects are only set up inside
    /// StartMigration. No reader callback or add method can do useful work before that call.
    /// </summary>
    class AppManager
    {
        /// <summary>
        /// Raised by the add methods after each successful write, on the writer thread. It carries
        /// the running total for one category (Mails, Calendars, Contacts, Tasks or Journals), the
        /// current user ID and the whole seconds since StartMigration began.
        /// </summary>
        public delegate void UpdateCountDelegate(int p_MailCount,string p_ItemColName, string p_UserID, long p_TimeInSeconds);
        public event UpdateCountDelegate eUpdateCount;


        /// <summary>
        /// Raised through updateFinalProgressbar when a run finishes, with the user ID, elapsed
        /// whole seconds and the size from GetFileSize; ResumeReader passes zero seconds.
        /// </summary>
        public delegate void UpdateFileRecord(string p_strFilePath, long p_TimeInSeconds, float p_SizeInMB);
        public event UpdateFileRecord eUpdateFileRecord;

        /// <summary>
        /// Carries the reader's percentage unchanged, tagged with the user ID and elapsed whole
        /// seconds; it is raised on whatever thread the reader manager fires its own percentage
        /// event.
        /// </summary>
        public event UpdatePercentageDel eUpdatePercentage;
        public delegate void UpdatePercentageDel(int p_Percentage, string p_UserID, long p_TimeInSeconds);

        /// <summary>
        /// Status strings come from ResourceFile (in progress, stopped, network unavailable, login
        /// failed, drive full); the size argument is zero except in StopReader and ResumeReader,
        /// which pass the GetFileSize figure.
        /// </summary>
        public event UpdateStatus eUpdateStatus;
        public delegate void UpdateStatus(string p_strFilePath, string p_strStatus, float p_SizeInMB);
        
        /// <summary>
        /// Set to the class name in both constructors and used only as the prefix of log messages.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// Static, so every instance logs through the same log4net logger named AppManager.
        /// </summary>
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("AppManager");

        //readerMgr to read items from the source file
        private ReaderManager m_objReaderMgr = null;

        //writer manager to create pst and write all the folders and the items of 
        private WriterManager m_objWriterMgr = null;

        /// <summary>
        /// Decides how InitializeWriter prepares output and how the add and folder methods route
        /// items; the parameterless constructor leaves it at the enum's default value.
        /// </summary>
        private Office365Export.Classes.Common.Writer m_WriterType;

        //objects to check for doublicate mails while performing the scan operation
        private Dictionary<string, TORTEZA.SysMessagingItems.Folder> m_objFolderDictionary = new Dictionary<string, TORTEZA.SysMessagingItems.Folder>();

        //queue to hold all the folderitems temporarily
        private Queue m_objItemsQueue = null;

        private ConcurrentDictionary<TORTEZA.SysMessagingItems.FolderID, BlockingCollection<TORTEZA.SysMessagingItems.GenericMessageItem>> m_objFolderItemsDict = new ConcurrentDictionary<TORTEZA.SysMessagingItems.FolderID, BlockingCollection<TORTEZA.SysMessagingItems.GenericMessageItem>>();

        //blocking collection to hold all folder items
        private BlockingCollection<object> m_objBlockingColl = null;

        //manual reset event to set when the collecction is empty
        private ManualResetEvent m_objWriterTrdResetEvent = null;

        //to stop the thread which is fetching folder items from the queue amd adding in the export list
        private bool m_IsStopWriterThread = false;

        /// <summary>
        /// When set, InitializeScanParams passes the flag on to the reader, and addMailItem stops
        /// writing mails once 100 have been counted.
        /// </summary>
        private bool m_IsDemoVersion = false;

        #region variables to hold folder statistics        
        /// <summary>
        /// Running totals for the whole run, passed to eUpdateCount; they are never reset per
        /// folder, and contact groups add to the contact total.
        /// </summary>
        private int m_iMailCnt = 0;
        private int m_iCalCnt = 0;
        private int m_iContactCnt = 0;
        private int m_iJournalCnt = 0;
        private int m_iTaskCnt = 0;

        /// <summary>
        /// Per-folder counters, cleared whenever the reader reports a folder as complete;
        /// m_iFolderExportCount + 1 is the fallback file name for mails and calendar items in MSG
        /// and EML output.
        /// </summary>
        private int m_iFolderExportCount = 0;
        private int m_iFoldFailCount = 0;

        //to store total size of the folder
        private long m_lngExportedBytes = 0;
        #endregion

        //streamwriter object to store the folderreport in a CSV file
        private StreamWriter m_objFolderReport = null;

        //streamwriter object to store export failure report in csv file
        private StreamWriter m_objExportFailReport = null;

        //to calculate the time taken to take the selected file selected
        Stopwatch m_objStopWatch = null;

        //to store the file path to be updated to the UI
        private string m_CurrentFilePath = "";

        /// <summary>
        /// Last path segment of the user ID taken with Path.GetFileName, so an ID without
        /// separators is used whole; it names the report files and is the prefix stripped and
        /// rebuilt in folder paths.
        /// </summary>
        private string m_strMailboxName = "";

        //to store the export thread params
        private ExportThreadParams m_objExpThrdParams = null;

        //to know whrther the file is paused or not
        private bool m_IsPause = false;
        /// <summary>
        /// Volatile because StartMigration writes it on its own thread while ResumeReader polls it
        /// from the caller's thread.
        /// </summary>
        private volatile bool m_blScanRunning = false;   //the first scan has not returned yet (a Resume must wait for it)

        /// <summary>
        /// Built once per StartMigration call and handed to StartScan.
        /// </summary>
        private DownloadParams m_objScanParams = null;

        //to know that the migration is completed
        private ManualResetEvent m_objCompletedEvent = new ManualResetEvent(false);

        //to know that the writer thread is completed
        private bool m_blDoneWriter = false;

        //to store a folderreport anf fail report
        private Office365Export.Classes.FoldExportReport m_objFoldExportReport = null;

        #region Office365 Reader Managers Events
        /// <summary>
        /// Register the ReaderMgr events
        /// </summary>
        private void RegisterReaderMgrEvents()
        {
            // These handlers feed the pipeline: folders go into the dictionary and writer, items
            // into the bounded collection, and completions into the folder report. An item whose
            // folder was not reported first reaches its add method with a null folder.
            string METHOD_NAME = "RegisterReaderMgrEvents";
            try
            {
                m_objReaderMgr.eveFolderCompletion += new ReaderManager.FolderCompletion(m_objReaderMgr_eveFolderCompletion);
                m_objReaderMgr.eveFolderFound += new ReaderManager.FolderFound(m_objReaderMgr_eveFolderFound);
                m_objReaderMgr.eveItemFound += new ReaderManager.ItemFound(m_objReaderMgr_eveItemFound);
                m_objReaderMgr.eveUpdatePercentage += new ReaderManager.UpdatePercentage(m_objReaderMgr_eveUpdatePercentage);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        #endregion

        #region WriterMAnager EVENTS
        private void RegisterWriterMgrEvents()
        {
            // Export failures are written to the failure CSV, and drive-full alerts may pause the
            // run. A failure while attaching either handler is only logged, so the constructor
            // still completes.
            string METHOD_NAME = "RegisterWriterMgrEvents";

            try
            {
                m_objWriterMgr.eveExportDriveFull += new WriterManager.ExportDriveFull(m_objWriterMgr_eveExportDriveFull);
                m_objWriterMgr.eveExportFailure += new WriterManager.ExportFailure(m_objWriterMgr_eveExportFailure);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }            
        }
        #endregion

        #region constructors
        public AppManager()
        {
            // This constructor leaves m_WriterType and m_IsDemoVersion at their default values;
            // both managers are still created and wired before any migration call.
            CLASS_NAME = "AppManager";
            m_objReaderMgr = new ReaderManager();
            RegisterReaderMgrEvents();
            m_objWriterMgr = new WriterManager();
            RegisterWriterMgrEvents();
        }

        public AppManager(Office365Export.Classes.Common.Writer p_WriterType, bool p_ISDemoVersion)
        {
            // The writer type and demo flag must be fixed here, because InitializeWriter,
            // InitializeScanParams and the add methods read them during the run.
            CLASS_NAME = "AppManager";
            m_WriterType = p_WriterType;
            m_IsDemoVersion = p_ISDemoVersion;
            m_objReaderMgr = new ReaderManager();
            RegisterReaderMgrEvents();
            m_objWriterMgr = new WriterManager();
            RegisterWriterMgrEvents();
        }

        #endregion

        public void StartMigration(object p_objParams)
        {
            // Runs the whole export on the calling thread. The parameter must be an
            // ExportThreadParams; any other type throws in the cast and is only logged, and a null
            // parameter returns early.
            string METHOD_NAME = "StartMigration";
            float fSize = 0.0f;

            try
            {
                
                m_objExpThrdParams = (ExportThreadParams)p_objParams;

                //start the stopwatch to know the duration of migration
                m_objStopWatch = new Stopwatch();
                // Started before initialisation, so the elapsed seconds reported by the add
                // methods and percentage events include reader and writer setup time.
                m_objStopWatch.Start();

                // A null parameter ends the run here, before any reader or writer setup; the
                // finally block still closes the reports and releases both managers.
                if (m_objExpThrdParams == null)
                    return;

                //initialize the reader object.
                if (InitializeReader() == false)
                {
                    // Initialisation failure returns without raising any status event; the finally
                    // block still releases the reader and writer.
                    m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + "Unable to Create reader object.");
                    return;
                }

                //initialize the writer
                if (InitializeWriter() == false)
                {
                    m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + "Unable to Create writer object.");
                    return;
                }

                //create the folder report
                CreateFolderReport();

                //updation the status of the current file
                if (eUpdateStatus != null)
                    eUpdateStatus(m_CurrentFilePath, ResourceFile.INPROGRESS, 0);


                // Copies the destination folder into a static field on Common, so it is shared by
                // anything reading Common during this run.
                Common.m_strDestFolderPath = m_objExpThrdParams.m_strDestFoldPath;

                if (m_objReaderMgr != null)
                {
                    //call the startscanning method with the scanparams
                    m_objScanParams = new DownloadParams();

                    // These GetParams and AttachFilter objects are replaced by
                    // InitializeScanParams, which builds new ones before the scan starts.
                    m_objScanParams.m_objGetParams = new GetParams();
                    m_objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();      
                    
                    // The demo flag travels to the reader separately from the demo limits set in
                    // InitializeScanParams.
                    m_objScanParams.m_blIsDemoVersion = m_IsDemoVersion;

                    InitializeScanParams(ref m_objScanParams);

                    //create the queue object
                    if (m_objBlockingColl == null)
                    {
                        // Capacity 4 bounds memory: once four items are waiting, Add in the
                        // item-found callback blocks the reader until the writer thread takes one.
                        // The collection and the thread are created only when no collection exists
                        // yet.
                        m_objBlockingColl = new BlockingCollection<object>(4);

                        //start the thread to get all the items from the queue and add it into the writer queue.
                        Thread trdWriteFolderItemsInQueue = new Thread(new ThreadStart(threadProcessWriteItemsInQueue));
                        // The writer thread creates m_objWriterTrdResetEvent itself, so that field
                        // stays null until the thread has begun running.
                        trdWriteFolderItemsInQueue.Start();
                    }

                    // The flag brackets the blocking StartScan call, and ResumeReader spins on it.
                    // This keeps a resume from resetting the reader while this first scan is still
                    // returning.
                    m_blScanRunning = true;
                    m_objReaderMgr.StartScan(m_objScanParams);
                    m_blScanRunning = false;
                }

                //wait until thread is finished
                if (m_IsPause)
                {
                    // StopReader or the drive-full handler set the pause flag, so this thread
                    // blocks on the completion event. ResumeReader clears the flag and sets the
                    // event only after it has drained the queue and saved the report. The loop
                    // waits again if a resume ends paused once more.
                    while (m_IsPause)
                    {
                        m_objCompletedEvent.Reset();
                        m_objCompletedEvent.WaitOne();
                    }
                }
                else
                {
                    string strFolderName;
                    int st;
                    // The reader's last error decides how the run ends. ErrorCode.EXCEPTION raises
                    // no status and goes straight to draining. WRONGCORE reports a login failure
                    // and also drains. Any other code raises its mapped status, if one exists, and
                    // parks the run paused until ResumeReader finishes.
                    m_objReaderMgr.GetLastErrorCode(out strFolderName, out st);
                    if (st != Convert.ToInt32(ErrorCode.EXCEPTION))
                    {
                        if (eUpdateStatus != null)
                        {

                            if (st == Convert.ToInt32(ErrorCode.NETWORKERROR) || st == Convert.ToInt32(ErrorCode.ERRORFOLDERITEM))
                                eUpdateStatus(m_CurrentFilePath, ResourceFile.NETWORK_NOT_AVAILABLE, 0);
                            else if (st == Convert.ToInt32(ErrorCode.FOLDERERROR))
                                eUpdateStatus(m_CurrentFilePath, ResourceFile.NETWORK_NOT_AVAILABLE, 0);
                            else if (st == Convert.ToInt32(ErrorCode.WRONGCORE))
                                eUpdateStatus(m_CurrentFilePath, ResourceFile.LOGIN_FAILED, 0);
                            else if (st == Convert.ToInt32(ErrorCode.STOPPED))
                                eUpdateStatus(m_CurrentFilePath, ResourceFile.STOPPED, 0);
                        }
                        if (st != Convert.ToInt32(ErrorCode.WRONGCORE))
                        {
                            // Only ResumeReader clears this flag and sets the completion event, so
                            // it is the only way out of this wait. After it returns, this thread
                            // continues into the drain below.
                            m_IsPause = true;
                            while (m_IsPause)
                            {
                                m_objCompletedEvent.Reset();
                                m_objCompletedEvent.WaitOne();
                            }
                        }
                    }

                    // Polls every two seconds until the writer thread has taken every queued item.
                    // The stop flag must not be set before this point, because the writer loop
                    // breaks on the flag even when items remain.
                    ManualResetEvent qIsDone = new ManualResetEvent(false);
                    while (m_objBlockingColl.Count > 0)
                    {
                        qIsDone.Reset();
                        qIsDone.WaitOne(2000);
                    }

                    //to stop the writer thread
                    m_IsStopWriterThread = true;

                    // Wakes a writer thread that may be sleeping on an empty collection, so it
                    // sees the stop flag at once instead of after its 500 ms timeout.
                    m_objWriterTrdResetEvent.Set();

                    if (!m_blDoneWriter)
                    {
                        // m_blDoneWriter is set in the writer thread's finally block, so this wait
                        // also ends when that thread exits through an exception.
                        while (!m_blDoneWriter)
                        {
                            qIsDone.Reset();
                            qIsDone.WaitOne(2000);
                        }
                    }
                    // GetFileSize ignores the path and converts m_lngExportedBytes, the sum of
                    // Size over the items written successfully.
                    fSize = GetFileSize(m_CurrentFilePath);
                    //stop the stopwatch
                    long lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    // Whole seconds by integer division; for example, 65,900 ms gives 65.
                    long lngSec = lngMiliSec / 1000;
                    m_objStopWatch.Stop();

                    updateFinalProgressbar(m_CurrentFilePath, lngSec , fSize);

                    //save the folder report
                    m_objFoldExportReport.SaveFolderReport();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            finally
            {
                // Cleanup runs on every exit, including the early returns; the report streams are
                // closed before the reader and writer are released.
                if (m_objFolderReport != null)
                    m_objFolderReport.Close();

                if (m_objExportFailReport != null)
                    m_objExportFailReport.Close();

                if (m_objReaderMgr != null)
                    m_objReaderMgr.ReleaseReader();

                if (m_objWriterMgr != null)
                    m_objWriterMgr.ReleaseWriter();
            }
        }

        //initialize the Scanparameters to scanning
        private void InitializeScanParams(ref DownloadParams p_objScanParams)
        {
            // Fills the request passed by reference from m_objExpThrdParams, so StartMigration
            // must have cast its parameter first. An exception part-way leaves the remaining
            // fields at their defaults and is only logged, and the scan still starts.
            string METHOD_NAME = "InitializeScanParams";

            try
            {               
                p_objScanParams.m_objGetParams = new GetParams();
                p_objScanParams.m_objGetParams.ObjectFilter = new FilterOption();
                p_objScanParams.m_objGetParams.AttachFilter = new AttachFilterOptions();
                p_objScanParams.m_objGetParams.AttachFilter.ExcludeAll = false;              

                p_objScanParams.m_objScanType = ScanType.Get;
                p_objScanParams.m_objMode = Mode.Normal;

                #region limit the scanning count of objects
                p_objScanParams.m_blReadArchive = m_objExpThrdParams.blReadArchive;
                p_objScanParams.demolimit = new ItemDownloadlimit();
                // These limits are filled in whatever the demo flag says; the flag itself travels
                // separately in m_blIsDemoVersion.
                p_objScanParams.demolimit.Maildemolimit = 100;
                p_objScanParams.demolimit.Calendardemolimit = 25;
                p_objScanParams.demolimit.Taskdemolimit = 25;
                p_objScanParams.demolimit.Contactdemolimit = 25;
                #endregion
                

                #region Check items types need to get downloaded
                p_objScanParams.m_ObjScanObjectList = new CheckItemType();
                p_objScanParams.m_ObjScanObjectList.bCkhMail = m_objExpThrdParams.m_SelectedCategories.IsMails;
                p_objScanParams.m_ObjScanObjectList.bCkhCalendar = m_objExpThrdParams.m_SelectedCategories.IsCalendars;
                p_objScanParams.m_ObjScanObjectList.bCkhTask = m_objExpThrdParams.m_SelectedCategories.IsTasks;
                p_objScanParams.m_ObjScanObjectList.bCkhContact = m_objExpThrdParams.m_SelectedCategories.IsContacts;
                // Distribution lists are requested whenever contacts are selected, because they
                // share the IsContacts choice.
                p_objScanParams.m_ObjScanObjectList.bCkhDistList = m_objExpThrdParams.m_SelectedCategories.IsContacts;                
                #endregion

                #region Date filter
                /* Making care about date filter based on Checkbox (true / false) */
                p_objScanParams.m_objGetParams.ObjectFilter.bIsEmailFilter = m_objExpThrdParams.IsMailFilter;
                // Mail bounds are converted with ToString() into FromFilterDate and ToFilterDate,
                // while the calendar, task and archive bounds are assigned unconverted.
                p_objScanParams.FromFilterDate = m_objExpThrdParams.MailFromDate.ToString();
                p_objScanParams.ToFilterDate = m_objExpThrdParams.MailToDate.ToString();
                                
                p_objScanParams.m_objGetParams.ObjectFilter.bIsCalFilter = m_objExpThrdParams.IsCalFilter;
                p_objScanParams.m_objGetParams.ObjectFilter.ObjDateCalFrom = m_objExpThrdParams.CalFromDate;
                p_objScanParams.m_objGetParams.ObjectFilter.ObjDateCalTo = m_objExpThrdParams.CalToDate;

                p_objScanParams.m_objGetParams.ObjectFilter.bIsTaskFilter = m_objExpThrdParams.IsTaskFilter;
                p_objScanParams.m_objGetParams.ObjectFilter.ObjDateTaskFrom = m_objExpThrdParams.TaskFromDate;
                p_objScanParams.m_objGetParams.ObjectFilter.ObjDateTaskTo = m_objExpThrdParams.TaskToDate;

                p_objScanParams.m_objGetParams.ObjectFilter.bIsArchiveFilter = m_objExpThrdParams.IsArchiveFilter;
                p_objScanParams.m_objGetParams.ObjectFilter.ObjArchiveFrom = m_objExpThrdParams.ArchiveFromDate;
                p_objScanParams.m_objGetParams.ObjectFilter.ObjArchiveTo = m_objExpThrdParams.ArchiveToDate;
                #endregion

                p_objScanParams.IsIncludeFolders = m_objExpThrdParams.m_objOffice365Credentials.IsIncludeFolders;
                // A new ArrayList copies the selected folder list, so later changes to the
                // credentials' list do not reach the request.
                p_objScanParams.IncludeFoldrList = new System.Collections.ArrayList(m_objExpThrdParams.m_objOffice365Credentials.m_ListOfSelectedFold);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        //initialize reader.
        private bool InitializeReader()
        {
            // Builds the Office 365 create parameters and passes them, with a second prerequisite,
            // to the reader manager under the OFFICE365 key. Returns true only when
            // IntializeReader reports success, and false on any exception.
            string METHOD_NAME = "InitializeReader";
            bool IsReaderInit = false;
            Object[] objPrereqs = new Object[2];

            O365CreateParams o365Parms = null;

            try
            {
                o365Parms = new TORTEZA.MailExaminerCommon.O365CreateParams();

                // With admin credentials the admin ID signs in and impersonates the target user;
                // otherwise the user's own ID is both the sign-in and the user-list entry. Either
                // way the list holds exactly one user.
                if (m_objExpThrdParams.m_objOffice365Credentials.IsAdminCredential == true)
                {
                    o365Parms.o365AdminID = m_objExpThrdParams.m_objOffice365Credentials.Office365AdminID;
                    o365Parms.O365AdminPassword = m_objExpThrdParams.m_objOffice365Credentials.Office365Password;
                    o365Parms.o365UserList = new List<string>() { m_objExpThrdParams.m_objOffice365Credentials.Office365UserID };
                }
                else
                {
                    o365Parms.o365AdminID = m_objExpThrdParams.m_objOffice365Credentials.Office365UserID;
                    o365Parms.O365AdminPassword = m_objExpThrdParams.m_objOffice365Credentials.Office365Password;
                    o365Parms.o365UserList = new List<string>() { m_objExpThrdParams.m_objOffice365Credentials.Office365UserID };
                }

                o365Parms.userImpersonation = m_objExpThrdParams.m_objOffice365Credentials.IsAdminCredential;

                // The second prerequisite slot holds a fixed string constant that is passed to
                // IntializeReader unchanged.
                objPrereqs[1] = "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}";


                // m_CurrentFilePath holds the user ID, not a file path; it is the key sent with
                // every count, percentage, status and final-record event.
                m_CurrentFilePath = m_objExpThrdParams.m_objOffice365Credentials.Office365UserID;
                m_strMailboxName = Path.GetFileName(m_CurrentFilePath);

                // The reader's destination is a folder beside the running assembly, created here
                // if it is missing.
                o365Parms.m_strDestinationPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ResourceFile.TEMP_FOLDER_NAME);
                o365Parms.m_IsDemoVersion = m_IsDemoVersion;

                if (!Directory.Exists(o365Parms.m_strDestinationPath))
                    Directory.CreateDirectory(o365Parms.m_strDestinationPath);

                objPrereqs[0] = o365Parms;

                // A false result leaves IsReaderInit false, and StartMigration then stops before
                // the writer is set up.
                if (m_objReaderMgr.IntializeReader(objPrereqs, "OFFICE365") == true)
                {
                    IsReaderInit = true;
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

            return IsReaderInit;
        }

        //to initialize the writer
        private bool InitializeWriter()
        {
            // Prepares the writer manager for m_WriterType and returns whether output could be set
            // up. PST needs a main writer whose file exists afterwards. MSG succeeds if either its
            // vCard writer or its main writer is created. EML gets only the vCard writer, and its
            // mails go through ConvertMailToEML in addMailItem.
            string METHOD_NAME = "InitializeWriter";
            bool IsWriterInit = false;

            TORTEZA.Writer.SysWriterCommon.CreateWriterParams objCreateWriterParam = null;
            Object[] objPrereqs = null;

            string strDestPath = "";
            string strOfficeVersion = "";

            try
            {
                objPrereqs = new Object[1];

                objCreateWriterParam = new TORTEZA.Writer.SysWriterCommon.CreateWriterParams();

                m_objWriterMgr.m_strDestFolderPath = m_objExpThrdParams.m_strDestFoldPath;

                if (m_WriterType == Office365Export.Classes.Common.Writer.PST)
                {
                    // The PST takes the source file name with a .pst extension in the destination
                    // folder. An existing file is skipped: name.pst, then name(1).pst, name(2).pst
                    // and so on until a free name is found.
                    strDestPath = Path.Combine(m_objExpThrdParams.m_strDestFoldPath, Path.GetFileNameWithoutExtension(m_objExpThrdParams.SourceFilePath) + ".pst");

                    int i = 1;

                    while (File.Exists(strDestPath))
                        strDestPath = Path.Combine(m_objExpThrdParams.m_strDestFoldPath, Path.GetFileNameWithoutExtension(m_objExpThrdParams.SourceFilePath) + "(" + i++.ToString() + ").pst");

                    objCreateWriterParam.p_strPath = strDestPath;
                    objCreateWriterParam.objMode = TORTEZA.Writer.SysWriterCommon.Mode.Normal;

                    if (m_objExpThrdParams.ISSplitPST)
                    {
                        // The split size is converted to bytes. A SplitType of "MB" multiplies by
                        // 1,048,576 and any other value by 1,073,741,824; for example, 500 MB
                        // gives 524,288,000 bytes and 2 GB gives 2,147,483,648.
                        if (m_objExpThrdParams.SplitType == "MB")
                            objCreateWriterParam.SizeLimit = m_objExpThrdParams.Splitlimit * 1048576L;
                        else
                            objCreateWriterParam.SizeLimit = m_objExpThrdParams.Splitlimit * 1073741824L;
                    }
                    else
                    {
                        // Without splitting, the size cap comes from the version string filled in
                        // by Common.IsOutlook64Bit. Versions 11.0 and 12.0 get 19,327,352,832
                        // bytes; every other version, or an empty string, gets 51,539,607,552.
                        Office365Export.Classes.Common.IsOutlook64Bit(ref strOfficeVersion);

                        if (!String.IsNullOrEmpty(strOfficeVersion))
                        {
                            switch (strOfficeVersion)
                            {
                                case "11.0":
                                case "12.0":
                                    objCreateWriterParam.SizeLimit = 19327352832L;
                                    break;
                                case "14.0":
                                case "15.0":
                                case "16.0":
                                    objCreateWriterParam.SizeLimit = 51539607552L;
                                    break;
                                default:
                                    objCreateWriterParam.SizeLimit = 51539607552L;
                                    break;
                            }
                        }
                        else
                        {
                            objCreateWriterParam.SizeLimit = 51539607552L;
                        }
                    }
                    objPrereqs[0] = objCreateWriterParam;
                }
                else if (m_WriterType == Office365Export.Classes.Common.Writer.MSG)
                {
                    // MSG output still creates a vCard writer with the destination folder as its
                    // path; addContactItem and addContactGroupItem use it for contacts and contact
                    // groups.
                    objCreateWriterParam.objWriterSubTypes = TORTEZA.Writer.SysWriterCommon.WriterSubTypes.VCard;
                    objCreateWriterParam.p_strPath = m_objExpThrdParams.m_strDestFoldPath;
                    objPrereqs[0] = objCreateWriterParam;

                    if (m_objWriterMgr.GetVCardWriter(objPrereqs, Office365Export.Classes.Common.Writer.VCard.ToString(), ""))
                        IsWriterInit = true;

                }
                else if (m_WriterType == Office365Export.Classes.Common.Writer.EML)
                {
                    // EML output uses the same vCard writer for contacts and requests no main
                    // writer below; its mails are converted by the writer manager's
                    // ConvertMailToEML.
                    objCreateWriterParam.objWriterSubTypes = TORTEZA.Writer.SysWriterCommon.WriterSubTypes.VCard;
                    objCreateWriterParam.p_strPath = m_objExpThrdParams.m_strDestFoldPath;
                    objPrereqs[0] = objCreateWriterParam;

                    if (m_objWriterMgr.GetVCardWriter(objPrereqs, Office365Export.Classes.Common.Writer.VCard.ToString(), ""))
                        IsWriterInit = true;
                }
                else
                {
                    //other writers
                }

                // For PST a true result from GetWriter is not enough, because the PST file must
                // also exist on disk. For MSG, a failing GetWriter leaves the earlier vCard result
                // in place.
                if (m_WriterType != Office365Export.Classes.Common.Writer.EML)
                {
                    if (m_objWriterMgr.GetWriter(objPrereqs, m_WriterType.ToString(), ""))
                    {
                        if (m_WriterType == Office365Export.Classes.Common.Writer.PST && File.Exists(objCreateWriterParam.p_strPath) == false)
                            IsWriterInit = false;
                        else
                            IsWriterInit = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }

            return IsWriterInit;
        }

        //create the folder report
        private void CreateFolderReport()
        {
            // Builds the folder report path from the destination folder, or from a report folder
            // beside the assembly when none is set, creating it if missing. The name is the
            // mailbox name plus the current day, month, year, hour, minute and second as
            // D-M-YYYY_H-M-S without zero padding. StartMigration and ResumeReader later save the
            // report with SaveFolderReport.
            string METHOD_NAME = "CreateFolderReport";
            string strFilePath = "";
            string strDestPath = "";
            string strFailFilePath = "";

            try
            {
                if (!string.IsNullOrEmpty(m_objExpThrdParams.m_strDestFoldPath))
                    strDestPath = m_objExpThrdParams.m_strDestFoldPath;
                else
                    strDestPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ResourceFile.EXPORTREPORT_FOLDER_NAME);


                if (!Directory.Exists(strDestPath))
                {
                    Directory.CreateDirectory(strDestPath);
                }

                strFilePath = Path.Combine(strDestPath, m_strMailboxName);
                strFilePath += "_" + System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Hour.ToString() + "-" + System.DateTime.Now.Minute.ToString() + "-" + System.DateTime.Now.Second.ToString();

                strFailFilePath = strFilePath;
                strFailFilePath += "_Report.csv";

                strFilePath += ".csv";

                m_objFoldExportReport = new Office365Export.Classes.FoldExportReport(strFilePath);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        //to create export fail report
        private void CreateFailReport()
        {
            // Called from the export-failure handler on the first failure. It rebuilds the same
            // style of base name at the current time and appends _Report.csv, so the name matches
            // the folder report's only when both fall in the same second. The header is written
            // and flushed straight away.
            string METHOD_NAME = "CreateFailReport";
            string strFilePath = "";
            string strDestPath = "";
            string strFailFilePath = "";

            try
            {
                if (!string.IsNullOrEmpty(m_objExpThrdParams.m_strDestFoldPath))
                    strDestPath = m_objExpThrdParams.m_strDestFoldPath;
                else
                    strDestPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ResourceFile.EXPORTREPORT_FOLDER_NAME);


                if (!Directory.Exists(strDestPath))
                {
                    Directory.CreateDirectory(strDestPath);
                }

                strFilePath = Path.Combine(strDestPath, m_strMailboxName);
                strFilePath += "_" + System.DateTime.Now.Day.ToString() + "-" + System.DateTime.Now.Month.ToString() + "-" + System.DateTime.Now.Year.ToString() + "_" + System.DateTime.Now.Hour.ToString() + "-" + System.DateTime.Now.Minute.ToString() + "-" + System.DateTime.Now.Second.ToString();

                strFailFilePath = strFilePath;
                strFailFilePath += "_Report.csv";

                m_objExportFailReport = new StreamWriter(strFailFilePath);
                m_objExportFailReport.WriteLine("Folder Path, Subject, Reason");
                m_objExportFailReport.Flush();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }


        //to add a entry into the export report
        private void AddFailCount(string p_strFolderPath, string p_Subject, string p_Reason)
        {
            // Commas in the folder path and subject become underscores so each row keeps three CSV
            // columns; the reason is written as given. Flushing after each line keeps rows on disk
            // if the run stops early. Nothing is written until CreateFailReport has opened the
            // stream.
            try
            {

                if (m_objExportFailReport != null)
                {
                    p_Subject = p_Subject.Replace(",", "_");
                    p_strFolderPath = p_strFolderPath.Replace(",", "_");
                    m_objExportFailReport.WriteLine(p_strFolderPath + "," + p_Subject + "," + p_Reason);
                    m_objExportFailReport.Flush();
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + " AddFailCount: ", ex);
            }
        }
        //to update the final progressbar of the migrated file
        private void updateFinalProgressbar(string p_strFilePath, long p_Seconds, float p_Size)
        {
            // Forwards to eUpdateFileRecord only when a handler is attached; an exception thrown
            // by a handler is logged and not passed on.
            string METHOD_NAME = "updateFinalProgressbar";
            try
            {

                if (eUpdateFileRecord != null)
                    eUpdateFileRecord(p_strFilePath, p_Seconds, p_Size);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        //to get the size of the exported data in MB
        private float GetFileSize(string p_strFilePath)
        {
            // Ignores its parameter and converts m_lngExportedBytes into megabytes; any exception
            // returns 0.
            string METHOD_NAME = "GetFileSize";
            long lngMB = 1048576;
            long lngGB = 0;
            float flMB = 0;
            float fSize = 0;
            try
            {
                // lngGB receives whole mebibytes (bytes / 1,048,576) and flMB receives the
                // remainder in whole KiB. For example, 3,670,016 bytes gives 3 and 512, so the
                // result is 3 + 512/1024 = 3.5.
                lngGB = m_lngExportedBytes/lngMB;
                //contains the remainder in KB
                flMB = (uint)(m_lngExportedBytes % lngMB)/1024;
                // Results of 1 MB or more are rounded to two decimals and smaller ones to four.
                // For example, 10,240 bytes gives 0 + 10/1024, which rounds to 0.0098.
                if (lngGB != 0)
                    fSize = (float)Math.Round((lngGB + (flMB / 1024)),2);
                else
                    fSize = (float)Math.Round((lngGB + (flMB / 1024)), 4);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }

            return fSize;
        }

        #region CallBACK FUNCTIONS FROM THE WRITER MANAGER
        private void m_objWriterMgr_eveExportFailure(TORTEZA.Writer.ItemInfo p_objItemInfo)
        {
            // Called by the writer manager for each item it could not export. It counts the item
            // against the current folder and opens the failure CSV on first use. A row is added
            // only when both a folder path and a subject are known; items missing either are
            // counted but not listed.
            string METHOD_NAME = "m_objWriterMgr_eveExportFailure";
            string strPath = "";

            try
            {
                //increment the fail count of item failed to export.
                m_iFoldFailCount++;

                if (m_objExportFailReport == null)
                {
                    CreateFailReport();
                }

                strPath = p_objItemInfo.FolderPath;

                //in MSG, path is not giving for attachments & sub-items. So get the path from folder dictionary.
                if (this.m_WriterType == Office365Export.Classes.Common.Writer.MSG && p_objItemInfo.Type == TORTEZA.Writer.ItemType.Attachment)
                {
                    // For MSG attachments the folder ID is cut out of ExportedEntryID: skip the
                    // reader ID and one separator, drop everything up to the first underscore,
                    // then keep the text up to the next one. For example, ReaderID R1 and entry ID
                    // R1_A_F9_X give A_F9_X, then F9_X, then F9. An ID missing from the dictionary
                    // throws, and the row is lost to the catch.
                    string strFolderID = p_objItemInfo.ExportedEntryID.Substring(p_objItemInfo.ReaderID.Length + 1);
                    strFolderID = strFolderID.Substring(strFolderID.IndexOf('_') + 1);
                    strFolderID = strFolderID.Substring(0, strFolderID.IndexOf('_'));
                    lock (m_objFolderDictionary)
                    strPath = m_objFolderDictionary[strFolderID].m_folderPath;
                }

                if (!string.IsNullOrEmpty(strPath) && !string.IsNullOrEmpty(p_objItemInfo.Subject))
                {
                    AddFailCount(strPath, p_objItemInfo.Subject, "Writing Failed");
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        private void m_objWriterMgr_eveExportDriveFull()
        {
            // Asks the user only while the run is not already paused. Answering No stops the
            // reader on a separate thread, so this handler returns to the writer manager without
            // waiting. It also marks the run paused, so StartMigration waits for ResumeReader.
            // Answering Yes leaves the run going.
            string METHOD_NAME = "m_objWriterMgr_eveExportDriveFull";

            try
            {
                if (m_IsPause == false)
                {                    
                    if (Office365Export.Classes.Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.DISK_FULL_ERROR, Office365Export.Classes.Common.Choice.YESNO, Office365Export.Classes.Common.IconType.QUESTION) == DialogResult.No)
                    {
                        //start a thread
                        Thread trdStopReaderOnDriveFull = new Thread(new ThreadStart(stopReaderOnDriveFull));
                        trdStopReaderOnDriveFull.Start();

                        m_IsPause = true;
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }
        
        //set the status as drive full
        private void stopReaderOnDriveFull()
        {
            // Runs on its own thread; after StopReader returns, it reports DRIVE_FULL for the
            // current user with a size of zero.
            try
            {
                m_objReaderMgr.StopReader();
                if (eUpdateStatus != null)
                {
                    eUpdateStatus(m_CurrentFilePath, ResourceFile.DRIVE_FULL, 0);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->stopReaderOnDriveFull: " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region CallBACK FUNCTIONS FROM THE READER MANAGER
        private void m_objReaderMgr_eveUpdatePercentage(int p_iPercentatge)
        {
            // Forwards the reader's percentage and reads m_objStopWatch, which StartMigration
            // creates before the reader starts.
            string METHOD_NAME = "m_objReaderMgr_eveUpdatePercentage";
            string strUserID;
            try
            {
                long lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                long lngSec = lngMiliSec / 1000;

                //fetching  items from different account.
                strUserID = m_CurrentFilePath;

                if (eUpdatePercentage != null)
                    eUpdatePercentage(p_iPercentatge, strUserID, lngSec);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);                
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        //readermgr eventItemFound
        private void m_objReaderMgr_eveItemFound(object p_obj)
        {
            // Only GenericMessageItem objects are queued; anything else fails the cast, is logged
            // and is dropped. Add blocks while four items wait, which holds the reader back until
            // the writer thread catches up, and Set then wakes a writer sleeping on an empty
            // collection.
            string METHOD_NAME = "m_objReaderMgr_eveItemFound";
            GenericMessageItem objGen = null;
            try
            {
                objGen = (GenericMessageItem)p_obj;

                //for each item found, add it into the queue to be fetched when any folders to be exported becomes available in toexport queue for the file
                m_objBlockingColl.Add(p_obj);

                //to start the writing thread which is waiting in a manualreset event
                m_objWriterTrdResetEvent.Set();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        //thread to fetch all items from the queue and add it into the toexport folder in the writer
        private void threadProcessWriteItemsInQueue()
        {
            // Consumer side of the pipeline. It takes items one at a time, looks up each item's
            // folder in the dictionary by the folder ID inside the item's ID, and calls the add
            // method for its type. Notes and unknown types are taken and discarded. It always sets
            // m_blDoneWriter on exit, so StartMigration and ResumeReader can stop waiting.
            string METHOD_NAME = "threadProcessWriteItemsInQueue";
            GenericMessageItem objItem = null;
            string strItemType = "";
            TORTEZA.SysMessagingItems.Folder objFolder = null;
            TORTEZA.Writer.CreateParams objCreateParams = new TORTEZA.Writer.CreateParams();
            Object objTemp = null;

            m_blDoneWriter = false;
            try
            {
                // The wake-up event is created here, on this thread, so the item-found and stop
                // paths can only signal it after this line has run.
                m_objWriterTrdResetEvent = new ManualResetEvent(false);

                // Loops while no stop is requested or while items remain. Because the wait is
                // timed at 500 ms, a missed Set delays an item by at most half a second.
                while (!m_IsStopWriterThread || m_objBlockingColl.Count > 0)
                {                    
                    if (m_objBlockingColl.Count == 0)
                    {
                        m_objWriterTrdResetEvent.Reset();
                        m_objWriterTrdResetEvent.WaitOne(500); //wait until an item is added in the blocking collection (or look again: a Set may come between the Count check and Reset)
                    }
                    else
                    {
                        // Once the flag is set the loop leaves even with items still queued, which
                        // is why StartMigration and ResumeReader wait for Count to reach zero
                        // before setting it.
                        if (m_IsStopWriterThread)
                            break;

                        // TryTake without a timeout returns false at once when nothing is there,
                        // and the loop simply goes round again.
                        bool bGotItem = m_objBlockingColl.TryTake(out objTemp); //get the item from the blocking collection
                        if (!bGotItem)
                            continue;

                        if (objTemp == null)
                            continue;

                        objItem = (GenericMessageItem)objTemp;
                        // Dispatch uses the runtime type's full name in upper case, so only these
                        // exact classes match; a subclass has a different name and falls to the
                        // default case.
                        strItemType = objItem.GetType().ToString().ToUpperInvariant();
                        objFolder = null;

                        switch (strItemType)
                        {
                            //-------Mail Item-------
                            case "TORTEZA.SYSMESSAGINGITEMS.MAIL":
                                var objMail = (Mail)objTemp;
                                // The dictionary is locked because the folder-found callback adds
                                // to it from the reader side. When the ID is missing, the add
                                // method receives a null folder.
                                lock (m_objFolderDictionary)
                                if (m_objFolderDictionary.ContainsKey(objMail.m_objMail_ID.m_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderDictionary[objMail.m_objMail_ID.m_objFolderID.m_strFolderID];
                                }
                                addMailItem(objMail, objFolder);
                                break;

                            //-------Calendar Item -------
                            case "TORTEZA.SYSMESSAGINGITEMS.APPOINTMENTITEM":
                                var objCal = (AppointmentItem)objTemp;
                                lock (m_objFolderDictionary)
                                if (m_objFolderDictionary.ContainsKey(objCal.Appointment_ID.m_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderDictionary[objCal.Appointment_ID.m_objFolderID.m_strFolderID];
                                }
                                addCalendarItem(objCal, objFolder);
                                break;

                            //-------Contact Item-------
                            case "TORTEZA.SYSMESSAGINGITEMS.CONTACTITEM":
                                var objContact = (ContactItem)objTemp;
                                lock (m_objFolderDictionary)
                                if (m_objFolderDictionary.ContainsKey(objContact.Contact_ID.m_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderDictionary[objContact.Contact_ID.m_objFolderID.m_strFolderID];
                                }
                                addContactItem(objContact, objFolder);
                                break;
                            
                            //-------Task Item-------
                            case "TORTEZA.SYSMESSAGINGITEMS.TASKITEM":
                                var objTask = (TaskItem)objTemp;
                                lock (m_objFolderDictionary)
                                if (m_objFolderDictionary.ContainsKey(objTask.Task_ID.m_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderDictionary[objTask.Task_ID.m_objFolderID.m_strFolderID];
                                }
                                addTaskItem(objTask, objFolder);
                                break;

                            //-------Journal Item-------
                            case "TORTEZA.SYSMESSAGINGITEMS.JOURNALITEM":
                                var objJournal = (JournalItem)objTemp;
                                lock (m_objFolderDictionary)
                                if (m_objFolderDictionary.ContainsKey(objJournal.Journal_ID.m_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderDictionary[objJournal.Journal_ID.m_objFolderID.m_strFolderID];
                                }
                                addJournalItem(objJournal, objFolder);
                                break;

                            //-------Distribution Item-------
                            case "TORTEZA.SYSMESSAGINGITEMS.DISTLISTITEM":
                                var objDisList = (DistListItem)objTemp;
                                lock (m_objFolderDictionary)
                                if (m_objFolderDictionary.ContainsKey(objDisList.DistList_ID.m_objFolderID.m_strFolderID))
                                {
                                    objFolder = m_objFolderDictionary[objDisList.DistList_ID.m_objFolderID.m_strFolderID];
                                }
                                addContactGroupItem(objDisList, objFolder);
                                break;

                            // Note items are taken from the queue but neither written nor counted.
                            case "TORTEZA.SYSMESSAGINGITEMS.NOTEITEM":
                                break;

                            default:
                                break;
                        }
                    }
                }                
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
            finally
            {
                m_blDoneWriter = true;
            }
        }

        //add contactitem to the writer
        private void addContactItem(ContactItem p_objContact, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            
            // Writes one contact and updates the counters and the folder report. For MSG and EML
            // the file is named after the folder's item count from the report plus one, so a count
            // of 4 gives 5.vcf, inside a folder mirroring the mailbox path. Other writer types add
            // it to the main writer.
            string METHOD_NAME = "addContactItem";
            TORTEZA.Writer.CreateParams objCreateParams = null;
            long lngMiliSec = 0;
            long lngSec = 0;
            bool isSuccess = false;
            string strDestPath = "";
            
            try
            {
                objCreateParams = new TORTEZA.Writer.CreateParams();

                objCreateParams.objGenericMsgItem = p_objContact;

                if (this.m_WriterType == Office365Export.Classes.Common.Writer.MSG || this.m_WriterType == Office365Export.Classes.Common.Writer.EML)
                {
                    long lngExportedCnt = m_objFoldExportReport.GetItemCount(p_objFolder.m_objFolderID.m_strFolderID);
                    objCreateParams.DestinationFileNameWithoutExtension = (lngExportedCnt + 1).ToString();

                    // The folder path loses leading and trailing backslashes and has invalid
                    // characters other than backslashes replaced. It then becomes a relative path
                    // under the destination; for example, \\mb\Contacts\Work ends up as the
                    // destination folder followed by mb\Contacts\Work.
                    objCreateParams.DestinationFolderPath = Path.Combine(this.m_objExpThrdParams.m_strDestFoldPath, RemoveInvalidCharsFromFileName(p_objFolder.m_folderPath.Trim(new char[] { '\\' })).Replace('\\', Path.DirectorySeparatorChar));
                    // The name and folder are read back from the path
                    // GetShortFilePathIfExceedsLongPath returns, so the writer receives whatever
                    // path that call settles on; trailing backslashes are trimmed from the folder.
                    strDestPath = Common.GetShortFilePathIfExceedsLongPath(Path.Combine(objCreateParams.DestinationFolderPath, objCreateParams.DestinationFileNameWithoutExtension + ".vcf"));
                    objCreateParams.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(strDestPath);
                    objCreateParams.DestinationFolderPath = Path.GetDirectoryName(strDestPath).TrimEnd(new char[] { '\\' });

                    if (m_objWriterMgr.m_vCardWriterObj.AddItem(p_objFolder, objCreateParams))
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    if (m_objWriterMgr.m_WriterObj.AddItem(p_objFolder, objCreateParams))
                    {
                        isSuccess = true;
                    }
                }

                if (isSuccess)
                {
                    //increment the counter of folder & overall as well.
                    m_iContactCnt = m_iContactCnt + 1;
                    m_iFolderExportCount++;

                    // Size is added only on success, so GetFileSize reflects written items only.
                    m_lngExportedBytes += p_objContact.Size;
                    
                    //updation the status during export.
                    lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    lngSec = lngMiliSec / 1000;
                    updateCount(m_iContactCnt, "Contacts", m_CurrentFilePath, lngSec);

                    // Success passes 1 in the third count argument and failure passes 1 in the
                    // fourth; eveFolderCompletion is the caller that fills the second with the
                    // folder's item total.
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 1, 0);

                }
                else
                {
                    m_iFoldFailCount++;
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 0, 1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }


        #region Remove invalid characters from file name
        /// <summary>
        /// This method will replace the characters not allowed in a file name (except '\') with '_'.
        /// </summary>
        /// <param name="filename">File name or relative path</param>
        /// <returns>File name without invalid characters</returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Backslashes are kept so a relative folder path keeps its levels; for example,
            // Inbox\Re: plan? becomes Inbox\Re_ plan_. If an exception occurs, whatever has been
            // replaced so far is returned.
            string stringOut = filename;
            try
            {
                //Get a string of all Invalid Characters in a File Name
                foreach (char c in Path.GetInvalidFileNameChars())
                {
                    if (c != '\\')
                        stringOut = stringOut.Replace(c, '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->RemoveInvalidCharsFromFileName :: ", ex);
                m_objLogFile.Error("StackTrace :: " + ex.StackTrace);
            }
            return stringOut;
        }
        #endregion

        //to stop the scanning
        public void StopReader()
        {
            // Sets the pause flag before stopping the reader. When StartScan then returns in
            // StartMigration, that thread takes the paused branch and waits for ResumeReader
            // instead of finishing. STOPPED is reported with the size exported so far, which is
            // computed only when a status handler is attached.
            string METHOD_NAME = "StopReader";
            float fSize = 0;

            try
            {
                if (m_objReaderMgr != null)
                {                    
                    m_IsPause = true;
                    m_objReaderMgr.StopReader();

                    if (eUpdateStatus != null)
                    {
                        fSize = GetFileSize(m_CurrentFilePath);
                        eUpdateStatus(m_CurrentFilePath, ResourceFile.STOPPED, fSize);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        //to resume the scanning
        public void ResumeReader()
        {
            // Restarts a stopped or failed scan on the caller's thread. If the resumed scan ends
            // cleanly, it finishes the run itself: it drains the queue, stops the writer thread,
            // sets the completion event StartMigration waits on, reports the final record with
            // zero seconds and saves the folder report. fSize is computed before resuming, and
            // only when a status handler exists, so the final record carries that earlier figure.
            string METHOD_NAME = "ResumeReader";
            float fSize = 0;

            try
            {
                if (m_objReaderMgr != null)
                {
                    if (eUpdateStatus != null)
                    {
                        fSize = GetFileSize(m_CurrentFilePath);
                        eUpdateStatus(m_CurrentFilePath, ResourceFile.INPROGRESS, fSize);
                    }
                    while (m_blScanRunning) Thread.Sleep(100);
                    // ResetReader runs only after the first StartScan has returned. The pause flag
                    // is then cleared before Resume, so a drive-full alert during the resumed scan
                    // is offered again.
                    m_objReaderMgr.ResetReader();

                    m_IsPause = false;

                    m_objReaderMgr.Resume();
                    string strFolderName;
                    int st;
                    // Uses the same error mapping as StartMigration, except that FOLDERERROR and
                    // WRONGCORE raise no status here. Any code other than EXCEPTION and WRONGCORE
                    // leaves the run paused for another resume, with StartMigration still waiting.
                    m_objReaderMgr.GetLastErrorCode(out strFolderName, out st);
                    if (st != Convert.ToInt32(ErrorCode.EXCEPTION))
                    {
                        if (eUpdateStatus != null)
                        {
                            if (st == Convert.ToInt32(ErrorCode.NETWORKERROR) || st == Convert.ToInt32(ErrorCode.ERRORFOLDERITEM))
                                eUpdateStatus(m_CurrentFilePath, ResourceFile.NETWORK_NOT_AVAILABLE, 0);
                            else if (st == Convert.ToInt32(ErrorCode.STOPPED))
                                eUpdateStatus(m_CurrentFilePath, ResourceFile.STOPPED, 0);
                        }
                        if (st != Convert.ToInt32(ErrorCode.WRONGCORE))
                        {
                            m_IsPause = true;
                        }
                    }
                    if (!m_IsPause)
                    {
                        ManualResetEvent qIsDone = new ManualResetEvent(false);
                        while (m_objBlockingColl.Count > 0)
                        {
                            qIsDone.Reset();
                            qIsDone.WaitOne(2000);
                        }



                        //to stop the writer thread
                        m_IsStopWriterThread = true;

                        m_objWriterTrdResetEvent.Set();

                        while (!m_blDoneWriter)
                        {
                            qIsDone.Reset();
                            qIsDone.WaitOne(2000);
                        }

                        // Releases StartMigration's wait loop, which exits because m_IsPause is
                        // already false. If StartMigration was parked in its error branch, it then
                        // repeats the drain, raises a second final record with elapsed seconds and
                        // saves the report again.
                        m_objCompletedEvent.Set();
                        updateFinalProgressbar(m_CurrentFilePath, 0, fSize);

                        //save the folder report
                        m_objFoldExportReport.SaveFolderReport();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        //add calendaritem to the writer
        private void addCalendarItem(AppointmentItem p_objCal, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            // Writes one appointment. For MSG and EML it builds an .ics file through ConvertToICS,
            // named by the naming convention using the start time. When that name is empty, the
            // folder's running export count plus one is used instead. Other writer types add the
            // appointment to the main writer.
            string METHOD_NAME = "addCalendarItem";
            TORTEZA.Writer.CreateParams objCreateParams = null;
            TORTEZA.ICSWriter.ConvertToICS objConvertICS = null;
            long lngMiliSec = 0;
            long lngSec = 0;
            bool isSuccess = false;
            string strDestPath = "";
        
            
            try
            {
                objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.objGenericMsgItem = p_objCal;

                if (this.m_WriterType == Office365Export.Classes.Common.Writer.MSG || this.m_WriterType == Office365Export.Classes.Common.Writer.EML)
                {
                    string strMsgFileName = getNamingConventionString(p_objCal.Subject, p_objCal.SenderName, p_objCal.Start, p_objFolder.m_objFolderID.m_strFolderID);
                    // Uses Common's version of the invalid-character filter, not the instance
                    // method that mails use.
                    strMsgFileName = Common.RemoveInvalidCharsFromFileName(strMsgFileName);

                    if (!String.IsNullOrEmpty(strMsgFileName))
                        objCreateParams.DestinationFileNameWithoutExtension = strMsgFileName;
                    else
                        objCreateParams.DestinationFileNameWithoutExtension = (m_iFolderExportCount + 1).ToString();
                    objCreateParams.DestinationFolderPath = Path.Combine(this.m_objExpThrdParams.m_strDestFoldPath, RemoveInvalidCharsFromFileName(p_objFolder.m_folderPath.Trim(new char[] { '\\' })).Replace('\\', Path.DirectorySeparatorChar));
                    strDestPath = Common.GetShortFilePathIfExceedsLongPath(Path.Combine(objCreateParams.DestinationFolderPath, objCreateParams.DestinationFileNameWithoutExtension + ".ics"));
                    objCreateParams.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(strDestPath);
                    objCreateParams.DestinationFolderPath = Path.GetDirectoryName(strDestPath).TrimEnd(new char[] { '\\' });

                    objConvertICS = new TORTEZA.ICSWriter.ConvertToICS(p_objCal, objCreateParams.DestinationFileNameWithoutExtension + ".ics");

                    // The returned string is treated as the file's path: success needs it to be
                    // non-empty and present on disk.
                    string strIcsFilePath = objConvertICS.CreateICSText(objCreateParams.DestinationFolderPath);

                    if (!String.IsNullOrEmpty(strIcsFilePath) && File.Exists(strIcsFilePath))
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    //create the normal item to the writer                                
                    if (m_objWriterMgr.m_WriterObj.AddItem(p_objFolder, objCreateParams))
                    {
                        isSuccess = true;
                    }
                }

                if (isSuccess)
                {
                    //increment the counter of folder & overall as well.
                    m_iCalCnt = m_iCalCnt + 1;
                    m_iFolderExportCount++;


                    m_lngExportedBytes += p_objCal.Size;

                    //updation the status during export.
                    lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    lngSec = lngMiliSec / 1000;
                    updateCount(m_iCalCnt, "Calendars", m_CurrentFilePath, lngSec);
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 1, 0);

                }
                else
                {
                    m_iFoldFailCount++;
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 0, 1);
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }


        //add taskitem to the writer
        private void addTaskItem(TaskItem p_objTask, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            // Tasks always go to the main writer, whatever the writer type, with no per-file
            // naming; success and failure update the same counters and report columns as the other
            // add methods.
            string METHOD_NAME = "addTaskItem";
            TORTEZA.Writer.CreateParams objCreateParams = null;
            long lngMiliSec = 0;
            long lngSec = 0;
            
            try
            {
                objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.objGenericMsgItem = p_objTask;

                //create the normal item to the writer
                if (m_objWriterMgr.m_WriterObj.AddItem(p_objFolder, objCreateParams))
                {
                    //increment the counter of folder & overall as well.
                    m_iTaskCnt = m_iTaskCnt + 1;
                    m_iFolderExportCount++;

                    m_lngExportedBytes += p_objTask.Size;

                    //updation the status during export.
                    lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    lngSec = lngMiliSec / 1000;
                    updateCount(m_iTaskCnt, "Tasks", m_CurrentFilePath, lngSec);
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 1, 0);
                }
                else
                {
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 0, 1);
                    m_iFoldFailCount++;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }
        
        //add mailitem to the writer
        private bool addMailItem(Mail p_objMail, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {

            // Writes one mail and returns whether it was written. The demo cap works through a
            // static flag on the mail reader class: once 100 mails are counted in demo mode the
            // flag is set before the write. While the flag is set, neither EML conversion nor
            // AddItem is tried, so each mail counts as a failure; the 101st mail sees a count of
            // 100 and fails.
            string METHOD_NAME = "addMailItem";
            TORTEZA.Writer.CreateParams objCreateParams = null;
            long lngMiliSec = 0;
            long lngSec = 0;
            bool isSuccess = false;
            string strDestPath = "";

            
            try
            {
                objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.objGenericMsgItem = p_objMail;

                if (m_iMailCnt>=100 && m_IsDemoVersion)
                {
                    TORTEZA.Office365Reader.Office365MailReader.m_isMailCountExceed = true;
                }
                
                if (this.m_WriterType == Office365Export.Classes.Common.Writer.MSG || this.m_WriterType == Office365Export.Classes.Common.Writer.EML)
                {

                    // Mails are named from subject, sender and SentOn under the chosen convention.
                    // An empty result falls back to the folder's running export count plus one,
                    // for example 7 when six items of this folder have been written.
                    string strMsgFileName = getNamingConventionString(p_objMail.Subject, p_objMail.SenderName, p_objMail.SentOn, p_objFolder.m_objFolderID.m_strFolderID);
                    strMsgFileName = RemoveInvalidCharsFromFileName(strMsgFileName);

                    if (!String.IsNullOrEmpty(strMsgFileName))
                        objCreateParams.DestinationFileNameWithoutExtension = strMsgFileName;
                    else
                        objCreateParams.DestinationFileNameWithoutExtension = (m_iFolderExportCount + 1).ToString();

                    objCreateParams.DestinationFolderPath = Path.Combine(this.m_objExpThrdParams.m_strDestFoldPath, RemoveInvalidCharsFromFileName(p_objFolder.m_folderPath.Trim(new char[] { '\\' })).Replace('\\', Path.DirectorySeparatorChar));

                    if (this.m_WriterType == Office365Export.Classes.Common.Writer.MSG)
                        strDestPath = Common.GetShortFilePathIfExceedsLongPath(Path.Combine(objCreateParams.DestinationFolderPath, objCreateParams.DestinationFileNameWithoutExtension + ".msg"));
                    else
                        strDestPath = Common.GetShortFilePathIfExceedsLongPath(Path.Combine(objCreateParams.DestinationFolderPath, objCreateParams.DestinationFileNameWithoutExtension + ".eml"));
                    
                    objCreateParams.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(strDestPath);
                    objCreateParams.DestinationFolderPath = Path.GetDirectoryName(strDestPath).TrimEnd(new char[] { '\\' });
                }

                if (this.m_WriterType == Office365Export.Classes.Common.Writer.EML && !TORTEZA.Office365Reader.Office365MailReader.m_isMailCountExceed)
                {
                    // EML output is produced by the writer manager's converter directly into the
                    // prepared folder and file name; MSG and PST go through AddItem with the same
                    // CreateParams.
                    isSuccess = m_objWriterMgr.ConvertMailToEML(p_objMail, objCreateParams.DestinationFolderPath, objCreateParams.DestinationFileNameWithoutExtension);
                }
                else
                {
                    //create the normal item to the writer                                
                    if (!TORTEZA.Office365Reader.Office365MailReader.m_isMailCountExceed && m_objWriterMgr.m_WriterObj.AddItem(p_objFolder, objCreateParams))
                    {
                        isSuccess = true;
                    }
                }

                if (isSuccess)
                {
                    //increment the counter of folder & overall as well.

                    m_iMailCnt = m_iMailCnt + 1;
                    m_iFolderExportCount++;

                    m_lngExportedBytes += p_objMail.Size;

                    //updation the status during export.
                    lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    lngSec = lngMiliSec / 1000;
                    updateCount(m_iMailCnt, "Mails", m_CurrentFilePath, lngSec);
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 1, 0);
				
					//Remove the temporary EML file from system
                    if (File.Exists(p_objMail.m_strEMLFilePath))
                    {
                        // After a successful write, the mail's temporary EML file is deleted if it
                        // exists; on failure it is left in place.
                        File.Delete(p_objMail.m_strEMLFilePath);
                    }
                }
                else
                {
                    m_iFoldFailCount++;
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 0, 1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }                        
            finally
            {
                // A full garbage collection runs after every mail, whether it was written or not.
                GC.Collect();
            }

            return isSuccess;
        }
        
        //insert contactgroupitem
        private void addContactGroupItem(DistListItem p_DistItem, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            
            // Follows the same path as addContactItem: distribution lists become numbered .vcf
            // files through the vCard writer for MSG and EML, and count towards the Contacts total
            // shown to the user.
            string METHOD_NAME = "addContactGroupItem";
            TORTEZA.Writer.CreateParams objCreateParams = null;
            long lngMiliSec = 0;
            long lngSec = 0;
            bool isSuccess = false;
            string strDestPath = "";
            
            try
            {
                objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.objGenericMsgItem = p_DistItem;

                //create the normal item to the writer
                if (this.m_WriterType == Office365Export.Classes.Common.Writer.MSG || this.m_WriterType == Office365Export.Classes.Common.Writer.EML)
                {
                    long lngExportedCnt = m_objFoldExportReport.GetItemCount(p_objFolder.m_objFolderID.m_strFolderID);

                    objCreateParams.DestinationFileNameWithoutExtension = (lngExportedCnt + 1).ToString();

                    objCreateParams.DestinationFolderPath = Path.Combine(this.m_objExpThrdParams.m_strDestFoldPath, RemoveInvalidCharsFromFileName(p_objFolder.m_folderPath.Trim(new char[] { '\\' })).Replace('\\', Path.DirectorySeparatorChar));
                    strDestPath = Common.GetShortFilePathIfExceedsLongPath(Path.Combine(objCreateParams.DestinationFolderPath, objCreateParams.DestinationFileNameWithoutExtension + ".vcf"));
                    objCreateParams.DestinationFileNameWithoutExtension = Path.GetFileNameWithoutExtension(strDestPath);
                    objCreateParams.DestinationFolderPath = Path.GetDirectoryName(strDestPath).TrimEnd(new char[] { '\\' });

                    if (m_objWriterMgr.m_vCardWriterObj.AddItem(p_objFolder, objCreateParams))
                    {
                        isSuccess = true;
                    }
                }
                else
                {
                    //create the normal item to the writer                                
                    if (m_objWriterMgr.m_WriterObj.AddItem(p_objFolder, objCreateParams))
                    {
                        isSuccess = true;
                    }
                }

                if (isSuccess)
                {
                    //increment the counter of folder & overall as well.

                    m_iContactCnt++;
                    m_iFolderExportCount++;

                    m_lngExportedBytes += p_DistItem.Size;

                    //updation the status during export.
                    lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    lngSec = lngMiliSec / 1000;
                    updateCount(m_iContactCnt, "Contacts", m_CurrentFilePath, lngSec);
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 1, 0);
                }
                else
                {
                    m_iFoldFailCount++;
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 0, 1);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }

        }

        //add journalitem to the writer
        private void addJournalItem(JournalItem p_objJournal, TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            // Journals always go to the main writer; a false result from AddItem leaves the
            // counters and the folder report unchanged.
            string METHOD_NAME = "addJournalItem";
            TORTEZA.Writer.CreateParams objCreateParams = null;
            long lngMiliSec = 0;
            long lngSec = 0;
            
            try
            {
                objCreateParams = new TORTEZA.Writer.CreateParams();
                objCreateParams.objGenericMsgItem = p_objJournal;
                //create the normal item to the writer                                
                if (m_objWriterMgr.m_WriterObj.AddItem(p_objFolder, objCreateParams))
                {
                    m_iJournalCnt = m_iJournalCnt + 1;
                    m_iFolderExportCount++;

                    m_lngExportedBytes += p_objJournal.Size;

                    //updation the status during export.
                    lngMiliSec = m_objStopWatch.ElapsedMilliseconds;
                    lngSec = lngMiliSec / 1000;
                    updateCount(m_iJournalCnt, "Journals", m_CurrentFilePath, lngSec);
                    m_objFoldExportReport.UpdateCount(p_objFolder.m_objFolderID.m_strFolderID, 0, 1, 0);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        //to generate the file name of an item as per the selected naming convention
        private string getNamingConventionString(string p_strSubject, string p_strFrom, DateTime p_objDate, string p_strFolderID)
        {
            // Returns an empty string when naming is off, the pattern is empty or unlisted, or an
            // exception occurs; callers then fall back to a number. A missing subject or sender
            // becomes no subject or no sender, and a date on DateTime.MinValue's day becomes no
            // date.
            string METHOD_NAME = "getNamingConventionString";
            string strFileName = "";
            string strNoSubject = "no subject";
            string strNoSender = "no sender";
            string strNoDate = "no date";

            try
            {
                if (m_objExpThrdParams.IsNamingConvetion && !string.IsNullOrEmpty(m_objExpThrdParams.NamingConventionPattern))
                {
                    string strSubject = !string.IsNullOrEmpty(p_strSubject) ? p_strSubject : strNoSubject;
                    string strFrom = !string.IsNullOrEmpty(p_strFrom) ? p_strFrom : strNoSender;
                    bool isValidDate = p_objDate.Date != DateTime.MinValue && p_objDate.Date != DateTime.MaxValue;
                    // The pattern labels use hyphens, but the dates are written with underscores,
                    // as dd_MM_yyyy and yyyy_MM_dd.
                    string strDateDMY = isValidDate ? p_objDate.ToString("dd_MM_yyyy") : strNoDate;
                    string strDateYMD = isValidDate ? p_objDate.ToString("yyyy_MM_dd") : strNoDate;

                    switch (m_objExpThrdParams.NamingConventionPattern)
                    {
                        case "Subject":
                            strFileName = strSubject;
                            break;
                        case "Subject_From":
                            strFileName = strSubject + "_" + strFrom;
                            break;
                        case "Subject_Date(DD-MM-YYYY)":
                            strFileName = strSubject + "_" + strDateDMY;
                            break;
                        case "Subject_From_Date(DD-MM-YYYY)":
                            strFileName = strSubject + "_" + strFrom + "_" + strDateDMY;
                            break;
                        case "Date(DD-MM-YYYY)_From_Subject":
                            strFileName = strDateDMY + "_" + strFrom + "_" + strSubject;
                            break;
                        case "Date(DD-MM-YYYY)_Subject":
                            strFileName = strDateDMY + "_" + strSubject;
                            break;
                        case "Date(YYYY-MM-DD)_Subject":
                            strFileName = strDateYMD + "_" + strSubject;
                            break;
                        case "Date(YYYY-MM-DD)_Subject_From":
                            strFileName = strDateYMD + "_" + strSubject + "_" + strFrom;
                            break;
                        case "Autoincrement":
                            // Autoincrement ignores subject, sender and date and uses the folder's
                            // count from the report plus one.
                            long lngExportedCnt = m_objFoldExportReport.GetItemCount(p_strFolderID);
                            strFileName = (lngExportedCnt + 1).ToString();
                            break;
                        default:
                            break;
                    }

                    // Leading and trailing underscores are trimmed and backslashes replaced, so a
                    // subject of _Q3 plan_ under the Subject pattern gives Q3 plan. Other invalid
                    // characters are left for the callers' filters.
                    strFileName = strFileName.Trim(new char[] { '_' });
                    strFileName = strFileName.Replace('\\', '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }

            return strFileName;
        }

        //update the progress bar
        private void updateCount(int p_MailCount, string p_ItemColName, string p_CurrentFilePath, long p_TimeInSeconds)
        {
            // A thin wrapper that raises eUpdateCount when it has subscribers and logs any
            // exception a handler throws.
            string METHOD_NAME = "UpdateCount";

            try
            {
                // call the callback function
                if (eUpdateCount != null)
                    eUpdateCount(p_MailCount, p_ItemColName, p_CurrentFilePath, p_TimeInSeconds);

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace: " + ex.StackTrace);
            }
        }

        //m_objReaderManager eventfolderfound
        private void m_objReaderMgr_eveFolderFound(object p_obj)
        {
            // Registers each reported folder: it rewrites the path, adds a row to the folder
            // report, stores the folder in the dictionary by ID and creates it in the output.
            // Folders whose parent ID equals their mailbox ID are ignored entirely.
            string METHOD_NAME = "m_objReaderMgr_eveFolderFound";
            TORTEZA.SysMessagingItems.Folder objFolder = null;

            try
            {
                objFolder = (TORTEZA.SysMessagingItems.Folder)p_obj;

                if (objFolder.m_objFolderID.m_objMailboxId.m_strMailboxID == objFolder.m_parentFolderID)
                    return;      
                
                /************** Max Path issue **********************/
                if (!objFolder.m_folderPath.Contains("Archive MailBox"))
                {
                    string strFolderPath = null;
                    // Outside the archive mailbox the second path level is dropped. For mailbox
                    // mb, \\mb\Top\Inbox\Sub skips five characters to Top\Inbox\Sub, keeps
                    // \Inbox\Sub from the next backslash and becomes \\mb\Inbox\Sub. A path with
                    // no backslash after that level throws, and the folder is skipped.
                    string strMailboxNaming = @"\\" + m_strMailboxName;
                    strFolderPath = objFolder.m_folderPath.Substring(strMailboxNaming.Length + 1);
                    strFolderPath = strFolderPath.Substring(strFolderPath.IndexOf(@"\"));
                    strFolderPath = strMailboxNaming + strFolderPath;
                    objFolder.m_folderPath = strFolderPath;
                }
                /************** Max Path issue **********************/


                //add the folder into the folder report
                m_objFoldExportReport.AddRow(objFolder.m_objFolderID.m_strFolderID, objFolder.m_folderPath, 0, 0, 0);


                //remove the mailbox name from the folder path for PST
                if (this.m_WriterType == Common.Writer.PST)
                {
                    // The report row above keeps the mailbox prefix. For PST the \\mb part is then
                    // removed, leaving \Inbox\Sub, which is the path stored in the dictionary and
                    // passed to the writer.
                    string strBaseNaming = @"\\" + m_strMailboxName;
                    objFolder.m_folderPath = objFolder.m_folderPath.Substring(strBaseNaming.Length);
                }

                // Locked because the writer thread reads the dictionary while the reader keeps
                // adding. A repeated folder ID keeps its first Folder object but is still added to
                // the report and the writer again.
                lock (m_objFolderDictionary)
                if (!m_objFolderDictionary.ContainsKey(objFolder.m_objFolderID.m_strFolderID))
                {
                    m_objFolderDictionary.Add(objFolder.m_objFolderID.m_strFolderID, objFolder);
                }

                // For EML, every folder type except calendar and contacts is created as a
                // directory by the writer manager. For MSG, calendar and contacts folders get no
                // folder call, because their .ics and .vcf files are written straight to paths.
                // All other folders go to the main writer when it exists.
                if (this.m_WriterType == Common.Writer.EML || (this.m_WriterType == Common.Writer.MSG && (objFolder.m_FolderType == TORTEZA.SysMessagingItems.FolderType.Calendar || objFolder.m_FolderType == TORTEZA.SysMessagingItems.FolderType.Contacts)))
                {
                    if (objFolder.m_FolderType != TORTEZA.SysMessagingItems.FolderType.Calendar && objFolder.m_FolderType != TORTEZA.SysMessagingItems.FolderType.Contacts)
                        m_objWriterMgr.AddFolder(m_objExpThrdParams.m_strDestFoldPath, objFolder);
                }
                else if (m_objWriterMgr.m_WriterObj != null)
                {
                    m_objWriterMgr.m_WriterObj.AddFolder(objFolder);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        //readermanager eventfoldercompletion
        private void m_objReaderMgr_eveFolderCompletion(object p_obj)
        {
            // Records the item total the reader reports for a finished folder and clears the
            // per-folder counters. The folder must already be in the dictionary; otherwise the
            // null folder throws, the total is not recorded and the counters keep their values.
            string METHOD_NAME = "m_objReaderMgr_eveFolderCompletion";
            TORTEZA.SysMessagingItems.FolderID objFolderId = null;
            TORTEZA.SysMessagingItems.Folder objFolder = null;
            TORTEZA.MailExaminerCommon.ClsFolderCompletion objFoldCompletion = null;
            
            try
            {
                //add into the folder report
                objFoldCompletion = p_obj as TORTEZA.MailExaminerCommon.ClsFolderCompletion;
                objFolderId = (TORTEZA.SysMessagingItems.FolderID)objFoldCompletion.m_objFolderID;

                if (m_objFolderDictionary.ContainsKey(objFolderId.m_strFolderID))
                    objFolder = m_objFolderDictionary[objFolderId.m_strFolderID];

                m_objFoldExportReport.UpdateCount(objFolder.m_objFolderID.m_strFolderID, objFoldCompletion.m_uiFolderItemsCnt, 0, 0);

                //reset the counters
                m_iFoldFailCount = 0;
                m_iFolderExportCount = 0;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        #endregion

        //to write the message to the folderreport streamwriter
        private void AddFolderReport(string p_strFolderPath, string p_strFolderCount, string p_strExportCount, string p_strFailCount)
        {
            string METHOD_NAME = "AddFolderReport";

            try
            {
                p_strFolderPath = p_strFolderPath.TrimEnd('\\');
                p_strFolderPath = p_strFolderPath.Replace(",", "_");

                if (m_objFolderReport != null)
                {
                    m_objFolderReport.WriteLine(p_strFolderPath + "," + p_strFolderCount + "," + p_strExportCount + "," + p_strFailCount);
                    m_objFolderReport.Flush();
                }

            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
    }

}
