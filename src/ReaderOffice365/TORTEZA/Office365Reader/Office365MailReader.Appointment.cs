#region Namespace

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using TORTEZA.MailExaminerCommon;
using TORTEZA.MessagingHelper;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.SysMessagingItems;
using Microsoft.Exchange.WebServices.Data;


#endregion

namespace TORTEZA.Office365Reader
{
    internal partial class Office365MailReader : ICloudReader, IReader2, IReader
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool RetriveO365Appointment(Item p_obj_Item, FolderID folderId, String p_FolderPath, ExchangeService p_ExchnageService, string p_username)
        {
            bool result = false;
            AppointmentItem item = null;
            Appointment m_AppItem = null;
            try
            {
                Exception excDefault = null;
                PropertyDefinitionBase[] props = new PropertyDefinitionBase[41];
                props[0] = ItemSchema.MimeContent;
                props[1] = AppointmentSchema.AppointmentState;
                props[2] = AppointmentSchema.AppointmentType;
                props[3] = ServiceObjectSchema.ExtendedProperties;
                props[4] = AppointmentSchema.FirstOccurrence;
                props[5] = ItemSchema.IsResend;
                props[6] = AppointmentSchema.LastOccurrence;
                props[7] = AppointmentSchema.Recurrence;
                props[8] = ItemSchema.Attachments;
                props[9] = ItemSchema.Categories;
                props[10] = ItemSchema.Body;
                props[11] = ItemSchema.DateTimeCreated;               
                props[12] = ItemSchema.DateTimeReceived;
                props[13] = ItemSchema.DateTimeSent;
                props[14] = ItemSchema.DisplayCc;
                props[15] = ItemSchema.DisplayTo;
                props[16] = AppointmentSchema.End;
                props[17] = ItemSchema.Flag;
                props[18] = ItemSchema.HasAttachments;
                props[19] = AppointmentSchema.ICalRecurrenceId;
                props[20] = ItemSchema.Id;
                props[21] = AppointmentSchema.ICalUid;
                props[22] = ItemSchema.Importance;
                props[23] = ItemSchema.InReplyTo;
                props[24] = ItemSchema.InternetMessageHeaders;
                props[25] = AppointmentSchema.IsAllDayEvent;
                props[26] = AppointmentSchema.IsCancelled;
                props[27] = AppointmentSchema.IsMeeting;
                props[28] = AppointmentSchema.IsRecurring;
                props[29] = AppointmentSchema.Location;
                props[30] = AppointmentSchema.ModifiedOccurrences;
                props[31] = ItemSchema.NormalizedBody;
                props[32] = AppointmentSchema.OptionalAttendees;
                props[33] = AppointmentSchema.OriginalStart;
                props[34] = ItemSchema.ReminderDueBy;
                props[35] = AppointmentSchema.RequiredAttendees;
                props[36] = ItemSchema.Sensitivity;
                props[37] = AppointmentSchema.Start;
                props[38] = ItemSchema.IsReminderSet;
                props[39] = ItemSchema.ReminderMinutesBeforeStart;
                props[40] = AppointmentSchema.LegacyFreeBusyStatus;
                PropertyDefinitionBase[] basePropertyArray = props;
                Microsoft.Exchange.WebServices.Data.PropertySet proptset = null;
                try
                {
                    proptset = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, basePropertyArray);
                }
                catch (Exception)
                { }
                m_AppItem = (Appointment)p_obj_Item;
                try
                {
                    if (m_IsStop) return false;
                    m_AppItem.Load(proptset);
                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceVersionException versionExp)
                {                    
                    ExceptionLogger.logError("::::::::Error while loading property set. ", null);
                    try
                    {
                        proptset = new PropertySet(BasePropertySet.FirstClassProperties);
                        
                        m_AppItem.Load(proptset);
                    }
                    catch (Exception exception)
                    {
                        ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment:: Retriving FirstClassProperties"), exception);
                        ExceptionLogger.logError(string.Concat("Stack Trace :: ", exception.StackTrace), null);
                    }
                    try
                    {
                        props = new PropertyDefinitionBase[1];
                        props[0] = ItemSchema.MimeContent;

                        proptset = new PropertySet(props);
                        m_AppItem.Load(proptset);
                    }
                    catch (Exception exception)
                    {
                        ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment:: Retriving MimeContent"), exception);
                        ExceptionLogger.logError(string.Concat("Stack Trace :: ", exception.StackTrace), null);
                    }


                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceRequestException reqExp)
                {
                    try
                    {
                        ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment:: _ServiceRequestException"), reqExp);
                        ExceptionLogger.logError(string.Concat("Stack Trace :: ", reqExp.StackTrace), null);

                        if(reqExp.Message.ToLower()== "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            p_ExchnageService.KeepAlive = true;
                            m_AppItem.Load(proptset);
                        }
                    }
                    catch (Exception exp)
                    {
                        if (this.IsConnectionDisconnectedExcpetion(exp))
                            return false;
                    }
                }
                catch (Microsoft.Exchange.WebServices.Data.ServerBusyException ex)
                {
                    if (ex.BackOffMilliseconds > 0)
                    {
                        ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment : ", ex.BackOffMilliseconds.ToString()), null);
                        System.Threading.Thread.Sleep(ex.BackOffMilliseconds);
                        m_AppItem.Load(proptset);
                    }
                }
                catch (Exception loadExp)
                {
                    excDefault = loadExp;
                    ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment"), excDefault);
                    ExceptionLogger.logError(string.Concat("Stack Trace :: ", excDefault.StackTrace), null);
                    if (IsConnectionDisconnectedExcpetion(excDefault))
                        return false;
                }

                item = new AppointmentItem();
                AppointmentID CalenderId = new AppointmentID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, (m_AppItem.Id.UniqueId));
                item.m_objIPMClassType = IPMClassType.Calender;
                item.Appointment_ID = CalenderId;

