/*
 * Writes messaging items into PST files through the Redemption RDO library. The constructor calls
 * CreatePST, which either opens an existing store for appending or logs on to a new, uniquely
 * named file, and leaves the session, store and root folder in shared fields. AddFolder,
 * AddFolderItems and AddItem build an ItemInfo for each item and pass the item to Add. Add first
 * rolls over to a numbered split file when the current PST would pass its size limit, then picks a
 * type-specific save method from the item's IPM class. Each item handled by AddFolderItems or
 * AddItem ends in either an export-success or an export-failure event, and most errors are logged
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Redemption;
using System.IO;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using TORTEZA.PSTWriter;
using TORTEZA.PSTWriter.PSTLib;





using TORTEZA.SysMessagingItems;

namespace PSTWriter
{
    /// <summary>
    /// Redemption Writer class, used to export items into pst files.
    /// </summary>
    public partial class RedemptionWriter : PSTWriter
    {        
        /// <summary>
        /// Logger
        /// </summary>
        public static Logger.ExceptionLogger m_objLogFile;

        /// <summary>
        /// Pst Session
        /// </summary>
        RDOSession m_RDOSessionForDest;

        /// <summary>
        /// Pst Destination store object
        /// </summary>
        RDOPstStore m_RDOPstStoreDest;

        /// <summary>
        /// Destination Folder for Items
        /// </summary>
        RDOFolder m_RDOFolderDest;

        /// <summary>
        /// pst file path
        /// </summary>
        public string m_pstFileName;

        /// <summary>
        /// Number of Pst split
        /// </summary>
        int m_splitPstCount = 1;

        /// <summary>
        /// Pst Maximum File size
        /// </summary>
        long m_PSTMaxFileSize = CommonMessageLiterals.PSTMaxFileSizeLimit;

        /// <summary>
        /// Path exactly as given to the constructor, before any sanitizing or renumbering. Its
        /// directory and its name without extension are the base for split files, so splits are
        /// named like "Mail (1).pst" even when the first file became "Mail(1).pst".
        /// </summary>
        public string m_originalPSTFileName;
       
        /// <summary>
        /// will be used for InMemory Image generation.
        /// </summary>
        Guid m_guid;

        /// <summary>
        /// Attachments working folder set by AddItem. It is
        /// "&lt;TempStorageFolderPath&gt;\Attachments", or a relative "Attachments" folder under
        /// the process's current directory when no temp path is supplied.
        /// </summary>
        string m_strTempFolderPath;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="p_PSTFileMode"></param>
        /// <param name="p_filePath"></param>
        /// <param name="p_PSTMaxFileSize"></param>
        public RedemptionWriter(Mode p_PSTFileMode, string p_filePath, long p_PSTMaxFileSize)
        {
            // Set before CreatePST so the field holds the caller's path even if CreatePST fails
            // before assigning it. On success CreatePST replaces it with the sanitized, possibly
            // renumbered path it actually opened.
            m_pstFileName = p_filePath;
            // CreatePST logs its own errors instead of throwing, so construction succeeds even
            // when no store was opened. m_objLogFile must already be assigned, because those catch
            // blocks use it.
            CreatePST(p_filePath, p_PSTFileMode);
            m_originalPSTFileName = p_filePath;
            // The two SplitPSTIfMaxSizeExceeded overloads read this differently: the one Add calls
            // compares it directly with byte counts, and the other treats it as gigabytes.
            m_PSTMaxFileSize = p_PSTMaxFileSize;
            m_guid = Guid.NewGuid();
        }

        /// <summary>
        /// Private method to create a pst file at the input destination path or to open an existing pst file based on the export options. 
        /// </summary>
        /// <param name="p_fileName"></param>
        /// <param name="p_pstFileMode"></param>
        private void CreatePST(string p_fileName, Mode p_pstFileMode)
        {
            string methodName = "createPST";
           
            try
            {
                // Only the file-name part is sanitized; the directory is kept as given and joined
                // back with Path.Combine.
                string path = Path.GetDirectoryName(p_fileName);
                string strName = Path.GetFileName(p_fileName);
                p_fileName = RemoveInvalidCharsForPST(strName);
                p_fileName = Path.Combine(path, p_fileName);

                //Below code block deals with appending the data to the existing pst file.
                if (p_pstFileMode == Mode.APPEND)
                {
                    try
                    {
                        if (p_fileName == null)
                        {
                            throw new PSTWriterException(PSTErrorCode.PathNull);
                        }
                        m_RDOSessionForDest = new RDOSession();
                        m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(p_fileName, 2);
                        m_pstFileName = p_fileName;
                        // Folders and items created later are placed under this IPM root folder.
                        m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;

                        
                        if (m_RDOSessionForDest == null)
                        {
                            throw new PSTWriterException(PSTErrorCode.SessionNull);
                        }
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", methodName + ":::p_pstFileMode == Mode.APPEND ->", " Exception :" + ex);
                    }
                }
                else
                {
                    // This block of code checks for existence of same named file and if found appends the integer value at the end.
                    m_RDOSessionForDest = new RDOSession();
                    // Counter for the "(n)" suffix. Each probe rebuilds the name from the original
                    // base, so for an existing Mail.pst the loop tries Mail(1).pst, then
                    // Mail(2).pst, and stops at the first name not on disk.
                    int count = 1;
                    try
                    {
                        string pstFilePath = p_fileName;
                        while (File.Exists(pstFilePath))
                        {
                            string FileNameonly = System.IO.Path.GetFileNameWithoutExtension(p_fileName);
                            FileNameonly = FileNameonly + "(" + count++ + ")" + ".pst";

                            string DestinationPath = System.IO.Path.GetDirectoryName(p_fileName);
                            pstFilePath = DestinationPath + System.IO.Path.DirectorySeparatorChar + FileNameonly;
                        }
                        if (m_RDOSessionForDest == null)
                        {
                            return;
                        }
                        // The store's display name is the final file name without ".pst", e.g.
                        // "Mail(2).pst" becomes "Mail(2)". The check is case-sensitive, so a
                        // ".PST" ending is kept in the display name.
                        string DisplayName = Path.GetFileName(pstFilePath);
                        if (DisplayName.EndsWith(".pst"))
                        {
                            DisplayName = DisplayName.Remove(DisplayName.IndexOf(".pst"), 4);
                        }
                        m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(pstFilePath, 2, DisplayName);
                        m_pstFileName = pstFilePath;
                        // Called only on a newly created store, before its IPM root is read; the
                        // append branch skips this step.
                        m_RDOPstStoreDest.ValidateIPMTree();
                        m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", methodName + ":::else ->", " Exception :" + ex);
                    }
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName, " Exception :" + ex);
            }
        }

        /// <summary>
        /// Removes the characters which are not allowed in a file name.
        /// </summary>
        /// <param name="p_strName"></param>
        /// <returns></returns>
        private string RemoveInvalidCharsForPST(string p_strName)
        {
            // Null or empty names are returned unchanged. Each character in the platform's
            // invalid-file-name set is removed outright, not replaced, e.g. on Windows
            // "Q1|Q2?.pst" becomes "Q1Q2.pst".
            if (!string.IsNullOrEmpty(p_strName))
            {
                foreach (char invalidChar in Path.GetInvalidFileNameChars())
                {
                    if (p_strName.Contains(invalidChar.ToString()))
                    {
                        p_strName = p_strName.Replace(invalidChar.ToString(), "");
                    }
                }
                // Colons are stripped even on platforms whose invalid-file-name set does not
                // contain them.
                p_strName = p_strName.Replace(":", "");
            }
            return p_strName;
        }

        #region Writer API
        /// <summary>
        ///  Overridable method to be used for Adding a folder into existing pst..
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <returns></returns>
        public override bool AddFolder(Folder p_objFolder)
        {
            string methodName = "AddFolder";
            bool result = false;
            RDOFolder f_objDestFolder = null;
            
            try
            {
                // A null folder raises PSTWriterException, which the outer catch logs, so the
                // method returns false rather than throwing.
                if (p_objFolder == null)
                {
                    throw new PSTWriterException(PSTErrorCode.ObjectNull);
                }

                try
                {
                    // CreateRDOFolder builds the destination folder, and a non-null return is the
                    // only sign of success.
                    f_objDestFolder =  CreateRDOFolder(p_objFolder);

                    if (f_objDestFolder != null)
                    {
                        result = true;
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("RedemptionWriter", methodName, " Exception :" + ex);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName, ex);
            }
            finally
            {
                if (f_objDestFolder != null)
                {
                    // The returned RDOFolder is a COM wrapper; this method's reference is released
                    // once the result is known, on success and on failure alike.
                    Marshal.ReleaseComObject(f_objDestFolder);
                }
                f_objDestFolder = null;

                p_objFolder = null;
            }
            return result;
        }

        /// <summary>
        /// Method to check whether splitting of pst is required or not if max pst limit is set!
        /// </summary>
        /// <param name="f_messageItem"></param>
        /// <param name="p_Size"></param>
        private void SplitPSTIfMaxSizeExceeded(GenericMessageItem f_messageItem, out long p_Size)
        {
            long folderSize = 0;
            p_Size = 0L;
            FileInfo fileInfo = null;
            try
            {
                #region Type Casting
                // Size is read from the concrete item class chosen by the IPM class type. For any
                // other class type folderSize stays 0, so p_Size reports 0 and only the current
                // file length counts toward the limit.
                switch (f_messageItem.m_objIPMClassType)
                {
                    case IPMClassType.IPM_CLASSCONST_EMAIL:
                        Mail mail = (Mail)f_messageItem;
                        folderSize = mail.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_CONTACT:
                        ContactItem contact = (ContactItem)f_messageItem;
                        folderSize = contact.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_DISTLIST:
                        DistListItem distlist = (DistListItem)f_messageItem;
                        folderSize = distlist.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_APPOINTMENT:
                        AppointmentItem appintment = (AppointmentItem)f_messageItem;
                        folderSize = appintment.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_TASK:
                        TaskItem task = (TaskItem)f_messageItem;
                        folderSize = task.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_NOTE:
                        NoteItem note = (NoteItem)f_messageItem;
                        folderSize = note.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_JOURNAL:
                        JournalItem journal = (JournalItem)f_messageItem;
                        folderSize = journal.Size;
                        break;
                }

                #endregion

                // The size is handed back to Add before any file check, so it is set even when the
                // split later fails.
                p_Size = folderSize;

                try
                {
                    // If the current file does not exist yet or cannot be read, fileInfo stays
                    // null and no split happens.
                    if (!string.IsNullOrEmpty(m_pstFileName) && File.Exists(m_pstFileName))
                    {

                        fileInfo = new FileInfo(m_pstFileName);
                        fileInfo.Refresh();
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("RedemptionWriter", "SplitPSTIfMaxSizeExceeded", " Exception At Split:" + ex);
                }

                // The limit is compared in bytes, and reaching it exactly also splits. With
                // m_PSTMaxFileSize at 1,000,000, a 999,500-byte file plus a 600-byte item gives
                // 1,000,100, so a split runs.
                if (fileInfo != null && fileInfo.Length + folderSize >= m_PSTMaxFileSize)
                {
                    try
                    {
                        FileInfo fileinfo = new FileInfo(m_originalPSTFileName);
                        DirectoryInfo dirInfo = fileinfo.Directory;
                        string pstLocation = dirInfo.FullName;
                        string filename = Path.GetFileNameWithoutExtension(m_originalPSTFileName);

                        // Skips split names already on disk. m_splitPstCount lasts for the
                        // writer's lifetime, so with none on disk the first split is "Mail
                        // (1).pst", the next "Mail (2).pst", and so on.
                        while (File.Exists(Path.Combine(pstLocation, filename + " (" + m_splitPstCount + ").pst")))
                        {
                            m_splitPstCount++;
                        }

                        m_pstFileName = Path.Combine(pstLocation, filename + " (" + m_splitPstCount + ").pst");
                        // Moved past the name just used, so the next split starts probing from the
                        // following number.
                        m_splitPstCount++;
                        // m_pstFileName is reassigned before splitNewPST is called with it, and
                        // Add passes this field to the email save. The item that triggered the
                        // split is therefore given the new path.
                        splitNewPST(m_pstFileName);
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", "SplitPSTIfMaxSizeExceeded::: Else Splitting pst ->", " Exception :" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", "SplitPSTIfMaxSizeExceeded", " Exception :" + ex);
            }
            finally
            {
                fileInfo = null;
            }
        }

        /// <summary>
        /// Overridable method to be used for Adding a folder items inside a destination folder..
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objItems"></param>
        /// <returns></returns>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            string methodName = "AddFolderItems";
            // result is reset for each item, so the value returned reflects only the last item in
            // the array, and an empty array returns false.
            bool result = false;
            string mailboxId = string.Empty;
            string FolderPath = string.Empty;
            ItemInfo f_InfoObj;
            try
            {
                // A null folder or a null array throws here. The outer handler logs it and returns
                // false without raising any events.
                FolderPath = p_objFolder.m_folderPath.ToString();
                foreach (GenericMessageItem f_messageItem in p_objItems)
                {
                    f_InfoObj = new ItemInfo();
                    result = false;
                    // Read outside the per-item try, so a folder without a mailbox ID ends the
                    // whole batch through the outer catch. Items already handled have raised their
                    // events by then.
                    mailboxId = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FolderPath = FolderPath;
                    f_InfoObj.ReaderID = mailboxId;
                    
                    try
                    {
                        if (f_messageItem != null)
                        {
                            // FolderPath is passed by reference. Special-folder renames that Add
                            // applies for an email carry over to every later item in the batch,
                            // including the FolderPath recorded in their ItemInfo.
                            Add(ref result, ref FolderPath, f_messageItem, ref f_InfoObj);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", methodName + " Outer", " Exception :" + ex);
                    }
                    finally
                    {
                        // Each item raises exactly one event: success when Add set result,
                        // otherwise failure. Failure covers null items, items whose save returned
                        // false, and items whose save threw.
                        if (result == true)
                        RaiseOnExportSuccess(f_InfoObj);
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
                m_objLogFile.LogError("RedemptionWriter", methodName + " Inner", " Exception :" + ex);
            }
            finally
            {
                p_objFolder = null;
            }
            return result;
        }

        /// <summary>
        /// Overridable method to be used for Adding a folder items inside a destination folder..
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objItems"></param>
        /// <returns></returns>
        public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            string methodName = "AddFolderItems";
            bool result = false;
            string mailboxId = string.Empty;
            string FolderPath = string.Empty;
            ItemInfo f_InfoObj;
            // status starts true and turns false only when an item fails. A null or empty array
            // therefore returns true, and a single failed item makes the whole call return false.
            bool status = true;

            try
            {
                FolderPath = p_objFolder.m_folderPath.ToString();
                if (p_objParams != null && p_objParams.Length > 0)
                {
                    for (int i = 0; i < p_objParams.Length; i++)
                    {
                        f_InfoObj = new ItemInfo();
                        result = false;
                        
                        // Read outside the per-item try, so a failure here stops the loop and
                        // raises no events for the remaining items.
                        mailboxId = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                        f_InfoObj.FolderPath = FolderPath;
                        f_InfoObj.ReaderID = mailboxId;
                        try
                        {
                            if (p_objParams[i].objGenericMsgItem != null)
                            {
                                Add(ref result, ref FolderPath, p_objParams[i].objGenericMsgItem, ref f_InfoObj);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            m_objLogFile.LogError("RedemptionWriter", methodName + " Outer", " Exception :" + ex);
                        }
                        finally
                        {
                            
                            if (result == true)
                            {
                                
                                RaiseOnExportSuccess(f_InfoObj);
                            }
                            else
                            {
                                // Set inside finally, so it records failures from save methods
                                // that returned false as well as from the exceptions caught above.
                                status = false;
                                f_InfoObj.ErrorMsg = "Fail To Export";
                                RaiseOnExportFailure(f_InfoObj);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName + " Inner", " Exception :" + ex);
            }
            finally
            {
                p_objFolder = null;
            }
            return status;
        }

        /// <summary>
        /// Method to check whether splitting of pst is required or not if max pst limit is set!
        /// </summary>
        /// <param name="f_messageItem"></param>
        private void SplitPSTIfMaxSizeExceeded(GenericMessageItem f_messageItem)
        {
            // Uses the same per-class size lookup as the out overload, but reads the limit as
            // gigabytes and reports no size back.
            long folderSize = 0;
            try
            {
                #region Type Casting
                switch (f_messageItem.m_objIPMClassType)
                {
                    case IPMClassType.IPM_CLASSCONST_EMAIL:
                        Mail mail = (Mail)f_messageItem;
                        folderSize = mail.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_CONTACT:
                        ContactItem contact = (ContactItem)f_messageItem;
                        folderSize = contact.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_DISTLIST:
                        DistListItem distlist = (DistListItem)f_messageItem;
                        folderSize = distlist.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_APPOINTMENT:
                        AppointmentItem appintment = (AppointmentItem)f_messageItem;
                        folderSize = appintment.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_TASK:
                        TaskItem task = (TaskItem)f_messageItem;
                        folderSize = task.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_NOTE:
                        NoteItem note = (NoteItem)f_messageItem;
                        folderSize = note.Size;
                        break;

                    case IPMClassType.IPM_CLASSCONST_JOURNAL:
                        JournalItem journal = (JournalItem)f_messageItem;
                        folderSize = journal.Size;
                        break;
                }

                #endregion

                // Unlike the other overload, this one does not check that the file exists. If it
                // is missing, reading Length throws FileNotFoundException and the outer catch logs
                // it.
                FileInfo fileInfo = new FileInfo(m_pstFileName);
                fileInfo.Refresh();
                long safetyMargin100MBInBytes = 1024 * 1024 * 100;
                // The limit in bytes is m_PSTMaxFileSize gigabytes minus a 100 MiB margin. For 20
                // that is 20 × 1,073,741,824 − 104,857,600 = 21,369,978,880 bytes; the product is
                // computed in long because the field is long.
                long maxPstfileSize = m_PSTMaxFileSize * 1024 * 1024 * 1024 - safetyMargin100MBInBytes;
                if (fileInfo.Length + folderSize >= maxPstfileSize)
                {
                    try
                    {
                        FileInfo fileinfo = new FileInfo(m_originalPSTFileName);
                        DirectoryInfo dirInfo = fileinfo.Directory;
                        string pstLocation = dirInfo.FullName;
                        string filename = Path.GetFileNameWithoutExtension(m_originalPSTFileName);

                        // Uses the same " (n).pst" naming and the same m_splitPstCount as the
                        // other overload, so split numbers from both come from one sequence.
                        while (File.Exists(Path.Combine(pstLocation, filename + " (" + m_splitPstCount + ").pst")))
                        {
                            m_splitPstCount++;
                        }

                        m_pstFileName = Path.Combine(pstLocation, filename + " (" + m_splitPstCount + ").pst");
                        m_splitPstCount++;
                        splitNewPST(m_pstFileName);
                    }
                    catch (System.Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", "SplitPSTIfMaxSizeExceeded::: Else Splitting pst ->", " Exception :" + ex);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", "SplitPSTIfMaxSizeExceeded", " Exception :" + ex);
            }
        }

        /// <summary>
        /// Overridable method to be used for Adding a single item inside a destination folder..
        /// </summary>
        /// <param name="p_objFolder"></param>
        /// <param name="p_objItem"></param>
        /// <returns></returns>
        public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            bool result = false;
            string mailboxId = string.Empty;
            string FolderPath = string.Empty;
            ItemInfo f_InfoObj = new ItemInfo();

            

            try
            {
                // Returning inside try still runs finally, so a null folder raises a failure event
                // with an empty ItemInfo.
                if (p_objFolder == null)
                {
                    return false;
                }


                // Without a folder path, FolderPath stays empty and Add skips its special-folder
                // renaming for emails.
                if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                {
                    FolderPath = p_objFolder.m_folderPath.ToString();
                }


                if (!string.IsNullOrEmpty(p_objParams.TempStorageFolderPath))
                {
                    // Trailing separators are trimmed first so exactly one separator precedes
                    // "Attachments", e.g. both "C:\Temp\" and "C:\Temp" give
                    // "C:\Temp\Attachments".
                    this.m_strTempFolderPath = p_objParams.TempStorageFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + @"Attachments";
                }
                else
                {
                    m_strTempFolderPath = @"Attachments";
                }

                // Created whenever it is missing; CreateDirectory also creates any missing parent
                // folders.
                if (!Directory.Exists(m_strTempFolderPath))
                {
                    Directory.CreateDirectory(m_strTempFolderPath);
                }

                // Mailbox details are optional here. A missing folder ID or mailbox ID leaves
                // ItemInfo without FolderPath and ReaderID instead of failing the item.
                try
                {
                    mailboxId = p_objFolder.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FolderPath = FolderPath;
                    f_InfoObj.ReaderID = mailboxId;
                }
                catch
                {
                    //ignored
                }

                if (p_objParams != null && p_objParams.objGenericMsgItem != null)
                {
                    Add(ref result, ref FolderPath, p_objParams.objGenericMsgItem, ref f_InfoObj);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", "AddItem", ex);
            }
            finally
            {
                // Exactly one event is raised for each call, including when an exception was
                // logged above.
                if (result == true)
                    RaiseOnExportSuccess(f_InfoObj);
                else
                {
                    f_InfoObj.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(f_InfoObj);
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// This Add method first checks for instance of SysMessagingItem and then adds actual Item to the pst.
        /// All Saving methods to pst like saveSysEmailToPST, SaveContactItemToPST reside here.
        /// </summary>
        /// <param name="f_itemCreated"></param>=Bool Item Created Status
        /// <param name="FolderPath"></param>=Single FolderPath
        /// <param name="f_messageItem"></param>=Single SysMessageItem
        private void Add(ref bool f_itemCreated, ref string FolderPath, GenericMessageItem f_messageItem, ref ItemInfo f_InfoObj)
        {
            Mail objSysEmailItem = null;
            long folderSize = 0;
           
            //Will Split PST If max limit is crossed !!
            SplitPSTIfMaxSizeExceeded(f_messageItem, out folderSize);
            // Reset to true before every item. SaveAppointmentToPST attempts its save only while
            // this flag stays true, so a false value left over from an earlier item would skip the
            // save entirely.
            DiskFullContinue = true;
            //Emails to be written to Destination targeted PST
            switch (f_messageItem.m_objIPMClassType)
            {
                // For any class type not listed below, f_itemCreated keeps the false the callers
                // passed in, so the item is reported as failed.
                case IPMClassType.IPM_CLASSCONST_EMAIL:
                    objSysEmailItem = (Mail)f_messageItem;
                    string tempFileName = objSysEmailItem.m_strEMLFilePath;
                    string temp_AttachmentSavePath = null;
                    if (!string.IsNullOrEmpty(FolderPath))
                    {
                        // Folder names in the "($Name)" form are mapped to PST folder names, e.g.
                        // "Mail/($Sent)" becomes "Mail/Sent Items". Because FolderPath is passed
                        // by reference, the caller sees the new value.
                        if (FolderPath.Contains("($Inbox)"))
                        {
                            FolderPath = FolderPath.Replace("($Inbox)", "Inbox");
                        }

                        if (FolderPath.Contains("($Sent)"))
                        {
                            FolderPath = FolderPath.Replace("($Sent)", "Sent Items");
                        }

                        if (FolderPath.Contains("($Drafts)"))
                        {
                            FolderPath = FolderPath.Replace("($Drafts)", "Drafts");
                        }
                    }

                    // The email save receives the item's own file path and the current
                    // m_pstFileName, which the split check above may have just switched to a new
                    // file.
                    f_itemCreated = saveSysEmailToPST(objSysEmailItem, tempFileName, FolderPath, m_pstFileName, out temp_AttachmentSavePath, false);
                    f_InfoObj.Subject = objSysEmailItem.Subject;
                    f_InfoObj.Type = ItemType.EMAIL;
                    f_InfoObj.EmlPath = objSysEmailItem.m_strEMLFilePath;
                    break;

                // Non Emails IPM types to be written to Destination targeted PST
                case IPMClassType.IPM_CLASSCONST_CONTACT:
                    // Non-email items are saved with FolderPath unchanged. Their ItemInfo gets
                    // only its type, plus the ICS path for appointments; no subject is recorded.
                    f_itemCreated = SaveContactToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.CONTACT;
                    break;

                case IPMClassType.IPM_CLASSCONST_DISTLIST:
                    f_itemCreated = SaveDistListToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.DISTLIST;
                    break;

                case IPMClassType.IPM_CLASSCONST_APPOINTMENT:
                    f_itemCreated = SaveAppointmentToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.APPOINTMENT;
                    f_InfoObj.EmlPath = ((AppointmentItem)f_messageItem).ICSPath;
                    break;

                case IPMClassType.IPM_CLASSCONST_TASK:
                    f_itemCreated = SaveTaskItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.TASK;
                    break;

                case IPMClassType.IPM_CLASSCONST_NOTE:
                    f_itemCreated = SaveNoteItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.NOTE;
                    break;

                case IPMClassType.IPM_CLASSCONST_JOURNAL:
                    f_itemCreated = SaveJournalItemToPST(f_messageItem, FolderPath);
                    f_InfoObj.Type = ItemType.JOURNAL;
                    break;
            }

            // Disposing off local Sysmessage Variable
            f_messageItem = null;
        }

        /// <summary>
        /// Method to check whether drive is full or not for destination path!
        /// </summary>
        /// <param name="p_ItemSize"></param>
        /// <returns></returns>
        private bool checkForDriveFull(long p_ItemSize)
        {
            bool flag = false;
            try
            {
                string f_driveItemPath = m_pstFileName;
                // The first three characters are taken as the drive root, e.g.
                // "D:\Export\Mail.pst" gives "D:\". A path shorter than three characters throws
                // here and is only logged.
                f_driveItemPath = f_driveItemPath.Substring(0, 3);
                System.IO.DriveInfo drive = new System.IO.DriveInfo(f_driveItemPath);
                // Compares free space in bytes with the item size and raises the drive-full event
                // when free space is smaller.
                if (drive.TotalFreeSpace < p_ItemSize)
                {
                    RaiseOnExportDriveFull();
                }
            }
            catch (System.Exception ex)
            {
                m_objLogFile.LogError("RedemptionWriter", "checkForDriveFull", " Exception :" + ex);
            }
            return flag;
        }

        /// <summary>
        /// Method to be used to close exisitng session of an opened pst object.
        /// </summary>
        private void CloseExistingSession()
        {
            // The session is logged off before it is released, and only when it is logged on. The
            // store and folder wrappers are released either way, and each released field is set to
            // null so a repeat call does nothing to them.
            if (m_RDOSessionForDest != null && m_RDOSessionForDest.LoggedOn)
            {
                m_RDOSessionForDest.Logoff();
                Marshal.ReleaseComObject(m_RDOSessionForDest);
                m_RDOSessionForDest = null;

            }
            if (m_RDOPstStoreDest != null)
            {
                Marshal.ReleaseComObject(m_RDOPstStoreDest);
                m_RDOPstStoreDest = null;
            }
            if (m_RDOFolderDest != null)
            {
                Marshal.ReleaseComObject(m_RDOFolderDest);
                m_RDOFolderDest = null;
            }
        }

        /// <summary>
        /// Method to save appointment item to pst.
        /// </summary>
        /// <returns></returns>
        private bool SaveAppointmentToPST(GenericMessageItem p_messageItem, string FolderPath)
        {
            string methodName = "SaveAppointmentToPST";
            RDOFolder p_objDestFolder = null;
            RDOAppointmentItem rdoAppITem = null;
            RDOItems rdoItems = null;
            AppointmentItem f_objAppointment = null;
            string StrPath = null;
            bool status = false;
            
            
            try
            {
                // CreateFolderIfNotPresent resolves FolderPath to a destination folder. This
                // method owns that wrapper and releases it in finally.
                p_objDestFolder = CreateFolderIfNotPresent(FolderPath);
                
                f_objAppointment = (AppointmentItem)p_messageItem;
                if (f_objAppointment != null)
                {
                    StrPath = f_objAppointment.ICSPath;
                    // ICS import is tried only when an ICS path exists and the item is under
                    // 52,428,800 bytes (50 MiB). Otherwise the properties are copied directly
                    // through setProperties.
                    if (!string.IsNullOrEmpty(StrPath) && f_objAppointment.Size < (52428800))
                    {
                        rdoItems = p_objDestFolder.Items;
                        // A new appointment is first created in the folder, then filled from the
                        // ICS file by Import.
                        rdoAppITem = (RDOAppointmentItem)rdoItems.Add(rdoItemType.olAppointmentItem);

                        try /* To Import Appointments From ICS*/
                        {
                            rdoAppITem.Import(StrPath, rdoSaveAsType.olICal);
                            // Save is retried while DiskFullContinue stays true. On
                            // MAPI_E_NOT_ENOUGH_DISK the drive-full event is raised and the loop
                            // tries again; any other error is logged and ends the loop. If the
                            // flag is false on entry, no save is attempted and status stays false.
                            while (DiskFullContinue == true)
                            {
                                try
                                {
                                    rdoAppITem.Save();
                                    status = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                    {
                                        RaiseOnExportDriveFull();
                                    }
                                    else
                                    {
                                        m_objLogFile.LogError("RedemptionWriter", methodName, ex);
                                        status = false;
                                        break;
                                    }
                                    status = false;
                                }
                            }
                        }
                        catch   /* Custom push of Appintments Properties, if error occurs importing from ICS*/
                        {
                            // Reached when Import or anything else in the try throws. The method
                            // then falls back to copying properties into the same destination
                            // folder, and status reflects only that fallback's result.
                            if (setProperties(f_objAppointment, p_objDestFolder))
                                status = true;
                        }
                    }
                    else
                    {
                        if (setProperties(f_objAppointment, p_objDestFolder))
                            status = true;
                    }
                } 
            }
            catch (System.Exception ex)
            {
                // Errors outside the retry loop, such as from folder creation or the item cast,
                // are logged. A disk-full message here still raises the drive-full event but is
                // not retried.
                if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }
                status = false;
                m_objLogFile.LogError("RedemptionWriter", methodName, " Exception :" + ex);
                status = false;
            }
            finally
            {
                // The COM wrappers are released in finally so they are freed on every path,
                // whether the save succeeded, fell back or failed.
                if (p_objDestFolder != null)
                {
                    Marshal.ReleaseComObject(p_objDestFolder);
                    p_objDestFolder = null;
                }

                if (rdoAppITem != null)
                {
                    Marshal.ReleaseComObject(rdoAppITem);
                    rdoAppITem = null;
                }

                if (rdoItems != null)
                {
                    Marshal.ReleaseComObject(rdoItems);
                    rdoItems = null;
                }

                f_objAppointment = null;
               
                StrPath = null;
            }
            return status;
        }
    }
}
