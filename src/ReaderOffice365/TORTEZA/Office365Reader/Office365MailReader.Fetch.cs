/*
 * Turns Exchange Web Services items into calls on the reader's contact, calendar, task and mail
 * handlers, and supplies helpers for folder classification, progress, error messages and
 * connection errors. ReadMails takes a batch of items and, for each one, starts a task that runs
 * FetchCalendars, FetchContacts, FetchO365Tasks or FetchO365Mails, chosen by the item's runtime
 * type name. These workers share m_intThreadCounter and m_ManualResetEvent: ReadMails increments
 * the counter before starting a task, each worker decrements it and sets the event in its finally
 * block, and ReadMails blocks until the counter returns to zero. ResumeDownloading builds the
 * List<Item> of a folder's items still to read, using the ids recorded in m_ItemIdList_To_Resume.
 * In demo mode, each worker first checks a shared per-kind counter against a cap and sets a
 * completion flag when the cap is reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.CompilerServices;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.Reader;
using System.Threading.Tasks;
using System.Threading;
using TORTEZA.MessagingHelper;
using System.Diagnostics;
using TORTEZA.Reader.Reader2;
using TORTEZA.Utility;
using TORTEZA.Reader.MailReaderCommon;
using log4net;

namespace TORTEZA.Office365Reader
{
    // reads the Office 365 mailbox: mails, calendars, contacts and tasks
    internal partial class Office365MailReader : ICloudReader
    {
        #region Resume Downloading

        //resume downloading of mails desktop
        [MethodImpl(MethodImplOptions.NoInlining)]
        private List<Item> ResumeDownloading(Microsoft.Exchange.WebServices.Data.Folder p_O365FolderObj)
        {
            // create a container for end result to be stored
            FindItemsResults<Item> objO365Items = null;

            // Returns the folder's items whose id sorts after the last recorded id and is not
            // already in the recorded list, read in pages of 1000. The result is null when the
            // outer try fails before the list is created, and holds the pages read so far when a
            // page request fails.
            List<string> ids = null;
            List<Item> lstItems = null;
            bool morerecord;
            int itemcount;
            int offset;
            ItemView view;
            SearchFilter.SearchFilterCollection searchFilterCollection;
            SearchFilter greaterthansearchFilter = null;
            SearchFilter searchFilter = null;

            try
            {

                // The folder's id string is the key to the list of item ids already downloaded. A
                // folder with no entry makes the indexer throw; the outer catch swallows that and
                // the method returns null, because lstItems is still unassigned.
                ids = m_ItemIdList_To_Resume[p_O365FolderObj.Id.ToString()];

                morerecord = true;
                itemcount = 1000; // Number of items to be fetch in one time.
                offset = 0; // Start from.

                // The same ItemView object is advanced in place after each page, so it carries the
                // paging offset across loop passes.
                view = new ItemView(itemcount, offset); // view for items
                lstItems = new List<Item>(); // list of item to be updated
                searchFilterCollection = new SearchFilter.SearchFilterCollection(); // object for to create search filter collection

                greaterthansearchFilter = null;
                searchFilter = null;
                //add datetaked filter if avaialble
                searchFilterCollection = new SearchFilter.SearchFilterCollection();
                // The received-date range is added only when both bounds are non-empty; otherwise
                // only the id filter below restricts the search.
                if (m_downloadParams != null && !string.IsNullOrEmpty(m_downloadParams.FromFilterDate) && !string.IsNullOrEmpty(m_downloadParams.ToFilterDate))
                {
                    // A bound whose text equals DateTime.MinValue or DateTime.MaxValue converted
                    // with ToString counts as unset, and if either end is unset the whole date
                    // range is skipped.
                    if (DateTime.MinValue.ToString() != m_downloadParams.FromFilterDate && DateTime.MaxValue.ToString() != m_downloadParams.FromFilterDate &&
                        DateTime.MinValue.ToString() != m_downloadParams.ToFilterDate && DateTime.MaxValue.ToString() != m_downloadParams.ToFilterDate)
                    {
                        PropertyDefinitionBase pFrom = ItemSchema.DateTimeReceived;
                        PropertyDefinitionBase pTo = ItemSchema.DateTimeReceived;

                        // Convert.ToDateTime parses the stored text with the current culture, and
                        // the format strings widen the range to whole days: the From day starts at
                        // 00:00:00 and the To day ends at 23:59:59, both ends inclusive.
                        greaterthansearchFilter = new SearchFilter.IsGreaterThanOrEqualTo(pFrom, Convert.ToDateTime(m_downloadParams.FromFilterDate).ToString("yyyy-MM-ddT00:00:00", System.Globalization.CultureInfo.InvariantCulture));
                        searchFilter = new SearchFilter.IsLessThanOrEqualTo(pTo, Convert.ToDateTime(m_downloadParams.ToFilterDate).ToString("yyyy-MM-ddT23:59:59", System.Globalization.CultureInfo.InvariantCulture));
                        searchFilterCollection.Add(greaterthansearchFilter);
                        searchFilterCollection.Add(searchFilter);
                    }
                }

                // Sorting with the default string comparer puts the largest id last, so the filter
                // below asks only for items whose id compares greater than it. An empty list makes
                // ids[ids.Count - 1] throw, which the outer catch swallows, so an empty list is
                // returned.
                ids = ids.OrderBy(i => i).ToList();
                PropertyDefinitionBase pId = ItemSchema.Id;
                SearchFilter greaterthanIDsearchFilter = new SearchFilter.IsGreaterThan(pId, ids[ids.Count - 1]);
                // The date filters and the id filter live in one collection, which the default
                // SearchFilterCollection constructor combines with a logical And.
                searchFilterCollection.Add(greaterthanIDsearchFilter);
                while (morerecord)
                {
                    try
                    {
                        // Each call sends the same filters at the view's current offset, and the
                        // Where below still drops any returned item whose id is already in the
                        // resume list.
                        objO365Items = p_O365FolderObj.FindItems(searchFilterCollection, view);

                        //Delete the downloaded messages from message id's
                        List<Item> receivedItems = objO365Items.Items.Where(el => !ids.Contains(el.Id.ToString())).ToList();//received items

                        // add all items to one list
                        if (lstItems != null)
                            lstItems.AddRange(receivedItems);
                        
                        // With 2500 matching items, pages are requested at offsets 0, 1000 and
                        // 2000, and MoreAvailable is false after the third page.
                        morerecord = objO365Items.MoreAvailable;
                        if (morerecord)
                            //more record to retrieve
                            view.Offset += itemcount;
                        objO365Items = null;
                    }
                    catch (Exception serviceException)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + " resumeDownloading():While reading list of folder ids in resume ", serviceException);
                        ExceptionLogger.logError("Stack Trace :: " + serviceException.StackTrace, null);

                        
                        // The loop stops in either case and the items from earlier pages are
                        // returned. A ServiceRequestException also sets m_ConnectionError, which
                        // IsConnectionDisconnectedExcpetion already sets itself.
                        if (IsConnectionDisconnectedExcpetion(serviceException))
                        {
                            m_ConnectionError = true;
                            break;
                        }
                        break;
                    }
                }
            }
            catch (Exception e)
            {
            }

            return lstItems;
        }
        #endregion

        #region Folder Type

        /// <summary>
        /// Sets the folder's m_FolderType from its EWS FolderClass by exact, case-sensitive string
        /// match, which is why both IPF.NOTE and IPF.Note are listed. Configuration, quick-contact,
        /// IM contact list, GAL contact and recipient cache classes become Others. Any class not
        /// listed, including a null one, falls to the default and is treated as Mails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetFolderType(ref TORTEZA.SysMessagingItems.Folder objSysMSgFolder, Microsoft.Exchange.WebServices.Data.Folder objfold)
        {
            try
            {
                switch (objfold.FolderClass)
                {
                    case "IPF.NOTE":
                    case "IPF.Note":
                        objSysMSgFolder.m_FolderType = FolderType.Mails;
                        break;
                    case "IPF.Appointment":
                        objSysMSgFolder.m_FolderType = FolderType.Calendars;
                        break;
                    case "IPF.Contact":
                        objSysMSgFolder.m_FolderType = FolderType.Contacts;
                        break;
                    case "IPF.Configuration":
                        objSysMSgFolder.m_FolderType = FolderType.Others;
                        break;
                    case "IPF.Contact.MOC.QuickContacts":
                        objSysMSgFolder.m_FolderType = FolderType.Others;
                        break;
                    case "IPF.Contact.MOC.ImContactList":
                        objSysMSgFolder.m_FolderType = FolderType.Others;
                        break;
                    case "IPF.Contact.GalContacts":
                        objSysMSgFolder.m_FolderType = FolderType.Others;
                        break;
                    case "IPF.Contact.RecipientCache":
                        objSysMSgFolder.m_FolderType = FolderType.Others;
                        break;
                    case "IPF.Journal":
                        objSysMSgFolder.m_FolderType = FolderType.Journals;
                        break;
                    case "IPF.StickyNote":
                        objSysMSgFolder.m_FolderType = FolderType.Notes;
                        break;
                    case "IPF.Appointment.Birthday":
                        objSysMSgFolder.m_FolderType = FolderType.Calendars;
                        break;
                    case "IPF.Task":
                        objSysMSgFolder.m_FolderType = FolderType.Tasks;
                        break;
                    default:
                        objSysMSgFolder.m_FolderType = FolderType.Mails;
                        break;
                }

            }
            catch (Exception e)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->SetFolderType()", e);
                ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
        }
        #endregion

        #region helper Functions

        /// <summary>
        /// Reports progress through onUpdatePercentage from the completed-folder and total-folder
        /// counters. Nothing is reported while either counter is zero, and any exception is
        /// swallowed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void calculatePercentage()
        {
            try
            {
                if (m_FolderCompltedCNT != 0 && m_Foldercount != 0)
                {
                    int percent = Convert.ToInt32((m_FolderCompltedCNT / m_Foldercount) * 100);
                    if (onUpdatePercentage != null)
                        onUpdatePercentage(percent);
                }
            }
            catch (Exception e)
            {
            }
        }


        /// <summary>
        /// Translates LastErrorCode into its numeric value and a user-facing message; a value not
        /// listed in the switch leaves ErrorMsg null and returns 0.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetLastErrorCode(out string ErrorMsg)
        {
            ErrorMsg = null;
            int ErrCode = 0;
            try
            {
                switch (LastErrorCode)
                {
                    case ErrorCode_Messages.ConnectSuccessfully:
                        ErrorMsg = " Download completed successfully.";
                        ErrCode = (int)ErrorCode_Messages.ConnectSuccessfully;
                        break;
                    case ErrorCode_Messages.InvalidCredential:
                        ErrorMsg = " Incorrect password or Username entered. Please try again.";
                        ErrCode = (int)ErrorCode_Messages.InvalidCredential;
                        break;
                    case ErrorCode_Messages.ProcessCancelByUser:
                        ErrorMsg = " Downloading stopped forcefully.";
                        ErrCode = (int)ErrorCode_Messages.ProcessCancelByUser;
                        break;
                    case ErrorCode_Messages.NetworkNotAvailable:
                        ErrorMsg = " Network not available.";
                        ErrCode = (int)ErrorCode_Messages.NetworkNotAvailable;
                        break;
                    case ErrorCode_Messages.NetworkDisconnected:
                        ErrorMsg = " Network disconnected.";
                        ErrCode = (int)ErrorCode_Messages.NetworkDisconnected;
                        break;
                    case ErrorCode_Messages.UnKnownError:
                        ErrorMsg = " Unknown error.";
                        ErrCode = (int)ErrorCode_Messages.UnKnownError;
                        break;
                }
            }
            catch(Exception exp)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->GetLastErrorCode()", exp);
                ExceptionLogger.logError("Stack Trace :: " + exp.StackTrace, null);
            }
            return ErrCode;
        }

        /// <summary>
        /// Recognises a connection failure by whether the exception's full type name contains the
        /// ServiceRequestException name, so a match depends on the runtime type's name and not on
        /// inheritance. A match also sets m_ConnectionError before returning true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsConnectionDisconnectedExcpetion(Exception p)
        { 
            if (p.GetType().ToString().Contains("Microsoft.Exchange.WebServices.Data.ServiceRequestException"))
            {
                m_ConnectionError = true;
                return true;
            }
            return false;
        }

        #endregion

        #region Read Mails

        /// <summary>
        /// Processes one batch of items with at most m_MaxThreadCount fetch tasks in flight. It
        /// returns only after every started task has finished, or after a stop request has
        /// prevented more tasks from starting. m_Attachmnets is created on first use, and a fresh
        /// m_ManualResetEvent is installed for the fetch methods to signal.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReadMails(List<Item> ItemResults, FolderID folderId, string p_FolderPath)
        {
            
            try
            {
                if (m_Attachmnets == null)
                    m_Attachmnets = new Dictionary<string, AttachmentEntry>();

                if (ItemResults != null && ItemResults.Count > 0)
                {
                  
                    //create thre thread to dowload the messages
                    m_ManualResetEvent = new ManualResetEvent(false);
                    // The loop body only starts tasks and then returns, so Parallel.ForEach's own
                    // degree of parallelism does not bound the running work; the real limit is the
                    // m_intThreadCounter gate inside the body.
                    ParallelOptions parallelOption = new ParallelOptions() { MaxDegreeOfParallelism = m_MaxThreadCount };
                    var sequence = Enumerable.Range(0, ItemResults.Count);
                    Parallel.ForEach(sequence, parallelOption, (i, loopState) =>
                    {

                        // CompareExchange with equal values reads the counter atomically. While
                        // the limit is reached, the event is reset and the counter checked again
                        // before waiting, so a worker that finished between the loop test and
                        // Reset cannot leave this iteration waiting for a signal that has already
                        // passed.
                        while (System.Threading.Interlocked.CompareExchange(ref m_intThreadCounter, 0, 0) >= m_MaxThreadCount && !m_IsStop)
                        {
                            m_ManualResetEvent.Reset();
                            if (System.Threading.Interlocked.CompareExchange(ref m_intThreadCounter, 0, 0) >= m_MaxThreadCount)
                                m_ManualResetEvent.WaitOne();
                        }

                        // A stop request ends the iteration before the counter is incremented, so
                        // no decrement is owed for it.
                        if (m_IsStop)
                            return;

                        try
                        {
                            // The counter is raised before the task starts, and every fetch method
                            // lowers it once in its finally block, including on early returns.
                            System.Threading.Interlocked.Increment(ref m_intThreadCounter);
                            // Dispatch tests substrings of the runtime type's full name in this
                            // order. A ContactGroup also matches Contact, and a name matching none
                            // of the substrings goes to FetchO365Mails.
                            if (ItemResults[i].GetType().ToString().Contains("Event"))
                            {
                                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() => FetchCalendars(new TheradData() { p_obj_Item = ItemResults[i], p_FolderPath = p_FolderPath, folderId = folderId, MailId = null, UserID = UserProStore.NickName }));
                                task.Start();
                            }
                            else if (ItemResults[i].GetType().ToString().Contains("Contact"))
                            {
                                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() => FetchContacts(new TheradData() { p_obj_Item = ItemResults[i], p_FolderPath = p_FolderPath, folderId = folderId, MailId = null, UserID = UserProStore.NickName }));
                                task.Start();
                            }
                            else if (ItemResults[i].GetType().ToString().Contains("Task"))
                            {
                                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() => FetchO365Tasks(new TheradData() { p_obj_Item = ItemResults[i], p_FolderPath = p_FolderPath, folderId = folderId, MailId = null, UserID = UserProStore.NickName }));
                                task.Start();
                            }
                            else
                            {
                                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() => FetchO365Mails(new TheradData() { p_obj_Item = ItemResults[i], p_FolderPath = p_FolderPath, folderId = folderId, MailId = null, UserID = UserProStore.NickName }));
                                task.Start();
                            }
                        }
                        catch { }
                    });

                    // The calling thread sleeps on the event until the last worker's decrement
                    // brings the counter to zero; each worker's Set wakes it to check again.
                    while (m_intThreadCounter > 0)
                    {
                        try
                        {
                            //for waiting for running thread completion
                            m_ManualResetEvent.WaitOne();
                        }
                        catch (Exception e) { }
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->readItems()::  ", e);
                ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
            finally
            {
                // A full garbage collection runs after each batch, whether or not the batch
                // succeeded.
                GC.Collect();
            }
        }

        #endregion

        #region Read Contact
        /// <summary>
        /// Worker body for items whose type name contains Contact. It returns early on a stop
        /// request or once the demo contact cap is reached, then sends a ContactGroup to
        /// RetriveContactgroup, skips an object whose runtime type is exactly Item, and passes any
        /// other type to RetriveContact.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void FetchContacts(object p_threadData)
        {
            TheradData ThreadData = (TheradData)p_threadData;
            try
            {
                if (m_IsStop)
                    return;

                Item item = ThreadData.p_obj_Item;
                string path = ThreadData.p_FolderPath;
                FolderID folderId = ThreadData.folderId;
                string userID = ThreadData.UserID;

                // The cap is compared with m_ContactCount, which only
                // f_objDownloadMail_eveContactfound increases.
                if (m_IsDemo)
                {
                    if (m_ContactCount >= m_DemoItemCount)
                    {
                        m_IsContactComplete = true;
                        return;
                    }
                }

                if (item.GetType().Name == "ContactGroup") RetriveContactgroup(item, folderId, path, m_objExchangeService, userID);

                else if (item.GetType().Name != "Item") RetriveContact(item, folderId, path, m_objExchangeService, userID);

            }
            catch (Exception e)
            {
                MessagingHelper.ExceptionLogger.logError("Class-> " + m_ClassName + "->FetchContacts()::  ", e);
                MessagingHelper.ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
            finally
            {
                // Runs on every exit path, including the early returns above, which keeps
                // ReadMails's counter and wait loop balanced.
                System.Threading.Interlocked.Decrement(ref m_intThreadCounter);
                m_ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Counts a found contact and forwards it by runtime type name: DistListItem goes to
        /// distListCallback and ContactItem to ContactFoundHandler. The count rises even when the
        /// type matches neither. In demo mode, once the cap is reached the item is dropped and
        /// m_IsContactComplete is set, and FetchO365Mails checks that flag before reading contacts.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objDownloadMail_eveContactfound(Object P_ContactItem)
        {
            if (m_IsDemo == true)
            {
                if (m_ContactCount >= m_DemoItemCount)
                {
                    m_IsContactComplete = true;
                    return;
                }
            }
            m_ContactCount++;

            if (P_ContactItem.GetType().Name == "DistListItem")
            {
                if (distListCallback != null)
                    distListCallback((DistListItem)P_ContactItem);
            }
            else if (P_ContactItem.GetType().Name == "ContactItem")
            {
                if (ContactFoundHandler != null)
                    ContactFoundHandler((ContactItem)P_ContactItem);
            }
        }
        #endregion

        #region Read Calendar

        /// <summary>
        /// Worker body for items whose type name contains Event. An object whose runtime type is
        /// exactly EmailMessage is read as mail, but only while mails are enabled and
        /// m_IsMailComplete is unset; every other type goes to RetriveO365Appointment. The demo cap
        /// compares m_CalCount with m_DemoItemCount and sets m_IsCalCompelte, which FetchO365Mails
        /// checks before reading appointments.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FetchCalendars(object p_ThreadData)
        {
            TheradData ThreadData = (TheradData)p_ThreadData;
            bool isSuccess = false;
            try
            {
                if (m_IsDemo == true)
                {
                    if (m_CalCount >= m_DemoItemCount)
                    {
                        m_IsCalCompelte = true;
                        return;
                    }
                }

                Item objItems = ThreadData.p_obj_Item;
                string path = ThreadData.p_FolderPath;
                FolderID folderId = ThreadData.folderId;
                string userID = ThreadData.UserID;

                if (typeof(EmailMessage) == objItems.GetType())
                {
                    if (m_Mails && !m_IsMailComplete)
                        isSuccess = this.RetriveO365MailValues(objItems, folderId, path, userID);
                }
                else
                    isSuccess = this.RetriveO365Appointment(objItems, folderId, path, m_objExchangeService, userID);
            }

            catch (Exception e)
            {
                MessagingHelper.ExceptionLogger.logError("Class-> " + m_ClassName + "->FetchCalendars()::  ", e);
                MessagingHelper.ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref m_intThreadCounter);
                m_ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Worker body for items whose type name contains Task and neither Event nor Contact. The
        /// demo cap compares m_TaskCount with m_DemoItemCount, and an object whose runtime type is
        /// exactly Item is skipped rather than passed to RetriveO365Task.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FetchO365Tasks(object p_ThreadData)
        {
            TheradData ThreadData = (TheradData)p_ThreadData;
            bool isSuccess = false;
            try
            {
                if (m_IsDemo == true)
                {
                    if (m_TaskCount >= m_DemoItemCount)
                    {
                        m_IsTaskComplete = true;
                        return;
                    }
                }

                Item objItems = ThreadData.p_obj_Item;
                string path = ThreadData.p_FolderPath;
                FolderID folderId = ThreadData.folderId;
                string userID = ThreadData.UserID;


                if (objItems.GetType().Name != "Item")
                    isSuccess = this.RetriveO365Task(objItems, folderId, path, m_objExchangeService, userID);
            }

            catch (Exception e)
            {
                MessagingHelper.ExceptionLogger.logError("Class-> " + m_ClassName + "->FetchO365Tasks()::  ", e);
                MessagingHelper.ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref m_intThreadCounter);
                m_ManualResetEvent.Set();
            }
        }

        /// <summary>
        /// Counts a found task and raises onTaskFound. Once the demo cap is reached, the task is
        /// dropped and m_IsTaskComplete is set, which stops the Task branch of FetchO365Mails from
        /// reading more.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void f_objDownloadMail_eveTaskFound(TaskItem p_objTask)
        {
            try
            {
                if (m_IsDemo == true)
                {
                    if (m_TaskCount >= m_DemoItemCount)
                    {
                        m_IsTaskComplete = true;
                        return;
                    }
                }
                m_TaskCount++;
                if (onTaskFound != null)
                    onTaskFound(p_objTask);
            }
            catch (Exception e)
            {
                MessagingHelper.ExceptionLogger.logError("Class-> " + m_ClassName + "->f_objDownloadMail_eveTaskFound()::  ", e);
                MessagingHelper.ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
        }

        #endregion

        #region Read Mail

        /// <summary>
        /// Fallback worker for items whose type name matched no other branch in ReadMails. It
        /// compares exact runtime types: Appointment, Contact and the EWS Task type are each read
        /// only while that kind is enabled and not complete, and are otherwise skipped rather than
        /// read as mail. Everything else goes to RetriveO365MailValues. Its demo cap uses
        /// m_DemoMailCount, not m_DemoItemCount.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FetchO365Mails(object p_ThreadData)
        {
            TheradData ThreadData = (TheradData)p_ThreadData;
            bool isSuccess = false;
            Item objResultItem = null;
            FolderID folderID = null;
            string path = null;
            string userID = null;
            try
            {
                if (m_IsDemo == true)
                {
                    if (m_MailCount >= m_DemoMailCount)
                    {
                        m_IsMailComplete = true;
                        return;
                    }
                }

                objResultItem = ThreadData.p_obj_Item;
                folderID = ThreadData.folderId;
                path = ThreadData.p_FolderPath;
                userID = ThreadData.UserID;

                if (typeof(Appointment) == objResultItem.GetType())
                {
                    if (m_Calendar && !m_IsCalCompelte)
                        isSuccess = this.RetriveO365Appointment(objResultItem, folderID, path, m_objExchangeService, userID);
                }
                else if (typeof(Contact) == objResultItem.GetType())
                {
                    if (m_Contacts && !m_IsContactComplete)
                        isSuccess = this.RetriveContact(objResultItem, folderID, path, m_objExchangeService, userID);
                }
                else if (typeof(Microsoft.Exchange.WebServices.Data.Task) == objResultItem.GetType())
                {
                    if (m_Tasks && !m_IsTaskComplete)
                        isSuccess = this.RetriveO365Task(objResultItem, folderID, path, m_objExchangeService, userID);
                }
                else
                {
                    isSuccess = this.RetriveO365MailValues(objResultItem, folderID, path, userID);
                }
            }

            catch (Exception e)
            {
                MessagingHelper.ExceptionLogger.logError("Class-> " + m_ClassName + "->fetchO365Mails()::  ", e);
                MessagingHelper.ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
            }
            finally
            {
                System.Threading.Interlocked.Decrement(ref m_intThreadCounter);
                m_ManualResetEvent.Set();
            }
        }

        #endregion
    }
}
