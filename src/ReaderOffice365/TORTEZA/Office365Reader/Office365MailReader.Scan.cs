/*
 * Runs one Office 365 mail scan for the reader interfaces. Scan copies the scan parameters into
 * fields and authenticates. It then either reads the admin account's own mailbox or, with
 * impersonation on, walks the user list and reads each user's mailbox through
 * ConnectToO365UserMailbox and ReadUserMailboxData. Results are reported through LastErrorCode and
 * the mailbox-completion callback, and finished users are kept in m_O365CompltedUsersList so later
 * scans skip them. StopProcess and Scan hand off m_IsStop, m_IsScanning and StopingEvent under
 * m_StopLock, so a stop request blocks until the running scan has unwound.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.Reader;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using System.Net;
using System.Collections;
using MessagingHelper;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;

namespace TORTEZA.Office365Reader
{
    partial class Office365MailReader : ICloudReader, IReader2, IReader
    {
        /// <summary>
        /// Guards m_IsScanning together with the handoff of StopingEvent and m_IsStop, so the end
        /// of Scan and StopProcess cannot both skip releasing the waiting caller.
        /// </summary>
        private readonly object m_StopLock = new object();
        /// <summary>
        /// True only while IReader.Scan is running; StopProcess reads it under m_StopLock to decide
        /// whether it must signal its own wait event or leave that to Scan's finally block.
        /// </summary>
        private bool m_IsScanning;

        /// <summary>
        /// Returns the same value that the m_ReaderGuid property reads and writes.
        /// </summary>
        Guid IReader.GetReaderGuid()
        {
            return m_GUID;
        }

        /// <summary>
        /// Clears the stop flag and the error state left by an earlier scan so the reader can scan
        /// again; m_O365CompltedUsersList is not cleared here, so users finished in earlier scans
        /// are still skipped by IterateO365UserList.
        /// </summary>
        void IReader.Reset()
        {
            m_IsStop = false;
            LastErrorCode = new ErrorCode_Messages();
            m_isNetConnection_notavailable = false; 
            m_ConnectionError = false;
        }

        /// <summary>
        /// Impersonation path of Scan: visits each user in m_O365UserList in order, reads the
        /// primary mailbox and, if requested, the archive, and records each user that was read or
        /// failed to connect as completed. A null or empty list does nothing and leaves
        /// LastErrorCode as Scan found it. An exception for one user is logged and the loop moves
        /// on to the next user, so LastErrorCode afterwards reflects the last user visited.
        /// </summary>
        private void IterateO365UserList()
        {
            try
            {
                if (m_O365UserList != null && m_O365UserList.Count > 0)
                {
                    foreach (string strUser in m_O365UserList)
                    {
                        try
                        {
                            // Each user starts with a fresh error code and no current user name,
                            // so a code from the previous user does not leak into this user's
                            // completion report.
                            LastErrorCode = new ErrorCode_Messages();
                            m_UserName = null;
                            // A lost network ends the whole walk rather than skipping one user;
                            // Scan's finally block turns the flag into
                            // ERR_CONNECT_NET_NOT_AVAILABLE and returns false.
                            if (!CheckInternetConnection())
                            {
                                m_isNetConnection_notavailable = true;
                                break;
                            }
                            // A stop request is checked here only between users, after the
                            // connectivity probe.
                            if (m_IsStop)
                            {
                                break;
                            }

                            // Users finished in an earlier scan are skipped because the list
                            // survives Reset, which lets a repeated scan carry on at the first
                            // unfinished user.
                            if (m_O365CompltedUsersList.Contains(strUser))
                            {
                                continue;
                            }

                            bool isConnected = false;
                            // m_UserName is set before connecting, so the m_strSrcFilePath
                            // property reports this user during both the connection attempt and
                            // the reading.
                            m_UserName = strUser;
                            isConnected = ConnectToO365UserMailbox(strUser); ;
                            if (!isConnected)
                            {
                                // A failed connection is reported as bad credentials for this user
                                // alone, and the walk continues with the next user.
                                LastErrorCode = ErrorCode_Messages.ERR_INVALID_UNAM_PASS;
                                ClsMailboxCompletion objMailboxCompletion = new ClsMailboxCompletion();
                                objMailboxCompletion.UserName = strUser;
                                objMailboxCompletion.ErrorCode = LastErrorCode.GetHashCode();
                                if (MailboxCompletionHandler != null)
                                    MailboxCompletionHandler(objMailboxCompletion);
                                // Recording the failed user as completed keeps later scans from
                                // retrying it, unless a stop is pending.
                                if (!this.m_O365CompltedUsersList.Contains(strUser) && !this.m_IsStop)
                                    this.m_O365CompltedUsersList.Add(strUser);
                            }
                            else if (isConnected && m_objExchangeService != null)
                            {
                                // On a non-restart scan the item counters start at zero for every
                                // user, while on a restart they carry over; in demo mode the
                                // per-type completion flags are cleared as well.
                                if (m_isRestart != true)
                                {
                                    if (m_IsDemo)
                                    {
                                        m_IsCalCompelte = false;
                                        m_IsContactComplete = false;
                                        m_IsMailComplete = false;
                                        m_IsTaskComplete = false;
                                    }
                                    m_MailCount = 0;
                                    m_CalCount = 0;
                                    m_ContactCount = 0;
                                }
                                // Reads the primary mailbox first and then the archive only if
                                // m_blReadArchive is set; the second call passes that flag, which
                                // is true at that point.
                                ReadUserMailboxData(strUser, false);
                                if (m_downloadParams.m_blReadArchive)
                                {
                                    ReadUserMailboxData(strUser, m_downloadParams.m_blReadArchive);
                                }
                                
                                // A user is marked complete only if no stop arrived while reading,
                                // so a stopped user is visited again on the next scan.
                                if (!this.m_IsStop)
                                    this.m_O365CompltedUsersList.Add(strUser);
                            }
                        }
                        catch (Exception exp)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "-> IterateO365UserList() ::Foreach " , exp);
                            ExceptionLogger.logError("Stack Trace :: " + exp.StackTrace, null);
                        }
                    }
                    // After the walk, any code other than the five listed is normalised to
                    // ERR_NONE, which Scan's finally block then turns into
                    // SUCCESS_MAILBOX_READ_COMPLETE. For example, if the last user leaves a code
                    // outside this list, the scan ends as a success. If the last user failed to
                    // connect, ERR_INVALID_UNAM_PASS survives and Scan also raises a completion
                    // for the admin user.
                    if (!m_IsStop && (LastErrorCode != ErrorCode_Messages.SUCCESS_USER_NO_DATA && LastErrorCode != ErrorCode_Messages.ERR_MB_READ_TIMEOUT && LastErrorCode != ErrorCode_Messages.ERR_CONNECT_NET_NOT_AVAILABLE && LastErrorCode != ErrorCode_Messages.ERR_INVALID_UNAM_PASS && LastErrorCode != ErrorCode_Messages.ERR_NONE))
                    {
                        LastErrorCode = ErrorCode_Messages.ERR_NONE;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> IterateO365UserList() :: " , ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }


        /// <summary>
        /// Probes connectivity by resolving a fixed host name through DNS, and any exception,
        /// including a failed lookup, yields false. Only name resolution is tested, not a route to
        /// the Office 365 service.
        /// </summary>
        private bool InternetConnection()
        {
            try
            {
                System.Net.IPHostEntry ipEntry = System.Net.Dns.GetHostEntry("www.google.com");

                return true;
            }
            catch
            {
                return false;
            }

        }
        /// <summary>
        /// Used by Scan and IterateO365UserList to tell a network outage apart from bad
        /// credentials; returns false if the probe fails or throws.
        /// </summary>
        internal bool CheckInternetConnection()
        {
            bool isConnected = false;
            try
            {
                if (InternetConnection())
                    isConnected = true;
                
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> CheckInternetConnection() :: ", ex);
            }
            return isConnected;
        }

        /// <summary>
        /// Authenticates against one user's mailbox with the admin credentials, the Exchange2013
        /// version setting and the current impersonation flag, and stores the service in
        /// m_objExchangeService for ReadUserMailboxData. Returns true only when a service came back
        /// and the engine recorded no failed user name; any exception is logged and yields false.
        /// </summary>
        private bool ConnectToO365UserMailbox(string p_O365User)
        {
            bool blRet = false;
            try
            {
                // The engine is created on first use and then reused for every user.
                if (m_ObjOffice365Engine == null)
                    m_ObjOffice365Engine = new Office365Engine();
                // Cleared before each call because success is judged by this field still being
                // null afterwards; otherwise a failure recorded for an earlier user would also
                // fail this one.
                m_ObjOffice365Engine.m_failedUsername = null;
                // Dropping the previous service first means that if Authenticate throws,
                // m_objExchangeService is left null rather than still pointing at the previous
                // user's mailbox.
                if(m_objExchangeService != null)
                    m_objExchangeService = null;
                m_objExchangeService = m_ObjOffice365Engine.Authenticate(p_O365User, m_AdminUser, m_AdminPass, Office365Engine.ExchangeServerVersion.Exchange2013, m_isImpersonation); 

                if (m_objExchangeService != null && m_ObjOffice365Engine.m_failedUsername == null)
                    blRet = true;
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> ConnectToO365UserMailbox() :: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }

            return blRet;

        }
       
        #region "Stubs"

        /// <summary>
        /// Runs one full scan and returns true only when authentication succeeded and the scan was
        /// neither stopped nor cut off by a lost network. The finally block always clears
        /// m_IsScanning and chooses the final LastErrorCode. On a stop it also signals StopingEvent
        /// so a blocked StopProcess returns.
        /// </summary>
        bool IReader.Scan(ScanParams p_objScanParams)
        {
            bool blRet = false;
            bool isImpersonation = m_isImpersonation;
            ExceptionLogger.logError("----In Scan",null);
            // Set under the lock so that StopProcess, which takes the same lock, sees either a
            // running scan and waits for the finally block to signal, or no scan and signals its
            // own event.
            lock (m_StopLock) { m_IsScanning = true; }
            try
            {
                // Throws InvalidCastException if the caller passes a ScanParams that is not a
                // DownloadParams; the catch logs it and the finally block still runs with blRet
                // false.
                m_downloadParams = (DownloadParams)p_objScanParams;


                // The item types to read come from the scan object list and are kept in fields for
                // the reading code elsewhere in the class.
                m_Calendar = p_objScanParams.m_ObjScanObjectList.bCkhCalendar;
                m_Contacts = p_objScanParams.m_ObjScanObjectList.bCkhContact;
                m_Mails = p_objScanParams.m_ObjScanObjectList.bCkhMail;
                m_Tasks = p_objScanParams.m_ObjScanObjectList.bCkhTask;
                m_IsArchive = m_downloadParams.m_blReadArchive;
                // In demo mode the item cap comes from the contact demo limit, which overwrites
                // any value given earlier through SetDemoDownloadCount.
                if (m_IsDemo)
                {
                    m_DemoMailCount = p_objScanParams.demolimit.Maildemolimit;
                    m_DemoItemCount = p_objScanParams.demolimit.Contactdemolimit;
                }
                // Without impersonation only the admin account's own mailbox is read, under the
                // admin user name.
                if (!m_isImpersonation)
                {
                    if (m_downloadParams.IsIncludeFolders)
                    {
                        // A null or empty include list leaves m_IncludeFolders as it was, while
                        // the include flag is still copied.
                        if (m_downloadParams.IncludeFoldrList != null && m_downloadParams.IncludeFoldrList.Count > 0)
                            m_IncludeFolders = m_downloadParams.IncludeFoldrList;
                        m_IsIncludeFolders = m_downloadParams.IsIncludeFolders;

                    }

                    // AuthenticateUser's result becomes the return value unless the finally block
                    // forces false.
                    blRet = AuthenticateUser();
                    m_UserName = m_AdminUser;
                    if (blRet && m_objExchangeService != null)
                    {

                        // Uses the same primary-then-archive order as the per-user walk.
                        ReadUserMailboxData(m_AdminUser, false);
                        if (m_downloadParams.m_blReadArchive)
                        {
                            ReadUserMailboxData(m_AdminUser, m_downloadParams.m_blReadArchive);
                        }
                    }
                    else
                    {
                        // After a failed authentication, a failed connectivity probe means a
                        // network outage; otherwise the failure is treated as a wrong user name or
                        // password.
                        if (!CheckInternetConnection())
                        {
                            m_isNetConnection_notavailable = true;
                        }
                        else
                            LastErrorCode = ErrorCode_Messages.ERR_INVALID_UNAM_PASS;
                    }
                }
                else
                {
                    if (m_downloadParams.IsIncludeFolders)
                    {
                        if (m_downloadParams.IncludeFoldrList != null && m_downloadParams.IncludeFoldrList.Count > 0)
                            m_IncludeFolders = m_downloadParams.IncludeFoldrList;
                        m_IsIncludeFolders = m_downloadParams.IsIncludeFolders;

                    }
                    // With impersonation the admin login is checked once, and then
                    // IterateO365UserList connects each listed user separately; blRet reflects
                    // only this admin login, not the per-user outcomes.
                    blRet = AuthenticateUser();
                    if (blRet)
                    {
                        IterateO365UserList();
                    }
                    else
                    {
                        if (!CheckInternetConnection())
                        {
                            m_isNetConnection_notavailable = true;
                        }
                        else
                            LastErrorCode = ErrorCode_Messages.ERR_INVALID_UNAM_PASS;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> IterateOfficeFolder() :: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            finally
            {
                // Cleared under the lock before m_IsStop is read, so a StopProcess call that
                // arrives after this point sees no scan running and signals its own event.
                lock (m_StopLock) { m_IsScanning = false; }
                // On a stop the result is forced to false and StopingEvent is set to release
                // StopProcess, then reset. The two sleeps add about 7 seconds, 5000 ms before the
                // signal and 2000 ms before the reset, to Scan's return. StopProcess creates a new
                // event for each request, so the reset affects only this stop's event.
                if (m_IsStop)
                {
                    ExceptionLogger.logError("----Scan Log 1", null);
                    Thread.Sleep(5000);
                    ExceptionLogger.logError("----Scan Log 2", null);
                    blRet = false;
                    ExceptionLogger.logError("----Scan Log 3", null);
                    ExceptionLogger.logError("----Scan Log 4", null);
                    StopingEvent.Set();
                    Thread.Sleep(2000);
                    ExceptionLogger.logError("----Scan Log 5", null);
                    StopingEvent.Reset();
                    ExceptionLogger.logError("----Scan Log 6", null);
                }
                else if (m_isNetConnection_notavailable)
                {
                    // A network outage outranks every code set during the scan and forces false.
                    blRet = false;
                    LastErrorCode = ErrorCode_Messages.ERR_CONNECT_NET_NOT_AVAILABLE;
                }
                else if (m_ConnectionError)
                {
                    // A read-timeout code replaces whatever the scan set but leaves blRet
                    // unchanged.
                    LastErrorCode = ErrorCode_Messages.ERR_MB_READ_TIMEOUT;
                }
                else
                {
                    // Only ERR_NONE is promoted to success; any other code left by the scan, such
                    // as ERR_INVALID_UNAM_PASS, passes through unchanged.
                    if (LastErrorCode == ErrorCode_Messages.ERR_NONE)
                        LastErrorCode = ErrorCode_Messages.SUCCESS_MAILBOX_READ_COMPLETE;
                }

                // Bad credentials are also reported through the completion callback under the
                // admin user name, with the error passed as its hash code, as in the per-user
                // reports from IterateO365UserList.
                if (LastErrorCode == ErrorCode_Messages.ERR_INVALID_UNAM_PASS)
                {
                    ClsMailboxCompletion objMailboxCompletion = new ClsMailboxCompletion();
                    objMailboxCompletion.UserName = m_AdminUser;
                    objMailboxCompletion.ErrorCode = LastErrorCode.GetHashCode();
                    if (MailboxCompletionHandler != null)
                        MailboxCompletionHandler(objMailboxCompletion);
                }
            }
            ExceptionLogger.logError("----out Scan",null);
            return blRet;
        }

        /// <summary>
        /// Delegates to the class's own Serialize method with the same path.
        /// </summary>
        bool IReader.Serialize(string p_strSerialiseFilePath)
        {
            return Serialize(p_strSerialiseFilePath);
        }

        /// <summary>
        /// Requests a stop and blocks until the scan has finished unwinding, or returns at once
        /// when no scan is running. A call made while m_IsStop is already true returns immediately
        /// without waiting. Always returns true, even if waiting throws.
        /// </summary>
        bool IReader.StopProcess()
        {
            try
            {
                if (!m_IsStop)
                {
                    ExceptionLogger.logError("----StopProcess Log 1",null);
                    // A new event is made for each request and published as StopingEvent inside
                    // the lock, so Scan's finally block signals this exact event.
                    System.Threading.ManualResetEvent stopEvent = new System.Threading.ManualResetEvent(false);
                    lock (m_StopLock)
                    {
                        StopingEvent = stopEvent;
                        m_IsStop = true;
                        // No scan is running, so nothing else would set the event; setting it here
                        // keeps WaitOne from blocking forever.
                        if (!m_IsScanning)
                            stopEvent.Set();
                    }
                    ExceptionLogger.logError("----StopProcess Log 2",null);
                    // Waits with no timeout until Scan's finally block or the branch above sets
                    // the event.
                    stopEvent.WaitOne();
                    ExceptionLogger.logError("----StopProcess Log 3",null);
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("----StopProcess () :: ", ex);
            }
            return true;
        }

        /// <summary>
        /// Reads and writes the same m_GUID that GetReaderGuid returns.
        /// </summary>
        Guid IReader.m_ReaderGuid
        {
            get
            {
                return m_GUID;
            }
            set
            {
                m_GUID = value;
            }
        }

        /// <summary>
        /// Reads and writes m_DestinationTempPath directly, with no checks.
        /// </summary>
        string IReader.m_strDestFolderPath
        {
            get
            {
                return m_DestinationTempPath;
            }

            set
            {
                m_DestinationTempPath = value;
            }
        }

        /// <summary>
        /// Maps to m_UserName, which Scan and IterateO365UserList overwrite with the mailbox
        /// currently being read, so during a scan this reports that mailbox rather than a value set
        /// here.
        /// </summary>
        string IReader.m_strSrcFilePath
        {
            get
            {
                return m_UserName;
            }

            set
            {
                m_UserName = value;
            }
        }

        #endregion "Stubs"

        #region Events

        /// <summary>
        /// Subscriptions update FolderItemsCompletedCallback without a lock. Each attempt builds
        /// the combined delegate from a snapshot and stores it only if the field still holds that
        /// snapshot; otherwise it retries with the newer value, so concurrent adds and removes are
        /// never lost. Every event below follows the same pattern over its own field.
        /// </summary>
        public event FolderItemsCompletion eFolderItemsCompletion
        {
            add
            {
                FolderItemsCompletion folderItemsCompletion = this.FolderItemsCompletedCallback;
                FolderItemsCompletion folderItemsCompletion2;
                do
                {
                    folderItemsCompletion2 = folderItemsCompletion;
                    FolderItemsCompletion value2 = (FolderItemsCompletion)Delegate.Combine(folderItemsCompletion2, value);
                    // CompareExchange returns the field's value from before the call; when that
                    // equals the snapshot, the store took place and the loop ends.
                    folderItemsCompletion = Interlocked.CompareExchange<FolderItemsCompletion>(ref this.FolderItemsCompletedCallback, value2, folderItemsCompletion2);
                }
                while (folderItemsCompletion != folderItemsCompletion2);
            }
            // Removal uses the same retry loop with Delegate.Remove; removing a handler that was
            // never added leaves the delegate list as it was.
            remove
            {
                FolderItemsCompletion folderItemsCompletion = this.FolderItemsCompletedCallback;
                FolderItemsCompletion folderItemsCompletion2;
                do
                {
                    folderItemsCompletion2 = folderItemsCompletion;
                    FolderItemsCompletion value2 = (FolderItemsCompletion)Delegate.Remove(folderItemsCompletion2, value);
                    folderItemsCompletion = Interlocked.CompareExchange<FolderItemsCompletion>(ref this.FolderItemsCompletedCallback, value2, folderItemsCompletion2);
                }
                while (folderItemsCompletion != folderItemsCompletion2);
            }
        }

        /// <summary>
        /// Backed by attachmentFoundHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event AttachmentFound eGetAttachment
        {
            add
            {
                AttachmentFound attachmentFound = this.attachmentFoundHandler;
                AttachmentFound attachmentFound2;
                do
                {
                    attachmentFound2 = attachmentFound;
                    AttachmentFound value2 = (AttachmentFound)Delegate.Combine(attachmentFound2, value);
                    attachmentFound = Interlocked.CompareExchange<AttachmentFound>(ref this.attachmentFoundHandler, value2, attachmentFound2);
                }
                while (attachmentFound != attachmentFound2);
            }
            remove
            {
                AttachmentFound attachmentFound = this.attachmentFoundHandler;
                AttachmentFound attachmentFound2;
                do
                {
                    attachmentFound2 = attachmentFound;
                    AttachmentFound value2 = (AttachmentFound)Delegate.Remove(attachmentFound2, value);
                    attachmentFound = Interlocked.CompareExchange<AttachmentFound>(ref this.attachmentFoundHandler, value2, attachmentFound2);
                }
                while (attachmentFound != attachmentFound2);
            }
        }

        /// <summary>
        /// Backed by FolderFoundCallback, updated with the same lock-free retry loop.
        /// </summary>
        public event TORTEZA.Reader.FolderFound eGetFolder
        {
            add
            {
                TORTEZA.Reader.FolderFound folderFound = this.FolderFoundCallback;
                TORTEZA.Reader.FolderFound folderFound2;
                do
                {
                    folderFound2 = folderFound;
                    TORTEZA.Reader.FolderFound value2 = (TORTEZA.Reader.FolderFound)Delegate.Combine(folderFound2, value);
                    folderFound = Interlocked.CompareExchange<TORTEZA.Reader.FolderFound>(ref this.FolderFoundCallback, value2, folderFound2);
                }
                while (folderFound != folderFound2);
            }
            remove
            {
                TORTEZA.Reader.FolderFound folderFound = this.FolderFoundCallback;
                TORTEZA.Reader.FolderFound folderFound2;
                do
                {
                    folderFound2 = folderFound;
                    TORTEZA.Reader.FolderFound value2 = (TORTEZA.Reader.FolderFound)Delegate.Remove(folderFound2, value);
                    folderFound = Interlocked.CompareExchange<TORTEZA.Reader.FolderFound>(ref this.FolderFoundCallback, value2, folderFound2);
                }
                while (folderFound != folderFound2);
            }
        }

        /// <summary>
        /// Backed by MailFoundHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event MailFound eGetMail
        {
            add
            {
                MailFound mailFound = this.MailFoundHandler;
                MailFound mailFound2;
                do
                {
                    mailFound2 = mailFound;
                    MailFound value2 = (MailFound)Delegate.Combine(mailFound2, value);
                    mailFound = Interlocked.CompareExchange<MailFound>(ref this.MailFoundHandler, value2, mailFound2);
                }
                while (mailFound != mailFound2);
            }
            remove
            {
                MailFound mailFound = this.MailFoundHandler;
                MailFound mailFound2;
                do
                {
                    mailFound2 = mailFound;
                    MailFound value2 = (MailFound)Delegate.Remove(mailFound2, value);
                    mailFound = Interlocked.CompareExchange<MailFound>(ref this.MailFoundHandler, value2, mailFound2);
                }
                while (mailFound != mailFound2);
            }
        }

        /// <summary>
        /// Backed by MailboxFoundHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event MailboxFound eGetMailbox
        {
            add
            {
                MailboxFound mailboxFound = this.MailboxFoundHandler;
                MailboxFound mailboxFound2;
                do
                {
                    mailboxFound2 = mailboxFound;
                    MailboxFound value2 = (MailboxFound)Delegate.Combine(mailboxFound2, value);
                    mailboxFound = Interlocked.CompareExchange<MailboxFound>(ref this.MailboxFoundHandler, value2, mailboxFound2);
                }
                while (mailboxFound != mailboxFound2);
            }
            remove
            {
                MailboxFound mailboxFound = this.MailboxFoundHandler;
                MailboxFound mailboxFound2;
                do
                {
                    mailboxFound2 = mailboxFound;
                    MailboxFound value2 = (MailboxFound)Delegate.Remove(mailboxFound2, value);
                    mailboxFound = Interlocked.CompareExchange<MailboxFound>(ref this.MailboxFoundHandler, value2, mailboxFound2);
                }
                while (mailboxFound != mailboxFound2);
            }
        }

        /// <summary>
        /// Backed by onUpdatePercentage, updated with the same lock-free retry loop.
        /// </summary>
        public event UpdatePercentage eGetPercentage
        {
            add
            {
                UpdatePercentage updatePercentage = this.onUpdatePercentage;
                UpdatePercentage updatePercentage2;
                do
                {
                    updatePercentage2 = updatePercentage;
                    UpdatePercentage value2 = (UpdatePercentage)Delegate.Combine(updatePercentage2, value);
                    updatePercentage = Interlocked.CompareExchange<UpdatePercentage>(ref this.onUpdatePercentage, value2, updatePercentage2);
                }
                while (updatePercentage != updatePercentage2);
            }
            remove
            {
                UpdatePercentage updatePercentage = this.onUpdatePercentage;
                UpdatePercentage updatePercentage2;
                do
                {
                    updatePercentage2 = updatePercentage;
                    UpdatePercentage value2 = (UpdatePercentage)Delegate.Remove(updatePercentage2, value);
                    updatePercentage = Interlocked.CompareExchange<UpdatePercentage>(ref this.onUpdatePercentage, value2, updatePercentage2);
                }
                while (updatePercentage != updatePercentage2);
            }
        }

        /// <summary>
        /// Backed by onReaderTaskFound, updated with the same lock-free retry loop.
        /// </summary>
        public event Reader.Reader2.TaskFound eTaskFound
        {
            add
            {
                Reader.Reader2.TaskFound _TaskFound = this.onReaderTaskFound;
                Reader.Reader2.TaskFound _TaskFound2;
                do
                {
                    _TaskFound2 = _TaskFound;
                    Reader.Reader2.TaskFound value2 = (Reader.Reader2.TaskFound)Delegate.Combine(_TaskFound2, value);
                    _TaskFound = Interlocked.CompareExchange<Reader.Reader2.TaskFound>(ref this.onReaderTaskFound, value2, _TaskFound2);
                }
                while (_TaskFound != _TaskFound2);
            }
            remove
            {
                Reader.Reader2.TaskFound _TaskFound = this.onReaderTaskFound;
                Reader.Reader2.TaskFound _TaskFound2;
                do
                {
                    _TaskFound2 = _TaskFound;
                    Reader.Reader2.TaskFound value2 = (Reader.Reader2.TaskFound)Delegate.Remove(_TaskFound2, value);
                    _TaskFound = Interlocked.CompareExchange<Reader.Reader2.TaskFound>(ref this.onReaderTaskFound, value2, _TaskFound2);
                }
                while (_TaskFound != _TaskFound2);
            }
        }

        #endregion

        /// <summary>
        /// Backed by itemDownloadErrorHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event ItemDownloadError eventItemDownloadError
        {
            add
            {
                ItemDownloadError itemDownloadError = this.itemDownloadErrorHandler;
                ItemDownloadError itemDownloadError2;
                do
                {
                    itemDownloadError2 = itemDownloadError;
                    ItemDownloadError value2 = (ItemDownloadError)Delegate.Combine(itemDownloadError2, value);
                    itemDownloadError = Interlocked.CompareExchange<ItemDownloadError>(ref this.itemDownloadErrorHandler, value2, itemDownloadError2);
                }
                while (itemDownloadError != itemDownloadError2);
            }
            remove
            {
                ItemDownloadError itemDownloadError = this.itemDownloadErrorHandler;
                ItemDownloadError itemDownloadError2;
                do
                {
                    itemDownloadError2 = itemDownloadError;
                    ItemDownloadError value2 = (ItemDownloadError)Delegate.Remove(itemDownloadError2, value);
                    itemDownloadError = Interlocked.CompareExchange<ItemDownloadError>(ref this.itemDownloadErrorHandler, value2, itemDownloadError2);
                }
                while (itemDownloadError != itemDownloadError2);
            }
        }


        /// <summary>
        /// Sets the demo item cap directly; a later Scan in demo mode replaces it with the contact
        /// demo limit, so a value set before such a scan does not last.
        /// </summary>
        public void SetDemoDownloadCount(int p_Count)
        {
            m_DemoItemCount = p_Count;
        }

        /// <summary>
        /// Backed by CalendarEntryHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event CalendarEntry eveCalendarEntry
        {
            add
            {
                CalendarEntry calendarEntry = this.CalendarEntryHandler;
                CalendarEntry calendarEntry2;
                do
                {
                    calendarEntry2 = calendarEntry;
                    CalendarEntry value2 = (CalendarEntry)Delegate.Combine(calendarEntry2, value);
                    calendarEntry = Interlocked.CompareExchange<CalendarEntry>(ref this.CalendarEntryHandler, value2, calendarEntry2);
                }
                while (calendarEntry != calendarEntry2);
            }
            remove
            {
                CalendarEntry calendarEntry = this.CalendarEntryHandler;
                CalendarEntry calendarEntry2;
                do
                {
                    calendarEntry2 = calendarEntry;
                    CalendarEntry value2 = (CalendarEntry)Delegate.Remove(calendarEntry2, value);
                    calendarEntry = Interlocked.CompareExchange<CalendarEntry>(ref this.CalendarEntryHandler, value2, calendarEntry2);
                }
                while (calendarEntry != calendarEntry2);
            }
        }

        /// <summary>
        /// Backed by contactEntryHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event ContactEntry eveContactEntry
        {
            add
            {
                ContactEntry contactEntry = this.contactEntryHandler;
                ContactEntry contactEntry2;
                do
                {
                    contactEntry2 = contactEntry;
                    ContactEntry value2 = (ContactEntry)Delegate.Combine(contactEntry2, value);
                    contactEntry = Interlocked.CompareExchange<ContactEntry>(ref this.contactEntryHandler, value2, contactEntry2);
                }
                while (contactEntry != contactEntry2);
            }
            remove
            {
                ContactEntry contactEntry = this.contactEntryHandler;
                ContactEntry contactEntry2;
                do
                {
                    contactEntry2 = contactEntry;
                    ContactEntry value2 = (ContactEntry)Delegate.Remove(contactEntry2, value);
                    contactEntry = Interlocked.CompareExchange<ContactEntry>(ref this.contactEntryHandler, value2, contactEntry2);
                }
                while (contactEntry != contactEntry2);
            }
        }

        /// <summary>
        /// Backed by documentDownloadHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event Reader.Reader2.ICloudReader.Documentdownload eveDocumentdownload
        {
            add
            {
                Reader.Reader2.ICloudReader.Documentdownload documentdownload = this.documentDownloadHandler;
                Reader.Reader2.ICloudReader.Documentdownload documentdownload2;
                do
                {
                    documentdownload2 = documentdownload;
                    Reader.Reader2.ICloudReader.Documentdownload value2 = (Reader.Reader2.ICloudReader.Documentdownload)Delegate.Combine(documentdownload2, value);
                    documentdownload = Interlocked.CompareExchange<Reader.Reader2.ICloudReader.Documentdownload>(ref this.documentDownloadHandler, value2, documentdownload2);
                }
                while (documentdownload != documentdownload2);
            }
            remove
            {
                Reader.Reader2.ICloudReader.Documentdownload documentdownload = this.documentDownloadHandler;
                Reader.Reader2.ICloudReader.Documentdownload documentdownload2;
                do
                {
                    documentdownload2 = documentdownload;
                    Reader.Reader2.ICloudReader.Documentdownload value2 = (Reader.Reader2.ICloudReader.Documentdownload)Delegate.Remove(documentdownload2, value);
                    documentdownload = Interlocked.CompareExchange<Reader.Reader2.ICloudReader.Documentdownload>(ref this.documentDownloadHandler, value2, documentdownload2);
                }
                while (documentdownload != documentdownload2);
            }
        }

        /// <summary>
        /// Backed by networkFailureHandler, updated with the same lock-free retry loop.
        /// </summary>
        public event Reader.Reader2.ICloudReader.NetworkFailure eveNetworkFailure
        {
            add
            {
                Reader.Reader2.ICloudReader.NetworkFailure networkFailure = this.networkFailureHandler;
                Reader.Reader2.ICloudReader.NetworkFailure networkFailure2;
                do
                {
                    networkFailure2 = networkFailure;
                    Reader.Reader2.ICloudReader.NetworkFailure value2 = (Reader.Reader2.ICloudReader.NetworkFailure)Delegate.Combine(networkFailure2, value);
                    networkFailure = Interlocked.CompareExchange<Reader.Reader2.ICloudReader.NetworkFailure>(ref this.networkFailureHandler, value2, networkFailure2);
                }
                while (networkFailure != networkFailure2);
            }
            remove
            {
                Reader.Reader2.ICloudReader.NetworkFailure networkFailure = this.networkFailureHandler;
                Reader.Reader2.ICloudReader.NetworkFailure networkFailure2;
                do
                {
                    networkFailure2 = networkFailure;
                    Reader.Reader2.ICloudReader.NetworkFailure value2 = (Reader.Reader2.ICloudReader.NetworkFailure)Delegate.Remove(networkFailure2, value);
                    networkFailure = Interlocked.CompareExchange<Reader.Reader2.ICloudReader.NetworkFailure>(ref this.networkFailureHandler, value2, networkFailure2);
                }
                while (networkFailure != networkFailure2);
            }
        }
    }
}
