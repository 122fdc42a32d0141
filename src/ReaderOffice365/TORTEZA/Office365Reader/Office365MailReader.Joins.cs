// The members of Office365MailReader that the other pieces call but none of them declares:
// GetDateFilter, the ICloudReader methods, the stand-ins of the
// foreign ReadContacts/ReadCalendars/ReadTasks.
using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2.ICloudReader;
using Folder = Microsoft.Exchange.WebServices.Data.Folder;
using Item = Microsoft.Exchange.WebServices.Data.Item;

namespace TORTEZA.Office365Reader
{
    internal partial class Office365MailReader
    {
        #region Date Filter
        /// <summary>
        /// Builds the date filter for the items of a folder from the scan parameters: the mail dates
        /// (FromFilterDate/ToFilterDate) for mail folders, the calendar and task dates of the object filter
        /// for calendar and task folders, and the archive dates for the archive mailbox.
        /// </summary>
        /// <param name="p_objFolder">folder whose items are read</param>
        /// <param name="p_blHasFilter">set to true when the returned filter is to be used</param>
        /// <param name="p_blReadArchive">true while the archive mailbox is read</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private SearchFilter.SearchFilterCollection GetDateFilter(Folder p_objFolder, ref bool p_blHasFilter, bool p_blReadArchive)
        {
            SearchFilter.SearchFilterCollection searchFilterCollection = new SearchFilter.SearchFilterCollection();
            p_blHasFilter = false;
            try
            {
                if (m_downloadParams == null || p_objFolder == null)
                    return searchFilterCollection;

                FilterOption objFilter = m_downloadParams.m_objGetParams != null ? m_downloadParams.m_objGetParams.ObjectFilter : null;
                string strFolderClass = p_objFolder.FolderClass;
                PropertyDefinitionBase objProperty = ItemSchema.DateTimeReceived;
                DateTime dtFrom = DateTime.MinValue;
                DateTime dtTo = DateTime.MinValue;

                if (strFolderClass == "IPF.Contact")
                {
                    return searchFilterCollection;
                }
                else if (p_blReadArchive)
                {
                    if (objFilter != null && objFilter.bIsArchiveFilter)
                    {
                        dtFrom = Convert.ToDateTime(objFilter.ObjArchiveFrom);
                        dtTo = Convert.ToDateTime(objFilter.ObjArchiveTo);
                    }
                }
                else if (strFolderClass == "IPF.Appointment" || strFolderClass == "IPF.Appointment.Birthday")
                {
                    if (objFilter != null && objFilter.bIsCalFilter)
                    {
                        objProperty = AppointmentSchema.Start;
                        dtFrom = Convert.ToDateTime(objFilter.ObjDateCalFrom);
                        dtTo = Convert.ToDateTime(objFilter.ObjDateCalTo);
                    }
                }
                else if (strFolderClass == "IPF.Task")
                {
                    if (objFilter != null && objFilter.bIsTaskFilter)
                    {
                        objProperty = ItemSchema.DateTimeCreated;
                        dtFrom = Convert.ToDateTime(objFilter.ObjDateTaskFrom);
                        dtTo = Convert.ToDateTime(objFilter.ObjDateTaskTo);
                    }
                }
                else if ((objFilter == null || objFilter.bIsEmailFilter)
                    && !string.IsNullOrEmpty(m_downloadParams.FromFilterDate) && !string.IsNullOrEmpty(m_downloadParams.ToFilterDate)
                    && DateTime.MinValue.ToString() != m_downloadParams.FromFilterDate && DateTime.MaxValue.ToString() != m_downloadParams.FromFilterDate
                    && DateTime.MinValue.ToString() != m_downloadParams.ToFilterDate && DateTime.MaxValue.ToString() != m_downloadParams.ToFilterDate)
                {
                    dtFrom = Convert.ToDateTime(m_downloadParams.FromFilterDate);
                    dtTo = Convert.ToDateTime(m_downloadParams.ToFilterDate);
                }

                if (dtFrom != DateTime.MinValue && dtTo != DateTime.MinValue && dtTo != DateTime.MaxValue)
                {
                    searchFilterCollection.Add(new SearchFilter.IsGreaterThanOrEqualTo(objProperty, dtFrom.ToString("yyyy-MM-ddT00:00:00", System.Globalization.CultureInfo.InvariantCulture)));
                    searchFilterCollection.Add(new SearchFilter.IsLessThanOrEqualTo(objProperty, dtTo.ToString("yyyy-MM-ddT23:59:59", System.Globalization.CultureInfo.InvariantCulture)));
                    p_blHasFilter = true;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->GetDateFilter()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                p_blHasFilter = false;
            }
            return searchFilterCollection;
        }
        #endregion

        #region Read Calendars, Contacts and Tasks
        // ReadMails dispatches every item by its type (Fetch* -> Retrive*), so the calendar, contact and
        // task folders are read by it too (the bodies of the same names in Office365MailReader.Folders.cs belong to another product).
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadCalendars(List<Item> ItemResults, SysMessagingItems.FolderID folderId, string p_FolderPath)
        {
            ReadMails(ItemResults, folderId, p_FolderPath);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadContacts(List<Item> ItemResults, SysMessagingItems.FolderID folderId, string p_FolderPath)
        {
            ReadMails(ItemResults, folderId, p_FolderPath);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ReadTasks(List<Item> ItemResults, SysMessagingItems.FolderID folderId, string p_FolderPath)
        {
            ReadMails(ItemResults, folderId, p_FolderPath);
        }
        #endregion

        #region ICloudReader Members
        public bool StartDownloadingMails(DownloadParams p_oDownloadParams)
        {
            return ((IReader)this).Scan(p_oDownloadParams);
        }

        /// <summary>
        /// Reads one mail of the current folder by its item id (the id a mail event carried).
        /// </summary>
        public SysMessagingItems.Mail GetMail(DownloadParams p_oDownloadParams, string MailId)
        {
            SysMessagingItems.Mail objMail = null;
            try
            {
                if (m_objExchangeService == null || string.IsNullOrEmpty(MailId) || m_SysMsgFolderID == null)
                    return null;
                if (p_oDownloadParams != null)
                    m_downloadParams = p_oDownloadParams;
                MailFound objGetMail = p_objMail => objMail = p_objMail as SysMessagingItems.Mail;
                MailFound objSaved = MailFoundHandler;
                MailFoundHandler = objGetMail;
                try
                {
                    Item objItem = Item.Bind(m_objExchangeService, new ItemId(MailId));
                    RetriveO365MailValues(objItem, m_SysMsgFolderID, m_CurrentFolderPath, m_UserName);
                }
                finally
                {
                    MailFoundHandler = objSaved;
                }
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->GetMail()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            return objMail;
        }

        /// <summary>
        /// The export only reads the mailbox: no mail is deleted on the server.
        /// </summary>
        public void DeleteServerMails()
        {
        }

        public bool StopProcess(ClsStopProcessParams p_StopProcessParams)
        {
            return ((IReader)this).StopProcess();
        }

        public void Reset(ClsStopProcessParams p_StopProcessParams)
        {
            ((IReader)this).Reset();
        }

        /// <summary>
        /// The mailboxes skipped because their login failed or no mailbox was found.
        /// </summary>
        public ArrayList GetSkippedMailList()
        {
            ArrayList objSkipped = new ArrayList();
            try
            {
                if (m_wrongUserPasswordList != null)
                    objSkipped.AddRange(m_wrongUserPasswordList);
                if (m_userNotFoundList != null)
                    foreach (string strUser in m_userNotFoundList)
                        if (!objSkipped.Contains(strUser))
                            objSkipped.Add(strUser);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->GetSkippedMailList()", ex);
            }
            return objSkipped;
        }

        public void LOGOUT()
        {
            m_objExchangeService = null;
            m_isLogin = false;
        }
        #endregion
    }
}
