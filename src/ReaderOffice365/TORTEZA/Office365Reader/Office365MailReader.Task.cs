using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.IO;

using TORTEZA.MailExaminerCommon;
using TORTEZA.ReaderCommon;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysMessageParser;

using Microsoft.Exchange.WebServices.Data;
using System.Threading;
using System.Collections;
using TORTEZA.EXMessageHandler;

namespace TORTEZA.Office365Reader
{
    internal partial class Office365MailReader : TORTEZA.Reader.Reader2.ICloudReader.ICloudReader
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool RetriveO365Task(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, string p_FolderPath, 
                            Microsoft.Exchange.WebServices.Data.ExchangeService p_ExchnageService, string p_username)
        {
            bool isSuceess = false;
            TORTEZA.SysMessagingItems.TaskItem objMessageProp = null;

            Microsoft.Exchange.WebServices.Data.Task objXPOTask = null;
            try
            {
                if (m_IsStop)
                    return false;

                PropertyDefinitionBase[] basePropertySet =
                {           
                        Microsoft.Exchange.WebServices.Data.TaskSchema.ActualWork,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Attachments,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.BillingInformation,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Body,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Categories,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.Companies,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.CompleteDate,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.DateTimeCreated,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.DateTimeReceived,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.DateTimeSent,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.DisplayCc,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.DisplayTo,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.DueDate,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Flag,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.HasAttachments,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Id,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Importance,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.InReplyTo,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.InternetMessageHeaders,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.IsComplete,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.IsRecurring,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.IsReminderSet,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.IsResend,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.IsSubmitted,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.IsTeamTask,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.IsUnmodified,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.LastModifiedTime,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.Mileage,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.Mode,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.NormalizedBody,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.Owner,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.PercentComplete,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.TotalWork,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.Recurrence,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.ReminderDueBy,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.ReminderMinutesBeforeStart,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.RetentionDate,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Sensitivity,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Size,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.StartDate,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.Status,
                        Microsoft.Exchange.WebServices.Data.TaskSchema.StatusDescription,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.Subject,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.TextBody,
                        Microsoft.Exchange.WebServices.Data.ItemSchema.MimeContent
                };

                Microsoft.Exchange.WebServices.Data.PropertySet psPropertySet = null;

                try
                {
                    psPropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, basePropertySet);
                }
                catch (Exception e)
                {
                }
                objXPOTask = (Microsoft.Exchange.WebServices.Data.Task)p_obj_Item;

                try
                {
                    if (m_IsStop)
                        return false;

                    objXPOTask.Load(psPropertySet);
                }
                catch (ServiceVersionException svEx)
                {
                }
                catch (Microsoft.Exchange.WebServices.Data.ServerBusyException sbEx)
                {//Added for Issue_156 - Start
                    if (sbEx.BackOffMilliseconds > 0)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task : "
                                                       + sbEx.BackOffMilliseconds.ToString(), null);
                        Thread.Sleep(sbEx.BackOffMilliseconds);
                        objXPOTask.Load(psPropertySet);
                    }
                }//Added for Issue_156 - End

                TaskID objTaskID = new TaskID(folderId.m_objMailboxId.m_strReaderID
                                                    , folderId.m_objMailboxId.m_strMailboxID
                                                    , folderId.m_strFolderID
                                                    , objXPOTask.Id.UniqueId);


                objMessageProp = new TORTEZA.SysMessagingItems.TaskItem();
                objMessageProp.m_objIPMClassType = IPMClassType.TASK;

                objMessageProp.Task_ID = objTaskID;

                if (!String.IsNullOrEmpty(objXPOTask.Subject))
                {
                    objMessageProp.Subject = objXPOTask.Subject;
                }
                if (!String.IsNullOrEmpty(objXPOTask.DisplayCc))
                {
                    objMessageProp.CC = objXPOTask.DisplayCc;
                }
                if (!String.IsNullOrEmpty(objXPOTask.DisplayTo))
                {
                    objMessageProp.To = objXPOTask.DisplayTo;
                }

                if (objXPOTask.StartDate != null
                    && DateTime.MinValue != objXPOTask.StartDate)

                {
                    objMessageProp.StartDate = objXPOTask.StartDate.Value;
                }
                if (objXPOTask.DueDate != null
                    && DateTime.MinValue != objXPOTask.DueDate)

                {
                    objMessageProp.DueDate = objXPOTask.DueDate.Value;
                }

                if (objXPOTask.CompleteDate != null
                    && DateTime.MinValue != objXPOTask.CompleteDate)

                {
                    objMessageProp.DateCompleted = objXPOTask.CompleteDate.Value;
                }

                try
                {
                    if (objXPOTask.IsComplete)
                        objMessageProp.Complete = true;
                }
                catch (Exception esubject)
                {

                }
                //Body

                if (null != objXPOTask.Body)
                {
                    if (objXPOTask.Body.BodyType.ToString() == "HTML")
                        objMessageProp.HTMLBody = objXPOTask.Body.ToString().TrimStart();
                    else
                        objMessageProp.Body = objXPOTask.Body.Text;
                }

                //End
                if (null != objXPOTask.Categories && objXPOTask.Categories.Count > 0)
                {
                    foreach (string Category in objXPOTask.Categories)
                    {
                        objMessageProp.Categories += Category + ";";
                    }
                    objMessageProp.Categories = objMessageProp.Categories.TrimEnd(';');
                }

                objMessageProp.Importance = (int)objXPOTask.Importance;
                objMessageProp.PercentComplete = (int)objXPOTask.PercentComplete;

                try
                {
                    if (objXPOTask.IsReminderSet)
                    {
                        try
                        {
                            objMessageProp.ReminderSet = objXPOTask.IsReminderSet;
                            if (DateTime.MinValue != objXPOTask.ReminderDueBy)
                                objMessageProp.ReminderTime = objXPOTask.ReminderDueBy;
                            else
                                objMessageProp.ReminderMinutesBeforeStart = objXPOTask.ReminderMinutesBeforeStart;
                        }
                        catch (Exception esubject)
                        {

                        }
                    }
                }
                catch (Exception e)
                {
                }

                objMessageProp.Sensitivity = (int)objXPOTask.Sensitivity;

                Microsoft.Exchange.WebServices.Data.TaskStatus status = Microsoft.Exchange.WebServices.Data.TaskStatus.NotStarted;
                status = objXPOTask.Status;

                switch (status.ToString())
                {
                    case "NotStarted":
                        objMessageProp.Status = Status.NotStarted;
                        break;
                    case "InProgress":
                        objMessageProp.Status = Status.InProgress;
                        break;
                    case "Completed":
                        objMessageProp.Status = Status.Completed;
                        break;
                    case "WaitingOnOthers":
                        objMessageProp.Status = Status.WaitingOnOthers;
                        break;
                    case "Deferred":
                        objMessageProp.Status = Status.Deferred;
                        break;
                }


                if (objXPOTask.ActualWork != null)
                {
                    objMessageProp.ActualWork = objXPOTask.ActualWork.Value;
                }
                if (objXPOTask.TotalWork != null)
                {
                    objMessageProp.TotalWork = objXPOTask.TotalWork.Value;
                }

                if (!String.IsNullOrEmpty(objXPOTask.BillingInformation))
                {
                    objMessageProp.BillingInformation = objXPOTask.BillingInformation;
                }
                if (!String.IsNullOrEmpty(objXPOTask.Mileage))
                {
                    objMessageProp.Mileage = objXPOTask.Mileage;
                }
                if (null != objXPOTask.Companies && objXPOTask.Companies.Count > 0)
                {
                    foreach (string Company in objXPOTask.Companies)
                    {
                        objMessageProp.Companies += Company + ";";
                    }
                    objMessageProp.Companies = objMessageProp.Companies.TrimEnd(';');
                }

                if (!String.IsNullOrEmpty(objXPOTask.Owner))
                {
                    objMessageProp.Owner = objXPOTask.Owner;
                }

                #region recurrence

                if (null != objXPOTask.Recurrence)
                {
                    TORTEZA.SysMessagingItems.Recurrence objRecurrence = new TORTEZA.SysMessagingItems.Recurrence();
                    string strPatternType = objXPOTask.Recurrence.GetType().Name;
                    switch (strPatternType)
                    {
                        case "DailyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyDaily;
                            objRecurrence.RecurrenceStartDate = objXPOTask.Recurrence.StartDate;
                            if (null != objXPOTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objXPOTask.Recurrence.EndDate.Value;

                            Daily objDaily = new Daily();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern objDailyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern)objXPOTask.Recurrence;
                                if (null != objDailyPattern)
                                {
                                    objDaily.Interval = objDailyPattern.Interval;
                                    if (null != objDailyPattern.NumberOfOccurrences)
                                        objDaily.Occurrence = objDailyPattern.NumberOfOccurrences.Value;
                                    if (objDailyPattern.HasEnd && null != objDailyPattern.EndDate)
                                    {
                                        objDaily.EndBy = true;
                                    }
                                    else if (null != objDailyPattern.NumberOfOccurrences)
                                        objDaily.EndAfter = true;
                                    else
                                        objDaily.NoEndDate = true;
                                }
                            }
                            catch (Exception e) { }

                            objRecurrence.DailyRecurrence = objDaily;
                            break;
                        case "WeeklyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyWeekly;
                            objRecurrence.RecurrenceStartDate = objXPOTask.Recurrence.StartDate;
                            if (null != objXPOTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objXPOTask.Recurrence.EndDate.Value;

                            Weekly objWeekly = new Weekly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern objWeeklyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern)objXPOTask.Recurrence;
                                if (null != objWeeklyPattern)
                                {
                                    objWeekly.Interval = objWeeklyPattern.Interval;
                                    if (null != objWeeklyPattern.NumberOfOccurrences)
                                        objWeekly.Occurrence = objWeeklyPattern.NumberOfOccurrences.Value;
                                    if (objWeeklyPattern.HasEnd && null != objWeeklyPattern.EndDate)
                                        objWeekly.EndBy = true;
                                    else if (null != objWeeklyPattern.NumberOfOccurrences)
                                        objWeekly.EndAfter = true;
                                    else
                                        objWeekly.NoEndDate = true;

                                    if (null != objWeeklyPattern.DaysOfTheWeek && objWeeklyPattern.DaysOfTheWeek.Count > 0)
                                    {
                                        foreach (DayOfTheWeek day in objWeeklyPattern.DaysOfTheWeek)
                                        {
                                            objWeekly.WeekDays += day.ToString() + ";";
                                        }
                                    }

                                }
                            }
                            catch (Exception e) { }

                            objRecurrence.WeeklyRecurrence = objWeekly;
                            break;
                        case "MonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyMonthly;
                            objRecurrence.RecurrenceStartDate = objXPOTask.Recurrence.StartDate;
                            if (null != objXPOTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objXPOTask.Recurrence.EndDate.Value;

                            Monthly objMonthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern objMonthlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern)objXPOTask.Recurrence;
                                if (null != objMonthlyPattern)
                                {
                                    objMonthly.Interval = objMonthlyPattern.Interval;
                                    if (null != objMonthlyPattern.NumberOfOccurrences)
                                        objMonthly.Occurrence = objMonthlyPattern.NumberOfOccurrences.Value;
                                    if (objMonthlyPattern.HasEnd && null != objMonthlyPattern.EndDate)
                                        objMonthly.EndBy = true;
                                    else if (null != objMonthlyPattern.NumberOfOccurrences)
                                        objMonthly.EndAfter = true;
                                    else
                                        objMonthly.NoEndDate = true;

                                    objMonthly.DayOfMonth = objMonthlyPattern.DayOfMonth.ToString();
                                    objMonthly.RecSubType = RecSubType.Day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            objRecurrence.MonthlyRecurrence = objMonthly;
                            break;
                        case "RelativeMonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyMonthly;
                            objRecurrence.RecurrenceStartDate = objXPOTask.Recurrence.StartDate;
                            if (null != objXPOTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objXPOTask.Recurrence.EndDate.Value;

                            Monthly objMonthly1 = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern objMonthlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern)objXPOTask.Recurrence;
                                if (null != objMonthlyPattern)
                                {
                                    objMonthly1.Interval = objMonthlyPattern.Interval;
                                    if (null != objMonthlyPattern.NumberOfOccurrences)
                                        objMonthly1.Occurrence = objMonthlyPattern.NumberOfOccurrences.Value;
                                    if (objMonthlyPattern.HasEnd && null != objMonthlyPattern.EndDate)
                                        objMonthly1.EndBy = true;
                                    else if (null != objMonthlyPattern.NumberOfOccurrences)
                                        objMonthly1.EndAfter = true;
                                    else
                                        objMonthly1.NoEndDate = true;

                                    objMonthly1.Week_Day = objMonthlyPattern.DayOfTheWeek.ToString();
                                    objMonthly1.Week = (int)objMonthlyPattern.DayOfTheWeekIndex;
                                    objMonthly1.RecSubType = RecSubType.Week_day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            objRecurrence.MonthlyRecurrence = objMonthly1;
                            break;
                        case "YearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyYearly;
                            objRecurrence.RecurrenceStartDate = objXPOTask.Recurrence.StartDate;
                            if (null != objXPOTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objXPOTask.Recurrence.EndDate.Value;

                            Yearly objYearly = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern objYearlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern)objXPOTask.Recurrence;
                                if (null != objYearlyPattern)
                                {
                                    if (null != objYearlyPattern.NumberOfOccurrences)
                                        objYearly.Occurrence = objYearlyPattern.NumberOfOccurrences.Value;
                                    if (objYearlyPattern.HasEnd && null != objYearlyPattern.EndDate)
                                        objYearly.EndBy = true;
                                    else if (null != objYearlyPattern.NumberOfOccurrences)
                                        objYearly.EndAfter = true;
                                    else
                                        objYearly.NoEndDate = true;

                                    objYearly.DayOfMonth = objYearlyPattern.DayOfMonth.ToString();
                                    objYearly.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly.RecSubType = RecSubType.Day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            objRecurrence.YearlyRecurrence = objYearly;
                            break;
                        case "RelativeYearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyYearly;
                            objRecurrence.RecurrenceStartDate = objXPOTask.Recurrence.StartDate;
                            if (null != objXPOTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objXPOTask.Recurrence.EndDate.Value;

                            Yearly objYearly1 = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern objYearlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern)objXPOTask.Recurrence;
                                if (null != objYearlyPattern)
                                {
                                    if (null != objYearlyPattern.NumberOfOccurrences)
                                        objYearly1.Occurrence = objYearlyPattern.NumberOfOccurrences.Value;
                                    if (objYearlyPattern.HasEnd && null != objYearlyPattern.EndDate)
                                        objYearly1.EndBy = true;
                                    else if (null != objYearlyPattern.NumberOfOccurrences)
                                        objYearly1.EndAfter = true;
                                    else
                                        objYearly1.NoEndDate = true;

                                    objYearly1.WeekDaysEnum = getWeekDays(objYearlyPattern.DayOfTheWeek);
                                    objYearly1.WeekEnum = (Weeks)objYearlyPattern.DayOfTheWeekIndex;
                                    objYearly1.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly1.RecSubType = RecSubType.Week_day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            objRecurrence.YearlyRecurrence = objYearly1;
                            break;
                    }

                    objMessageProp.IsRecurring = true;
                    objMessageProp.ObjectRecurrence = objRecurrence;
                }
                #endregion

                if (null != objXPOTask.Attachments
                    && objXPOTask.Attachments.Count > 0)
                {
                    objMessageProp.Attachments = new ArrayList();
                    foreach (Microsoft.Exchange.WebServices.Data.Attachment objAttach in objXPOTask.Attachments)
                    {
                        if (m_IsStop == true)
                        {
                            break;
                        }

                        try
                        {
                            SysMessagingItems.AttachmentID objAttachID = new SysMessagingItems.AttachmentID(folderId.m_objMailboxId.m_strReaderID
                                                    , folderId.m_objMailboxId.m_strMailboxID
                                                    , folderId.m_strFolderID
                                                    , objTaskID.strTaskID
                                                    , Guid.NewGuid().ToString());
                            SysMessagingItems.Attachment objAttachment = new SysMessagingItems.Attachment();
                            if (null != objAttachment)
                            {
                                objAttachment.Hidden = objAttach.IsInline;
                                objAttachment.LastModificationTime = objAttach.LastModifiedTime;
                                objAttachment.PathName = objAttach.ContentLocation;
                                objAttachment.FileName = objAttach.Name;
                                objAttachment.DisplayName = objAttach.Name;
                                objAttachment.FileSize = objAttach.Size;
                                objAttachment.Extension = System.IO.Path.GetExtension(objAttach.Name);
                                try
                                {
                                    if (string.IsNullOrEmpty(objAttachment.Extension))
                                    {
                                        if (!string.IsNullOrEmpty(objAttach.ContentType) && objAttach.ContentType.ToLower().Contains("message"))
                                        {
                                            objAttachment.Extension = ".msg";
                                        }
                                    }
                                }catch(Exception ee)
                                {
                                }

                                Microsoft.Exchange.WebServices.Data.FileAttachment fa = null;
                                fa = (objAttach as Microsoft.Exchange.WebServices.Data.Attachment) as Microsoft.Exchange.WebServices.Data.FileAttachment; 
                                objAttachment.Attachment_ID = objAttachID;

                                TheradAttachmentData attachmentData = new TheradAttachmentData()
                                {
                                    attachmentName = objAttachment.FileName,
                                    tmppath = m_DestinationTempPath,
                                    objFileAttach = fa,
                                    objAttachID = objAttachID,
                                    attachment = objAttachment,
                                    username = p_username
                                };
                                string attachmentpath = null;
                                saveattachment(attachmentData.attachmentName, attachmentData.tmppath, attachmentData.objFileAttach, attachmentData.objAttachID, attachmentData.attachment, attachmentData.username, ref attachmentpath);

                                if (m_downloadParams == null ||
                                    m_downloadParams.m_objGetParams == null ||
                                    m_downloadParams.m_objGetParams.AttachFilter == null ||
                                    m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll == false)
                                {
                                    if (File.Exists(attachmentpath))
                                    {
                                        objAttachment.AsArray = File.ReadAllBytes(attachmentpath);
                                        try
                                        {
                                            File.Delete(attachmentpath);
                                        }
                                        catch (Exception eee)
                                        {

                                        }
                                    }
                                }
                                else
                                {
                                    if (File.Exists(attachmentpath))
                                    {
                                        try
                                        {
                                            File.Delete(attachmentpath);
                                        }
                                        catch (Exception eee)
                                        {

                                        }
                                    }
                                }
                                fa = null;

                                objMessageProp.Attachments.Add(objAttachment);
                            }
                        }
                        catch (Exception e)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task():: InsideForeach " +
                                               " Attachments :: ", e);
                            ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);

                        }
                    }
                }

                if (null != objMessageProp)
                {
                    f_objDownloadMail_eveTaskFound(objMessageProp);
                    isSuceess = true;
                    _eventO365ItemStatus(isSuceess, objMessageProp.Task_ID.strTaskID);
                }
                isSuceess = true;
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task()::",
                                               ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
            return isSuceess;
        }
    }
}
