using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.Exchange.WebServices.Data;
using System.Collections;
using Microsoft.Exchange;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using System.Threading;
using TORTEZA.Logging;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using TORTEZA.Reader;
using System.Data;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader._Commons;
using System.Text.RegularExpressions;
using System.Runtime.Remoting;
using System.Text;
using System.ComponentModel;
using Folder = Microsoft.Exchange.WebServices.Data.Folder;
using Item = Microsoft.Exchange.WebServices.Data.Item;
using Appointment = Microsoft.Exchange.WebServices.Data.Appointment;
using Task = System.Threading.Tasks.Task;

namespace TORTEZA.Office365Reader
{
    internal partial class Office365MailReader : ICloudReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Getsubfolders(string folderID, Folder p_objFolder, string ParentFolderPath, string p_ParentFolderId, bool p_blReadArchive = false)
        {
            FolderView ffview = null;

            Folder objfold = null;

            FindFoldersResults ffres = null;

            ItemView iView = null;

            string strCompleteFolderPath = null;
            string strFolderName = null;
            string strParentFolderId = null;

            string strFullFolderPath = null;

            int Cnt = 200;
            int CntItems = 0;

            bool more = true;

            bool blHasType = false;

            List<Folder> folders = null;

            try
            {
                ExceptionLogger.logDebug(" In getsubfolders method :: ", null);

                if (m_IsStop)
                    return;

                if (CheckInternetConnection() == false)
                {
                    m_isNetConnection_notavailable = true;
                    return;
                }

                #region Read all folders under parent folder into a List

                int iPageSize = 1000;
                int iSize = 0;
                bool blMore = true;

                objfold = p_objFolder;

                ffres = null;

                if (m_IsDemo && m_IsAllDemoLimitCompleted)
                {
                    return;
                }
                folders = new List<Folder>();
                int iCount = 0;
                while (blMore)
                {
                    iCount += 1;
                    try
                    {
                        FindFoldersResults Results = null;
                        ffview = new FolderView(iPageSize, iSize);

                        if (ffview != null)
                        {
                            Results = objfold.FindFolders(ffview);
                            if (Results != null)
                                folders.AddRange(Results);
                            blMore = Results.MoreAvailable;
                            if (blMore)
                                iSize += iPageSize;
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + " getsubfolders:while reading folder list ", ex);
                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        if (InternetConnection() && iCount <= 3)
                        {
                            continue;
                        }
                        else if (IsConnectionDisconnectedExcpetion(ex))
                        {
                            m_ConnectionError = true;
                            return;
                        }
                        else
                            break;
                    }
                }

                #endregion

                ffview = null;
                objfold = null;
                foreach (Folder objfold1 in folders)
                {
                    strParentFolderId = null;
                    strFolderName = null;
                    strCompleteFolderPath = null;
                    strFullFolderPath = null;
                    CntItems = 0;
                    more = true;

                    if (m_IsDemo && m_IsAllDemoLimitCompleted)
                    {
                        break;
                    }
                    PropertyDefinitionBase objProperty = ItemSchema.Id;
                    FolderEntry objFolderEntry = null;
                    ClsFolderCompletion objFolderCompletion = new ClsFolderCompletion();
                    int intFolderItemCount = 0;

                    try
                    {
                        if (m_IsStop)
                        {
                            break;
                        }
                        if (CheckInternetConnection() == false)
                        {
                            m_isNetConnection_notavailable = true;
                            break;
                        }
                        SysMessagingItems.FolderID objSysFolderID = null;

                        iView = new ItemView(Cnt, CntItems);

                        if (objfold1 != null)
                        {
                            if (m_UserList[m_objMailbox.m_strMailboxName].FolderList.ContainsKey(objfold1.Id.ToString()))
                            {
                                if (m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].IsFolderDownloadCompleted)
                                {
                                    if (!m_IsStop)
                                    {
                                        if (objfold1.ChildFolderCount > 0)
                                        {
                                            strCompleteFolderPath = ParentFolderPath + "\\" + objfold1.DisplayName;
                                            string strTempFolderID = m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].Folder_ID.m_strFolderID;
                                            Getsubfolders(objfold1.Id.ToString(), objfold1, strCompleteFolderPath, strTempFolderID, p_blReadArchive);
                                        }
                                        else
                                            ExceptionLogger.logError("Folder " + m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].FolderPath + "already completed::", null);

                                        continue;
                                    }
                                }
                            }
                            try
                            {
                                if (!m_UserList[m_objMailbox.m_strMailboxName].FolderList.ContainsKey(objfold1.Id.ToString()))
                                {
                                    objSysFolderID = new SysMessagingItems.FolderID(m_GUID.ToString(), m_objMailbox.m_objMailboxID.m_strMailboxID, System.Guid.NewGuid().ToString());

                                    strParentFolderId = p_ParentFolderId;

                                    strFolderName = objfold1.DisplayName;

                                    strCompleteFolderPath = ParentFolderPath + "\\" + strFolderName;

                                    strFullFolderPath = "\\\\" + m_objMailbox.m_strMailboxName + "\\" + strCompleteFolderPath + "\\";

                                    if (objSysFolderID != null && !string.IsNullOrEmpty(strParentFolderId) && !string.IsNullOrEmpty(strFolderName))
                                    {
                                        SysMessagingItems.Folder objSysFolder = new SysMessagingItems.Folder(objSysFolderID, m_AdminUser, strParentFolderId, strFolderName);

                                        objSysFolder.m_folderPath = strFullFolderPath.TrimEnd(new char[] { '\\' });

                                        SetFolderType(ref objSysFolder, objfold1);

                                        if (m_IsIncludeFolders && !p_blReadArchive)
                                        {
                                            if (m_IncludeFolders.Contains(strFullFolderPath.ToUpper()))
                                            {
                                                if (!CheckFolderLimitExceeds(objfold1, p_blReadArchive))
                                                    if (FolderFoundCallback != null) FolderFoundCallback(objSysFolder);
                                            }
                                        }
                                        else
                                        {
                                            if (!CheckFolderLimitExceeds(objfold1, p_blReadArchive))
                                                if (FolderFoundCallback != null) FolderFoundCallback(objSysFolder);
                                        }
                                        objFolderEntry = new FolderEntry();
                                        objFolderEntry.Folder_id = objfold1.Id.ToString();
                                        objFolderEntry.FolderPath = strFullFolderPath;
                                        objFolderEntry.Folder_ID = objSysFolderID;
                                        m_UserList[m_objMailbox.m_strMailboxName].FolderList.Add(objfold1.Id.ToString(), objFolderEntry);
                                    }
                                }
                                else
                                {
                                    strCompleteFolderPath = ParentFolderPath + "\\" + objfold1.DisplayName;

                                    strFullFolderPath = "\\\\" + m_objMailbox.m_strMailboxName + "\\" + strCompleteFolderPath + "\\";

                                    objSysFolderID = m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].Folder_ID;
                                }
                            }
                            catch (Exception ex)
                            {
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->getsubfolders():: Inside Foreach ::FolderEvent:: ", ex);
                                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                            }
                            if (m_ConnectionError)
                            {
                                break;
                            }

