/*
 * Reads an Office 365 mailbox through Exchange Web Services and reports what it finds through
 * events. Resume authenticates, then either iterates a user list or reads the admin user's own
 * mailbox (and its archive when requested) through ReadUserMailboxData. That method registers the
 * mailbox in m_UserList on first sight and binds the root or archive root folder. It counts
 * folders once per run with the recursive getFolderCount, records the root in the mailbox's
 * FolderList, and hands off to Getsubfolders. The flags m_IsStop, m_isNetConnection_notavailable
 * and m_ConnectionError, and LastErrorCode, carry stop and failure state between these calls, and
 * the private helpers save attachments, apply demo limits and record completed message ids.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using log4net;

using Microsoft.Exchange.WebServices;

using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

using TORTEZA.Reader.Reader2.ICloudReader;

namespace TORTEZA.Office365Reader
{
    /// <summary>
    /// Mail Reader for Office 365
    /// </summary>
    internal partial class Office365MailReader : TORTEZA.Reader.Reader2.ICloudReader.ICloudReader
    {
        #region Required Events for Reader2

        #region Document Failure Event

        /// <summary>
        /// Subscribers are stored in the DocumentFailureHandler delegate, so adding and removing go
        /// straight to that backing field.
        /// </summary>
        public event DocumentFailure eventDocumentFailure
        {
            add { DocumentFailureHandler += value; }
            remove { DocumentFailureHandler -= value; }
        }

        #endregion

        #region Document Found Event

        /// <summary>
        /// Subscribers are kept in DocumentFoundHandler; this accessor only combines or removes
        /// delegates on it.
        /// </summary>
        public event DocumentFound eventDocumentFound
        {
            add { DocumentFoundHandler += value; }
            remove { DocumentFoundHandler -= value; }
        }

        #endregion

        #region Mailbox Completion Event
        /// <summary>
        /// <para>this event is raised when reading of a mailbox is over</para>
        /// </summary>
        public event MailboxCompletion eventMailboxCompletion
        {
            // The handler stored here is invoked from the finally block of ReadUserMailboxData, so
            // it fires for every call, including early returns.
            add { MailboxCompletionHandler += value; }
            remove { MailboxCompletionHandler -= value; }
        }
        #endregion

        /// <summary>
        /// Eventhandler for eventccalendarfound
        /// </summary>
        public event CalendarFound eventCalendarFound
        {
            // Forwards subscriptions to the CalendarFoundHandler backing delegate.
            add { CalendarFoundHandler += value; }
            remove { CalendarFoundHandler -= value; }
        }

        /// <summary>
        /// Eventhandler for contactfound
        /// </summary>
        public event ContactFound eventContactFound
        {
            // Forwards subscriptions to the ContactFoundHandler backing delegate.
            add { ContactFoundHandler += value; }
            remove { ContactFoundHandler -= value; }
        }

        #region READ USER MAILBOX DATA
        /// <summary>
        /// This method is called from Resume.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ReadUserMailboxData(string p_O365UserID, bool p_blReadArchive = false)
        {
            Microsoft.Exchange.WebServices.Data.Folder objO365RootFolder = null;
            string strFolderName = null;
            string tempMailBoxName = null;
            string strRootFolderName = null;
            string root_Parent_ID = null;
            MailBoxrEntry tmpmailboxEntry = null;
            FolderEntry objFolderEntry = null;
            ExceptionLogger.logError("In ReadUserMailboxData", null);

            try
            {
                try
                {
                    // Values of 1 or less become 2, so "1" yields 2. A missing key makes ToString
                    // throw, and a non-numeric value makes Convert throw; both land in the catch,
                    // which sets 20.
                    m_MaxThreadCount = Convert.ToInt32(ConfigurationManager.AppSettings["MaxDegreeOfParallelism"].ToString());
                    if (m_MaxThreadCount <= 1)
                        m_MaxThreadCount = 2;
                }
                catch (Exception ex)
                {
                    m_MaxThreadCount = 20;
                }
                if (m_UserList != null)
                    ExceptionLogger.logError("User List count is ::" + m_UserList.Count, null);

                if (m_objExchangeService != null )
                {
                    #region Generate mailbox id for this user
                    // A user seen before reuses its stored mailbox, so ids stay the same across
                    // repeated Resume calls. A new user gets an id from
                    // GenerateReaderAndMailboxId, is announced once through MailboxFoundHandler,
                    // and is stored under p_O365UserID.
                    if (m_UserList.ContainsKey(p_O365UserID))
                    {
                        m_objMailbox = m_UserList[p_O365UserID].mailbox;
                    }
                    else
                    {
                        GenerateReaderAndMailboxId(p_O365UserID);
                        if (MailboxFoundHandler != null)
                            MailboxFoundHandler(m_objMailbox);

                        tmpmailboxEntry = new MailBoxrEntry();
                        tmpmailboxEntry.mailbox = m_objMailbox;
                        m_UserList.Add(p_O365UserID, tmpmailboxEntry);
                    }
                    #endregion Generate mailbox id for this user

                    // With no connection the flag is set and the method returns before any EWS
                    // call; the finally block still raises the completion event.
                    if (!CheckInternetConnection())
                    {
                        m_isNetConnection_notavailable = true;
                        return;
                    }

                    #region get ROOT FOLDER
                    // Get the root folder of the mailbox.
                    try
                    {
                        // When a stop was requested, the root stays null and the check before the
                        // folder work skips everything else.
                        if (m_IsStop == false)
                        {
                            // The archive pass binds the archive message root; the normal pass
                            // binds the mailbox message root.
                            if (p_blReadArchive)
                                objO365RootFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(m_objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.ArchiveMsgFolderRoot);
                            else
                                objO365RootFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(m_objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.MsgFolderRoot);
                        }
                    }
                    catch (Microsoft.Exchange.WebServices.Data.ServiceVersionException ex)
                    {
                        // On a ServiceVersionException the code falls back to binding the
                        // well-known Root folder.
                        try
                        {
                            if (m_IsStop == false)
                                objO365RootFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(m_objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.Root);

                        }
                        catch (Exception ex1)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadUserMailboxData::======ServiceVersionException=====:: ", ex1);
                            ExceptionLogger.logError("Stack Trace :: " + ex1.StackTrace, null);

                            // A dropped connection sets m_ConnectionError and ends this read. Any
                            // other bind error only logs and leaves the root null, so no folders
                            // are read.
                            if (IsConnectionDisconnectedExcpetion(ex1))
                            {
                                m_ConnectionError = true;
                                return;
                            }
                        }

                    }
                    catch (Microsoft.Exchange.WebServices.Data.ServiceRemoteException ex)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadUserMailboxData:: ServiceRemoteException ::", ex);

                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        // This message text is matched to set LastErrorCode to the
                        // wrong-credential code, which then goes out in the completion event.
                        if (ex.Message.Contains("The SMTP address has no mailbox associated with it."))
                            LastErrorCode = ErrorCode_Messages.MESSAGE_WRONGCREDENTIAL;
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadUserMailboxData::  ", ex);
                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        if (IsConnectionDisconnectedExcpetion(ex))
                        {
                            m_ConnectionError = true;
                            return;
                        }
                    }
                    #endregion GET ROOT FOLDER
                    FolderID objRootID = null;


                    // Folder work runs only when a root was bound and it has child folders; an
                    // empty mailbox root produces no folder events.
                    if (objO365RootFolder != null && objO365RootFolder.ChildFolderCount > 0)
                    {
                        // The count is taken on a fresh run, or on a restart that has not yet
                        // finished a count. Only the non-archive pass counts, and it adds the
                        // archive folders too when m_IsArchive is set, so the archive pass reuses
                        // that total.
                        if (m_isRestart == false || m_ISFolderCountRetrieved == false)
                        {
                            if (!p_blReadArchive)
                            {
                                // Reset before recursion, because getFolderCount only increments
                                // the shared m_Foldercount.
                                m_Foldercount = 0;
                                getFolderCount(objO365RootFolder);

                                ///attempt to read archive folder count, when archives are to be read
                                try
                                {
                                    if (m_IsArchive)
                                    {
                                        Microsoft.Exchange.WebServices.Data.Folder objRootArchiveFolder = null;
                                        // A bind failure here is only logged, so a missing archive
                                        // leaves the primary mailbox count in place.
                                        objRootArchiveFolder = Microsoft.Exchange.WebServices.Data.Folder.Bind(m_objExchangeService, Microsoft.Exchange.WebServices.Data.WellKnownFolderName.ArchiveMsgFolderRoot);
                                        getFolderCount(objRootArchiveFolder);
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                                }
                            }

                            // The count is marked done only if it was not cut short by a stop or a
                            // lost connection, so a later Resume counts again after such an
                            // interruption.
                            if (m_IsStop == false && m_isNetConnection_notavailable == false)
                                m_ISFolderCountRetrieved = true;

                            // Adds one for the root folder itself. For example, three countable
                            // subfolders give 3 from getFolderCount, and this step makes 4. On an
                            // archive pass that enters this block, only this increment runs.
                            m_Foldercount++;
                        }


                        try
                        {

                            // FolderList is keyed by the EWS folder id string. A root not yet
                            // listed gets a new FolderID built from m_GUID, the mailbox id and a
                            // fresh GUID. A listed root reuses its stored FolderID, so repeated
                            // reads keep the same id and do not announce the root again.
                            if (!m_UserList[m_objMailbox.m_strMailboxName].FolderList.ContainsKey(objO365RootFolder.Id.ToString()))
                            {
                                objRootID = new FolderID(m_GUID.ToString(), m_objMailbox.m_objMailboxID.m_strMailboxID, Guid.NewGuid().ToString());

                                tempMailBoxName = m_objMailbox.m_objMailboxID.m_strMailboxID;


                                // The archive root is renamed so its folder name and path differ
                                // from the primary root's.
                                if (p_blReadArchive)
                                    objO365RootFolder.DisplayName = "Archive MailBox";
                                strRootFolderName = objO365RootFolder.DisplayName;

                                ///Add the root folder to the list
                                strFolderName = objO365RootFolder.DisplayName;
                                root_Parent_ID = objO365RootFolder.DisplayName;

                                // For mailbox "box1" and root "Root", the C# literal "\\\\" gives
                                // two backslashes, so the path is \\box1\Root\.
                                string p_strAbsoluteFolderPath = "\\\\" + m_objMailbox.m_strMailboxName + "\\" + objO365RootFolder.DisplayName + "\\";

                                if (objRootID != null && !string.IsNullOrEmpty(tempMailBoxName) && !string.IsNullOrEmpty(strRootFolderName))
                                {
                                    // The folder is announced through FolderFoundCallback only in
                                    // this first-sight branch, after its entry has been added to
                                    // FolderList.
                                    Folder objFolder = new Folder(objRootID, m_AdminUser, tempMailBoxName, strRootFolderName);
                                    objFolder.m_folderPath = p_strAbsoluteFolderPath;

                                    objFolderEntry = new FolderEntry();
                                    objFolderEntry.Folder_id = objO365RootFolder.Id.ToString();
                                    objFolderEntry.FolderPath = p_strAbsoluteFolderPath;
                                    objFolderEntry.Folder_ID = objRootID;

                                    // Checked again before Add, because Dictionary.Add throws on a
                                    // duplicate key.
                                    if (!m_UserList[m_objMailbox.m_strMailboxName].FolderList.ContainsKey(objO365RootFolder.Id.ToString()))
                                    {
                                        m_UserList[m_objMailbox.m_strMailboxName].FolderList.Add(objO365RootFolder.Id.ToString(), objFolderEntry);
                                    }
                                    ///Add the root folder to list

                                    if (FolderFoundCallback != null)
                                        FolderFoundCallback(objFolder);
                                }
                            }
                            else
                            {
                                // On a repeat read the stored FolderID is reused, so subfolders
                                // keep the same parent id.
                                strFolderName = objO365RootFolder.DisplayName;
                                objRootID = m_UserList[m_objMailbox.m_strMailboxName].FolderList[objO365RootFolder.Id.ToString()].Folder_ID;
                            }
                        }
                        catch (Exception ex)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "-> ReadUserMailboxData() :: FolderEvent:: ", ex);
                            ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        }

                        // Recursion into the mailbox tree starts from the root. It passes the EWS
                        // id, the folder, its display name and the internal folder id string that
                        // children use as their parent.
                        if (m_IsStop == false)
                            Getsubfolders(objO365RootFolder.Id.ToString(), objO365RootFolder, strFolderName, objRootID.m_strFolderID, p_blReadArchive);
                    }
                }
            }

            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> ReadUserMailboxData() :: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            finally
            {

                ExceptionLogger.logError("Out ReadUserMailboxData", null);
                // Runs on every exit path, including the early returns above, and reports the user
                // id and the last error code.
                ClsMailboxCompletion tmpcompleteParam = new ClsMailboxCompletion();
                tmpcompleteParam.UserName = p_O365UserID;
                tmpcompleteParam.ErrorCode = (int)LastErrorCode;
                if (MailboxCompletionHandler != null)
                    MailboxCompletionHandler(tmpcompleteParam);


            }

        }


        /// <summary>
        /// Adds the countable descendants of a folder to m_Foldercount by walking depth first. It
        /// stops early on m_IsStop or when the connection is lost, and it returns nothing.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void getFolderCount(Microsoft.Exchange.WebServices.Data.Folder p_ParentFolder)
        {
            // Children are fetched in pages of 1000 at offsets 0, 1000, 2000 and so on, until
            // MoreAvailable is false. All pages are gathered before any recursion.
            int PageSize = 1000;
            int Offset = 0;
            Microsoft.Exchange.WebServices.Data.FolderView objFolderView = null;
            List<Microsoft.Exchange.WebServices.Data.Folder> lstfolders = null;
            Microsoft.Exchange.WebServices.Data.Folder objFolder = null;

            try
            {
                if (m_IsStop)
                    return;

                if (!CheckInternetConnection())
                {
                    m_isNetConnection_notavailable = true;
                    return;
                }

                objFolder = p_ParentFolder;

                // Get folders in the mailbox until all folders are read.
                bool ismorechildern = true;
                lstfolders = new List<Microsoft.Exchange.WebServices.Data.Folder>();

                while (ismorechildern)
                {
                    Microsoft.Exchange.WebServices.Data.FindFoldersResults findResults = null;

                    objFolderView = new Microsoft.Exchange.WebServices.Data.FolderView(PageSize, Offset);

                    if (objFolderView != null)
                    {
                        findResults = objFolder.FindFolders(objFolderView);

                        if (findResults != null)
                            lstfolders.AddRange(findResults);

                        ismorechildern = findResults.MoreAvailable;

                        if (ismorechildern)
                            Offset += PageSize;
                    }
                }

                foreach (Microsoft.Exchange.WebServices.Data.Folder objFolderFirst in lstfolders)
                {
                    try
                    {
                        // These folder classes, and empty or null ones, are not counted. Their
                        // children are still walked, so a configuration folder holding two mail
                        // folders adds 2.
                        if (objFolderFirst.FolderClass != "IPF.Configuration" && objFolderFirst.FolderClass != "IPF.Journal" && objFolderFirst.FolderClass != "IPF.Files" &&
                                objFolderFirst.FolderClass != "IPF.StickyNote" && objFolderFirst.FolderClass != "IPF.Contact.MOC.ImContactList" &&
                                objFolderFirst.FolderClass != "IPF.Contact.GalContacts" && objFolderFirst.FolderClass != "IPF.Contact.RecipientCache" && objFolderFirst.FolderClass != "IPF.Contact.MOC.QuickContacts" &&
                                objFolderFirst.FolderClass != "" && objFolderFirst.FolderClass != null)
                        {
                            // Stops this level at once; deeper calls also check m_IsStop on entry.
                            if (m_IsStop)
                            {
                                break;
                            }
                            m_Foldercount++;

                            // Only folders that report child folders are descended into, which
                            // saves a FindFolders call for each leaf.
                            if (objFolderFirst.ChildFolderCount > 0)
                                getFolderCount(objFolderFirst);
                        }
                        else
                        {
                            if (objFolderFirst.ChildFolderCount > 0)
                                getFolderCount(objFolderFirst);
                        }
                    }
                    catch (Exception exe)
                    {
                    }
                }

            }
            catch (Exception exe)
            {
            }
        }
        #endregion

        #region Resume
        /// <summary>
        /// Method to Resume exporting process
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool Resume()
        {
            // Clears any earlier stop request before reading. The return value is m_IsStop, so
            // true means a stop happened during this run.
            m_IsStop = false;
            //Read the users for whom to be processed.
            try
            {
                bool isauth = false;
                isauth = AuthenticateUser();

                // With a user list the work goes to IterateO365UserList. Otherwise the admin
                // user's own mailbox is read. Both branches set m_isRestart, so
                // ReadUserMailboxData recounts folders only while m_ISFolderCountRetrieved is
                // false.
                if (isauth && m_O365UserList != null && m_O365UserList.Count > 0)
                {
                    m_isRestart = true;
                    IterateO365UserList();
                }
                else
                {
                    m_isRestart = true;
                    // The primary mailbox is read first and the archive second. The archive pass
                    // relies on the folder count taken by the first pass. A failed authentication
                    // only sets the wrong-credential code.
                    if (isauth && m_objExchangeService != null)
                    {
                        ReadUserMailboxData(m_AdminUser, false);

                        if (m_downloadParams.m_blReadArchive)
                        {
                            ReadUserMailboxData(m_AdminUser, m_downloadParams.m_blReadArchive);
                        }
                    }
                    else
                        LastErrorCode = ErrorCode_Messages.MESSAGE_WRONGCREDENTIAL;
                }
            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> Resume() :: ", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }

            return m_IsStop;
        }
        #endregion
        #endregion

        #region HELPER METHODS

        #region Save Attachment
        /// <summary>
        /// Writes one attachment into tmppath under a GUID name that keeps the original extension.
        /// It loads the bytes into attachment.AsArray, returns the file path through AttchmentPath
        /// and passes an entry to _eventUpdateAttachmentEntry. On an exception AttchmentPath keeps
        /// its incoming value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void saveattachment(string attachmentName, string tmppath, Microsoft.Exchange.WebServices.Data.Attachment objExchAttach, AttachmentID objAttachID, Attachment attachment, string p_username, ref string AttchmentPath)
        {
            string AttachmentID = null;

            AttachmentEntry objAttachmentEntry = new AttachmentEntry();

            try
            {
                string FileExtension = Path.GetExtension(attachmentName);

                string PSTAttachmentFullName = Guid.NewGuid().ToString() + FileExtension;

                if (!Directory.Exists(tmppath))
                    Directory.CreateDirectory(tmppath);

                tmppath = Path.Combine(tmppath, PSTAttachmentFullName);

                // On a name clash, a suffix is appended to the previous candidate each time. If
                // "a.pdf" exists, "a_1.pdf" is tried, and then "a_1_2.pdf", because the base name
                // is taken from the last candidate.
                if (File.Exists(tmppath))
                {
                    string tmpname = tmppath;
                    long i = 1;

                    while (File.Exists(tmpname))
                    {
                        string tmpname_without_extentsion = Path.GetFileNameWithoutExtension(tmpname);

                        tmpname_without_extentsion = tmpname_without_extentsion + "_" + i;

                        string tmpoldfilename = Path.GetDirectoryName(tmpname);

                        tmpname = Path.Combine(tmpoldfilename, tmpname_without_extentsion + FileExtension);
                        i++;
                    }

                    tmppath = tmpname;
                }

                // An item attachment such as an attached message is loaded with its MIME content,
                // which is then written out. A file attachment is saved straight to the path by
                // FileAttachment.Load.
                if (objExchAttach is Microsoft.Exchange.WebServices.Data.ItemAttachment)
                {
                    ((Microsoft.Exchange.WebServices.Data.ItemAttachment)objExchAttach).Load(Microsoft.Exchange.WebServices.Data.ItemSchema.MimeContent);
                    File.WriteAllBytes(tmppath, ((Microsoft.Exchange.WebServices.Data.ItemAttachment)objExchAttach).Item.MimeContent.Content);
                }
                else
                    ((Microsoft.Exchange.WebServices.Data.FileAttachment)objExchAttach).Load(tmppath);


                // The bytes are read back from the saved file, so AsArray is set only when that
                // file exists.
                if (File.Exists(tmppath))
                    attachment.AsArray = File.ReadAllBytes(tmppath);

                // The unique id from objAttachID is the key passed to _eventUpdateAttachmentEntry
                // along with the entry.
                AttachmentID = objAttachID.GetUniqueID();

                objAttachmentEntry.Attachment_Path = tmppath;

                AttchmentPath = tmppath;

                objAttachmentEntry.attachment = attachment;

                _eventUpdateAttachmentEntry(AttachmentID, objAttachmentEntry);

            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->saveattachment() :: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            finally
            {
                objAttachmentEntry = null;
            }
        }
        #endregion

        #region EVENT METHODS

        #region f_objDownloadMail_eveCalendarFound
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objDownloadMail_eveCalendarFound(AppointmentItem Appointment)
        {
            try
            {
                // In demo mode the count of forwarded appointments is capped at m_DemoItemCount.
                // With a cap of 10, items 1 to 10 are forwarded, and the 11th sets m_IsCalCompelte
                // and is dropped.
                if (m_IsDemo == true && m_CalCount >= m_DemoItemCount)
                {
                    m_IsCalCompelte = true;
                    return;
                }

                // Incremented before forwarding, so an appointment whose handler throws is still
                // counted.
                m_CalCount++;
                if (CalendarEntryHandler != null)
                    CalendarEntryHandler(Appointment, Appointment.Subject, m_UserName);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->_eventUpdateAttachmentEntry()::  ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }
        #endregion

        #region f_objDownloadMail_eGetMail
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objDownloadMail_eGetMail(Mail p_obj)
        {
            Mail tmp_Mail = null;

            try
            {

                // The handler receives tmp_Mail, a separate Mail filled by Clone, because p_obj is
                // disposed in the finally block whatever happens.
                tmp_Mail = new Mail();
                tmp_Mail.Clone(p_obj);

                // Demo mode stops forwarding once m_DemoMailCount mails have been passed on.
                // Unlike the calendar path, it sets no completion flag, and dropped mails are
                // still disposed.
                if (m_IsDemo == true)
                {
                    if (m_MailCount >= m_DemoMailCount)
                    {
                        return;
                    }
                }

                m_MailCount++;

                if (MailFoundHandler != null)
                    MailFoundHandler(tmp_Mail);


            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->f_objDownloadMail_eGetMail()::  ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            finally
            {
                try
                {
                    // Errors from Dispose are ignored, so a failed dispose never reaches the
                    // caller.
                    p_obj.Dispose();
                }
                catch (Exception ex)
                {
                    ;
                }
                p_obj = null;
                tmp_Mail = null;
            }
        }

        #endregion

        #region _eventUpdateAttachmentEntry

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _eventUpdateAttachmentEntry(string p_AttacmentID, AttachmentEntry p_AttachmentEntry)
        {
            try
            {
                if (m_Attachmnets != null)
                {
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->_eventUpdateAttachmentEntry()::  ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            finally
            {
                p_AttacmentID = null;
                p_AttachmentEntry = null;

            }
        }


        #endregion

        #region _eventO365ItemStatus
        /// <summary>
        /// Records the outcome of one item download. A success stores its message id in
        /// m_CompletedList under a lock on the list, so concurrent callers do not overlap their Add
        /// calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _eventO365ItemStatus(bool status, string strEmailMSGID)
        {
            try
            {
                if (status == true)
                {
                    lock (m_CompletedList)
                    {
                        m_CompletedList.Add(strEmailMSGID.ToString());
                    }
                }
                else
                {
                    // A failure changes LastErrorCode to the download-failed code only when a
                    // connection error was already flagged; other failures leave the code as it
                    // was.
                    if (m_ConnectionError == true)
                    {

                        LastErrorCode = ErrorCode_Messages.MESSAGE_EMAILDOWNLOADINGFAILED;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->_eventO365ItemStatus()::  ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }
        #endregion

        #endregion

        #endregion
    }
}
