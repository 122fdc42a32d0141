/*
 * Wraps a mailbox reader that is loaded at run time and passes what it finds on to the form.
 * IntializeReader looks up the reader's factory class and DLL by name in an encrypted XML list
 * next to the executable, has the TORTEZA reader manager build the reader, and subscribes to its
 * events. Item events of every type are funnelled into the single eveItemFound event, while
 * folders, folder completion and progress each have their own event. Scan, stop, resume, reset,
 * serialize and error-code calls act on the stored reader and do nothing until a reader has
 * loaded, and failures are logged rather than thrown.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using log4net;
using SysFramework;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.ReaderManager;
using TORTEZA.MailExaminerCommon;
using Office365Export.Classes;
using TORTEZA.SysMessagingItems;

namespace Office365Export.Model
{
    /// <summary>
    /// Holds the export mailbox reader methods and events
    /// </summary>
    class ReaderManager
    {
        #region Data Members
        /// <summary>
        /// Prefix written before the method name in each error log line of this class, so log
        /// entries read as AppManager-&gt;MethodName.
        /// </summary>
        private string CLASS_NAME = "AppManager";
        #endregion


        #region Public Events

        public delegate void ItemFound(object p_obj);

        /// <summary>
        /// Raised for each mail, task, journal, distribution list, contact, appointment and
        /// calendar entry the reader reports; subscribers get the item as a plain object and must
        /// test its type themselves.
        /// </summary>
        public event ItemFound eveItemFound;

        public delegate void FolderFound(object p_obj);

        /// <summary>
        /// Raised for each folder the reader reports, with the folder object passed on unchanged.
        /// </summary>
        public event FolderFound eveFolderFound;

        public delegate void UpdatePercentage(int p_iPercentatge);

        /// <summary>
        /// Raised with each progress value the reader reports; the value is forwarded as received,
        /// with no range check or clamping here.
        /// </summary>
        public event UpdatePercentage eveUpdatePercentage;

        public delegate void FolderCompletion(object p_obj);

        /// <summary>
        /// Raised when the reader reports that every item of a folder has been read, carrying the
        /// ClsFolderCompletion details.
        /// </summary>
        public event FolderCompletion eveFolderCompletion;
        #endregion

        #region Data Members
        /// <summary>
        /// Class for Logging
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("AppManager");
        /// <summary>
        /// The loaded reader. It is set only by IntializeReader and cleared by ReleaseReader, and
        /// each operation below checks it for null, so calls made before a successful load or after
        /// release do nothing.
        /// </summary>
        private ICloudReader m_Reader2Obj = null;
        /// <summary>
        /// Settings file used by SerializeReader and DeSerializeReader; it stays empty until
        /// SerializeReader first runs and is then reused for the life of this instance.
        /// </summary>
        private string m_SerializeFilePath = "";
        #endregion

        #region Methods

        /// <summary>
        /// Default Constructor
        /// </summary>
        public ReaderManager()
        {
        }

        /// <summary>
        /// Function to Load Reader Form
        /// </summary>
        internal bool IntializeReader(object[] p_ObjArr, string p_ReaderName)
        {
            const string METHOD_NAME = "IntializeReader";
            string readerDllPath = "";
            string factoryClassName = "";
            string dllName = "";
            // Stays false unless a reader object was actually created and its events wired, so a
            // failed lookup, a failed load or an exception all return false.
            bool b_Ret = false;
            TORTEZA.ReaderManager.ReaderManager readManager = null;

            try
            {
                readManager = new TORTEZA.ReaderManager.ReaderManager();

                // If no matching entry is found, both names come back as empty strings and the
                // load below proceeds with them.
                GetClassNameFromReaderXMLFile(p_ReaderName, out factoryClassName, out dllName);
                // The reader DLL is expected in the same folder as the running assembly, not on a
                // search path.
                readerDllPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), dllName);
                // An explicit cast, so a loaded object that does not implement ICloudReader throws
                // InvalidCastException, which the catch below logs and turns into a false result.
                m_Reader2Obj = (ICloudReader)readManager.GetReader(readerDllPath, factoryClassName, p_ObjArr);

                // A null reader from GetReader casts without error, so this check is what keeps
                // the result false in that case.
                if (m_Reader2Obj != null)
                {
                    // Events are wired before returning true so no item raised during a later Scan
                    // is missed by the form.
                    RegisterReaderEvents(m_Reader2Obj);
                    b_Ret = true;
                }
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }

            return b_Ret;
        }

        /// <summary>
        /// Resolves a reader name to the factory class name and DLL file name listed for it in the
        /// reader XML; both outputs are empty strings when the file is missing, cannot be decrypted
        /// into text, has no match, or an exception occurs.
        /// </summary>
        private void GetClassNameFromReaderXMLFile(string p_ReaderName, out string p_FactoryClassName, out string p_DllName)
        {
            const string METHOD_NAME = "GetClassNameFromReaderXMLFile";

            p_FactoryClassName = "";
            p_DllName = "";

            FileProtection objFileProtection = null;
            XmlDocument xmlDoc = null;

            try
            {
                // The list is read from an XML subfolder beside the running assembly, with the
                // file name taken from ResourceFile.
                string xmlPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "XML", ResourceFile.READER_XML_NAME);

                if (File.Exists(xmlPath))
                {
                    objFileProtection = new FileProtection();
                    // The file is stored encrypted and decrypted to an XML string in memory; an
                    // empty result skips parsing entirely.
                    string strXml = objFileProtection.DecryptXMLFile(xmlPath);

                    if (!string.IsNullOrEmpty(strXml))
                    {
                        xmlDoc = new XmlDocument();
                        xmlDoc.LoadXml(strXml);

                        XmlNodeList readerNodeList = xmlDoc.GetElementsByTagName(ResourceFile.READER_XML_TAG_NAME);
                        foreach (XmlNode readerXmlNode in readerNodeList)
                        {
                            // An entry is considered only if it has all three attributes, name,
                            // DLL and class name; entries missing any of them are skipped instead
                            // of causing a null reference.
                            if (readerXmlNode != null && readerXmlNode.Name.ToLower() == ResourceFile.READER_XML_TAG_NAME.ToLower()
                                && readerXmlNode.Attributes[Common.RdrWriXMlAttributes.Name] != null && readerXmlNode.Attributes[Common.RdrWriXMlAttributes.Dll] != null &&
                                readerXmlNode.Attributes[Common.RdrWriXMlAttributes.ClassName] != null)
                            {
                                // Names are compared case-insensitively, so a request for
                                // "ReaderA" matches an entry named "readera"; the break means the
                                // first matching entry wins when names repeat.
                                if (readerXmlNode.Attributes[Common.RdrWriXMlAttributes.Name].Value.ToLower() ==
                                    p_ReaderName.ToLower())
                                {
                                    p_FactoryClassName = readerXmlNode.Attributes[Common.RdrWriXMlAttributes.ClassName].Value;
                                    p_DllName = readerXmlNode.Attributes[Common.RdrWriXMlAttributes.Dll].Value;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// Function to register derived class events
        /// </summary>
        /// <param name="p_objReader">derived class object</param>
        private void RegisterReaderEvents(IReader2 p_objReader)
        {
            const string METHOD_NAME = "RegisterReaderEvents";

            try
            {
                // Each handler is removed before it is added; removing a handler that is not
                // attached does nothing, so calling this twice on the same reader still leaves
                // exactly one subscription per event and items are not forwarded twice.
                p_objReader.eGetMailbox -= p_objReader_eGetMailbox;
                p_objReader.eGetMailbox += new MailboxFound(p_objReader_eGetMailbox);

                p_objReader.eGetFolder -= p_objReader_eGetFolder;
                p_objReader.eGetFolder += new TORTEZA.Reader.FolderFound(p_objReader_eGetFolder);

                p_objReader.eGetMail -= p_objReader_eGetMail;
                p_objReader.eGetMail += new MailFound(p_objReader_eGetMail);

                p_objReader.eventTaskFound -= p_objReader_eventTaskFound;
                p_objReader.eventTaskFound += new TaskFound(p_objReader_eventTaskFound);

                p_objReader.eventJournalFound -= p_objReader_eventJournalFound;
                p_objReader.eventJournalFound += new JournalFound(p_objReader_eventJournalFound);

                p_objReader.eventDistListFound -= p_objReader_eventDistListFound;
                p_objReader.eventDistListFound += new DistributionListFound(p_objReader_eventDistListFound);

                p_objReader.eventContactFound -= p_objReader_eventContactFound;
                p_objReader.eventContactFound += new ContactFound(p_objReader_eventContactFound);

                p_objReader.eventCalendarFound -= p_objReader_eventCalendarFound;
                p_objReader.eventCalendarFound += new CalendarFound(p_objReader_eventCalendarFound);

                p_objReader.eGetPercentage -= p_objReader_eGetPercentage;
                p_objReader.eGetPercentage += new TORTEZA.Reader.UpdatePercentage(p_objReader_eGetPercentage);

                p_objReader.eFolderItemsCompletion -= p_objReader_eFolderItemsCompletion;
                // The calendar-entry event belongs to ICloudReader rather than IReader2, so the
                // reader is cast back before subscribing; an exception partway through leaves the
                // earlier subscriptions in place.
                p_objReader.eFolderItemsCompletion += new FolderItemsCompletion(p_objReader_eFolderItemsCompletion);

                ((ICloudReader)p_objReader).eveCalendarEntry -= this.ReaderManager_eveCalendarEntry;
                ((ICloudReader)p_objReader).eveCalendarEntry += this.ReaderManager_eveCalendarEntry;
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a calendar entry as an ordinary found item; the calendar name and user name the
        /// reader supplies are not passed on.
        /// </summary>
        private void ReaderManager_eveCalendarEntry(object p_objCalendar,string p_strCalendarName, string p_Username)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objCalendar);
            }
        }

        /// <summary>
        /// Forwards a found calendar entry
        /// </summary>
        /// <param name="p_objCalendar"></param>
        private void p_objReader_eveCalendarEntry(object p_objCalendar)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objCalendar);
            }
        }

        private void p_objReader_eGetMailbox(object p_obj)
        {
        }

        /// <summary>
        /// calls when all items of a folder are read
        /// </summary>
        /// <param name="p_ClsFolderCompletion">folder completion details</param>
        private void p_objReader_eFolderItemsCompletion(ClsFolderCompletion p_ClsFolderCompletion)
        {
            const string METHOD_NAME = "p_objReader_eFolderItemsCompletion";
            try
            {
                // A handler exception here is logged and not passed back to the reader that raised
                // the completion.
                if (eveFolderCompletion != null)
                    eveFolderCompletion(p_ClsFolderCompletion);
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// Forwards a found appointment item
        /// </summary>
        /// <param name="p_objAppointment">Appointment Item</param>
        private void p_objReader_eventCalendarFound(AppointmentItem p_objAppointment)
        {
            // Appointments are raised through the same event as every other item type.
            if (eveItemFound != null)
            {
                eveItemFound(p_objAppointment);
            }
        }

        /// <summary>
        /// Forwards the reading percentage
        /// </summary>
        /// <param name="p_iPercentatge"></param>
        private void p_objReader_eGetPercentage(int p_iPercentatge)
        {
            // No subscriber means the progress value is simply dropped.
            if (eveUpdatePercentage != null)
            {
                eveUpdatePercentage(p_iPercentatge);
            }
        }

        /// <summary>
        /// Forwards a found Contact item
        /// </summary>
        /// <param name="p_objContact"></param>
        private void p_objReader_eventContactFound(ContactItem p_objContact)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objContact);
            }
        }

        /// <summary>
        /// Forwards a found DistList item
        /// </summary>
        /// <param name="p_objDistList"></param>
        private void p_objReader_eventDistListFound(DistListItem p_objDistList)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objDistList);
            }
        }

        /// <summary>
        /// Forwards a found Journal item
        /// </summary>
        /// <param name="p_objJournal"></param>
        private void p_objReader_eventJournalFound(JournalItem p_objJournal)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objJournal);
            }
        }

        /// <summary>
        /// Forwards a found Task item
        /// </summary>
        /// <param name="p_objTask"></param>
        private void p_objReader_eventTaskFound(TaskItem p_objTask)
        {
            if (eveItemFound != null)
            {
                eveItemFound(p_objTask);
            }
        }

        /// <summary>
        /// Forwards a found mail item
        /// </summary>
        /// <param name="p_obj">Mail Item</param>
        private void p_objReader_eGetMail(object p_obj)
        {
            // Unlike the other item forwards, any exception thrown by an eveItemFound subscriber
            // while handling a mail item is discarded here without logging; in the task, journal,
            // contact, list and appointment forwards it goes back to the reader.
            try
            {
                if (eveItemFound != null)
                {
                    eveItemFound(p_obj);
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Forwards a found mail folder
        /// </summary>
        /// <param name="p_obj">Mail Folder</param>
        private void p_objReader_eGetFolder(object p_obj)
        {
            // Folders go through eveFolderFound, not eveItemFound, so form code can tell
            // containers from items.
            if (eveFolderFound != null)
            {
                eveFolderFound(p_obj);
            }

        }

        /// <summary>
        /// function call from form to start reading task
        /// </summary>
        /// <param name="p_objScanParams">Scan param instatnce,which hold type,destination</param>
        internal void StartScan(ScanParams p_objScanParams)
        {
            const string METHOD_NAME = "StartScan";
            try
            {
                // Without a loaded reader the scan request is ignored silently and nothing is
                // logged.
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj.Scan(p_objScanParams);
                }
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// function call from form to stop reading task
        /// </summary>
        internal void StopReader()
        {
            const string METHOD_NAME = "StopReader";
            try
            {
                // Stopping when no reader is loaded is a no-op.
                if (m_Reader2Obj != null)
                    m_Reader2Obj.StopProcess();
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// Function to Store Reader Settings
        /// </summary>
        internal void SerializeReader()
        {

            const string METHOD_NAME = "SerializeReader";
            string serializeFolderPath = "";
            try
            {
                // The file path is generated once, on the first call, as a new GUID-named .dat
                // file in the temp folder beside the assembly, e.g. <app
                // folder>\<TEMP_FOLDER_NAME>\<guid>.dat; later calls overwrite the same file.
                if (string.IsNullOrEmpty(m_SerializeFilePath))
                {
                    serializeFolderPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), ResourceFile.TEMP_FOLDER_NAME);
                    m_SerializeFilePath = Path.Combine(serializeFolderPath, Guid.NewGuid().ToString() + ".dat");
                }

                // The path is created even when no reader is loaded, so a later load on this
                // instance still writes to the same file.
                if (m_Reader2Obj != null)
                    m_Reader2Obj.Serialize(m_SerializeFilePath);
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// Function to Retrieve Reader Settings
        /// </summary>
        internal void DeSerializeReader()
        {

            const string METHOD_NAME = "DeSerializeReader";
            try
            {
                // Reads from the path SerializeReader created, so SerializeReader must have run
                // first on this instance; otherwise the empty path is what gets passed to
                // DeSerialize.
                if (m_Reader2Obj != null)
                    m_Reader2Obj.DeSerialize(m_SerializeFilePath);
            }
            catch (Exception e)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + e.Message);
                m_objLogFile.Error("Stack Trace : " + e.StackTrace);
            }
        }

        /// <summary>
        /// Function to Reset Reader Settings
        /// </summary>
        internal void ResetReader()
        {

            const string METHOD_NAME = "ResetReader";
            try
            {
                // Reset acts on the reader in place; this class keeps the same reader object and
                // its event subscriptions.
                if (m_Reader2Obj != null)
                    m_Reader2Obj.Reset();
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// function to release instance used in this class
        /// </summary>
        internal void ReleaseReader()
        {
            const string METHOD_NAME = "ReleaseReader";
            try
            {
                // Only the reference is dropped; the subscriptions made in RegisterReaderEvents
                // are not removed, and afterwards every operation here is a no-op until
                // IntializeReader succeeds again.
                if (m_Reader2Obj != null)
                {
                    m_Reader2Obj = null;
                }
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }

        }

        /// <summary>
        /// to resume all the suspended threads
        /// </summary>
        public void Resume()
        {
            const string METHOD_NAME = "Resume";
            try
            {
                // Resuming with no reader loaded does nothing.
                if (m_Reader2Obj != null)
                    m_Reader2Obj.Resume();
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + " : " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        /// <summary>
        /// to get last error code from reader engine
        /// </summary>
        /// <param name="ErrorMsg"></param>
        /// <param name="ErrorCode"></param>
        internal void GetLastErrorCode(out string ErrorMsg, out int ErrorCode)
        {
            const string METHOD_NAME = "GetLastErrorCode";
            // Callers get an empty message and code 0 when no reader is loaded or the call fails,
            // so 0 cannot by itself tell "no error" apart from "no reader".
            ErrorMsg = "";
            ErrorCode = 0;
            try
            {
                if (m_Reader2Obj != null)
                {
                    // The reader returns the code and fills the message through its own out
                    // parameter, which is passed straight through to the caller.
                    ErrorCode = m_Reader2Obj.GetLastErrorCode(out ErrorMsg);
                }
            }
            catch (Exception p_objException)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + METHOD_NAME + ": " + p_objException.Message);
                m_objLogFile.Error("Stack Trace : " + p_objException.StackTrace);
            }
        }

        #endregion
    }
}