                if (m_IsStop)
                {
                    return false;
                }
                if (m_AppItem.IsReminderSet == true)
                {
                    item.ReminderSet = m_AppItem.IsReminderSet;
                    item.ReminderMinutesBeforeStart = m_AppItem.ReminderMinutesBeforeStart;
                    if (m_AppItem.ReminderDueBy != DateTime.MaxValue)
                    {                        
                        if (m_AppItem.ReminderDueBy != DateTime.MinValue)
                        {
                            item.ReminderTime = m_AppItem.ReminderDueBy;
                        }
                    }
                }
                try
                {
                    if (m_AppItem.Subject != null) item.Subject = m_AppItem.Subject;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    int durationDays = m_AppItem.Duration.Days;
                    item.Duration = Convert.ToInt32(m_AppItem.Duration.TotalMinutes);
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.Location != null) item.Location = m_AppItem.Location;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    DateTime dd = m_AppItem.AppointmentReplyTime;
                    item.ReplyTime = m_AppItem.AppointmentReplyTime;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    DateTime ff = m_AppItem.Flag.DueDate;
                    if (m_AppItem.Flag.DueDate != DateTime.MinValue) item.FlagDueBy = m_AppItem.Flag.DueDate;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    Microsoft.Exchange.WebServices.Data.ItemFlagStatus dd = m_AppItem.Flag.FlagStatus;
                    item.FlagStatus = dd.GetHashCode();
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    bool dd = m_AppItem.IsAllDayEvent;
                    item.AllDayEvent = m_AppItem.IsAllDayEvent;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.MeetingWorkspaceUrl != null) item.MeetingWorkspaceURL = m_AppItem.MeetingWorkspaceUrl;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.Sensitivity = m_AppItem.Sensitivity.GetHashCode();
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.TimeZone != null) item.TimeZone = m_AppItem.TimeZone;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.Id != null)
                    {
                        
                        item.EntryID = (m_AppItem.Id.ToString());
                    }

                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.IsDirty == true)
                    {
                        item.IsDeleted = m_AppItem.IsDirty;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    LegacyFreeBusyStatus dd = m_AppItem.LegacyFreeBusyStatus;
                    item.BusyStatus = (int)m_AppItem.LegacyFreeBusyStatus;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.Size = m_AppItem.Size;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.FolderPath = p_FolderPath;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }

                MailManipulator objMailManipulator = new MailManipulator();
                item.MD5 = objMailManipulator.GetMD5Value(item);

                #region "RequiredAttendees, OptionalAttendees" 
                try
                {
                    if (m_AppItem.RequiredAttendees != null)
                    {
                        foreach (Attendee item2 in m_AppItem.RequiredAttendees)
                        {
                            try
                            {
                                item.RequiredAttendees = item.RequiredAttendees + item2.Address + ";";
                            }
                            catch (Exception)
                            { }

                        }
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.OptionalAttendees != null)
                    {
                        foreach (Attendee item2 in m_AppItem.OptionalAttendees)
                        {
                            try
                            {
                                item.OptionalAttendees = item.OptionalAttendees + item2.Address + ";";
                            }
                            catch (Exception)
                            {

                            }

                        }
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                #endregion

                #region "Body, priority and other fields & property info" 
                try
                {
                    if (m_AppItem.Body != null && m_AppItem.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (m_AppItem.Body != null)
                        {
                            item.HTMLBody = m_AppItem.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (m_AppItem.Body != null)
                        {
                            item.Body = m_AppItem.Body.Text;
                        }
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }

                try
                {
                    switch (m_AppItem.Importance)
                    {
                        case Microsoft.Exchange.WebServices.Data.Importance.High:
                            item.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.High;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Importance.Low:
                            item.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Low;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Importance.Normal:
                            item.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Normal;
                            break;
                    };
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if ((m_AppItem.Categories != null) && (m_AppItem.Categories.Count > 0))
                    {
                        string str = null;
                        foreach (string str2 in m_AppItem.Categories)
                        {
                            str = str + "," + str2;
                        }
                        if (!string.IsNullOrEmpty(str))
                        {
                            str = str.Trim(new char[] { ',' });
                            item.Categories = str;
                        }
                        str = null;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.ConversationId != null) item.ConversationIndex = Convert.ToString(m_AppItem.ConversationId);
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.DateTimeCreated != DateTime.MaxValue)
                    {
                        if (m_AppItem.DateTimeCreated != DateTime.MinValue) item.CreationTime = m_AppItem.DateTimeCreated;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.DateTimeReceived != DateTime.MinValue)
                    {
                        if (m_AppItem.DateTimeReceived != DateTime.MaxValue) item.ReceivedTime = m_AppItem.DateTimeReceived;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.DateTimeSent != DateTime.MaxValue)
                    {
                        if (m_AppItem.DateTimeSent != DateTime.MaxValue) item.SentOn = m_AppItem.DateTimeSent;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    DateTime dd = m_AppItem.Start;
                    item.Start = m_AppItem.Start;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    DateTime dd = m_AppItem.End;
                    item.End = m_AppItem.End;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.StartTimeZone != null) item.StartTimeZone = m_AppItem.StartTimeZone.StandardName;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.EndTimeZone != null) item.EndTimeZone = m_AppItem.EndTimeZone.StandardName;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.LastModifiedTime != DateTime.MinValue)
                    {
                        if (m_AppItem.LastModifiedTime != DateTime.MaxValue)
                        {
                            item.LastModificationTime = m_AppItem.LastModifiedTime;
                        }
                    }
                }
                catch (Exception ex3)
                {
                    excDefault = ex3;
                }
                try
                {
                    if (m_AppItem.ReminderDueBy != DateTime.MinValue)
                    {
                        if (m_AppItem.ReminderDueBy != DateTime.MaxValue)
                        {
                            item.ReminderTime = m_AppItem.ReminderDueBy;
                        }
                    }
                }
                catch (Exception ex3)
                {
                    excDefault = ex3;
                }
      
                #endregion
                #region "Get to email Id from InReplyTo"
                try
                {
                    if (m_AppItem.InReplyTo != null)
                    {
                        string[] splitInReplyTo = m_AppItem.InReplyTo.Split(';');

                        if (splitInReplyTo != null && splitInReplyTo.Length > 0)
                        {
                            for (int i = 0; i < splitInReplyTo.Length; i++)
                            {
                                if (!string.IsNullOrEmpty(splitInReplyTo[i]))
                                    item.To = item.To + splitInReplyTo[i] + ";";

                            }
                        }

                        if (item.To != null) item.To.TrimEnd(';');
                    }


                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                #endregion

                if (String.IsNullOrEmpty(item.To))
                {
                    if (m_AppItem.DisplayTo != null)
                    {
                        item.To = m_AppItem.DisplayTo;
                    }
                }
                if (String.IsNullOrEmpty(item.CC))
                {
                    if (m_AppItem.DisplayCc != null)
                        item.CC = m_AppItem.DisplayCc;

                }

                #region "Get from email id"
                try
                {
                    if (m_AppItem.Organizer != null)
                    {
                        item.SenderEmailAddress = m_AppItem.Organizer.Address;
                        item.SenderName = m_AppItem.Organizer.Name;
                    }

                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (m_AppItem.InReplyTo != null) item.To = m_AppItem.InReplyTo;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                #endregion

                if (m_AppItem.Recurrence != null)
                {
                    TORTEZA.SysMessagingItems.Recurrence rec = new TORTEZA.SysMessagingItems.Recurrence();
                    string type = m_AppItem.Recurrence.GetType().Name;

                    switch (type)
                    {
                        case "DailyPattern":
                            rec.RecurrencePattern = RecType.Daily;
                            rec.Duration = ((int)m_AppItem.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (m_AppItem.Recurrence.StartDate);
                            if (m_AppItem.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)m_AppItem.Recurrence.EndDate;
                            Daily daily = new Daily();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern)m_AppItem.Recurrence;
                                if (recType != null)
                                {
                                    daily.Interval = recType.Interval;
                                    if (recType.NumberOfOccurrences != null)
                                        daily.Occurrence = (int)recType.NumberOfOccurrences;
                                    if (recType.HasEnd == true && recType.EndDate != null)
                                    {
                                        daily.EndBy = true;
                                    }
                                    else if (recType.NumberOfOccurrences != null)
                                    {
                                        daily.EndAfter = true;
                                    }
                                    else
                                        daily.NoEndDate = true;

                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                            }
                            
                            rec.DailyRecurrence = (daily);
                            item.RecurrenceType = (int)RecurrenceTypeEnm.DailyPattern;

                            break;

                        case "WeeklyPattern":
                            rec.RecurrencePattern = RecType.Weekly;
                            rec.Duration = ((int)m_AppItem.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (m_AppItem.Recurrence.StartDate);
                            if (m_AppItem.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)m_AppItem.Recurrence.EndDate;
                            Weekly weekly = new Weekly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern)m_AppItem.Recurrence;
                                if (recType != null)
                                {
                                    weekly.Interval = recType.Interval;
                                    if (recType.NumberOfOccurrences != null)
                                        weekly.Occurrence = (int)recType.NumberOfOccurrences;
                                    if (recType.HasEnd == true && recType.EndDate != null)
                                        weekly.EndBy = true;
                                    else if (recType.NumberOfOccurrences != null)
                                        weekly.EndAfter = true;
                                    else
                                        weekly.NoEndDate = true;

                                    if (recType.DaysOfTheWeek != null && recType.DaysOfTheWeek.Count > 0)
                                    {
                                        foreach (DayOfTheWeek dayOfWeek in recType.DaysOfTheWeek)
                                        {
                                            weekly.WeekDays = weekly.WeekDays + dayOfWeek.ToString() + ";";
                                        }
                                    }
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                            }
                            rec.WeeklyRecurrence = weekly;
                            item.RecurrenceType = (int)RecurrenceTypeEnm.WeeklyPattern;

                            break;
                        case "MonthlyPattern":
                            rec.RecurrencePattern = RecType.Monthly;

                            rec.Duration = ((int)m_AppItem.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (m_AppItem.Recurrence.StartDate);
                            if (m_AppItem.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)m_AppItem.Recurrence.EndDate;
                            Monthly monthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern)m_AppItem.Recurrence;
                                if (recType != null)
                                {
                                    monthly.Interval = recType.Interval;
                                    if (recType.NumberOfOccurrences != null)
                                        monthly.Occurrence = (int)recType.NumberOfOccurrences;
                                    if (recType.HasEnd == true && recType.EndDate != null)
                                        monthly.EndBy = true;
                                    else if (recType.NumberOfOccurrences != null)
                                        monthly.EndAfter = true;
                                    else
                                        monthly.NoEndDate = true;
                                    monthly.DayOfMonth = recType.DayOfMonth.ToString();
                                    monthly.RecSubType = RecSubType.Day_Of_Month;
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                            }
                            rec.MonthlyRecurrence = (monthly);
                            item.RecurrenceType = (int)RecurrenceTypeEnm.MonthlyPattern;

                            break;
                        case "RelativeMonthlyPattern":
                            rec.RecurrencePattern = RecType.Monthly;
                            rec.Duration = ((int)m_AppItem.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (m_AppItem.Recurrence.StartDate);
                            if (m_AppItem.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)m_AppItem.Recurrence.EndDate;
                            Monthly relMonthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern)m_AppItem.Recurrence;
                                if (recType != null)
                                {
                                    relMonthly.Interval = recType.Interval;
                                    if (recType.NumberOfOccurrences != null)
                                        relMonthly.Occurrence = (int)recType.NumberOfOccurrences;
                                    if (recType.HasEnd == true && recType.EndDate != null)
                                        relMonthly.EndBy = true;
                                    else if (recType.NumberOfOccurrences != null)
                                        relMonthly.EndAfter = true;
                                    else
                                        relMonthly.NoEndDate = true;
                                    relMonthly.Week_Day = recType.DayOfTheWeek.ToString();
                                    relMonthly.Week = (int)recType.DayOfTheWeekIndex;
                                    relMonthly.RecSubType = RecSubType.Day_of_The_Week;
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                            }
                            rec.MonthlyRecurrence = relMonthly;
                            item.RecurrenceType = (int)RecurrenceTypeEnm.MonthlyPattern;

                            break;
                        case "YearlyPattern":
                            rec.RecurrencePattern = RecType.Yearly;
                            rec.Duration = ((int)m_AppItem.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (m_AppItem.Recurrence.StartDate);
                            if (m_AppItem.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)m_AppItem.Recurrence.EndDate;

                            Yearly yearly = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern)m_AppItem.Recurrence;
                                if (recType != null)
                                {
                                    if (recType.NumberOfOccurrences != null)
                                        yearly.Occurrence = (int)recType.NumberOfOccurrences;
                                    if (recType.HasEnd == true && recType.EndDate != null)
                                        yearly.EndBy = true;
                                    else if (recType.NumberOfOccurrences != null)
                                        yearly.EndAfter = true;
                                    else
                                        yearly.NoEndDate = true;
                                    yearly.DayOfMonth = recType.DayOfMonth.ToString();
                                    yearly.MonthOfYearEnum = recType.Month;
                                    yearly.RecSubType = RecSubType.Day_Of_Month;
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                            }

                            rec.YearlyRecurrence = (yearly);
                            item.RecurrenceType = (int)RecurrenceTypeEnm.YearlyPattern;

                            break;
                        case "RelativeYearlyPattern":

                            rec.RecurrencePattern = RecType.Yearly;
                            rec.Duration = ((int)m_AppItem.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (m_AppItem.Recurrence.StartDate);
                            if (m_AppItem.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)m_AppItem.Recurrence.EndDate;
                            Yearly relyearly = new Yearly();
                            try
                            {

                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern)m_AppItem.Recurrence;
                                if (recType != null)
                                {
                                    if (recType.NumberOfOccurrences != null)
                                        relyearly.Occurrence = (int)recType.NumberOfOccurrences;
                                    if (recType.HasEnd == true && recType.EndDate != null)
                                        relyearly.EndBy = true;
                                    else if (recType.NumberOfOccurrences != null)
                                        relyearly.EndAfter = true;
                                    else
                                        relyearly.NoEndDate = true;
                                    relyearly.WeekDaysEnum = getWeekDays(recType.DayOfTheWeek);
                                    relyearly.WeekEnum = (Weeks)recType.DayOfTheWeekIndex;
                                    relyearly.MonthOfYearEnum = recType.Month;
                                    relyearly.RecSubType = RecSubType.Day_of_The_Week;
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                            }

                            rec.YearlyRecurrence = (relyearly);
                            item.RecurrenceType = (int)RecurrenceTypeEnm.YearlyPattern;
                            break;
                    }

                    item.IsRecurring = true;
                    item.RecurrenceObject = rec;
                }

                if (m_AppItem.Attachments != null)
                {
                    if (m_AppItem.Attachments.Count > 0)
                    {
                        item.Attachments = new System.Collections.ArrayList();

                        foreach (Microsoft.Exchange.WebServices.Data.Attachment attach in m_AppItem.Attachments)
                        {
                            if (m_IsStop)
                            {
                                break;
                            }

                            try
                            {
                                AttachmentID objAttachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, CalenderId.strCalendarID, ((Guid.NewGuid()).ToString()));
                                TORTEZA.SysMessagingItems.Attachment objAttachment = new TORTEZA.SysMessagingItems.Attachment();
                                if (objAttachment != null)
                                {
                                    objAttachment.Hidden = attach.IsInline;
                                    objAttachment.LastModificationTime = attach.LastModifiedTime;
                                    objAttachment.PathName = attach.ContentLocation;
                                    objAttachment.FileName = attach.Name;
                                    objAttachment.DisplayName = attach.Name;
                                    objAttachment.FileSize = attach.Size;
                                    objAttachment.Extension = Path.GetExtension(attach.Name);
                                    try
                                    {
                                        if (string.IsNullOrEmpty(objAttachment.Extension))
                                        {
                                            if (!string.IsNullOrEmpty(attach.ContentType) && attach.ContentType.ToLower().Contains("message"))
                                            {
                                                objAttachment.Extension = ".msg";
                                            }
                                        }
                                    }
                                    catch (Exception exp)
                                    {
                                        excDefault = exp;
                                    }

                                    FileAttachment f1 = null;
                                    f1 = attach as Microsoft.Exchange.WebServices.Data.FileAttachment;

                                    objAttachment.Attachment_ID = objAttachID;

                                    Office365MailReader.TheradAttachmentData threadMain = new Office365MailReader.TheradAttachmentData();
                                    threadMain.attachmentName = attach.Name;
                                    threadMain.tmppath = m_DestinationTempPath;
                                    threadMain.objFileAttach = f1;
                                    threadMain.objAttachID = objAttachID;
                                    threadMain.attachment = objAttachment;
                                    threadMain.username = p_username;
                                    string tempFilePath = null;
                                    saveattachment(attach.Name, m_DestinationTempPath, f1, objAttachID, objAttachment, p_username, ref tempFilePath);

                                    if (m_downloadParams != null && m_downloadParams.m_objGetParams != null && m_downloadParams.m_objGetParams.AttachFilter != null && !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll)
                                        {
                                        if (File.Exists(tempFilePath))
                                        {
                                            objAttachment.AsArray = System.IO.File.ReadAllBytes(tempFilePath);
                                            try
                                            {
                                                System.IO.File.Delete(tempFilePath);
                                            }
                                            catch (Exception exp)
                                            {
                                                excDefault = exp;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        if (File.Exists(tempFilePath))
                                        {
                                            try
                                            {
                                                System.IO.File.Delete(tempFilePath);
                                            }
                                            catch (Exception exp)
                                            {
                                                excDefault = exp;
                                            }
                                        }
                                    }

                                    f1 = null;

                                    item.Attachments.Add(objAttachment);
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                                ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment():: InsideForeach  Attachments :: "), excDefault);
                                ExceptionLogger.logError(string.Concat("Stack Trace :: ", excDefault.StackTrace), null);
                            }
                        }
                    }
                }
                if (item != null)
                {
                    f_objDownloadMail_eveCalendarFound(item);
                    result = true;
                    _eventO365ItemStatus(result, m_AppItem.Id.ToString());
                }



            }
            catch (Exception exception)
            {
                ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment()::"), exception);
                ExceptionLogger.logError(string.Concat("Stack Trace :: ", exception.StackTrace), null);
            }
            finally
            {
                if (item != null) item = null;
            }
            m_AppItem = null;
            return result;
        }

    }
}