                            if (CheckInternetConnection() == false)
                            {
                                m_isNetConnection_notavailable = true;
                                break;
                            }
                            if (objfold1.FolderClass != "IPF.Configuration"
                                && objfold1.FolderClass != "IPF.Journal"
                                && objfold1.FolderClass != "IPF.Files"
                                && objfold1.FolderClass != "IPF.StickyNote"
                                && objfold1.FolderClass != "IPF.Contact.MOC.ImContactList"
                                && objfold1.FolderClass != "IPF.Contact.GalContacts"
                                && objfold1.FolderClass != "IPF.Contact.RecipientCache"
                                && objfold1.FolderClass != "IPF.Contact.MOC.QuickContacts"
                                && objfold1.FolderClass != ""
                                && objfold1.FolderClass != null)
                            {
                                if (m_IsIncludeFolders && !p_blReadArchive)
                                {
                                    if (!m_IncludeFolders.Contains(strFullFolderPath.ToUpper()))
                                    {
                                        if (!m_IsStop)
                                        {
                                            m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].IsFolderDownloadCompleted = true;
                                            m_FolderCompltedCNT++;
                                            calculatePercentage();
                                        }
                                        if (objfold1.ChildFolderCount > 0)
                                            Getsubfolders(objfold1.Id.ToString(), objfold1, strCompleteFolderPath, objSysFolderID.m_strFolderID, p_blReadArchive);
                                        continue;
                                    }
                                }
                                if (CheckFolderLimitExceeds(objfold1, p_blReadArchive))
                                {
                                    if (!m_IsStop)
                                    {
                                        m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].IsFolderDownloadCompleted = true;
                                        m_FolderCompltedCNT++;
                                        calculatePercentage();
                                    }
                                    if (objfold1.ChildFolderCount > 0)
                                        Getsubfolders(objfold1.Id.ToString(), objfold1, strCompleteFolderPath, objSysFolderID.m_strFolderID, p_blReadArchive);
                                    continue;
                                }

                                List<Item> ItemResults = new List<Item>();

                                List<string> downloadedIDs = null;

                                SearchFilter.SearchFilterCollection searchFilterCollection = null;
                                searchFilterCollection = GetDateFilter(objfold1, ref blHasType, p_blReadArchive);

                                FindItemsResults<Item> findResults = null;

                                if (CheckInternetConnection() == false)
                                {
                                    m_isNetConnection_notavailable = true;
                                    break;
                                }

                                ExceptionLogger.logError(strFullFolderPath, null);
                                if (m_CompletedList == null) m_CompletedList = new List<string>();
                                while (more)
                                {
                                    try
                                    {
                                        findResults = null;
                                        ItemResults = null;
                                        if (objfold1.FolderClass == null || objfold1.FolderClass == "")
                                        {
                                            if (m_IsDemo && m_IsMailComplete)
                                            {
                                                break;
                                            }
                                        }
                                        if (objfold1.FolderClass != "IPF.Appointment"
                                            && objfold1.FolderClass != "IPF.Contact"
                                            && objfold1.FolderClass != "IPF.Appointment.Birthday"
                                            && objfold1.FolderClass != "IPF.Task")
                                        {
                                            if (m_IsDemo && m_IsMailComplete)
                                            {
                                                break;
                                            }
                                        }

                                        if (objfold1.FolderClass == "IPF.Appointment" || objfold1.FolderClass == "IPF.Appointment.Birthday")
                                        {
                                            if (m_IsDemo && m_IsCalCompelte)
                                            {
                                                break;
                                            }
                                        }
                                        if (objfold1.FolderClass == "IPF.Contact")
                                        {
                                            if (m_IsDemo && m_ContactCount >= m_DemoItemCount)
                                            {
                                                break;
                                            }
                                        }
                                        if (objfold1.FolderClass == "IPF.Task")
                                        {
                                            if (m_IsDemo && m_TaskCount >= m_DemoItemCount)
                                            {
                                                break;
                                            }
                                        }
                                        
                                        ItemResults = new List<Item>();

                                        if (m_IsStop)
                                            break;
                                        try
                                        {
                                            if (blHasType)
                                            {
                                                findResults = objfold1.FindItems(searchFilterCollection, iView);
                                            }
                                            else
                                                findResults = objfold1.FindItems(iView);

                                        }
                                        catch (Microsoft.Exchange.WebServices.Data.ServerBusyException ex1)
                                        {
                                            if (ex1.BackOffMilliseconds > 0)
                                            {
                                                ExceptionLogger.logError("Class-> " + m_ClassName + ": GetSubFolders: " + ex1.BackOffMilliseconds.ToString(), null);
                                                Thread.Sleep(ex1.BackOffMilliseconds);
                                            }
                                            if (InternetConnection() == false)
                                            {
                                                m_ConnectionError = true;
                                                break;
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            ExceptionLogger.logError("Class-> " + m_ClassName + ": GetSubFolders: " + ex.Message, null);
                                            if (InternetConnection() == false)
                                            {
                                                m_ConnectionError = true;
                                                break;
                                            }
                                            if (IsConnectionDisconnectedExcpetion(ex))
                                                m_ConnectionError = true;
                                            break;
                                        }
                                        if (m_ItemIdList_To_Resume != null && m_ItemIdList_To_Resume.ContainsKey(objfold1.Id.ToString()))
                                        {
                                            #region resume last incomplete cloud acq
                                            try
                                            {
                                                downloadedIDs = m_ItemIdList_To_Resume[objfold1.Id.ToString()];
                                                ItemResults.AddRange(findResults.Items.Where(i => !downloadedIDs.Contains(i.Id.ToString())).ToList());
                                            }
                                            catch (Exception ex)
                                            {
                                                ExceptionLogger.logError("Class-> " + m_ClassName + " getsubfolders::While :: ResumeBlock ::", ex);
                                                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                                            }
                                            #endregion
                                        }
                                        else
                                            ItemResults.AddRange(findResults);
                                        ExecuteItemList(objfold1, strFullFolderPath, ItemResults, objSysFolderID);
                                        more = findResults.MoreAvailable;
                                        if (more)
                                            iView.Offset += Cnt;
                                        intFolderItemCount += findResults.Items.Count;
                                    }
                                    catch (ServiceRequestException)
                                    {
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionLogger.logError("Class-> " + m_ClassName + " getsubfolders:While reading list of folder items ", ex);
                                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                                        if (IsConnectionDisconnectedExcpetion(ex))
                                        {
                                            m_ConnectionError = true;
                                            break;
                                        }
                                    }
                                }
                                findResults = null;

                                if (!m_IsStop && !m_isNetConnection_notavailable && !m_ConnectionError)
                                {
                                    m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].IsFolderDownloadCompleted = true;
                                    if (m_CompletedList != null) m_CompletedList.Clear();
                                    m_CompletedList = null;
                                    if (m_ItemIdList_To_Resume.ContainsKey(objfold1.Id.ToString()))
                                        m_ItemIdList_To_Resume.Remove(objfold1.Id.ToString());
                                }
                                else
                                {
                                    //add to ItemID list to resume list
                                    if (!m_ItemIdList_To_Resume.ContainsKey(objfold1.Id.ToString()))
                                        m_ItemIdList_To_Resume.Add(objfold1.Id.ToString(), m_CompletedList);
                                    else
                                        m_ItemIdList_To_Resume[objfold1.Id.ToString()] = m_CompletedList;
                                }

