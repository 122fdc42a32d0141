/*
 * Converts one Exchange Web Services task item into the reader's own TaskItem, downloads its
 * attachments, and reports the result to the rest of the reader. RetriveO365Task loads a broad
 * property set for the item from the server and copies each field that is present. It translates
 * the recurrence pattern by its runtime class name and saves each attachment through
 * saveattachment, reading the saved bytes back unless an attachment filter excludes them all. It
 * then raises f_objDownloadMail_eveTaskFound and _eventO365ItemStatus. The shared m_IsStop flag is
 * polled before and during the work so a stop request ends it early.
 */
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
        /// <summary>
        /// NoInlining keeps the JIT from merging this method into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool RetriveO365Task(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, string p_FolderPath, 
                            Microsoft.Exchange.WebServices.Data.ExchangeService p_ExchnageService, string p_username)
        {
            // Stays false on every early return and on any exception caught by the outer handler
            // before the task is handed on, so callers see false both for a stop request and for a
            // failure.
            bool isSuceess = false;
            // Built only after the server load, and handed on at the end through the task-found
            // event.
            TORTEZA.SysMessagingItems.TaskItem objTask = null;

            // The incoming item viewed as an EWS Task; every field copied below is read from it
            // after the Load call.
            Microsoft.Exchange.WebServices.Data.Task objExchangeTask = null;
            // Everything below runs inside one outer try, whose catch logs the error and its stack
            // trace instead of letting it reach the caller.
            try
            {
                // A stop request seen before any server call returns false without raising either
                // event.
                if (m_IsStop)
                    return false;

                // Properties requested in addition to the first-class set, so that one Load call
                // brings back the task-specific fields, the body in several forms, the MIME
                // content and the attachment collection that the rest of the method reads.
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

                // Left null if building the property set throws, because that exception is
                // swallowed below.
                Microsoft.Exchange.WebServices.Data.PropertySet psPropertySet = null;

                try
                {
                    // Combines the EWS first-class properties with the explicit list above into
                    // the set passed to Load.
                    psPropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, basePropertySet);
                }
                catch (Exception e)
                {
                }
                // Direct cast: an item that is not an EWS Task throws here and goes to the outer
                // catch, so the method returns false.
                objExchangeTask = (Microsoft.Exchange.WebServices.Data.Task)p_obj_Item;

                // The stop flag is checked again right before the round trip to the server, since
                // Load is the slow step.
                try
                {
                    if (m_IsStop)
                        return false;

                    // Fetches the requested properties from the server into the same object,
                    // replacing what the item held from the folder listing.
                    objExchangeTask.Load(psPropertySet);
                }
                catch (ServiceVersionException svEx)
                {
                }
                catch (Microsoft.Exchange.WebServices.Data.ServerBusyException sbEx)
                {
                    // A busy server reports how long to wait; the method sleeps that long and
                    // tries Load once more. If that second Load throws, the outer catch handles
                    // it. When the back-off is zero or less, no retry happens and the item keeps
                    // whatever properties it already had.
                    if (sbEx.BackOffMilliseconds > 0)
                    {
                        // Logs the back-off length so throttling pauses can be seen in the error
                        // log.
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task : "
                                                       + sbEx.BackOffMilliseconds.ToString(), null);
                        Thread.Sleep(sbEx.BackOffMilliseconds);
                        objExchangeTask.Load(psPropertySet);
                    }
                }

                // Identifies the task by the reader, mailbox and folder IDs carried by folderId
                // plus the EWS unique ID of the item; attachment IDs below are built from the same
                // parts.
                TaskID objTaskID = new TaskID(folderId.m_objMailboxId.m_strReaderID
                                                    , folderId.m_objMailboxId.m_strMailboxID
                                                    , folderId.m_strFolderID
                                                    , objExchangeTask.Id.UniqueId);


                // Marked as a TASK item so later consumers can tell it apart from other item
                // classes.
                objTask = new TORTEZA.SysMessagingItems.TaskItem();
                objTask.m_objIPMClassType = IPMClassType.TASK;

                objTask.Task_ID = objTaskID;

                // Text fields are copied only when non-empty, so null or empty values leave the
                // TaskItem's own defaults in place; the same rule holds for the later string
                // fields.
                if (!String.IsNullOrEmpty(objExchangeTask.Subject))
                {
                    objTask.Subject = objExchangeTask.Subject;
                }
                if (!String.IsNullOrEmpty(objExchangeTask.DisplayCc))
                {
                    objTask.CC = objExchangeTask.DisplayCc;
                }
                if (!String.IsNullOrEmpty(objExchangeTask.DisplayTo))
                {
                    objTask.To = objExchangeTask.DisplayTo;
                }

                // StartDate, DueDate and CompleteDate are nullable. Each is copied only when it
                // has a value that is not DateTime.MinValue, so an unset date never overwrites the
                // TaskItem default.
                if (objExchangeTask.StartDate != null
                    && DateTime.MinValue != objExchangeTask.StartDate)

                {
                    objTask.StartDate = objExchangeTask.StartDate.Value;
                }
                if (objExchangeTask.DueDate != null
                    && DateTime.MinValue != objExchangeTask.DueDate)

                {
                    objTask.DueDate = objExchangeTask.DueDate.Value;
                }

                if (objExchangeTask.CompleteDate != null
                    && DateTime.MinValue != objExchangeTask.CompleteDate)

                {
                    objTask.DateCompleted = objExchangeTask.CompleteDate.Value;
                }

                // If reading IsComplete throws, the exception is swallowed and Complete keeps its
                // default. Complete is only ever set to true here, never false.
                try
                {
                    if (objExchangeTask.IsComplete)
                        objTask.Complete = true;
                }
                catch (Exception esubject)
                {

                }
                //Body

                if (null != objExchangeTask.Body)
                {
                    // The body type enum is compared by its name. An HTML body goes to HTMLBody
                    // with leading whitespace removed, and any other type goes to Body as plain
                    // text.
                    if (objExchangeTask.Body.BodyType.ToString() == "HTML")
                        objTask.HTMLBody = objExchangeTask.Body.ToString().TrimStart();
                    else
                        objTask.Body = objExchangeTask.Body.Text;
                }

                //End
                if (null != objExchangeTask.Categories && objExchangeTask.Categories.Count > 0)
                {
                    // Categories are joined with ';' and the trailing separator is trimmed. For
                    // example, Red and Blue give "Red;", then "Red;Blue;", then "Red;Blue".
                    // Appending to a null string starts from empty.
                    foreach (string Category in objExchangeTask.Categories)
                    {
                        objTask.Categories += Category + ";";
                    }
                    objTask.Categories = objTask.Categories.TrimEnd(';');
                }

                // Stores the numeric value of the EWS importance enum, so the TaskItem side must
                // read the same numbering.
                objTask.Importance = (int)objExchangeTask.Importance;
                // PercentComplete is a double in EWS and the cast truncates it, for example 62.5
                // becomes 62.
                objTask.PercentComplete = (int)objExchangeTask.PercentComplete;

                // Reminder fields are read only when a reminder is set, and any exception from
                // them is swallowed, leaving the reminder fields at their defaults.
                try
                {
                    if (objExchangeTask.IsReminderSet)
                    {
                        try
                        {
                            objTask.ReminderSet = objExchangeTask.IsReminderSet;
                            // A real due-by time takes precedence. Only when ReminderDueBy is
                            // DateTime.MinValue is the minutes-before-start offset copied instead,
                            // so at most one of the two is set.
                            if (DateTime.MinValue != objExchangeTask.ReminderDueBy)
                                objTask.ReminderTime = objExchangeTask.ReminderDueBy;
                            else
                                objTask.ReminderMinutesBeforeStart = objExchangeTask.ReminderMinutesBeforeStart;
                        }
                        catch (Exception esubject)
                        {

                        }
                    }
                }
                catch (Exception e)
                {
                }

                // Stores the numeric value of the EWS sensitivity enum, as with importance.
                objTask.Sensitivity = (int)objExchangeTask.Sensitivity;

                // Status is matched by enum name. A name not listed here leaves objTask.Status at
                // its default.
                switch (objExchangeTask.Status.ToString())
                {
                    case "NotStarted":
                        objTask.Status = Status.NotStarted;
                        break;
                    case "InProgress":
                        objTask.Status = Status.InProgress;
                        break;
                    case "Completed":
                        objTask.Status = Status.Completed;
                        break;
                    case "WaitingOnOthers":
                        objTask.Status = Status.WaitingOnOthers;
                        break;
                    case "Deferred":
                        objTask.Status = Status.Deferred;
                        break;
                }


                // The work amounts are nullable ints and are copied only when present.
                if (objExchangeTask.ActualWork != null)
                {
                    objTask.ActualWork = objExchangeTask.ActualWork.Value;
                }
                if (objExchangeTask.TotalWork != null)
                {
                    objTask.TotalWork = objExchangeTask.TotalWork.Value;
                }

                if (!String.IsNullOrEmpty(objExchangeTask.BillingInformation))
                {
                    objTask.BillingInformation = objExchangeTask.BillingInformation;
                }
                if (!String.IsNullOrEmpty(objExchangeTask.Mileage))
                {
                    objTask.Mileage = objExchangeTask.Mileage;
                }
                // Companies are joined exactly like categories: ';'-separated with the trailing
                // separator trimmed.
                if (null != objExchangeTask.Companies && objExchangeTask.Companies.Count > 0)
                {
                    foreach (string Company in objExchangeTask.Companies)
                    {
                        objTask.Companies += Company + ";";
                    }
                    objTask.Companies = objTask.Companies.TrimEnd(';');
                }

                if (!String.IsNullOrEmpty(objExchangeTask.Owner))
                {
                    objTask.Owner = objExchangeTask.Owner;
                }

                #region recurrence

                // A recurrence is translated only when the task has one. The concrete EWS pattern
                // class, read by its runtime name, chooses which branch fills the matching Daily,
                // Weekly, Monthly or Yearly object.
                if (null != objExchangeTask.Recurrence)
                {
                    TORTEZA.SysMessagingItems.Recurrence objRecurrence = new TORTEZA.SysMessagingItems.Recurrence();
                    // The simple class name is used, so only the five names listed below are
                    // handled. Any other pattern class leaves objRecurrence with only its
                    // defaults, while the task is still marked recurring further down.
                    string strPatternType = objExchangeTask.Recurrence.GetType().Name;
                    switch (strPatternType)
                    {
                        // Each branch first copies the pattern's start date and, when present, its
                        // end date onto objRecurrence.
                        case "DailyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyDaily;
                            objRecurrence.RecurrenceStartDate = objExchangeTask.Recurrence.StartDate;
                            if (null != objExchangeTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objExchangeTask.Recurrence.EndDate.Value;

                            // Every branch picks the same end rule in the same order: an end date
                            // wins (EndBy), otherwise an occurrence count (EndAfter), otherwise
                            // NoEndDate. For example, a pattern with 10 occurrences and no end
                            // date gives Occurrence 10 and EndAfter.
                            Daily objDaily = new Daily();
                            // Exceptions while reading pattern details are swallowed, and the
                            // partly filled Daily object is still attached below.
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern objDailyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern)objExchangeTask.Recurrence;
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

                            // The daily object is attached to objRecurrence even when reading the
                            // pattern failed part way.
                            objRecurrence.DailyRecurrence = objDaily;
                            break;
                        // The weekly branch follows the same start, end and end-rule steps as the
                        // daily branch and also copies the selected weekdays.
                        case "WeeklyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyWeekly;
                            objRecurrence.RecurrenceStartDate = objExchangeTask.Recurrence.StartDate;
                            if (null != objExchangeTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objExchangeTask.Recurrence.EndDate.Value;

                            Weekly objWeekly = new Weekly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern objWeeklyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern)objExchangeTask.Recurrence;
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

                                    // Weekdays are joined with ';' and, unlike categories, keep
                                    // the trailing separator. For example, Monday and Wednesday
                                    // give "Monday;Wednesday;".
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

                            // The weekly object is attached to objRecurrence even when reading the
                            // pattern failed part way.
                            objRecurrence.WeeklyRecurrence = objWeekly;
                            break;
                        // A fixed day number each month, for example the 15th, stored as text with
                        // the day-of-month subtype.
                        case "MonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyMonthly;
                            objRecurrence.RecurrenceStartDate = objExchangeTask.Recurrence.StartDate;
                            if (null != objExchangeTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objExchangeTask.Recurrence.EndDate.Value;

                            Monthly objMonthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern objMonthlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern)objExchangeTask.Recurrence;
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

                                    // The day number is stored as a string, for example 15 becomes
                                    // "15".
                                    objMonthly.DayOfMonth = objMonthlyPattern.DayOfMonth.ToString();
                                    objMonthly.RecSubType = RecSubType.Day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            // The monthly object is attached to objRecurrence even when reading
                            // the pattern failed part way.
                            objRecurrence.MonthlyRecurrence = objMonthly;
                            break;
                        // A relative monthly pattern uses the same monthly recurrence type as the
                        // fixed-day pattern and is told apart only by its subtype.
                        case "RelativeMonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyMonthly;
                            objRecurrence.RecurrenceStartDate = objExchangeTask.Recurrence.StartDate;
                            if (null != objExchangeTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objExchangeTask.Recurrence.EndDate.Value;

                            Monthly objMonthly1 = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern objMonthlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern)objExchangeTask.Recurrence;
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

                                    // The weekday is stored by name and the week index by its
                                    // numeric enum value, so a pattern such as the second Tuesday
                                    // sets Week_Day and Week together.
                                    objMonthly1.Week_Day = objMonthlyPattern.DayOfTheWeek.ToString();
                                    objMonthly1.Week = (int)objMonthlyPattern.DayOfTheWeekIndex;
                                    objMonthly1.RecSubType = RecSubType.Week_day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            // The relative monthly object is attached to objRecurrence even when
                            // reading the pattern failed part way.
                            objRecurrence.MonthlyRecurrence = objMonthly1;
                            break;
                        // A fixed date each year: the month enum is copied as is and the day
                        // number is stored as text. Neither yearly branch copies an interval.
                        case "YearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyYearly;
                            objRecurrence.RecurrenceStartDate = objExchangeTask.Recurrence.StartDate;
                            if (null != objExchangeTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objExchangeTask.Recurrence.EndDate.Value;

                            Yearly objYearly = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern objYearlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern)objExchangeTask.Recurrence;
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

                            // The yearly object is attached to objRecurrence even when reading the
                            // pattern failed part way.
                            objRecurrence.YearlyRecurrence = objYearly;
                            break;
                        // A relative yearly pattern, such as the last Friday of a given month,
                        // sets the week-day-of-month subtype.
                        case "RelativeYearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.recurFrequencyYearly;
                            objRecurrence.RecurrenceStartDate = objExchangeTask.Recurrence.StartDate;
                            if (null != objExchangeTask.Recurrence.EndDate)
                                objRecurrence.RecurrenceEndDate = objExchangeTask.Recurrence.EndDate.Value;

                            Yearly objYearly1 = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern objYearlyPattern = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern)objExchangeTask.Recurrence;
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

                                    // The weekday goes through getWeekDays, while the week index
                                    // is cast numerically to Weeks, so the two enums' values must
                                    // line up for the cast to mean the same week.
                                    objYearly1.WeekDaysEnum = getWeekDays(objYearlyPattern.DayOfTheWeek);
                                    objYearly1.WeekEnum = (Weeks)objYearlyPattern.DayOfTheWeekIndex;
                                    objYearly1.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly1.RecSubType = RecSubType.Week_day_of_month;
                                }
                            }
                            catch (Exception e) { }

                            // The relative yearly object is attached to objRecurrence even when
                            // reading the pattern failed part way.
                            objRecurrence.YearlyRecurrence = objYearly1;
                            break;
                    }

                    // Any non-null recurrence marks the task recurring, whether or not a pattern
                    // branch matched.
                    objTask.IsRecurring = true;
                    objTask.ObjectRecurrence = objRecurrence;
                }
                #endregion

                // The attachment list is created only when the task has at least one attachment.
                // Otherwise objTask.Attachments keeps its default.
                if (null != objExchangeTask.Attachments
                    && objExchangeTask.Attachments.Count > 0)
                {
                    objTask.Attachments = new ArrayList();
                    foreach (Microsoft.Exchange.WebServices.Data.Attachment objAttach in objExchangeTask.Attachments)
                    {
                        // A stop request ends the loop but keeps the attachments gathered so far,
                        // and the task is still handed on below.
                        if (m_IsStop == true)
                        {
                            break;
                        }

                        // An exception anywhere in one attachment, including from GetExtension, is
                        // logged with its stack trace and only that attachment is skipped; the
                        // loop goes on with the next.
                        try
                        {
                            // Each attachment gets a fresh GUID as its last ID part, so its ID
                            // differs on every run even for the same task.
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
                                // The extension comes from the attachment name. An empty result is
                                // replaced with ".msg" when the content type mentions "message" in
                                // any case; for example, a name "Weekly update" with content type
                                // "message/rfc822" gets ".msg".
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
                                fa = objAttach as Microsoft.Exchange.WebServices.Data.FileAttachment; 
                                objAttachment.Attachment_ID = objAttachID;

                                // Bundles the name, temp folder, EWS attachment, ID, target
                                // attachment and user name, whose fields are then passed one by
                                // one to saveattachment.
                                TheradAttachmentData attachmentData = new TheradAttachmentData()
                                {
                                    attachmentName = objAttachment.FileName,
                                    tmppath = m_DestinationTempPath,
                                    objFileAttach = objAttach,
                                    objAttachID = objAttachID,
                                    attachment = objAttachment,
                                    username = p_username
                                };
                                // Filled through the ref parameter with the location
                                // saveattachment wrote to; the checks below use File.Exists on it
                                // before touching it.
                                string attachmentpath = null;
                                saveattachment(attachmentData.attachmentName, attachmentData.tmppath, attachmentData.objFileAttach, attachmentData.objAttachID, attachmentData.attachment, attachmentData.username, ref attachmentpath);

                                // A missing download-params object, get-params object or filter
                                // all count as "include". Bytes are read only when ExcludeAll is
                                // false or no filter exists.
                                if (m_downloadParams == null ||
                                    m_downloadParams.m_objGetParams == null ||
                                    m_downloadParams.m_objGetParams.AttachFilter == null ||
                                    m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll == false)
                                {
                                    if (File.Exists(attachmentpath))
                                    {
                                        // The whole saved file is read into memory, and the
                                        // temporary file is then deleted. A failed delete is
                                        // ignored, so the file may remain on disk.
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
                                    // When the filter excludes all attachments, the saved file is
                                    // still deleted and the attachment is added with its metadata
                                    // but without content.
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

                                // Added with whatever metadata and bytes were gathered, in the
                                // server's attachment order.
                                objTask.Attachments.Add(objAttachment);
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

                // Hands the finished task to the task-found event first, then reports success with
                // the task ID through the item-status event.
                if (null != objTask)
                {
                    f_objDownloadMail_eveTaskFound(objTask);
                    isSuceess = true;
                    _eventO365ItemStatus(isSuceess, objTask.Task_ID.strTaskID);
                }
                // Reaching this point always returns true, so success means the whole body ran
                // without an exception reaching the outer catch.
                isSuceess = true;
            }
            catch (Exception ex)
            {
                // If the failure comes after the task was handed on, the earlier true stands and
                // the method still returns true.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task()::",
                                               ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
            return isSuceess;
        }
    }
}
