/*
 * Exports messaging items (mail, contacts, journal entries, tasks, sticky notes and appointments)
 * into a destination folder tree. It hands each item to a converter chosen by the item's type and
 * reports each outcome through the base writer's success, failure, drive-full and
 * file-name-changed notifications. The constructor builds one helper and six converters and
 * forwards their events to the base class. AddFolder mirrors a backslash-separated folder path as
 * nested directories under the destination root. AddItem and AddFolderItems fill destination
 * defaults per item, then route it through Add, which saves it, retries a failed save once, and
 * fills the ItemInfo passed to the notification.
 */
using System;
using System.Runtime.InteropServices;

using System.Collections;


namespace MSGWriter
{
    #region PropertyDetails
    /// <summary>
    /// Holds a property name, a display name and a flag; a new instance starts with both names null
    /// and ShowInMSG true.
    /// </summary>
    class PropertyDetails
    {
        public string Name;
        public string DisplayName;
        public bool ShowInMSG;
        public PropertyDetails()
        {
            Name = null;
            DisplayName = null;
            ShowInMSG = true;
        }
    }
    #endregion

    #region Class MSGManager
    partial class MSGManager : MSGWriter
    {
        
        #region Methods
        #region Methods - Constructors
        /// <summary>
        /// Builds the helper and converters that all later calls depend on, so it has to run to
        /// completion before AddFolder, AddItem or AddFolderItems are used.
        /// </summary>
        public MSGManager(string DestinationFolderPath)
        {
            // Any exception in this block jumps to the catch below, which only logs it; fields not
            // yet assigned at that point stay null, and m_guid stays Guid.Empty.
            try
            {
               
                log4net.Config.XmlConfigurator.Configure();
                m_DestinationFolderPath = DestinationFolderPath;
                m_objMethods = new Methods();
                // Every drive-full event, from the helper and from each converter, is routed to a
                // handler that raises the same base-class drive-full notification.
                m_objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(m_objMethods_eDriveFullInfo);
                m_objMailToMSGConverter = new MailToMSGConverter();
                m_objMailToMSGConverter.eDriveFullInfo += new MailToMSGConverter.ExportDriveFullInfo(m_objMailToMSGConverter_eDriveFullInfo);
                // Only the mail converter exposes the long-path event, so only mail exports can
                // raise the file-name-changed notification.
                m_objMailToMSGConverter.eOnLongPathToExport += new MailToMSGConverter.ExportFileNameChanged(m_objMailToMSGConverter_eOnLongPathToExport);
                m_objCalendarToMSGConverter = new CalendarToMSGConverter();
                m_objCalendarToMSGConverter.eDriveFullInfo += new CalendarToMSGConverter.ExportDriveFullInfo(m_objCalendarToMSGConverter_eDriveFullInfo);
                m_ContactToMSGConverter = new ContactToMSGConverter();
                m_ContactToMSGConverter.eDriveFullInfo += new ContactToMSGConverter.ExportDriveFullInfo(m_ContactToMSGConverter_eDriveFullInfo);
                m_JournalToMSGConverter = new JournalToMSGConverter();
                m_JournalToMSGConverter.eDriveFullInfo += new JournalToMSGConverter.ExportDriveFullInfo(m_JournalToMSGConverter_eDriveFullInfo);
                m_TaskToMSGConverter = new TaskToMSGConverter();
                m_TaskToMSGConverter.eDriveFullInfo += new TaskToMSGConverter.ExportDriveFullInfo(m_TaskToMSGConverter_eDriveFullInfo);
                m_StickyNoteToMSGConverter = new StickyNoteToMSGConverter();
                m_StickyNoteToMSGConverter.eDriveFullInfo += new StickyNoteToMSGConverter.ExportDriveFullInfo(m_StickyNoteToMSGConverter_eDriveFullInfo);
                // A fresh GUID per instance, returned by GetWriterID, lets two writers be told
                // apart.
                m_guid = Guid.NewGuid();
                // The licence check runs after every converter and the GUID are already set. The
                // exception thrown on failure is caught below and only logged, so the object is
                // still constructed.
                if (!ValidateLic_MailBee())
                    throw new Exception();
            }
            catch (Exception e)
            {
                MessageClass.ObjLogger.Error("MSGManager->MSGManager :: " + e.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + e.StackTrace);
                
            }
        }