                                if (!m_IsStop)
                                {
                                    objFolderCompletion.m_objFolderID = objSysFolderID;
                                    objFolderCompletion.m_uiFolderItemsCnt = (uint)intFolderItemCount;
                                    if (FolderItemsCompletedCallback != null) FolderItemsCompletedCallback(objFolderCompletion);
                                    m_FolderCompltedCNT++;
                                    calculatePercentage();
                                }
                            }
                            else
                            {
                                //do not read system folders
                                m_UserList[m_objMailbox.m_strMailboxName].FolderList[objfold1.Id.ToString()].IsFolderDownloadCompleted = true;
                            }
                            if (!m_IsStop)
                                if (objfold1.ChildFolderCount > 0)
                                    Getsubfolders(objfold1.Id.ToString(), objfold1, strCompleteFolderPath, objSysFolderID.m_strFolderID, p_blReadArchive);
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->getsubfolders():: Inside Foreach :: ", ex);
                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                    }
                    finally
                    {
                        GC.Collect();
                    }
                }
                ExceptionLogger.logDebug(" Out getsubfolders method :: ", null);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->getsubfolders()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
        }

        /// <summary>
        ///Check for maximum items limit to read for the folder can be read or not
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckFolderLimitExceeds(Folder p_objFolder, bool p_blReadArchive)
        {
            bool blstatus = false;
            try
            {
                if (p_objFolder != null)
                {
                    if (p_objFolder.FolderClass == "IPF.Configuration"
                                || p_objFolder.FolderClass == "IPF.Journal"
                                || p_objFolder.FolderClass == "IPF.Files"
                                || p_objFolder.FolderClass == "IPF.StickyNote"
                                || p_objFolder.FolderClass == "IPF.Contact.MOC.ImContactList"
                                || p_objFolder.FolderClass == "IPF.Contact.GalContacts"
                                || p_objFolder.FolderClass == "IPF.Contact.RecipientCache"
                                || p_objFolder.FolderClass == "IPF.Contact.MOC.QuickContacts"
                                || p_objFolder.FolderClass == ""
                                || p_objFolder.FolderClass == null)
                    {
                        blstatus = true;//true here means skip reading this folder
                        return blstatus;
                    }

                    if (p_objFolder.FolderClass == "IPF.Contact")
                    {
                        if (p_blReadArchive)
                        {
                            if (m_IsDemo && m_IsContactComplete)
                                blstatus = true;
                        }
                        else
                        {
                            if (m_Contacts == false)
                            {
                                blstatus = true;
                            }
                            else
                            {
                                if (m_IsDemo && m_IsContactComplete)
                                    blstatus = true;
                            }
                        }
                    }
                    else if (p_objFolder.FolderClass == "IPF.Appointment" || p_objFolder.FolderClass == "IPF.Appointment.Birthday")
                    {
                        if (p_blReadArchive)
                        {
                            if (m_IsDemo && m_IsCalCompelte)
                                blstatus = true;
                        }
                        else
                        {
                            if (m_Calendar == false)
                            {
                                blstatus = true;
                            }
                            else
                            {
                                if (m_IsDemo && m_IsCalCompelte)
                                    blstatus = true;
                            }
                        }
                    }
                    else if (p_objFolder.FolderClass == "IPF.Task")
                    {
                        if (p_blReadArchive)
                        {
                            if (m_IsDemo && m_IsTaskComplete)
                                blstatus = true;
                        }
                        else
                        {
                            if (m_Tasks == false)
                            {
                                blstatus = true;
                            }
                            else
                            {
                                if (m_IsDemo && m_IsTaskComplete)
                                    blstatus = true;
                            }
                        }
                    }
                    else
                    {
                        if (p_blReadArchive)
                        {
                            if (m_IsDemo && m_IsMailComplete)
                                blstatus = true;
                        }
                        else
                        {
                            if (m_Mails == false)
                            {
                                blstatus = true;
                            }
                            else
                            {
                                if (m_IsDemo && m_IsMailComplete)
                                    blstatus = true;
                            }
                        }
                    }
                    if (m_IsDemo)
                    {
                        if ((m_Mails && m_IsMailComplete || !m_Mails) && (m_Calendar && m_IsCalCompelte || !m_Calendar) && (m_Contacts && m_IsContactComplete || !m_Contacts) && (m_Tasks && m_IsTaskComplete || !m_Tasks) && (m_IsArchive && m_IsMailComplete || !m_IsArchive))
                        {
                            m_IsAllDemoLimitCompleted = true;
                        }
                        else m_IsAllDemoLimitCompleted = false;
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->CheckDemoLimitExceeds()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
            return blstatus;
        }

        /// <summary>
        /// Read Folder item as Mail, Calendar, Contact or Tasks
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteItemList(Folder objfold, string FolderPath, List<Item> itemList, SysMessagingItems.FolderID SysMsgFolderID)
        {
            try
            {
                m_FolderID = objfold.Id.ToString();
                m_CurrentFolderPath = FolderPath;
                if (CheckInternetConnection() == false)
                {
                    m_isNetConnection_notavailable = true;
                    return;
                }
                if (m_ConnectionError)
                    return;
                if (itemList != null && itemList.Count > 0)
                {
                    if (objfold.FolderClass == null)
                    {
                        if (m_IsDemo && m_IsMailComplete)
                        {
                            return;
                        }
                        ReadMails(itemList, SysMsgFolderID, FolderPath);
                    }
                    if (objfold.FolderClass != "IPF.Appointment"
                                        && objfold.FolderClass != "IPF.Contact"
                                        && objfold.FolderClass != "IPF.Appointment.Birthday"
                                        && objfold.FolderClass != "IPF.Task")
                    {
                        if (m_IsDemo && m_IsMailComplete)
                        {
                            return;
                        }
                        ReadMails(itemList, SysMsgFolderID, FolderPath);
                    }
                    if (objfold.FolderClass == "IPF.Appointment" || objfold.FolderClass == "IPF.Appointment.Birthday")
                    {
                        if (m_IsDemo && m_IsCalCompelte)
                        {
                            return;
                        }
                        ReadCalendars(itemList, SysMsgFolderID, FolderPath);
                    }
                    if (objfold.FolderClass == "IPF.Contact")
                    {
                        if (m_IsDemo && m_ContactCount >= m_DemoItemCount)
                        {
                            return;
                        }
                        ReadContacts(itemList, SysMsgFolderID, FolderPath);
                    }
                    if (objfold.FolderClass == "IPF.Task")
                    {
                        if (m_IsDemo && m_TaskCount >= m_DemoItemCount)
                        {
                            return;
                        }
                        ReadTasks(itemList, SysMsgFolderID, FolderPath);
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->ExecuteItemList()::", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            finally
            {
                GC.Collect();
            }
        }

#if O365_FOREIGN_EWS2PROVIDER // ReadContacts/ReadCalendars/ReadTasks below come from another product (EWS2Provider); the reader uses its own (see src/ReaderOffice365)
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadContacts(List<Item> ItemResults, SysMessagingItems.FolderID folderId, string p_FolderPath)
        {
            try
            {
                if (m_Attachmnets == null)
                    m_Attachmnets = new Dictionary<string, AttachmentEntry>();
                if (ItemResults != null && ItemResults.Count > 0)
                {
                    ExceptionLogger.logError("Folder path ::" + p_FolderPath + "  Folder item count:: " + ItemResults.Count, null);
                    m_ManualResetEvent = new ManualResetEvent(false);
                    for (int intItemCount = 0; intItemCount < ItemResults.Count; intItemCount++)
                    {
                        try
                        {
                            if (m_IsDemo && m_ContactCount >= m_DemoItemCount)
                            {
                                break;
                            }

                            if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                            {

                                m_ManualResetEvent.WaitOne();
                                m_ManualResetEvent.Reset();
                            }

                            if (CheckInternetConnection() == false)
                            {
                                LastErrorCode = ErrorCode_Messages.ItemsDownloadError;
                                m_isNetConnection_notavailable = true;
                                m_intThreadCounter = 0;
                                break;
                            }

                            TheradData objThreadData = new TheradData();
                            objThreadData.p_obj_Item = ItemResults[intItemCount];
                            objThreadData.folderId = folderId;
                            objThreadData.p_FolderPath = p_FolderPath;
                            objThreadData.UserID = m_UserName;

                            Task t1 = Task.Factory.StartNew(() =>
                            {

                                try
                                {
                                    SysMessagingItems.MailItem mailitem;
                                    QueryPropertyXML queryPropertyXML = null;

                                    queryPropertyXML = new QueryPropertyXML("Contact");

                                    ExceptionLogger.logDebug(" In reading contact : " + objThreadData.folderId.m_strFolderID, null);

                                    string m_UserID = objThreadData.UserID;


                                    PropertySet psPropSet = new PropertySet(BasePropertySet.FirstClassProperties);

                                    PropertyDefinition extendedPropertyDefinition;

                                    queryPropertyXML.GetPropertySetFromXML(out psPropSet, out extendedPropertyDefinition);

                                    m_FolderID = objThreadData.folderId.m_strFolderID;
                                    String m_CurrentFolderPath = objThreadData.p_FolderPath;

                                    Item item;
                                    mailitem = new SysMessagingItems.MailItem(m_UserList[m_UserID].EmailAccEntry);


                                    ExceptionLogger.logError("Trying for Items :::", null);

                                    if (objThreadData.p_obj_Item != null)
                                    {
                                        item = objThreadData.p_obj_Item;
                                        string mimeStr = string.Empty;
                                        if (m_UserList[m_UserID].EmailAccEntry.m_IsOutlook == false)
                                        {
                                            mimeStr = GetContactMIMEString(item, 0);
                                            SysMessagingItems.MailItem cntmItem = new SysMessagingItems.MailItem(m_UserList[m_UserID].EmailAccEntry, mimeStr, objThreadData.p_FolderPath, m_objMailbox.m_objMailboxID.m_strMailboxID, "");
                                            cntmItem.m_objMsgFolderId = objThreadData.folderId;
                                            //Reads the mime string .. of cotacts
                                            ExceptionLogger.logError("In Contact User :: " + m_UserList[m_UserID].EmailAccEntry.m_UserName, null);
                                            mailitem = cntmItem;
                                            if (mailitem != null)
                                            {
                                                mailitem.m_objMsgFolderId = objThreadData.folderId;
                                                mailitem.m_MboxID = m_objMailbox.m_objMailboxID.m_strMailboxID;
                                                Random rand = new Random();

                                                if (mailitem.m_FileItemProperty != null)
                                                {
                                                    mailitem.m_FileItemProperty.m_intEncoding = 0;
                                                    mailitem.m_FileItemProperty.m_MD5_HashValue = HashFunction.MessagingHelpers.MD5FromString(mimeStr);
                                                    mailitem.m_FileItemProperty.m_SHA1_HashValue = HashFunction.MessagingHelpers.SHA1FromString(mimeStr);
                                                }
                                                mailitem.m_SubItemID.m_JournalID = rand.Next(1000, 10000);//int value
                                                mailitem.m_SubItemID.m_JournalFolder = ((int)objThreadData.folderId.m_eFolderCategory).ToString();
                                                mailitem.m_SubItemID.m_OriginalID = ((int)objThreadData.folderId.m_eFolderCategory).ToString() + "_" + m_UserList[m_UserID].EmailAccEntry.m_UserName + "_" + (Interlocked.Increment(ref EWS2Provider.f_intMailNumber));
                                                mailitem.SubItemStream = cntmItem.sMimeStr;
                                                EWS2Provider.f_bExportedItemEvent(mailitem, ClsImageTreeNodes.Contact);

                                            }

                                            m_FolderCompltedCNT = 0;
                                            calculatePercentage();
                                            ExceptionLogger.logError("Contact Added Count :: " + (++EWS2Provider.f_intMailNumber).ToString(), null);
                                            Interlocked.Increment(ref m_ContactCount);
                                            ExceptionLogger.logError("Contact Added :: " + m_ContactCount.ToString(), null);
                                        }
                                        else
                                        {
                                            mimeStr = ReconstructEmail(objThreadData.UserID, item, 0);
                                            TORTEZA.MailExaminerCommon.MailItem objitm = new TORTEZA.MailExaminerCommon.MailItem(m_UserList[m_UserID].EmailAccEntry);
                                            objitm.m_objMailboxEntryID.m_strMailboxID = m_objMailbox.m_objMailboxID.m_strMailboxID;
                                            objitm.MailboxEntryLocation = m_objMailbox.m_strMBXEntryLocation;
                                            objitm.MailboxName = m_objMailbox.m_strMailboxName;
                                            objitm.m_objFolderEntryId.m_strFolderStoreID = objThreadData.folderId.m_strMsgBoxID;
                                            objitm.m_objFolderEntryId.m_strFolderEntryID = objThreadData.folderId.m_strFolderID;
                                            objitm.m_objSubItemID.m_strOriginalID = SysMessagingItems.EFolderCategory.CONTACT.ToString() + ":" + m_UserList[m_UserID].EmailAccEntry.m_UserName + ":" + (++m_intItemCounts).ToString();
                                            string strattachLocation = "";
                                            try
                                            {
                                                objitm.ItemMimeString = mimeStr;
                                                GetMimeSource(item, ref strattachLocation, objitm, 0);
                                                objitm.AttachmentLocation = strattachLocation;
                                            }
                                            catch { }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadContacts():: Foreach::: ", ex);
                                    ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                                }
                                finally
                                {
                                    Interlocked.Decrement(ref m_intThreadCounter);
                                    m_ManualResetEvent.Set();
                                }
                            });

                            if (LastErrorCode == ErrorCode_Messages.Cancelled)
                                break;
                        }
                        catch (Exception ex)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadContacts():: Foreach::: ", ex);
                            ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        }
                    }
                    while (m_intThreadCounter > 0)
                    {
                        try
                        {
                            m_ManualResetEvent.WaitOne();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadContacts():: Foreach::: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadCalendars(List<Item> ItemResults, SysMessagingItems.FolderID folderId, string p_FolderPath)
        {
            try
            {
                if (m_Attachmnets == null)
                    m_Attachmnets = new Dictionary<string, AttachmentEntry>();
                if (ItemResults != null && ItemResults.Count > 0)
                {
                    ExceptionLogger.logError("Folder path ::" + p_FolderPath + "  Folder item count:: " + ItemResults.Count, null);
                    m_ManualResetEvent = new ManualResetEvent(false);
                    for (int intItemCount = 0; intItemCount < ItemResults.Count; intItemCount++)
                    {
                        try
                        {
                            if (m_IsDemo && m_IsCalCompelte)
                            {
                                break;
                            }
                            if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                            {

                                m_ManualResetEvent.WaitOne();
                                m_ManualResetEvent.Reset();
                            }

                            if (CheckInternetConnection() == false)
                            {
                                LastErrorCode = ErrorCode_Messages.ItemsDownloadError;
                                m_isNetConnection_notavailable = true;
                                m_intThreadCounter = 0;
                                break;
                            }
                            if (m_IsStop)
                            {
                                m_intThreadCounter = 0;
                                break;
                            }

                            TheradData objThreadData = new TheradData();
                            objThreadData.p_obj_Item = ItemResults[intItemCount];
                            objThreadData.folderId = folderId;
                            objThreadData.p_FolderPath = p_FolderPath;
                            objThreadData.UserID = m_UserName;
                            Task t1 = Task.Factory.StartNew(() =>
                            {
                                try
                                {
                                    QueryPropertyXML queryPropertyXML = null;

                                    queryPropertyXML = new QueryPropertyXML();
                                    ExceptionLogger.logDebug(" In reading appointment : " + objThreadData.folderId.m_strFolderID, null);

                                    SysMessagingItems.MailItem mailitem;
                                    string m_UserID = objThreadData.UserID;
                                    PropertySet psPropSet = new PropertySet(BasePropertySet.IdOnly);

                                    PropertyDefinition extendedPropertyDefinition;
                                    queryPropertyXML.GetPropertySetFromXML(out psPropSet, out extendedPropertyDefinition);

                                    Microsoft.Exchange.WebServices.Data.Item objitm;


                                    if (objThreadData.p_obj_Item != null)
                                    {
                                        m_FolderID = objThreadData.folderId.m_strFolderID;
                                        String m_CurrentFolderPath = objThreadData.p_FolderPath;
                                        ExceptionLogger.logError("For Items1 :::", null);


                                        objitm = objThreadData.p_obj_Item;

                                        Appointment iteminFo = objitm as Appointment;

                                        if (iteminFo != null)
                                        {
                                            Appointment appoIteminFo;
                                            if (iteminFo.Responses != null)
                                            {
                                                ExceptionLogger.logError("In if mailitems :::" + objThreadData.p_FolderPath + m_UserName, null);

                                                ExtendedPropertyDefinition propDef = new ExtendedPropertyDefinition(new Guid("C73AB72B-65DF-407c-B386-DD32E055878C"), "CPID", MapiPropertyType.Integer);
                                                psPropSet.Add(propDef);

                                                appoIteminFo = Appointment.Bind(m_UserList[m_UserID].service, iteminFo.Id, psPropSet, EWS2Constants.f_eMapi2Location);

                                                ExceptionLogger.logError("For Items2 :::", null);
                                                string Cpid = "";
                                                object lstcnt = new object();
                                                appoIteminFo.TryGetProperty(propDef, out lstcnt);
                                                if (lstcnt != null)
                                                    Cpid = lstcnt.ToString();

                                                ExceptionLogger.logError("For Items3 :::", null);

                                                {
                                                    if (!string.IsNullOrEmpty(Cpid) && m_UserList[m_UserID].EmailAccEntry.m_IsOutlook == false)
                                                    {
                                                        ExceptionLogger.logError("For Items4 :::", null);


                                                        string mimeStr = GetAppointmentMIMEString(appoIteminFo, 0);
                                                        SysMessagingItems.Appointment objCalItem = new SysMessagingItems.Appointment(m_UserList[m_UserID].EmailAccEntry, mimeStr, objThreadData.p_FolderPath, m_objMailbox.m_objMailboxID.m_strMailboxID, objThreadData.folderId);

                                                        SysMessagingItems.MailItem cntmItem = objCalItem;
                                                        mailitem = cntmItem;
                                                        if (mailitem != null)
                                                        {
                                                            mailitem.m_objMsgFolderId = objThreadData.folderId;
                                                            mailitem.m_objFolderEntryId.m_strFolderStoreID = objThreadData.folderId.m_strMsgBoxID;
                                                            mailitem.m_objMboxID.m_strMailboxID = m_objMailbox.m_objMailboxID.m_strMailboxID;
                                                            mailitem.m_objFolderEntryId.m_strFolderEntryID = objThreadData.folderId.m_strFolderID;

                                                            Random rand = new Random();

                                                            if (mailitem.m_FileItemProperty != null)
                                                            {
                                                                mailitem.m_FileItemProperty.m_intEncoding = 0;
                                                                mailitem.m_FileItemProperty.m_MD5_HashValue = HashFunction.MessagingHelpers.MD5FromString(mimeStr);
                                                                mailitem.m_FileItemProperty.m_SHA1_HashValue = HashFunction.MessagingHelpers.SHA1FromString(mimeStr);
                                                            }
                                                            mailitem.m_SubItemID.m_JournalID = rand.Next(1000, 10000);//int value
                                                            mailitem.m_SubItemID.m_JournalFolder = ((int)objThreadData.folderId.m_eFolderCategory).ToString();
                                                            mailitem.m_SubItemID.m_OriginalID = ((int)objThreadData.folderId.m_eFolderCategory).ToString() + "_" + m_UserList[m_UserID].EmailAccEntry.m_UserName + "_" + Interlocked.Increment(ref EWS2Provider.f_intMailNumber);
                                                            mailitem.SubItemStream = cntmItem.sMimeStr;
                                                            EWS2Provider.f_bExportedItemEvent(mailitem, ClsImageTreeNodes.Appointment);
                                                            m_FolderCompltedCNT = 0;
                                                            calculatePercentage();
                                                            if (m_blAttachmentsLimited)
                                                            {
                                                                if (m_intMaxNumofAttachments > 0)
                                                                {
                                                                    if (cntmItem.m_AttachmentEntryList.Length > 0)
                                                                    {
                                                                        Interlocked.Add(ref m_intCurrNumOfAttachments, cntmItem.m_AttachmentEntryList.Length);
                                                                        if (m_intCurrNumOfAttachments > m_intMaxNumofAttachments)
                                                                        {
                                                                            EWS2Provider.f_bIsExportingCanceled = true;
                                                                            EWS2Provider.f_bIsItemSearchProgressCanceled = true;
                                                                            EWS2Provider.f_bIsExportProgressCanceled = true;
                                                                            EWSEventLogMsgDescription msg = new EWSEventLogMsgDescription(Resource.EVENT_LOG_SECTION_MAILBOX, m_FolderPath, Resource.EVENT_LOG_TITLE_EXCEED_MAX_NUM_OF_ATTACHMENTS, Resource.EVENT_LOG_MSG_EXCEED_MAX_NUM_OF_ATTACHMENTS);
                                                                            OutputMessageStripCtrl.AddOutputEventLogMessage(500001, msg.m_strLogMessageSection, msg.m_strLogMessageTitle, msg.m_strLogMessageDescription);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        string mimeStr = string.Empty;
                                                        mimeStr = ReconstructEmail(objThreadData.UserID, objitm, 0);
                                                        mailitem = new SysMessagingItems.MailItem(m_UserList[m_UserID].EmailAccEntry);

                                                        mailitem.m_objMsgFolderId = objThreadData.folderId;
                                                        mailitem.m_objFolderEntryId.m_strFolderStoreID = objThreadData.folderId.m_strMsgBoxID;
                                                        mailitem.m_objMboxID.m_strMailboxID = m_objMailbox.m_objMailboxID.m_strMailboxID;
                                                        mailitem.m_objFolderEntryId.m_strFolderEntryID = objThreadData.folderId.m_strFolderID;

                                                        Int32 intCPID = 0;
                                                        Byte[] bContent;
                                                        string strMimeContent = string.Empty;
                                                        EmailAddress from;
                                                        objitm.TryGetProperty(Microsoft.Exchange.WebServices.Data.EmailMessageSchema.Sender, out from);
                                                        if (from != null && from.Address != null)
                                                        {
                                                            string strSender = from.Address;
                                                            intCPID = 20127;
                                                        }
                                                        IConvertibleMessage cmsg = m_ConvertibleMessage_CTOR.Invoke(new object[] { intCPID }) as IConvertibleMessage;
                                                        if (mimeStr.Contains("Content-Type: multipart"))
                                                        {
                                                            Match oMatch = Regex.Match(mimeStr, "Content-Type: multipart", RegexOptions.IgnoreCase);
                                                            if (oMatch != null && oMatch.Index > 0)
                                                            {
                                                                string MIMEMSg = mimeStr.Substring(oMatch.Index);

                                                                System.IO.MemoryStream ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(MIMEMSg));

                                                                object[] args = new object[1] { ms };

                                                                m_SetMime_Meth.Invoke(cmsg, args);
                                                                ms.Flush();
                                                                long l = cmsg.BodyHtmlCount;
                                                                bContent = (byte[])m_GetBodyHtml_Meth.Invoke(cmsg, new object[] { 0, cmsg.BodyHtmlCount });
                                                                strMimeContent = System.Text.Encoding.Default.GetString(bContent);
                                                                ms.Dispose();
                                                                GC.Collect();
                                                            }
                                                        }
                                                        else
                                                        {

                                                            System.IO.MemoryStream ms = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(mimeStr));

                                                            object[] args = new object[1] { ms };

                                                            m_SetMime_Meth.Invoke(cmsg, args);
                                                            ms.Flush();
                                                            long l = cmsg.BodyHtmlCount;
                                                            bContent = (byte[])m_GetBodyHtml_Meth.Invoke(cmsg, new object[] { 0, cmsg.BodyHtmlCount });
                                                            strMimeContent = System.Text.Encoding.Default.GetString(bContent);
                                                            ms.Dispose();
                                                            GC.Collect();
                                                        }

                                                        if (mailitem.m_FileItemProperty != null)
                                                        {
                                                            mailitem.m_FileItemProperty.m_intEncoding = 0;

                                                            mailitem.m_FileItemProperty.m_MD5_HashValue = HashFunction.MessagingHelpers.MD5FromString(strMimeContent);

                                                            mailitem.m_FileItemProperty.m_SHA1_HashValue = HashFunction.MessagingHelpers.SHA1FromString(strMimeContent);
                                                        }

                                                        mailitem.m_SubItemID.m_JournalFolder = ((int)objThreadData.folderId.m_eFolderCategory).ToString();

                                                        mailitem.m_SubItemID.m_OriginalID = ((int)objThreadData.folderId.m_eFolderCategory).ToString() + "_" + m_UserList[m_UserID].EmailAccEntry.m_UserName + "_" + Interlocked.Increment(ref EWS2Provider.f_intMailNumber);

                                                        mailitem.SubItemStream = strMimeContent;
                                                        EWS2Provider.f_bExportedItemEvent(mailitem, ClsImageTreeNodes.Appointment);
                                                        m_FolderCompltedCNT = 0;
                                                        calculatePercentage();


                                                        if (m_blAttachmentsLimited)
                                                        {
                                                            if (m_intMaxNumofAttachments > 0)
                                                            {
                                                                if (appoIteminFo.Attachments.Count > 0)
                                                                {
                                                                    Interlocked.Add(ref m_intCurrNumOfAttachments, appoIteminFo.Attachments.Count);
                                                                    if (m_intCurrNumOfAttachments > m_intMaxNumofAttachments)
                                                                    {
                                                                        EWS2Provider.f_bIsExportingCanceled = true;
                                                                        EWS2Provider.f_bIsItemSearchProgressCanceled = true;
                                                                        EWS2Provider.f_bIsExportProgressCanceled = true;
                                                                        EWSEventLogMsgDescription msg = new EWSEventLogMsgDescription(Resource.EVENT_LOG_SECTION_MAILBOX, m_FolderPath, Resource.EVENT_LOG_TITLE_EXCEED_MAX_NUM_OF_ATTACHMENTS, Resource.EVENT_LOG_MSG_EXCEED_MAX_NUM_OF_ATTACHMENTS);
                                                                        OutputMessageStripCtrl.AddOutputEventLogMessage(500001, msg.m_strLogMessageSection, msg.m_strLogMessageTitle, msg.m_strLogMessageDescription);
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadCalendars():: Inside Foreach FindItemsResults :: ", ex);
                                    ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                                }
                                finally
                                {
                                    Interlocked.Decrement(ref m_intThreadCounter);
                                    m_ManualResetEvent.Set();
                                }
                            });


                            if (LastErrorCode == ErrorCode_Messages.Cancelled)
                                break;
                        }
                        catch (Exception ex)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadCalendars():: Foreach::: ", ex);
                            ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        }
                    }
                    while (m_intThreadCounter > 0)
                    {
                        try
                        {
                            m_ManualResetEvent.WaitOne();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {

                ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadCalendars()::  ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadTasks(List<Item> ItemResults, SysMessagingItems.FolderID folderId, string p_FolderPath)
        {
            try
            {
                if (m_Attachmnets == null)
                    m_Attachmnets = new Dictionary<string, AttachmentEntry>();

                if (ItemResults != null && ItemResults.Count > 0)
                {
                    ExceptionLogger.logError("Folder path ::" + p_FolderPath + "  Folder item count:: " + ItemResults.Count, null);
                    m_ManualResetEvent = new ManualResetEvent(false);
                    for (int intItemCount = 0; intItemCount < ItemResults.Count; intItemCount++)
                    {
                        {

                            try
                            {
                                if (m_IsDemo && m_IsTaskComplete)
                                {
                                    break;
                                }
                                if (Interlocked.Increment(ref m_intThreadCounter) >= m_MaxThreadCount)
                                {
                                    m_ManualResetEvent.WaitOne();
                                    m_ManualResetEvent.Reset();
                                }

                                if (CheckInternetConnection() == false)
                                {
                                    LastErrorCode = ErrorCode_Messages.ItemsDownloadError;
                                    m_isNetConnection_notavailable = true;
                                    m_intThreadCounter = 0;
                                    break;
                                }
                                if (m_IsStop)
                                {
                                    m_intThreadCounter = 0;
                                    break;
                                }

                                TheradData objThreadData = new TheradData();
                                objThreadData.p_obj_Item = ItemResults[intItemCount];
                                objThreadData.folderId = folderId;
                                objThreadData.p_FolderPath = p_FolderPath;
                                objThreadData.UserID = m_UserName;

                                Task t1 = Task.Factory.StartNew(() =>
                                {
                                    try
                                    {
                                        SysMessagingItems.MailItem mailitem;
                                        QueryPropertyXML queryPropertyXML = null;

                                        queryPropertyXML = new QueryPropertyXML("Task");

                                        ExceptionLogger.logDebug(" In reading Tasks : " + objThreadData.folderId.m_strFolderID, null);

                                        PropertySet psPropSet = new PropertySet(BasePropertySet.FirstClassProperties);

                                        PropertyDefinition extendedPropertyDefinition;

                                        queryPropertyXML.GetPropertySetFromXML(out psPropSet, out extendedPropertyDefinition);

                                        m_FolderID = objThreadData.folderId.m_strFolderID;
                                        String m_CurrentFolderPath = objThreadData.p_FolderPath;
                                        string m_UserID = objThreadData.UserID;

                                        if (objThreadData.p_obj_Item != null)
                                        {
                                            Item item = objThreadData.p_obj_Item;
                                            mailitem = new SysMessagingItems.MailItem(m_UserList[m_UserID].EmailAccEntry);
                                            ExceptionLogger.logError("In if Task:::", null);
                                            string mimeStr = string.Empty;
                                            if (m_UserList[m_UserID].EmailAccEntry.m_IsOutlook == false)
                                            {
                                                mimeStr = GetMimeString(item, 0, false);
                                                ExceptionLogger.logError("After Getting Mime String:::" + mimeStr, null);
                                                ExceptionLogger.logError("After Getting Mime user name:::" + m_UserList[m_UserID].EmailAccEntry.m_UserName, null);
                                                SysMessagingItems.Task cntmItem = new SysMessagingItems.Task(m_UserList[m_UserID].EmailAccEntry, mimeStr, objThreadData.p_FolderPath, m_objMailbox.m_objMailboxID.m_strMailboxID, objThreadData.folderId, false);

                                                mailitem = cntmItem;

                                                if (mailitem != null)
                                                {
                                                    mailitem.m_objMsgFolderId = objThreadData.folderId;
                                                    mailitem.m_MboxID = m_objMailbox.m_objMailboxID.m_strMailboxID;
                                                    Random rand = new Random();

                                                    if (mailitem.m_FileItemProperty != null)
                                                    {
                                                        mailitem.m_FileItemProperty.m_intEncoding = 0;
                                                        mailitem.m_FileItemProperty.m_MD5_HashValue = HashFunction.MessagingHelpers.MD5FromString(mimeStr);
                                                        mailitem.m_FileItemProperty.m_SHA1_HashValue = HashFunction.MessagingHelpers.SHA1FromString(mimeStr);
                                                    }
                                                    mailitem.m_SubItemID.m_JournalID = rand.Next(1000, 10000);//int value
                                                    mailitem.m_SubItemID.m_JournalFolder = ((int)objThreadData.folderId.m_eFolderCategory).ToString();
                                                    mailitem.m_SubItemID.m_OriginalID = ((int)objThreadData.folderId.m_eFolderCategory).ToString() + "_" + m_UserList[m_UserID].EmailAccEntry.m_UserName + "_" + (Interlocked.Increment(ref EWS2Provider.f_intMailNumber));
                                                    mailitem.SubItemStream = cntmItem.sMimeStr;
                                                    EWS2Provider.f_bExportedItemEvent(mailitem, ClsImageTreeNodes.Task);
                                                }
                                                m_FolderCompltedCNT = 0;
                                                calculatePercentage();

                                                ExceptionLogger.logError("Tasks Added Count :: " + (++EWS2Provider.f_intMailNumber).ToString(), null);
                                                Interlocked.Increment(ref m_TaskCount);
                                                ExceptionLogger.logError("Task Added :: " + m_TaskCount.ToString(), null);
                                            }
                                            else
                                            {
                                                mimeStr = ReconstructEmail(objThreadData.UserID, item, 0);
                                                TORTEZA.MailExaminerCommon.MailItem objitm = new TORTEZA.MailExaminerCommon.MailItem(m_UserList[m_UserID].EmailAccEntry);
                                                objitm.m_objMailboxEntryID.m_strMailboxID = m_objMailbox.m_objMailboxID.m_strMailboxID;
                                                objitm.MailboxEntryLocation = m_objMailbox.m_strMBXEntryLocation;
                                                objitm.MailboxName = m_objMailbox.m_strMailboxName;
                                                objitm.m_objFolderEntryId.m_strFolderStoreID = objThreadData.folderId.m_strMsgBoxID;
                                                objitm.m_objFolderEntryId.m_strFolderEntryID = objThreadData.folderId.m_strFolderID;
                                                objitm.m_objSubItemID.m_strOriginalID = SysMessagingItems.EFolderCategory.TASK.ToString() + ":" + m_UserList[m_UserID].EmailAccEntry.m_UserName + ":" + (++m_intItemCounts).ToString();
                                                string strattachLocation = "";
                                                try
                                                {
                                                    objitm.ItemMimeString = mimeStr;
                                                    GetMimeSource(item, ref strattachLocation, objitm, 0);
                                                    objitm.AttachmentLocation = strattachLocation;
                                                }
                                                catch { }
                                            }

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadTasks()::Task:", ex);
                                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                                    }
                                    finally
                                    {
                                        Interlocked.Decrement(ref m_intThreadCounter);
                                        m_ManualResetEvent.Set();
                                    }
                                });

                                if (LastErrorCode == ErrorCode_Messages.Cancelled)
                                    break;

                            }
                            catch (Exception ex)
                            {
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadTasks():: Foreach::: ", ex);
                                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                            }
                        }
                    }
                    while (m_intThreadCounter > 0)
                    {
                        try
                        {
                            m_ManualResetEvent.WaitOne();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->ReadTasks():: Foreach::: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
        }
#endif
    }
}
