/*
 * Converts one calendar item fetched through Exchange Web Services into an AppointmentItem and
 * hands it to the rest of the reader. The single method first loads the item's properties from the
 * server, with fallbacks that depend on the kind of load failure. It then copies scalar fields,
 * attendees, body, dates, addresses, recurrence and attachments, mostly in separate try blocks.
 * Finally it raises the calendar-found event and the status callback. The shared fields m_IsStop,
 * m_DestinationTempPath, m_downloadParams and m_ClassName steer stopping, attachment temp storage,
 * attachment filtering and log text. The method returns true only after both callbacks have been
 * reached.
 */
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
        /// <summary>
        /// NoInlining keeps the JIT from folding this method into its callers, so it keeps its own
        /// frame in the stack traces logged below. The method returns false when m_IsStop is seen
        /// before the item is built, when a load failure is classified as a disconnect, or when any
        /// exception escapes to the outer handler. Otherwise it returns true after the item has
        /// been passed to f_objDownloadMail_eveCalendarFound.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal bool RetriveO365Appointment(Item p_obj_Item, FolderID folderId, String p_FolderPath, ExchangeService p_ExchnageService, string p_username)
        {
            // Becomes true only just before the status callback at the end; every early return and
            // the outer catch leave it false.
            bool result = false;
            // Declared outside the try so the finally block can reach it.
            AppointmentItem item = null;
            Appointment objExchangeAppointment = null;
            try
            {
                // Holds the most recently caught exception. The per-field blocks below only store
                // into it, so a failed field keeps its default value and conversion goes on; only
                // the load handler and the attachment handler log it.
                Exception excDefault = null;
                // The array size must be one more than the highest index assigned below (40). A
                // mismatch would throw IndexOutOfRangeException, which the outer catch turns into
                // a false result.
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
                // Starts null; if the constructor below throws, the exception is swallowed and
                // this null value is what gets passed to Load.
                Microsoft.Exchange.WebServices.Data.PropertySet proptset = null;
                try
                {
                    proptset = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, props);
                }
                catch (Exception)
                { }
                // A direct cast, so a non-appointment item throws InvalidCastException here, which
                // ends in the outer catch with result false.
                objExchangeAppointment = (Appointment)p_obj_Item;
                try
                {
                    // Checks the stop flag before the network round trip, so a stop request skips
                    // the load and all the conversion work.
                    if (m_IsStop) return false;
                    objExchangeAppointment.Load(proptset);
                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceVersionException versionExp)
                {                    
                    ExceptionLogger.logError("::::::::Error while loading property set. ", null);
                    try
                    {
                        proptset = new PropertySet(BasePropertySet.FirstClassProperties);
                        
                        objExchangeAppointment.Load(proptset);
                    }
                    catch (Exception exception)
                    {
                        ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment:: Retriving FirstClassProperties"), exception);
                        ExceptionLogger.logError(string.Concat("Stack Trace :: ", exception.StackTrace), null);
                    }
                    try
                    {
                        // The props array is replaced with a one-element array holding only
                        // MimeContent, because the full list was what the server refused.
                        props = new PropertyDefinitionBase[1];
                        props[0] = ItemSchema.MimeContent;

                        proptset = new PropertySet(props);
                        objExchangeAppointment.Load(proptset);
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

                        // Compares the lower-cased message to a fixed lower-case text, so casing
                        // differences in the server text still match. Any other message gets no
                        // retry, and the method carries on with whatever properties were already
                        // loaded. KeepAlive is set on the caller's service object, so it stays on
                        // for later requests made through it.
                        if(reqExp.Message.ToLower()== "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            p_ExchnageService.KeepAlive = true;
                            objExchangeAppointment.Load(proptset);
                        }
                    }
                    catch (Exception exp)
                    {
                        // A failed retry ends the method only when the helper classifies it as a
                        // dropped connection; other failures fall through to building the item.
                        if (this.IsConnectionDisconnectedExcpetion(exp))
                            return false;
                    }
                }
                catch (Microsoft.Exchange.WebServices.Data.ServerBusyException ex)
                {
                    // Waits for the server-suggested back-off and retries once. This retry is not
                    // inside any inner try, so a second failure goes straight to the outer catch
                    // and the method returns false. A back-off of zero or less means no retry, and
                    // processing continues.
                    if (ex.BackOffMilliseconds > 0)
                    {
                        ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment : ", ex.BackOffMilliseconds.ToString()), null);
                        System.Threading.Thread.Sleep(ex.BackOffMilliseconds);
                        objExchangeAppointment.Load(proptset);
                    }
                }
                catch (Exception loadExp)
                {
                    // For any other load failure the exception is logged. Unless it is a
                    // disconnect, conversion continues; properties that did not load then fail
                    // individually in the per-field try blocks.
                    excDefault = loadExp;
                    ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment"), excDefault);
                    ExceptionLogger.logError(string.Concat("Stack Trace :: ", excDefault.StackTrace), null);
                    if (IsConnectionDisconnectedExcpetion(excDefault))
                        return false;
                }

                item = new AppointmentItem();
                // Builds the item's identity from the folder's reader, mailbox and folder ids plus
                // the server's unique item id. Id is read outside any inner try, so a missing Id
                // ends the method through the outer catch.
                AppointmentID CalenderId = new AppointmentID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, (objExchangeAppointment.Id.UniqueId));
                item.m_objIPMClassType = IPMClassType.Calender;
                item.Appointment_ID = CalenderId;

                // A second stop check after the load; returning here skips both callbacks.
                if (m_IsStop)
                {
                    return false;
                }
                // This block has no local try, so a failure reading the reminder properties ends
                // the whole method. MaxValue and MinValue are treated as "no reminder time" and
                // leave ReminderTime unset.
                if (objExchangeAppointment.IsReminderSet == true)
                {
                    item.ReminderSet = objExchangeAppointment.IsReminderSet;
                    item.ReminderMinutesBeforeStart = objExchangeAppointment.ReminderMinutesBeforeStart;
                    if (objExchangeAppointment.ReminderDueBy != DateTime.MaxValue)
                    {                        
                        if (objExchangeAppointment.ReminderDueBy != DateTime.MinValue)
                        {
                            item.ReminderTime = objExchangeAppointment.ReminderDueBy;
                        }
                    }
                }
                // From here each property is copied in its own try, so one unloaded or unsupported
                // property leaves only that field empty.
                try
                {
                    if (objExchangeAppointment.Subject != null) item.Subject = objExchangeAppointment.Subject;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Convert.ToInt32 rounds to the nearest integer, with ties to even: 90.4
                    // minutes gives 90, 90.6 gives 91, and 90.5 gives 90. The recurrence code
                    // below truncates with an int cast instead, so 90.6 gives 90 there.
                    item.Duration = Convert.ToInt32(objExchangeAppointment.Duration.TotalMinutes);
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (objExchangeAppointment.Location != null) item.Location = objExchangeAppointment.Location;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.ReplyTime = objExchangeAppointment.AppointmentReplyTime;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // MinValue means the flag has no due date, so FlagDueBy stays unset in that
                    // case.
                    if (objExchangeAppointment.Flag.DueDate != DateTime.MinValue) item.FlagDueBy = objExchangeAppointment.Flag.DueDate;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    Microsoft.Exchange.WebServices.Data.ItemFlagStatus dd = objExchangeAppointment.Flag.FlagStatus;
                    // GetHashCode on an int-backed enum returns its numeric value, so FlagStatus
                    // stores the EWS enum number, not a mapped value.
                    item.FlagStatus = dd.GetHashCode();
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.AllDayEvent = objExchangeAppointment.IsAllDayEvent;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (objExchangeAppointment.MeetingWorkspaceUrl != null) item.MeetingWorkspaceURL = objExchangeAppointment.MeetingWorkspaceUrl;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Same numeric-enum technique as FlagStatus: the EWS Sensitivity number is
                    // stored directly.
                    item.Sensitivity = objExchangeAppointment.Sensitivity.GetHashCode();
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (objExchangeAppointment.TimeZone != null) item.TimeZone = objExchangeAppointment.TimeZone;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // EntryID takes the string form of the server item id; the same string is
                    // passed to the status callback at the end.
                    if (objExchangeAppointment.Id != null)
                    {
                        
                        item.EntryID = (objExchangeAppointment.Id.ToString());
                    }

                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // IsDeleted is assigned only when IsDirty is true, so otherwise it keeps
                    // whatever value the new AppointmentItem started with.
                    if (objExchangeAppointment.IsDirty == true)
                    {
                        item.IsDeleted = objExchangeAppointment.IsDirty;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Stores the numeric value of the EWS free/busy enum.
                    item.BusyStatus = (int)objExchangeAppointment.LegacyFreeBusyStatus;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.Size = objExchangeAppointment.Size;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // The folder path comes from the caller unchanged and is set before the hash
                    // below is taken.
                    item.FolderPath = p_FolderPath;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }

                MailManipulator objMailManipulator = new MailManipulator();
                // The hash is computed on the item as filled so far. Attendees, body, importance,
                // categories, most dates, To/CC, sender, recurrence and attachments are assigned
                // afterwards, so they are not set when the hash is taken. Moving this call would
                // change what goes into the hash.
                item.MD5 = objMailManipulator.GetMD5Value(item);

                #region "RequiredAttendees, OptionalAttendees" 
                try
                {
                    if (objExchangeAppointment.RequiredAttendees != null)
                    {
                        // Addresses are appended with a trailing semicolon each, starting from an
                        // empty or null field. For example, a@x and b@y give "a@x;b@y;".
                        foreach (Attendee item2 in objExchangeAppointment.RequiredAttendees)
                        {
                            // An inner try per attendee means one unreadable attendee is skipped
                            // while the rest are still appended.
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
                    if (objExchangeAppointment.OptionalAttendees != null)
                    {
                        // Same semicolon-joined format as RequiredAttendees, including the
                        // trailing separator.
                        foreach (Attendee item2 in objExchangeAppointment.OptionalAttendees)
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
                    // An HTML body goes to HTMLBody, with leading whitespace stripped. Any other
                    // body type goes to Body as raw text. Only one of the two fields is filled for
                    // a given item.
                    if (objExchangeAppointment.Body != null && objExchangeAppointment.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (objExchangeAppointment.Body != null)
                        {
                            item.HTMLBody = objExchangeAppointment.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (objExchangeAppointment.Body != null)
                        {
                            item.Body = objExchangeAppointment.Body.Text;
                        }
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }

                try
                {
                    // Maps the three EWS importance levels to the program's own enum. A value
                    // outside these three leaves Importance at its default.
                    switch (objExchangeAppointment.Importance)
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
                    if ((objExchangeAppointment.Categories != null) && (objExchangeAppointment.Categories.Count > 0))
                    {
                        string str = null;
                        foreach (string str2 in objExchangeAppointment.Categories)
                        {
                            // Each category is prefixed with a comma, then all leading and
                            // trailing commas are trimmed. For example, "Red","Blue" becomes
                            // ",Red,Blue" and then "Red,Blue". An empty last category also
                            // disappears: "Red","" becomes ",Red," and then "Red".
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
                    if (objExchangeAppointment.ConversationId != null) item.ConversationIndex = Convert.ToString(objExchangeAppointment.ConversationId);
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // MinValue and MaxValue are treated as "no date", so CreationTime is set only
                    // for a real timestamp.
                    if (objExchangeAppointment.DateTimeCreated != DateTime.MaxValue)
                    {
                        if (objExchangeAppointment.DateTimeCreated != DateTime.MinValue) item.CreationTime = objExchangeAppointment.DateTimeCreated;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Same sentinel filter as creation time, checked in the opposite order.
                    if (objExchangeAppointment.DateTimeReceived != DateTime.MinValue)
                    {
                        if (objExchangeAppointment.DateTimeReceived != DateTime.MaxValue) item.ReceivedTime = objExchangeAppointment.DateTimeReceived;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Both checks test only MaxValue, so a MinValue send time is still copied into
                    // SentOn.
                    if (objExchangeAppointment.DateTimeSent != DateTime.MaxValue)
                    {
                        if (objExchangeAppointment.DateTimeSent != DateTime.MaxValue) item.SentOn = objExchangeAppointment.DateTimeSent;
                    }
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Start and End are copied without the sentinel filter used for the other
                    // dates.
                    item.Start = objExchangeAppointment.Start;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    item.End = objExchangeAppointment.End;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // Records the standard (non-daylight) name of the start time zone, not its id
                    // or offset.
                    if (objExchangeAppointment.StartTimeZone != null) item.StartTimeZone = objExchangeAppointment.StartTimeZone.StandardName;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (objExchangeAppointment.EndTimeZone != null) item.EndTimeZone = objExchangeAppointment.EndTimeZone.StandardName;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    if (objExchangeAppointment.LastModifiedTime != DateTime.MinValue)
                    {
                        if (objExchangeAppointment.LastModifiedTime != DateTime.MaxValue)
                        {
                            item.LastModificationTime = objExchangeAppointment.LastModifiedTime;
                        }
                    }
                }
                catch (Exception ex3)
                {
                    excDefault = ex3;
                }
                try
                {
                    // This runs regardless of IsReminderSet, so ReminderTime can be filled even
                    // when the reminder is off, provided the due time is not a sentinel.
                    if (objExchangeAppointment.ReminderDueBy != DateTime.MinValue)
                    {
                        if (objExchangeAppointment.ReminderDueBy != DateTime.MaxValue)
                        {
                            item.ReminderTime = objExchangeAppointment.ReminderDueBy;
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
                    if (objExchangeAppointment.InReplyTo != null)
                    {
                        // Splits the reply-to text on semicolons and re-joins the non-empty parts,
                        // each followed by a semicolon. For example, "a;;b" gives "a;b;".
                        string[] splitInReplyTo = objExchangeAppointment.InReplyTo.Split(';');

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

                // When To is still empty (InReplyTo was null or had no non-empty parts), the
                // display list of recipients is used instead. This read is not inside a try, so a
                // failure here ends the method through the outer catch.
                if (String.IsNullOrEmpty(item.To))
                {
                    if (objExchangeAppointment.DisplayTo != null)
                    {
                        item.To = objExchangeAppointment.DisplayTo;
                    }
                }
                // Nothing earlier in this method sets CC, so the display CC list is used whenever
                // the server provides one.
                if (String.IsNullOrEmpty(item.CC))
                {
                    if (objExchangeAppointment.DisplayCc != null)
                        item.CC = objExchangeAppointment.DisplayCc;

                }

                #region "Get from email id"
                try
                {
                    // The meeting organizer is stored as the sender address and display name.
                    if (objExchangeAppointment.Organizer != null)
                    {
                        item.SenderEmailAddress = objExchangeAppointment.Organizer.Address;
                        item.SenderName = objExchangeAppointment.Organizer.Name;
                    }

                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                try
                {
                    // When InReplyTo is present, this replaces To with its raw text. Because it
                    // runs after the DisplayTo fallback, DisplayTo only remains in To when
                    // InReplyTo is null.
                    if (objExchangeAppointment.InReplyTo != null) item.To = objExchangeAppointment.InReplyTo;
                }
                catch (Exception exp)
                {
                    excDefault = exp;
                }
                #endregion

                // The pattern is chosen by the runtime class name of the EWS recurrence object. A
                // class name not listed below leaves rec with default values, but the item is
                // still marked recurring. Recurrence is read outside any try, so a failure here
                // ends the method.
                if (objExchangeAppointment.Recurrence != null)
                {
                    TORTEZA.SysMessagingItems.Recurrence rec = new TORTEZA.SysMessagingItems.Recurrence();
                    string type = objExchangeAppointment.Recurrence.GetType().Name;

                    switch (type)
                    {
                        case "DailyPattern":
                            rec.RecurrencePattern = RecType.Daily;
                            // The int cast truncates the minutes, for example 45.9 becomes 45.
                            rec.Duration = ((int)objExchangeAppointment.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (objExchangeAppointment.Recurrence.StartDate);
                            // EndDate is nullable, so the cast runs only when the pattern has an
                            // end date.
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            Daily daily = new Daily();
                            try
                            {
                                // The pattern-specific fields are read in their own try, so a
                                // failure here still attaches the partly filled Daily object
                                // below.
                                Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern)objExchangeAppointment.Recurrence;
                                if (recType != null)
                                {
                                    daily.Interval = recType.Interval;
                                    if (recType.NumberOfOccurrences != null)
                                        daily.Occurrence = (int)recType.NumberOfOccurrences;
                                    // The end kind is picked in priority order: an end date gives
                                    // EndBy, otherwise an occurrence count gives EndAfter,
                                    // otherwise NoEndDate. For example, a series of 10 occurrences
                                    // with no end date gets Occurrence = 10 and EndAfter.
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
                            // RecurrenceType on the item records the EWS pattern kind, while
                            // rec.RecurrencePattern records the program's own pattern enum.
                            item.RecurrenceType = (int)RecurrenceTypeEnm.DailyPattern;

                            break;

                        case "WeeklyPattern":
                            rec.RecurrencePattern = RecType.Weekly;
                            rec.Duration = ((int)objExchangeAppointment.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (objExchangeAppointment.Recurrence.StartDate);
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            Weekly weekly = new Weekly();
                            try
                            {
                                // Same end-kind rules as the daily case, plus the list of
                                // weekdays.
                                Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern)objExchangeAppointment.Recurrence;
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
                                            // Weekday names are joined with trailing semicolons,
                                            // for example Monday and Wednesday give
                                            // "Monday;Wednesday;".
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

                            rec.Duration = ((int)objExchangeAppointment.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (objExchangeAppointment.Recurrence.StartDate);
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            Monthly monthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern)objExchangeAppointment.Recurrence;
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
                                    // Absolute monthly recurrence stores the day number as a
                                    // string and marks the Day_Of_Month sub-type.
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
                            // A relative monthly pattern (for example "second Tuesday") shares
                            // RecType.Monthly and RecurrenceTypeEnm.MonthlyPattern with the
                            // absolute one. Only RecSubType Day_of_The_Week tells the two apart.
                            rec.RecurrencePattern = RecType.Monthly;
                            rec.Duration = ((int)objExchangeAppointment.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (objExchangeAppointment.Recurrence.StartDate);
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            Monthly relMonthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern)objExchangeAppointment.Recurrence;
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
                                    // Stores the numeric value of the EWS week-index enum as the
                                    // week within the month.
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
                            // The yearly branches copy no Interval; only the end kind, day and
                            // month are taken.
                            rec.RecurrencePattern = RecType.Yearly;
                            rec.Duration = ((int)objExchangeAppointment.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (objExchangeAppointment.Recurrence.StartDate);
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)objExchangeAppointment.Recurrence.EndDate;

                            Yearly yearly = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern)objExchangeAppointment.Recurrence;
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
                                    // The EWS Month value is assigned directly to MonthOfYearEnum.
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
                            rec.Duration = ((int)objExchangeAppointment.Duration.TotalMinutes);
                            rec.RecurrenceStartDate = (objExchangeAppointment.Recurrence.StartDate);
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                                rec.RecurrenceEndDate = (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            Yearly relyearly = new Yearly();
                            try
                            {

                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern recType = (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern)objExchangeAppointment.Recurrence;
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
                                    // getWeekDays converts the EWS day value to the program's
                                    // weekday enum. The Weeks cast keeps the numeric value, so
                                    // Weeks must number its members in the same order as
                                    // DayOfTheWeekIndex.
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

                    // Set after the switch, so any non-null recurrence marks the item recurring
                    // even when no case matched.
                    item.IsRecurring = true;
                    item.RecurrenceObject = rec;
                }

                // Attachments is read outside any try, so a failure reading the collection ends
                // the whole method with result false.
                if (objExchangeAppointment.Attachments != null)
                {
                    if (objExchangeAppointment.Attachments.Count > 0)
                    {
                        // The list is created only when there is at least one attachment;
                        // otherwise item.Attachments is left as the new item had it.
                        item.Attachments = new System.Collections.ArrayList();

                        foreach (Microsoft.Exchange.WebServices.Data.Attachment attach in objExchangeAppointment.Attachments)
                        {
                            // A stop request ends the attachment loop, but the item is still
                            // raised below with the attachments gathered so far, and the method
                            // returns true.
                            if (m_IsStop)
                            {
                                break;
                            }

                            try
                            {
                                // Each attachment gets a fresh GUID in its id, so the same
                                // attachment receives a different id on every read. The id is tied
                                // to the appointment through CalenderId.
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
                                        // When the name has no extension and the content type
                                        // mentions "message", ".msg" is used. For example, a
                                        // message/rfc822 attachment named "Notes" is given the
                                        // extension ".msg".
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
                                    // The as-cast leaves f1 null for item (message) attachments,
                                    // which are not FileAttachment.
                                    f1 = attach as Microsoft.Exchange.WebServices.Data.FileAttachment;

                                    objAttachment.Attachment_ID = objAttachID;

                                    Office365MailReader.TheradAttachmentData attachmentData = new Office365MailReader.TheradAttachmentData();
                                    attachmentData.attachmentName = attach.Name;
                                    attachmentData.tmppath = m_DestinationTempPath;
                                    attachmentData.objFileAttach = f1;
                                    attachmentData.objAttachID = objAttachID;
                                    attachmentData.attachment = objAttachment;
                                    attachmentData.username = p_username;
                                    string tempFilePath = null;
                                    // saveattachment writes the attachment to temporary storage
                                    // and returns its location through tempFilePath. If
                                    // tempFilePath stays null, File.Exists returns false below, so
                                    // nothing is read or deleted.
                                    saveattachment(attach.Name, m_DestinationTempPath, attach, objAttachID, objAttachment, p_username, ref tempFilePath);

                                    // The file content is kept only when a filter exists and does
                                    // not exclude everything. Otherwise, including when
                                    // m_downloadParams or its parts are null, the temp file is
                                    // deleted without being read.
                                    if (m_downloadParams != null && m_downloadParams.m_objGetParams != null && m_downloadParams.m_objGetParams.AttachFilter != null && !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll)
                                        {
                                        if (File.Exists(tempFilePath))
                                        {
                                            // ReadAllBytes has no local try, so a read failure
                                            // jumps to the per-attachment catch. That skips the
                                            // delete and the Add, and leaves the temp file in
                                            // place.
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
                                                // Delete failures are stored but not logged, so a
                                                // locked temp file does not stop the attachment from
                                                // being added.
                                                System.IO.File.Delete(tempFilePath);
                                            }
                                            catch (Exception exp)
                                            {
                                                excDefault = exp;
                                            }
                                        }
                                    }

                                    f1 = null;

                                    // An attachment is added only after every step above
                                    // succeeded; a failure drops just this attachment and moves on
                                    // to the next one.
                                    item.Attachments.Add(objAttachment);
                                }
                            }
                            catch (Exception exp)
                            {
                                excDefault = exp;
                                // Per-attachment failures are logged with the class name and their
                                // stack trace, but they do not end the loop.
                                ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment():: InsideForeach  Attachments :: "), excDefault);
                                ExceptionLogger.logError(string.Concat("Stack Trace :: ", excDefault.StackTrace), null);
                            }
                        }
                    }
                }
                if (item != null)
                {
                    // Raises the found event with the finished item, then reports success with the
                    // item id. result is set before the status callback, so an exception thrown
                    // from that callback still leaves the method returning true.
                    f_objDownloadMail_eveCalendarFound(item);
                    result = true;
                    _eventO365ItemStatus(result, objExchangeAppointment.Id.ToString());
                }



            }
            catch (Exception exception)
            {
                // Anything not handled by an inner block ends here, is logged with its stack
                // trace, and leaves result false unless the failure came after result was set.
                ExceptionLogger.logError(string.Concat("Class-> ", m_ClassName, "->RetriveO365Appointment()::"), exception);
                ExceptionLogger.logError(string.Concat("Stack Trace :: ", exception.StackTrace), null);
            }
            finally
            {
                // Clears the local reference on every exit path, including the early returns
                // inside the try.
                if (item != null) item = null;
            }
            objExchangeAppointment = null;
            return result;
        }

    }
}