        /// <summary>
        /// Asks the licence helper whether the MailBee licence is valid, passing null as its
        /// argument. An exception from the check is logged and turned into false, so this method
        /// does not throw.
        /// </summary>
        private bool ValidateLic_MailBee()
        {
            TORTEZA.MailExaminerCommon.FileProtection objProtection = new TORTEZA.MailExaminerCommon.FileProtection();
            bool bFileGenerated = false;
            try
            {
                bFileGenerated = objProtection.IsValidMailBeeLicense(null);
                
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager ===>  ValidateLic  :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            
            
            return bFileGenerated;

        }

        
        /// <summary>
        /// Passes the mail converter's ExportFileInfo unchanged to the base file-name-changed
        /// notification. A listener's exception is logged here instead of returning into the
        /// converter.
        /// </summary>
        void m_objMailToMSGConverter_eOnLongPathToExport(TORTEZA.Writer.ExportFileInfo p_objEptFileInfo)
        {
            try
            {
                RaiseOnFileNameChanged(p_objEptFileInfo);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_objMailToMSGConverter_eOnLongPathToExport :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }

        #region m_StickyNoteToMSGConverter_eDriveFullInfo
        /// <summary>
        /// Like the other converter drive-full handlers below, this turns the converter's event
        /// into the base drive-full notification and logs, rather than rethrows, any exception a
        /// listener raises.
        /// </summary>
        void m_StickyNoteToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_StickyNoteToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        } 
        #endregion
        #region m_TaskToMSGConverter_eDriveFullInfo
        void m_TaskToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager-> m_TaskToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        } 
        #endregion
        #region m_JournalToMSGConverter_eDriveFullInfo
        void m_JournalToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_JournalToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion
        #region m_ContactToMSGConverter_eDriveFullInfo
        void m_ContactToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_ContactToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion
        #region m_objCalendarToMSGConverter_eDriveFullInfo
        void m_objCalendarToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_objCalendarToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion
        #region m_objMethods_eDriveFullInfo
        /// <summary>
        /// Unlike the converter handlers, this one has no try/catch, so an exception from the
        /// notification goes back to the point where Methods raised its event.
        /// </summary>
        void m_objMethods_eDriveFullInfo()
        {
            RaiseOnExportDriveFull();            
        }
        #endregion
        #region m_objMailToMSGConverter_eDriveFullInfo
        void m_objMailToMSGConverter_eDriveFullInfo()
        {
            try
            {
                RaiseOnExportDriveFull();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->m_objMailToMSGConverter_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
        }
        #endregion
        #endregion
        #region Methods - Public Methods
        #region AddFolder
        /// <summary>
        /// Recreates the folder's path as nested directories under m_DestinationFolderPath and
        /// returns the created flag from the last segment whose CreateFolder call returned. It
        /// returns false for a null folder, an empty path, or an exception outside the segment
        /// loop.
        /// </summary>
        public override bool AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            string f_strMethodName = "AddFolder";
            bool f_bFolderCreated = false;
            string f_strSplitChar = "";
            string[] f_strFolderNameArray = null;
            string f_strMainFolderName = null;
            try
            {
                if (p_objFolder == null)
                {
                    MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + MessageClass.ErrMsg_FoderObject_Is_Null);
                    return f_bFolderCreated;
                }
                try
                {
                    // A null or empty path is logged and returns false. A path of only backslashes
                    // such as "\" is not empty: it trims to "" and yields one empty segment that
                    // still goes to CreateFolder.
                    if (!String.IsNullOrEmpty(p_objFolder.m_folderPath))
                    {

                        f_strMainFolderName = p_objFolder.m_folderPath.Trim(new char[] { '\\' });
                        // Example: "\Inbox\Projects\" trims to "Inbox\Projects" and splits into
                        // ["Inbox", "Projects"]. Doubled separators give empty segments, so "a\\b"
                        // gives ["a", "", "b"].
                        f_strFolderNameArray = f_strMainFolderName.Split(new char[] { '\\' });

                        string l_strMainFolderCreated = m_DestinationFolderPath;
                        string[] m_DestinationFolderPathSplitArray = m_DestinationFolderPath.Split(new char[] { '\\' });
                        // A root such as "C:\" splits into ["C:", ""], two parts, and keeps its
                        // trailing backslash. "D:\Export\" splits into three parts and is trimmed
                        // to "D:\Export". A null destination throws here and is caught by the
                        // inner catch, which returns false.
                        if (m_DestinationFolderPathSplitArray.Length != 2)
                            l_strMainFolderCreated = l_strMainFolderCreated.TrimEnd(new char[] { '\\' });

                        
                        
                        // Each segment is cleaned of invalid file-name characters, then created
                        // inside the path returned for the previous segment. For the example
                        // above, this gives destination\Inbox and then destination\Inbox\Projects.
                        for (int i = 0; i < f_strFolderNameArray.Length; i++)
                        {

                            try
                            {
                                string l_strNewFolderName = m_objMethods.RemoveInvalidCharsFromFileName(f_strFolderNameArray[i]);
                                l_strMainFolderCreated = m_objMethods.CreateFolder(l_strMainFolderCreated, l_strNewFolderName, out f_bFolderCreated);
                            }
                            catch (Exception ex)
                            {
                                // When a segment fails, the parent path is not advanced, so the
                                // next segment is created under the last parent that succeeded
                                // instead of under the failed one.
                                MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + MessageClass.ErrMsg_FolderCreation_Failed);
                                continue;
                            }

                        }
                        m_DestinationFolderPathSplitArray = null;
                    }
                    else
                    {
                        MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + MessageClass.ErrMsg_FolderPath_Is_Null);
                        return f_bFolderCreated;
                    }

                }
                catch (Exception ex)
                {
                    MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + ex.Message);
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                // Clearing the parameter and locals only drops this method's references; the
                // caller's folder object is not changed.
                p_objFolder = null;
                f_strFolderNameArray = null;
                f_strMainFolderName = null;
            }

            return f_bFolderCreated;
        }
        #endregion

        #region AddItem
        /// <summary>
        /// Exports one item: fills destination defaults, saves it through Add, and raises success
        /// or failure. The return value is Add's itemCreated result.
        /// </summary>
        public override bool AddItem(TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.Writer.CreateParams p_Params)
        {
            bool f_bIterCreated = false;
            TORTEZA.Writer.ItemInfo f_InfoObj = new TORTEZA.Writer.ItemInfo();
            bool created = false;

            try
            {
                DestinationDefaults.Fill(m_DestinationFolderPath, p_objFolder, p_Params, m_objMethods);
                // The argument order matters: `created` receives Add's itemCreated result, while
                // f_bIterCreated receives the flag that Add only ever sets to false.
                Add(p_Params, ref created, ref f_bIterCreated, ref f_InfoObj);
                
                // Here success or failure is raised only when Fill and Add return normally.
                if (created == true)
                {
                    RaiseOnExportSuccess(f_InfoObj);
                }
                else
                {
                    f_InfoObj.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(f_InfoObj);
                }

                

            }
            catch (Exception ex)
            {
                // If Fill or Add throws, the error is logged and neither success nor failure is
                // raised. The method still returns whatever `created` held, which is true if the
                // save succeeded before a later step in Add threw.
                MessageClass.ObjLogger.Error("MSGManager->AddItem :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                p_objFolder = null;
                p_Params = null;
                f_InfoObj = null;
            }
            return created;
        }
        #endregion
        #region AddFolderItems

        /// <summary>
        /// Exports a batch into one folder and raises success or failure for every element. The
        /// result starts true and becomes false once any item's save fails or the loop itself
        /// throws.
        /// </summary>
        public override bool AddFolderItems(TORTEZA.SysMessagingItems.Folder p_objFolder, TORTEZA.Writer.CreateParams[] p_Params)
        {
            string f_strMethodName = "AddFolderItems";
            string l_strArrName = string.Empty;
            // retVal is passed to Add as its `created` flag. Add only ever sets that flag to
            // false, so one failed item keeps the batch result false even when later items
            // succeed.
            bool retVal = true;
            TORTEZA.Writer.ItemInfo f_InfoObj = null;
            bool is_created = false;
            try
            {
                    
                // A null p_Params array throws on Length; the outer catch handles it, so no
                // notification is raised and false is returned.
                for (int i = 0; i < p_Params.Length; i++)
                {
                    is_created = false;
                    try
                    {
                        f_InfoObj = new TORTEZA.Writer.ItemInfo();
                        // An element whose generic item is null is logged and skipped, but the
                        // finally below still raises a failure for it with an empty ItemInfo. Such
                        // an element does not change retVal.
                        if (p_Params[i].objGenericMsgItem != null)
                        {
                            DestinationDefaults.Fill(m_DestinationFolderPath, p_objFolder, p_Params[i], m_objMethods);
                            Add(p_Params[i], ref is_created, ref retVal, ref f_InfoObj);                            
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                        }
                       
                        
                    }
                    catch (Exception ex)
                    {
                        MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + ex.Message);
                        MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                    }
                    finally
                    {
                        // This runs for every element, including those that threw (for example a
                        // null p_Params[i]). Each element therefore produces exactly one success
                        // or failure notification.
                        if (is_created == true)
                        {
                            RaiseOnExportSuccess(f_InfoObj);
                        }
                        else
                        {
                            f_InfoObj.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(f_InfoObj);
                        }
                    }

                }




            }
            catch (Exception ex)
            {
                // This runs only when the loop itself throws, such as for a null array, and not
                // for per-item errors, which the inner catch absorbs.
                retVal = false;
                MessageClass.ObjLogger.Error("MSGManager->" + f_strMethodName + " :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                p_objFolder = null;
                p_Params = null;
            }

            return retVal;
        }
        #endregion
        /// <summary>
        /// Saves one item with the converter that matches its runtime type and fills f_InfoObj from
        /// the item. It sets itemCreated to the save result and clears `created` on failure; it
        /// never sets `created` to true.
        /// </summary>
        private void Add(TORTEZA.Writer.CreateParams p_Params, ref bool itemCreated, ref bool created, ref TORTEZA.Writer.ItemInfo f_InfoObj)
        {
            
            string path = null;
            TORTEZA.SysMessagingItems.Mail f_objMail = null;
            TORTEZA.SysMessagingItems.JournalItem f_objJournalItem = null;
            TORTEZA.SysMessagingItems.ContactItem f_objContactItem = null;
            TORTEZA.SysMessagingItems.TaskItem f_objTaskItem = null;
            TORTEZA.SysMessagingItems.AppointmentItem f_objAppointmentItem = null;
            TORTEZA.SysMessagingItems.NoteItem f_objNoteItem = null;
            // DiskFullContinue is reset to true before every item, and the local copy taken here
            // is what both save attempts receive.
            DiskFullContinue = true;
            bool bDiskFullContinue = DiskFullContinue;
                
            string f_FilePath;
            // Matches the full type name in lower case. Only these exact types match; any other
            // type, including a subclass, falls to the default branch. A null generic item throws
            // here.
            switch (p_Params.objGenericMsgItem.GetType().ToString().ToLower())
            {
                    
                    #region Mail
                case "torteza.sysmessagingitems.mail":
                        f_FilePath = null;
                    // The intended path is built only when both folder and file name are
                    // non-empty; otherwise OriginalFilePath stays null. Example: folder
                    // "D:\Out\Inbox" and name "Hello" give "D:\Out\Inbox\Hello" plus
                    // MessageClass.FileExtension.
                    if (p_Params != null && !string.IsNullOrEmpty(p_Params.DestinationFolderPath) && !string.IsNullOrEmpty(p_Params.DestinationFileNameWithoutExtension))
                        {
                            f_FilePath = System.IO.Path.Combine(p_Params.DestinationFolderPath, p_Params.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                        }
                    bool isFileNameChanged;
                    // The converter reports through out parameters the path it actually used and
                    // whether it had to change the file name.
                    itemCreated = m_objMailToMSGConverter.SaveMail(p_Params, out path,out isFileNameChanged, bDiskFullContinue);
                    if (!itemCreated)
                    {
                        // The retry reads the DiskFullContinue property, not the local copy. A
                        // change made to it while the first save ran therefore decides whether the
                        // one retry happens.
                        if (DiskFullContinue)
                            itemCreated = m_objMailToMSGConverter.SaveMail(p_Params, out path, out isFileNameChanged, bDiskFullContinue);

                    }
                    if (!itemCreated)
                    {
                        created = false;

                    }

                    // The item info is filled whether or not the save succeeded, so a failure
                    // notification still carries subject, type, reader ID and the out path. A null
                    // link in the ID chain throws here, after the save, and the caller catches it.
                    f_objMail = (TORTEZA.SysMessagingItems.Mail)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = f_objMail.Subject;
                    f_InfoObj.Type = TORTEZA.Writer.ItemType.Mail;
                    f_InfoObj.EmlPath = f_objMail.m_strEMLFilePath;
                    f_InfoObj.SavedFilePath = path;
                    f_InfoObj.ReaderID = f_objMail.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    // Only mail records its EML path, the file-name-changed flag and the intended
                    // original path next to the saved path. The other item types fill only
                    // subject, type, saved path and reader ID.
                    f_InfoObj.FileNameChanged = isFileNameChanged;
                    f_InfoObj.OriginalFilePath = f_FilePath;
                    break;
                    #endregion
                    #region Contact
                case "torteza.sysmessagingitems.contactitem":

                    // Contacts, journal entries, tasks, notes and appointments follow the same
                    // pattern as mail: one save, one retry while DiskFullContinue is true, then
                    // `created` is cleared on failure.
                    itemCreated = m_ContactToMSGConverter.SaveContact(p_Params, out path, bDiskFullContinue);
                    if (!itemCreated)
                    {
                        if (DiskFullContinue)
                            itemCreated = m_ContactToMSGConverter.SaveContact(p_Params, out path, bDiskFullContinue);
                    }
                    if (!itemCreated)
                    {
                        created = false;

                    }
                    f_objContactItem = (TORTEZA.SysMessagingItems.ContactItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = f_objContactItem.Subject;
                    f_InfoObj.Type = TORTEZA.Writer.ItemType.Contact;
                    f_InfoObj.SavedFilePath = path;
                    f_InfoObj.ReaderID = f_objContactItem.Contact_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;
                    #endregion
                    #region Journal
                case "torteza.sysmessagingitems.journalitem":
                    itemCreated = m_JournalToMSGConverter.SaveJournal(p_Params, out path, bDiskFullContinue);
                    if (!itemCreated)
                    {
                        if (DiskFullContinue)
                            itemCreated = m_JournalToMSGConverter.SaveJournal(p_Params, out path, bDiskFullContinue);
                    }
                    if (!itemCreated)
                    {
                        created = false;

                    }
                    f_objJournalItem = (TORTEZA.SysMessagingItems.JournalItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = f_objJournalItem.Subject;
                    f_InfoObj.Type = TORTEZA.Writer.ItemType.Journal;
                    f_InfoObj.SavedFilePath = path;
                    f_InfoObj.ReaderID = f_objJournalItem.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;
                    #endregion
                    #region Task
                case "torteza.sysmessagingitems.taskitem":
                    itemCreated = m_TaskToMSGConverter.SaveTask(p_Params, out path, bDiskFullContinue);
                    if (!itemCreated)
                    {
                        if (DiskFullContinue)
                            itemCreated = m_TaskToMSGConverter.SaveTask(p_Params, out path, bDiskFullContinue);
                    }
                    if (!itemCreated)
                    {
                        created = false;

                    }
                    f_objTaskItem = (TORTEZA.SysMessagingItems.TaskItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = f_objTaskItem.Subject;
                    f_InfoObj.Type = TORTEZA.Writer.ItemType.TasK;
                    f_InfoObj.SavedFilePath = path;
                    f_InfoObj.ReaderID = f_objTaskItem.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;
                    #endregion
                    #region StickyNote
                case "torteza.sysmessagingitems.noteitem":
                    itemCreated = m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out path, bDiskFullContinue);
                    if (!itemCreated)
                    {
                        if (DiskFullContinue)
                            itemCreated = m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out path, bDiskFullContinue);
                    }
                    if (!itemCreated)
                    {
                        created = false;

                    }
                    f_objNoteItem = (TORTEZA.SysMessagingItems.NoteItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = f_objNoteItem.Subject;
                    f_InfoObj.Type = TORTEZA.Writer.ItemType.Note;
                    f_InfoObj.SavedFilePath = path;
                    f_InfoObj.ReaderID = f_objNoteItem.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;
                    #endregion
                    #region Apointment
                case "torteza.sysmessagingitems.appointmentitem":
                    itemCreated = m_objCalendarToMSGConverter.SaveCalendar(p_Params, out path, bDiskFullContinue);
                    if (!itemCreated)
                    {
                        if (DiskFullContinue)
                            itemCreated = m_objCalendarToMSGConverter.SaveCalendar(p_Params, out path, bDiskFullContinue);
                    }
                    if (!itemCreated)
                    {
                        created = false;

                    }
                    f_objAppointmentItem = (TORTEZA.SysMessagingItems.AppointmentItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = f_objAppointmentItem.Subject;
                    f_InfoObj.Type = TORTEZA.Writer.ItemType.Appointment;
                    f_InfoObj.SavedFilePath = path;
                    f_InfoObj.ReaderID = f_objAppointmentItem.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;
                    #endregion
                    #region Default
                // An unrecognised type is logged and reported as not created. f_InfoObj is left
                // unfilled, so the caller's failure notification carries only the error text it
                // adds.
                default:
                    itemCreated = false;
                    created = false;
                    MessageClass.ObjLogger.Error("MSGManager->Add :: " + MessageClass.ErrMsg_Invalid_GenericItem);
                    break;
                    #endregion
            }
            // Clearing these typed references only affects locals; the items themselves stay
            // reachable through p_Params.
            f_objMail = null;
            f_objContactItem = null;
            f_objJournalItem = null;
            f_objTaskItem = null;
            f_objNoteItem = null;
            f_objAppointmentItem = null;
        }

        #region GetWriterID
        /// <summary>
        /// Returns the GUID made in the constructor. It is fixed for the life of this instance and
        /// is Guid.Empty if construction failed before it was assigned.
        /// </summary>
        public override Guid GetWriterID()
        {
            return this.m_guid;
        }
        #endregion        
        #endregion
        #endregion

        #region Private Data Members
        #region Private Data Members - Objects
        /// <summary>
        /// Helper used to clean file-name characters and create folders, and passed to
        /// DestinationDefaults.Fill for each item.
        /// </summary>
        private Methods m_objMethods;
        private MailToMSGConverter m_objMailToMSGConverter;
        private CalendarToMSGConverter m_objCalendarToMSGConverter;
        private ContactToMSGConverter m_ContactToMSGConverter;
        private JournalToMSGConverter m_JournalToMSGConverter;
        private TaskToMSGConverter m_TaskToMSGConverter;
        private StickyNoteToMSGConverter m_StickyNoteToMSGConverter;
        #endregion
        #region Private Data Members - Strings
        /// <summary>
        /// Root folder given to the constructor. AddFolder builds directories under it, and every
        /// item's defaults are filled from it.
        /// </summary>
        private string m_DestinationFolderPath;
        #endregion
        #region Private Data Members - Guid
        private Guid m_guid;
        #endregion
        #endregion
    }
    #endregion
}
