/*
 * Saves and restores a mail reader's download progress as a fixed sequence of binary-formatted
 * values in one file, so that a stopped download can later be continued. Serialize writes twenty
 * fields in a set order, and DeSerialize must read them back in exactly that order and with the
 * same types. Resume works from the fields restored this way: it re-authenticates, then walks the
 * saved user list or the admin user's mailbox, and turns the run's outcome into LastErrorCode.
 * GetLastErrorCode maps that code to a message. GetAttachment serves cached attachments, loading
 * their bytes from disk. The IReader2 events store their handlers in private delegate fields.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.IO;

using System.Runtime.Serialization.Formatters.Binary;

using System.Collections;
using System.Collections.Generic;

using Microsoft.Exchange.WebServices.Data;

using TORTEZA.Reader;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;

using TORTEZA.Reader.Reader2;

using log4net;

namespace TORTEZA.Office365Reader
{
    internal partial class Office365MailReader : ICloudReader, IReader2, IReader
    {
        #region "Public methods"

        /// <summary>
        /// Returns false when the path is null or empty, when the file does not exist, or when any
        /// read or cast throws; the exception is logged in that case. On failure partway through,
        /// the fields assigned before the failure keep their new values, and the rest keep their
        /// old ones.
        /// </summary>
        public bool DeSerialize(string p_strDeSerialiseFilePath)
        {
            System.IO.FileStream fs = null;
            String strDeserialisedPassword = null;
            try
            {
                ExceptionLogger.logError("----In DeSerialize ", null);
                BinaryFormatter deSerializedClass_BinaryFormatter = null;

                if (string.IsNullOrEmpty(p_strDeSerialiseFilePath))
                    return false;

                if (File.Exists(p_strDeSerialiseFilePath) == false)
                    return false;

                // FileMode.Open requires an existing file, so if the file disappears after the
                // Exists check, this throws and the catch returns false.
                fs = System.IO.File.Open(p_strDeSerialiseFilePath, System.IO.FileMode.Open);

                if (fs != null)
                {
                    deSerializedClass_BinaryFormatter = new BinaryFormatter();

                    // The twenty reads below mirror the writes in Serialize one for one, from
                    // m_GUID to m_O365CompltedUsersList. Adding, removing or reordering a field in
                    // one method without the other shifts every later value, and the casts then
                    // throw.
                    this.m_GUID = (Guid)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_AdminUser = (string)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_AdminPass = (string)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_UserName = (string)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_isImpersonation = (bool)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_CurrentFolderPath = (string)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    // Serialize writes a new Mailbox, DownloadParams, list or dictionary in place
                    // of a null, so a file it produced yields non-null objects in these slots.
                    this.m_objMailbox = (SysMessagingItems.Mailbox)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_downloadParams = (DownloadParams)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_O365UserList = (List<string>)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    // A boxed value can only be unboxed to its exact type, so m_Foldercount and
                    // m_FolderCompltedCNT must stay float on both sides; changing either one to
                    // another numeric type makes this cast fail.
                    this.m_Foldercount = (float)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_FolderID = (string)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_FolderCompltedCNT = (float)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_DestinationTempPath = (string)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_SysMsgFolderID = (SysMessagingItems.FolderID)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_UserList = (Dictionary<string, MailBoxrEntry>)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_ItemIdList_To_Resume = (Dictionary<string, List<string>>)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_Calendar = (bool)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_Contacts = (bool)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_Mails = (bool)deSerializedClass_BinaryFormatter.Deserialize(fs);
                    this.m_O365CompltedUsersList = (List<string>)deSerializedClass_BinaryFormatter.Deserialize(fs);
                }
                // True is returned only after all twenty values have been read into fields.
                return true;
            }
            catch (Exception p_objException)
            {
                ExceptionLogger.logError(p_objException.Message, p_objException);
                return false;
            }
            finally
            {
                // The stream is opened only after both early-return checks, so it is null on those
                // paths and is closed on every other path, including failures.
                if (fs != null)
                    fs.Close();
            }
        }
        #endregion

        #region "Serialize Test"

        /// <summary>
        /// Deletes any existing file at the path, creates a new one and writes the twenty fields in
        /// the order DeSerialize reads them. Returns false for a null or empty path, and also when
        /// a write throws; that exception is logged. A failed write can leave a partial file
        /// behind.
        /// </summary>
        public bool Serialize(string p_strSerialiseFilePath)
        {
            ExceptionLogger.logError("----In Serialize", null);
            try
            {
                string STRMETHODNAME = "Serialize";
                System.IO.Stream SerializationStream = null;
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter SerializeClass_BinaryFormatter = null;

                try
                {
                    SerializeClass_BinaryFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();

                    if (string.IsNullOrEmpty(p_strSerialiseFilePath))
                    {
                        ExceptionLogger.logError(m_ClassName + "::Serilize Path Is NULL", null);
                        return false;
                    }
                    if (System.IO.File.Exists(p_strSerialiseFilePath))
                        System.IO.File.Delete(p_strSerialiseFilePath);

                    SerializationStream = System.IO.File.Open(p_strSerialiseFilePath, FileMode.Create);

                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_GUID);
                    // Null strings are written as "" and null objects as new empty instances, so
                    // each position in the file holds a value of the type DeSerialize casts it to.
                    // After a save and a restore, a field that was null therefore comes back empty
                    // rather than null.
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_AdminUser ?? "");
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_AdminPass ?? "");
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_UserName ?? "");
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_isImpersonation);

                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_CurrentFolderPath ?? "");
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_objMailbox ?? new SysMessagingItems.Mailbox());
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_downloadParams ?? new DownloadParams());
                    // Unlike the other null substitutions, this branch and the m_SysMsgFolderID
                    // branch below also store the new empty instance in the field, so saving
                    // changes this object's state.
                    if (this.m_O365UserList != null)
                        SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_O365UserList);
                    else
                    {
                        this.m_O365UserList = new List<string>();
                        SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_O365UserList);
                    }
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_Foldercount);
                    // A null or empty folder ID is written as "", so after a restore it reads back
                    // as "".
                    if (!string.IsNullOrEmpty(this.m_FolderID))
                        SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_FolderID);
                    else
                    {
                        SerializeClass_BinaryFormatter.Serialize(SerializationStream, "");
                    }
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_FolderCompltedCNT);
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_DestinationTempPath ?? "");

                    if (this.m_SysMsgFolderID != null)
                        SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_SysMsgFolderID);
                    else
                    {
                        this.m_SysMsgFolderID = new SysMessagingItems.FolderID();
                        SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_SysMsgFolderID);
                    }
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_UserList ?? new Dictionary<string, MailBoxrEntry>());
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_ItemIdList_To_Resume ?? new Dictionary<string, List<string>>());
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_Calendar);
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_Contacts);
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_Mails);
                    SerializeClass_BinaryFormatter.Serialize(SerializationStream, this.m_O365CompltedUsersList ?? new List<string>());
                    return true;
                }
                catch (Exception excp)
                {
                    ExceptionLogger.logError(m_ClassName + "::" + STRMETHODNAME, excp);
                    return false;
                }
                finally
                {
                    // Runs on every path, including the null-path return, so the exit line is
                    // logged even when nothing was written.
                    if (SerializationStream != null)
                        SerializationStream.Close();
                    ExceptionLogger.logError(m_ClassName + "Serialize()::Out Serialize Method.", null);
                }
            }
            catch (Exception)
            {
                throw;
            }

        }


        #region IReader Members

        /// <summary>
        /// Explicit IReader implementation that delegates to the public DeSerialize, so both entry
        /// points behave the same.
        /// </summary>
        bool IReader.DeSerialize(string p_strDeSerialiseFilePath)
        {
            return DeSerialize(p_strDeSerialiseFilePath);
        }

        /// <summary>
        /// Looks up m_Attachmnets by the ID's unique key and returns the stored attachment object
        /// itself, so the bytes loaded here stay on that cached instance. Returns null when the key
        /// is absent or the ID cannot produce a key. If Attachment_Path is empty, names a missing
        /// file, or ReadAllBytes throws, the attachment is still returned, but AsArray is not
        /// updated.
        /// </summary>
        SysMessagingItems.Attachment IReader.GetAttachment(AttachmentID p_objAttachmentID)
        {
            SysMessagingItems.Attachment objAttachment = null;
            String Unique_Attachment_Key = null;
            AttachmentEntry Attachmentobj = null;

            try
            {
                Unique_Attachment_Key = p_objAttachmentID.GetUniqueID();

                if (m_Attachmnets != null && m_Attachmnets.Count > 0 && m_Attachmnets.ContainsKey(Unique_Attachment_Key))
                {
                    try
                    {
                        Attachmentobj = m_Attachmnets[Unique_Attachment_Key];
                        // objAttachment is set before the file is read, so a failure while reading
                        // still returns the attachment, without fresh bytes.
                        objAttachment = Attachmentobj.attachment;

                        if (string.IsNullOrEmpty(Attachmentobj.Attachment_Path) == false)
                        {
                            if (System.IO.File.Exists(Attachmentobj.Attachment_Path))
                            {
                                objAttachment.AsArray = File.ReadAllBytes(Attachmentobj.Attachment_Path);
                            }
                            else
                            {
                                ExceptionLogger.logError("Class-> " + m_ClassName + "-> GetAttachment() :: Attachment not found " + Attachmentobj.Attachment_Path, null);
                            }
                        }
                    }
                    catch (Exception Attachmentexc)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "-> GetAttachment() :: ", Attachmentexc);
                        ExceptionLogger.logError("Stack Trace :: " + Attachmentexc.StackTrace, null);
                    }
                }
                else
                {
                    ExceptionLogger.logError("Class-> " + m_ClassName + "-> GetAttachment() :: Attachment list is empty.", null);
                }
            }
            catch (Exception exc)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> GetAttachment() :: ", exc);
                ExceptionLogger.logError("Stack Trace :: " + exc.StackTrace, null);
            }

            return objAttachment;
        }

        #endregion
        #region ICloudReader Members

        /// <summary>
        /// Translates LastErrorCode into a user-facing message and its integer value. For any code
        /// not listed in the switch, ErrorMsg stays null and 0 is returned.
        /// </summary>
        int ICloudReader.GetLastErrorCode(out string ErrorMsg)
        {
            ErrorMsg = null;
            int rtn = 0;
            try
            {
                switch (LastErrorCode)
                {
                    case ErrorCode_Messages.SUCCESS:
                        ErrorMsg = " Download completed successfully.";
                        rtn = (int)ErrorCode_Messages.SUCCESS;
                        break;
                    case ErrorCode_Messages.ERR_LOGIN_FAILED:
                        ErrorMsg = " Incorrect password or Username entered. Please try again.";
                        rtn = (int)ErrorCode_Messages.ERR_LOGIN_FAILED;
                        break;
                    case ErrorCode_Messages.ERR_SERVERCONNECTION:
                        ErrorMsg = " Server connection disconnected.";
                        rtn = (int)ErrorCode_Messages.ERR_SERVERCONNECTION;
                        break;
                    case ErrorCode_Messages.ERR_NET_NOT_CONNECTED:
                        ErrorMsg = " Network not available.";
                        rtn = (int)ErrorCode_Messages.ERR_NET_NOT_CONNECTED;
                        break;
                    case ErrorCode_Messages.ERR_USER_STOP:
                        ErrorMsg = " Downloading stopped forcefully.";
                        rtn = (int)ErrorCode_Messages.ERR_USER_STOP;
                        break;
                    case ErrorCode_Messages.ERR_UNKNOWN:
                        ErrorMsg = " Unknown error.";
                        rtn = (int)ErrorCode_Messages.ERR_UNKNOWN;
                        break;
                }
            }
            catch (Exception exc)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> GetLastErrorCode() :: ", exc);
                ExceptionLogger.logError("Stack Trace :: " + exc.StackTrace, null);
            }
            return rtn;
        }

        /// <summary>
        /// Continues a download from restored state and returns whether it succeeded. LastErrorCode
        /// starts as ERR_UNKNOWN, which serves as a sentinel: the finally block turns it into
        /// SUCCESS only if nothing during the run changed it and no stop, network or connection
        /// flag was raised.
        /// </summary>
        bool ICloudReader.Resume()
        {
            // Clearing m_IsStop and setting m_IsScanning together under m_StopLock keeps any other
            // code that takes this lock from seeing a half-updated pair.
            lock (m_StopLock) { m_IsStop = false; m_IsScanning = true; }
            Boolean IsSuccess = false;
            try
            {
                ExceptionLogger.logError("----In Resume ", null);
                LastErrorCode = ErrorCode_Messages.ERR_UNKNOWN;

                IsSuccess = AuthenticateUser();

                // A non-empty restored O365 user list sends the run through IterateO365UserList.
                // Otherwise only the admin user's mailbox is read. m_isRestart is set in both
                // cases before any reading starts.
                if (IsSuccess && m_O365UserList != null && m_O365UserList.Count > 0)
                {
                    m_isRestart = true;
                    IterateO365UserList();
                }
                else
                {
                    m_isRestart = true;
                    if (IsSuccess && m_objExchangeService != null)
                    {
                        ReadUserMailboxData(m_AdminUser, false);
                        // The first call reads the primary mailbox with the archive flag false.
                        // The archive is read as a second pass only when the restored download
                        // parameters ask for it.
                        if (m_downloadParams.m_blReadArchive)
                        {
                            ReadUserMailboxData(m_AdminUser, m_downloadParams.m_blReadArchive);
                        }
                    }
                    else
                    {
                        // This branch is taken when authentication failed, or when it succeeded
                        // but m_objExchangeService is null. No internet gives
                        // ERR_NET_NOT_CONNECTED through the flag handled in finally; otherwise the
                        // failure is recorded as ERR_LOGIN_FAILED.
                        if (!CheckInternetConnection())
                        {
                            m_isNetConnection_notavailable = true;
                        }
                        else
                            LastErrorCode = ErrorCode_Messages.ERR_LOGIN_FAILED;
                    }
                }
            }
            catch (Exception exc)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "-> Resume() :: ", exc);
                ExceptionLogger.logError("Stack Trace :: " + exc.StackTrace, null);
            }
            finally
            {
                // m_IsScanning is cleared under the lock, but m_IsStop is then read outside it.
                lock (m_StopLock) { m_IsScanning = false; }
                // A stop takes precedence over the network and connection checks and forces a
                // false result. LastErrorCode is left as the run set it, ERR_UNKNOWN if nothing
                // did. StopingEvent is set after a five-second pause and reset two seconds later,
                // so this path adds about seven seconds before Resume returns.
                if (m_IsStop)
                {
                    ExceptionLogger.logError("----Resume Log 1", null);
                    Thread.Sleep(5000);
                    ExceptionLogger.logError("----Resume Log 2", null);
                    IsSuccess = false;
                    ExceptionLogger.logError("----Resume Log 3", null);
                    StopingEvent.Set();
                    ExceptionLogger.logError("----Resume Log 4", null);
                    Thread.Sleep(2000);
                    StopingEvent.Reset();
                    ExceptionLogger.logError("----Resume Log 5", null);
                }
                else if (m_isNetConnection_notavailable)
                {
                    // A missing network overrides both the result and the error code, whatever the
                    // run itself returned.
                    IsSuccess = false;
                    LastErrorCode = ErrorCode_Messages.ERR_NET_NOT_CONNECTED;
                }
                else if (m_ConnectionError)
                {
                    // A connection error changes only the error code, so IsSuccess keeps the value
                    // the run produced.
                    LastErrorCode = ErrorCode_Messages.ERR_SERVERCONNECTION;
                }
                else
                {
                    // Only the untouched sentinel becomes SUCCESS. For example, after a failed
                    // login, ERR_LOGIN_FAILED stays, and IsSuccess is already false from
                    // AuthenticateUser.
                    if (LastErrorCode == ErrorCode_Messages.ERR_UNKNOWN)
                        LastErrorCode = ErrorCode_Messages.SUCCESS;
                }
            }
            ExceptionLogger.logError("----Out Resume ", null);
            return IsSuccess;
        }

        #endregion
        #region IReader2 Members

        /// <summary>
        /// These four events have custom accessors that add and remove handlers on private delegate
        /// fields, so handlers registered through IReader2 go into the fields named here, not into
        /// compiler-generated ones.
        /// </summary>
        public event DistributionListFound eventDistListFound
        {
            add { distListCallback += value; }
            remove { distListCallback -= value; }
        }

        public event JournalFound eventJournalFound
        {
            add { journalFoundHandler += value; }
            remove { journalFoundHandler -= value; }
        }

        public event NoteFound eventNoteFound
        {
            add { noteFoundHandler += value; }
            remove { noteFoundHandler -= value; }
        }

        public event TaskFound eventTaskFound
        {
            add { onTaskFound += value; }
            remove { onTaskFound -= value; }
        }

        #endregion
        #endregion

    }
}
