/*
 * Converts items fetched through the Exchange Web Services managed API (appointments, mails,
 * contact groups, contacts and tasks) into the application's own messaging objects and hands each
 * one to subscribers through events. Each Retrive method casts the incoming EWS item, loads a
 * property set with fallbacks for version and transport errors, copies fields one at a time inside
 * separate try blocks, and downloads attachments through saveattachment into
 * m_DestinationTempPath. It then raises the item's found event, followed by
 * eventUpdateDownloadedItemsID with the server item ID. The shared CommonFlags.IsStop flag is
 * polled between steps so work can be abandoned early. m_downloadParams must be assigned before
 * the appointment and mail methods run, because their mode checks read it without a null test.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using TORTEZA.SysMessagingItems;
using System.Collections;
using TORTEZA.MailExaminerCommon;
using System.Collections.Generic;
using System.Linq;
using Reader;
using Microsoft.Exchange.WebServices.Data;
using Office365MailReader;
using TORTEZA.MessagingHelper;
using Attachment = TORTEZA.SysMessagingItems.Attachment;
using Recurrence = TORTEZA.SysMessagingItems.Recurrence;
using TheradAttachmentData = TORTEZA.Office365Reader.Office365MailReader.TheradAttachmentData;


namespace TORTEZA.Office365Reader
{
    /// <summary>
    /// Holds no connection of its own. The caller passes each EWS item, the FolderID, the folder
    /// path and the user name into the Retrive methods. The instance supplies configuration through
    /// its public fields (temp path and download parameters) and delivers results only by raising
    /// its events, so a caller must attach handlers before converting anything. Without a handler,
    /// most methods build the item and then drop it.
    /// </summary>
    public class DownloadO365Mails : IDisposable
    {
        /// <summary>
        /// Signature for the notification raised after an item has been handed to its found event.
        /// Every call shown here passes true for status. The string is the server item ID:
        /// Id.ToString() for appointments, mails, tasks and contact groups, and Id.UniqueId for
        /// contacts.
        /// </summary>
        public delegate void UpdateDownloadedItemsID(System.Boolean status, String strEmailMSGID);
        /// <summary>
        /// Signature for the per-attachment notification from saveattachment. The key is the string
        /// from AttachmentID.GetUniqueID, and the entry carries the temp file path together with
        /// the Attachment object whose AsArray has already been filled.
        /// </summary>
        public delegate void UpdateAttachmentEntry(String p_UniqeID, AttachmentEntry p_AttachmentEntry);
        public delegate void CalendarFound(AppointmentItem Appointment);
        /// <summary>
        /// Takes object rather than a concrete type because two kinds go through the same event:
        /// RetriveContact raises a ContactItem and RetriveContactgroup raises a DistListItem.
        /// Handlers have to check the runtime type.
        /// </summary>
        public delegate void ContactFound(object Contactitem);
        public delegate void TaskFound(TaskItem TaskItem);
        public delegate void JournalFound(JournalItem JournalItem);
        public delegate void MailFound(Mail Mail);

        /// <summary>
        /// Raised after the matching found event, and only when that event had a handler. The
        /// appointment, mail, contact and task paths raise it while holding a lock on this delegate
        /// instance. The contact-group path calls it without a lock.
        /// </summary>
        public event UpdateDownloadedItemsID eventUpdateDownloadedItemsID;
        /// <summary>
        /// Raised inside saveattachment before the calling Retrive method re-reads and deletes the
        /// temp file. A subscriber that needs the file on disk must use or copy it during the
        /// callback, because the path it receives no longer exists once the call returns.
        /// </summary>
        public event UpdateAttachmentEntry eventUpdateAttachmentEntry;
        /// <summary>
        /// The only consumer of mail results. RetriveO365MailValues disposes the Mail in its
        /// finally block as soon as this event returns, so handlers must finish with the object, or
        /// copy what they need, synchronously inside the call.
        /// </summary>
        public event MailFound eventMail;
        /// <summary>
        /// Appointment results. RetriveO365Appointment reports success only when at least one
        /// handler is attached and the call returns without throwing.
        /// </summary>
        public event CalendarFound eveCalendarFound;
        public event ContactFound eveContactfound;
        /// <summary>
        /// Task results. Unlike the other kinds, RetriveO365Task returns true once conversion
        /// finishes, even when no handler is attached.
        /// </summary>
        public event TaskFound eveTaskFound;
        public event JournalFound eveJournalFound;

        /// <summary>
        /// Prefix placed in every log message written by this class. The constructor sets it, so
        /// all log lines from an instance carry the same class tag.
        /// </summary>
        private String m_ClassName;
        /// <summary>
        /// Public identity fields that the constructor clears. The ID objects built in the Retrive
        /// methods take their reader, mailbox and folder IDs from the FolderID argument, not from
        /// these fields.
        /// </summary>
        public String m_strReaderID;
        public String m_strMailboxID;
        /// <summary>
        /// Directory that receives temp attachment files and, in export mode, the .ics and .eml
        /// files. saveattachment creates it when it is missing, but the export branches open their
        /// FileStream directly. In those branches a missing directory is swallowed for appointments
        /// and returns false for mails. Paths are joined with a backslash.
        /// </summary>
        public String m_DestinationTempPath;
        public Guid m_GUID;
        /// <summary>
        /// Set to true by IsConnectionDisconnectedExcpetion whenever an exception is recognised as
        /// a ServiceRequestException. It is a per-instance record that a transport failure was
        /// seen, and nothing here resets it after the constructor.
        /// </summary>
        private Boolean m_ConnectionError = false;

        /// <summary>
        /// Supplies m_objMode and the optional attachment filter. ExportMode writes raw MIME files;
        /// NormalMode gathers attachments for appointments and mails. The appointment and mail
        /// methods read m_objMode without a null check, so a null value ends them in their outer
        /// catch with false. The attachment filter checks test every level for null.
        /// </summary>
        public DownloadParams m_downloadParams;

        #region G E T  O 3 6 5  A P P O I N T M E N T
        /// <summary>
        /// Converts one EWS appointment into an AppointmentItem and raises eveCalendarFound with
        /// it. It returns true only when a handler was attached and invoked. Stop requests,
        /// recognised connection failures during load, and unexpected errors return false. folderId
        /// provides the reader, mailbox and folder IDs for the generated AppointmentID and
        /// AttachmentIDs, p_FolderPath is copied verbatim, and p_ExchnageService is used only to
        /// set KeepAlive before a retry.
        /// </summary>
        internal Boolean RetriveO365Appointment(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, String p_FolderPath, ExchangeService p_ExchnageService, String p_username)
        {
            Boolean retStatus = false;
            AppointmentItem objAppointment = null;
            Recurrence objRecurrence = null;
            Microsoft.Exchange.WebServices.Data.Appointment objExchangeAppointment = null;
            MailManipulator objMailManipulator = null;
            try
            {
                // Appointment properties requested on top of the first-class set. MimeContent is
                // listed so export mode can write the raw calendar data. Attachments, recurrence
                // and the date fields are listed so the copy steps below find them loaded instead
                // of throwing on access.
                PropertyDefinitionBase[] thePropertySet =     new PropertyDefinitionBase[]
									                {
										                ItemSchema.MimeContent,
                                                        AppointmentSchema.AppointmentState,
                                                        AppointmentSchema.AppointmentType,
                                                        ServiceObjectSchema.ExtendedProperties,
                                                        AppointmentSchema.FirstOccurrence,
                                                        ItemSchema.IsResend,
                                                        AppointmentSchema.LastOccurrence,
                                                        AppointmentSchema.Recurrence,
                                                        ItemSchema.Attachments,
                                                        ItemSchema.Categories,
                                                        ItemSchema.Body,
                                                        ItemSchema.DateTimeCreated,
                                                        ItemSchema.DateTimeReceived,
                                                        ItemSchema.DateTimeSent,
                                                        ItemSchema.DisplayCc,
                                                        ItemSchema.DisplayTo,
                                                        AppointmentSchema.End,
                                                        ItemSchema.Flag,
                                                        ItemSchema.HasAttachments,
                                                        AppointmentSchema.ICalRecurrenceId,
                                                        ItemSchema.Id,
                                                        AppointmentSchema.ICalUid,
                                                        ItemSchema.Importance,
                                                        ItemSchema.InReplyTo,
                                                        ItemSchema.InternetMessageHeaders,
                                                        AppointmentSchema.IsAllDayEvent,
                                                        AppointmentSchema.IsCancelled,
                                                        AppointmentSchema.IsMeeting,
                                                        AppointmentSchema.IsRecurring,
                                                        AppointmentSchema.Location,
                                                        AppointmentSchema.ModifiedOccurrences,
                                                        ItemSchema.NormalizedBody,
                                                        AppointmentSchema.OptionalAttendees,
                                                        AppointmentSchema.OriginalStart,
                                                        ItemSchema.ReminderDueBy,
                                                        AppointmentSchema.RequiredAttendees,
                                                        ItemSchema.Sensitivity,
                                                        AppointmentSchema.Start,
                                                        ItemSchema.IsReminderSet,
                                                        ItemSchema.ReminderMinutesBeforeStart,
                                                        AppointmentSchema.LegacyFreeBusyStatus
									                };
                PropertySet dpPropertySetFirstClassProperties = null;
                try
                {
                    // The PropertySet construction is wrapped in its own try. A failure here
                    // leaves the variable null instead of aborting, and the Load below receives
                    // whatever this step produced.
                    dpPropertySetFirstClassProperties = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, thePropertySet);
                }
                catch (Exception exce)
                {
                }
                // Direct cast. A non-Appointment item throws InvalidCastException here, which the
                // outer catch logs before returning false.
                objExchangeAppointment = (Microsoft.Exchange.WebServices.Data.Appointment)p_obj_Item;
                try
                {
                    // Checks the shared stop flag before the network round-trip, so a stop request
                    // does not have to wait for a load to finish.
                    if (CommonFlags.IsStop)
                        return false;
                    objExchangeAppointment.Load(dpPropertySetFirstClassProperties);
                }
                catch (ServiceVersionException svEx)
                {
                    // A ServiceVersionException means the server rejected part of the requested
                    // set. The fallback loads the plain first-class set and then MimeContent on
                    // its own. Each step has its own catch, so the item is still converted from
                    // whatever did load, and any property still missing is skipped by the
                    // per-field try blocks below.
                    ExceptionLogger.logError("::::::::Error while loading property set. ", null);
                    try
                    {
                        PropertySet basePropertyFirstClass = new PropertySet(BasePropertySet.FirstClassProperties);
                        objExchangeAppointment.Load(basePropertyFirstClass);
                    }
                    catch (Exception e)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment:: Retriving FirstClassProperties", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                    }

                    //Load eml content seperately
                    //could not load it with first class property set
                    try
                    {
                        // The array is replaced with a one-entry set. Without this load,
                        // MimeContent stays unavailable and the export branch below has nothing to
                        // write.
                        thePropertySet = new PropertyDefinitionBase[] { ItemSchema.MimeContent };
                        PropertySet mimeContent = new PropertySet(thePropertySet);
                        objExchangeAppointment.Load(mimeContent);

                    }
                    catch (Exception e)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment:: Retriving MimeContent", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                    }
                }
                catch (ServiceRequestException e)
                {
                    try
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment:: _ServiceRequestException", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                        // Only this exact lower-cased text of a forcibly-closed connection error
                        // triggers a retry. Any other ServiceRequestException is logged, and
                        // conversion continues with the item as it currently stands.
                        if (e.Message.ToLower() == "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            // KeepAlive is set on the service object the caller passed in, before
                            // the single retry. It therefore remains set for every later request
                            // made through that same service, not just this one.
                            p_ExchnageService.KeepAlive = true;
                            objExchangeAppointment.Load(dpPropertySetFirstClassProperties);
                        }
                    }
                    catch (Exception ev)
                    {
                        // If the retry fails with a ServiceRequestException, the method gives up
                        // and returns false. Any other retry failure falls through, and the item
                        // is converted from whatever properties had loaded.
                        if (IsConnectionDisconnectedExcpetion(ev))
                            return false;
                    }
                }
                catch (Exception objEx)
                {
                   
                    // Any other load failure is logged. Processing continues unless the
                    // exception's type name identifies it as a ServiceRequestException, in which
                    // case m_ConnectionError is set and false is returned.
                    ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment", objEx);
                    ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                    if (IsConnectionDisconnectedExcpetion(objEx))
                            return false;
                }


                objAppointment = null;
                objAppointment = new AppointmentItem();

                // Every converted appointment gets a fresh GUID as its local ID, so converting the
                // same server item twice yields two different AppointmentIDs. The server identity
                // is kept separately in EntryID further down.
                AppointmentID objAppointmentID = new AppointmentID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, Guid.NewGuid().ToString());

                // The IPM class type marks the result as an appointment for downstream code that
                // handles several item kinds through a shared base.
                objAppointment.m_objIPMClassType = IPMClassType.ipmAppointment;
                objAppointment.Appointment_ID = objAppointmentID;
 

                // Second stop check, placed after the load, so a stop requested during the network
                // call ends the method before any file is written or any event is raised.
                if (CommonFlags.IsStop)
                {
                    return false;
                }



                // Export mode writes the raw MIME bytes to a new GUID-named .ics file under
                // m_DestinationTempPath. FileMode.CreateNew throws if the name already exists. Any
                // failure here, including missing MimeContent or a missing directory, is
                // swallowed, so the appointment is still converted and raised.
                if (m_downloadParams.m_objMode == Mode.ExportMode)
                {
                    try
                    {
                        // ICSPath is assigned before the stream opens, so it holds the intended
                        // path even when the write below throws.
                        objAppointment.ICSPath = m_DestinationTempPath + "\\" + System.Guid.NewGuid().ToString() + ".ics";
                        FileStream objFileStream = new FileStream(objAppointment.ICSPath, FileMode.CreateNew);
                        byte[] bytes = objExchangeAppointment.MimeContent.Content;
                        objFileStream.Write(bytes, 0, bytes.Length);
                        objFileStream.Flush();
                        objFileStream.Close();
                    }
                    catch (Exception exc)
                    {


                    }
                }
                    // This block is not wrapped in its own try, so an exception while reading
                    // IsReminderSet goes to the outer catch and the appointment is not raised.
                    // MinValue and MaxValue are treated as 'no due time'. ReminderTime is assigned
                    // again further down whether or not the reminder flag is set.
                    if (objExchangeAppointment.IsReminderSet)
                    {
                        objAppointment.ReminderSet = objExchangeAppointment.IsReminderSet;
                        objAppointment.ReminderMinutesBeforeStart = objExchangeAppointment.ReminderMinutesBeforeStart;
                        if (objExchangeAppointment.ReminderDueBy != DateTime.MaxValue && objExchangeAppointment.ReminderDueBy != DateTime.MinValue)
                        {
                            objAppointment.ReminderTime = objExchangeAppointment.ReminderDueBy;
                        }
                    }

                // From here, each property copy sits in its own try with an empty catch. EWS
                // throws when code reads a property that was not loaded, so a missing property is
                // skipped without affecting the rest of the conversion.
                try
                {
                    if (objExchangeAppointment.Subject != null)
                        objAppointment.Subject = objExchangeAppointment.Subject;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Duration is stored in whole minutes. A 1 h 30 min appointment gives
                    // TotalMinutes 90.0 and Duration 90. Convert.ToInt32 rounds any fractional
                    // minute to the nearest integer rather than truncating it.
                    objAppointment.Duration = Convert.ToInt32(objExchangeAppointment.Duration.TotalMinutes);
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Location and subject are copied only when non-null, so an empty server value
                    // leaves the AppointmentItem default in place.
                    if (objExchangeAppointment.Location != null)
                        objAppointment.Location = objExchangeAppointment.Location;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objAppointment.ReplyTime = objExchangeAppointment.AppointmentReplyTime;
                }
                catch (Exception objEx)
                {
                }

                try
                {
					// FlagDueBy is copied only when the flag carries a real due date.
					// DateTime.MinValue is the value EWS uses for no date.
					if (objExchangeAppointment.Flag.DueDate != DateTime.MinValue)
						objAppointment.FlagDueBy = objExchangeAppointment.Flag.DueDate;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    ItemFlagStatus objitem = objExchangeAppointment.Flag.FlagStatus;
                    // GetHashCode on an int-backed enum returns its numeric value. FlagStatus
                    // therefore receives the raw EWS ItemFlagStatus number, not a value mapped
                    // into the application's own types.
                    objAppointment.FlagStatus = objitem.GetHashCode();
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objAppointment.AllDayEvent = objExchangeAppointment.IsAllDayEvent;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objExchangeAppointment.MeetingWorkspaceUrl != null)
                        objAppointment.MeetingWorkspaceURL = objExchangeAppointment.MeetingWorkspaceUrl;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Same GetHashCode idiom: Sensitivity receives the numeric EWS Sensitivity
                    // value.
                    objAppointment.Sensitivity = objExchangeAppointment.Sensitivity.GetHashCode();
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objExchangeAppointment.TimeZone != null)
                        objAppointment.TimeZone = objExchangeAppointment.TimeZone;
                }
                catch (Exception objEx)
                {
                }


                try
                {
                    if (objExchangeAppointment.Id != null)
                    {
                        // EntryID keeps the full server ItemId string, which is the link back to
                        // the server item. The downloaded-ID notification at the end of the method
                        // sends the same text.
                        objAppointment.EntryID = (objExchangeAppointment.Id).ToString();
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // IsDeleted receives IsDirty only when it is true. Otherwise IsDeleted keeps
                    // whatever default AppointmentItem gives it.
                    if (objExchangeAppointment.IsDirty)
                    {
                        objAppointment.IsDeleted = objExchangeAppointment.IsDirty;
                    }
                }
                catch (Exception objEx)
                {
                }


                try
                {
                    // LegacyFreeBusyStatus is stored as its numeric enum value in BusyStatus.
                    objAppointment.BusyStatus = (int)objExchangeAppointment.LegacyFreeBusyStatus;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    objAppointment.Size = objExchangeAppointment.Size;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // The folder path is taken from the caller's argument, not from the server
                    // item, so it reflects how the caller named the folder.
                    objAppointment.FolderPath = p_FolderPath;
                }
                catch (Exception objEx)
                {
                }
                // MD5 is computed here, before attendees, body, importance, categories, the
                // remaining dates, the sender and the recurrence are filled in. Whatever
                // GetMD5Value reads from those later fields sees their values as they were at this
                // point.
                objMailManipulator = new MailManipulator();
                objAppointment.MD5 = objMailManipulator.GetMD5Value(objAppointment);
                try
                {
                    // Attendee addresses are joined with a trailing separator: attendees a@x and
                    // b@y give 'a@x;b@y;'. Each attendee has its own try, so one unreadable entry
                    // is skipped instead of ending the list.
                    if (objExchangeAppointment.RequiredAttendees != null)
                    {
                        foreach (Attendee objAttendee in objExchangeAppointment.RequiredAttendees)
                        {
                            try
                            {
                                objAppointment.RequiredAttendees = objAppointment.RequiredAttendees + objAttendee.Address + ";";
                            }
                            catch (Exception objEx)
                            {
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Optional attendees are built with the same 'address;' accumulation as
                    // required attendees, into a separate field.
                    if (objExchangeAppointment.OptionalAttendees != null)
                    {
                        foreach (Attendee objAttendee in objExchangeAppointment.OptionalAttendees)
                        {
                            try
                            {
                                objAppointment.OptionalAttendees = objAppointment.OptionalAttendees + objAttendee.Address + ";";
                            }
                            catch (Exception objEx)
                            {
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // HTML bodies go to HTMLBody with leading whitespace removed. Any other body
                    // type goes to Body as text, so only one of the two fields is filled for a
                    // given item.
                    if (objExchangeAppointment.Body != null && objExchangeAppointment.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (objExchangeAppointment.Body != null)
                        {
                            objAppointment.HTMLBody = objExchangeAppointment.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (objExchangeAppointment.Body != null)
                        {
                            objAppointment.Body = objExchangeAppointment.Body.Text;
                        }
                    }
                }
                catch (Exception objEx)
                {
                }


                try
                {
                    // Maps EWS importance to the application's ImportanceType by name, not by
                    // number. A value outside the three cases leaves Importance at its default.
                    switch (objExchangeAppointment.Importance)
                    {
                        case Importance.High:
                            objAppointment.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.High;
                            break;
                        case Importance.Low:
                            objAppointment.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Low;
                            break;
                        case Importance.Normal:
                            objAppointment.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Normal;
                            break;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Builds a comma list starting from null. Categories 'A' and 'B' produce ',A',
                    // then ',A,B', and Trim(',') strips the leading comma to give 'A,B'. The mail
                    // path uses ';' instead, so the formats differ between item kinds.
                    if (objExchangeAppointment.Categories != null && objExchangeAppointment.Categories.Count > 0)
                    {
                        string category = null;
                        foreach (String cat in objExchangeAppointment.Categories)
                        {
                            category = category + "," + cat;
                        }
                        if (!string.IsNullOrEmpty(category))
                        {
                            category = category.Trim(',');
                            objAppointment.Categories = category;
                        }
                        category = null;
                    }
                }
                catch (Exception objEx)
                {
                }


                try
                {
                    // ConversationId is stored in its string form in ConversationIndex.
                    if (objExchangeAppointment.ConversationId != null)
                        objAppointment.ConversationIndex = objExchangeAppointment.ConversationId.ToString();
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Created, received and sent times are copied only when they are not the
                    // MinValue/MaxValue sentinels. Otherwise the AppointmentItem defaults stay in
                    // place.
                    if (objExchangeAppointment.DateTimeCreated != DateTime.MaxValue && objExchangeAppointment.DateTimeCreated != DateTime.MinValue)
                        objAppointment.CreationTime = objExchangeAppointment.DateTimeCreated;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objExchangeAppointment.DateTimeReceived != DateTime.MinValue && objExchangeAppointment.DateTimeReceived != DateTime.MaxValue)
                        objAppointment.ReceivedTime = objExchangeAppointment.DateTimeReceived;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objExchangeAppointment.DateTimeSent != DateTime.MaxValue && objExchangeAppointment.DateTimeSent != DateTime.MinValue)
                        objAppointment.SentOn = objExchangeAppointment.DateTimeSent;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Start and End are copied as given, without the sentinel checks applied to
                    // the other dates.
                    objAppointment.Start = objExchangeAppointment.Start;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objAppointment.End = objExchangeAppointment.End;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Only TimeZoneInfo.StandardName is stored for the start and end zones.
                    // Offsets and daylight names are not kept.
                    if (objExchangeAppointment.StartTimeZone != null)
                        objAppointment.StartTimeZone = objExchangeAppointment.StartTimeZone.StandardName;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objExchangeAppointment.EndTimeZone != null)
                        objAppointment.EndTimeZone = objExchangeAppointment.EndTimeZone.StandardName;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objExchangeAppointment.LastModifiedTime != DateTime.MinValue && objExchangeAppointment.LastModifiedTime != DateTime.MaxValue)
                    {
                        objAppointment.LastModificationTime = objExchangeAppointment.LastModifiedTime;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Copies ReminderDueBy again without checking IsReminderSet. Any real due time
                    // therefore ends up in ReminderTime, even for appointments whose reminder is
                    // switched off.
                    if (objExchangeAppointment.ReminderDueBy != DateTime.MinValue && objExchangeAppointment.ReminderDueBy != DateTime.MaxValue)
                    {
                        objAppointment.ReminderTime = objExchangeAppointment.ReminderDueBy;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                   
                    // InReplyTo is split on ';' and the non-empty parts are appended with a
                    // trailing ';'. For example, 'a;;b' splits into 'a', '' and 'b' and becomes
                    // 'a;b;'.
                    if (objExchangeAppointment.InReplyTo != null)
                    {
                        string[] TO = objExchangeAppointment.InReplyTo.Split(';');
                        if (TO != null && TO.Length > 0)
                        {
                            for (int t = 0; t < TO.Length; t++)
                            {
                                if (!string.IsNullOrEmpty(TO[t]))
                                    objAppointment.To = objAppointment.To + TO[t] + ";";
                            }
                        }
                    
                    
                    
                         if (objAppointment.To != null)
                            objAppointment.To.TrimEnd(';');
                   
                    
                    
                    }
                }
                catch (Exception objEx)
                {
                }

                // DisplayTo is the fallback when the InReplyTo step produced nothing or threw
                // before appending.
                if (string.IsNullOrEmpty(objAppointment.To))
                {
                    if (objExchangeAppointment.DisplayTo != null)
                    {
                        objAppointment.To = objExchangeAppointment.DisplayTo;
                    }
                }

                // No step above fills CC, so it takes DisplayCc whenever the server supplied one.
                if (string.IsNullOrEmpty(objAppointment.CC))
                {
                    if (objExchangeAppointment.DisplayCc != null)
                        objAppointment.CC = objExchangeAppointment.DisplayCc;
                }


                try
                {
                    // The organizer's address and name become the sender fields. Both are read
                    // from the same EmailAddress object.
                    if (objExchangeAppointment.Organizer != null)
                    {
                        objAppointment.SenderEmailAddress = objExchangeAppointment.Organizer.Address; 
                        objAppointment.SenderName = objExchangeAppointment.Organizer.Name;
                    }
                        
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // This runs after the DisplayTo fallback and overwrites To with the raw
                    // InReplyTo text. The net result is InReplyTo, unchanged, when it exists, and
                    // DisplayTo otherwise.
                    if (objExchangeAppointment.InReplyTo != null)
                    {
                        objAppointment.To = objExchangeAppointment.InReplyTo; 
                    }

                }
                catch (Exception objEx)
                {
                }

                // The EWS recurrence subclass is identified by its short type name. A pattern
                // class not listed here leaves objRecurrence without a sub-pattern, yet the
                // appointment is still marked recurring after the switch.
                if (objExchangeAppointment.Recurrence != null)
                {
                    objRecurrence = new Recurrence();
                    String sType = objExchangeAppointment.Recurrence.GetType().Name;
                    switch (sType)
                    {
                        case "DailyPattern":
                            objRecurrence.RecurrencePattern = RecType.Daily;
                            // Pattern duration in minutes, taken from the appointment's own
                            // length: 2 h 15 min gives 2*60+15 = 135.
                            objRecurrence.Duration = objExchangeAppointment.Duration.Hours * 60
                                + objExchangeAppointment.Duration.Minutes;
                            objRecurrence.RecurrenceStartDate = objExchangeAppointment.Recurrence.StartDate;
                            // EndDate is nullable and is cast only when set, so open-ended series
                            // keep the Recurrence default end date.
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            }
                            // Each pattern has its own try. A cast or property failure leaves a
                            // partly filled Daily object, which is still attached to the
                            // recurrence below.
                            Daily objDaily = new Daily();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern objDailyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern)
                                        objExchangeAppointment.Recurrence;
                                if (objDailyPattern != null)
                                {
                                    objDaily.Interval = objDailyPattern.Interval;
                                    if (objDailyPattern.NumberOfOccurrences != null)
                                        objDaily.Occurrence = (int)objDailyPattern.NumberOfOccurrences;
                                    // EndBy is set when the pattern has an end and an end date.
                                    // Every other case, including series with no end at all, is
                                    // marked EndAfter. The task method adds a separate NoEndDate
                                    // case for its monthly patterns.
                                    if (objDailyPattern.HasEnd && objDailyPattern.EndDate != null)
                                    {
                                        objDaily.EndBy = true;
                                    }
                                    else
                                    {
                                        objDaily.EndAfter = true;
                                    }
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.DailyRecurrence = objDaily;
                            objAppointment.RecurrenceType = (int)RecurrenceTypeEnm.DailyPattern;
                            break;

                        // The weekly case repeats the daily steps and adds the selected weekdays.
                        case "WeeklyPattern":
                            objRecurrence.RecurrencePattern = RecType.Weekly;
                            objRecurrence.Duration = objExchangeAppointment.Duration.Hours * 60
                                + objExchangeAppointment.Duration.Minutes;
                            objRecurrence.RecurrenceStartDate = objExchangeAppointment.Recurrence.StartDate;
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            }
                            Weekly objWeekly = new Weekly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern objWeeklyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern)
                                        objExchangeAppointment.Recurrence;
                                if (objWeeklyPattern != null)
                                {
                                    objWeekly.Interval = objWeeklyPattern.Interval;
                                    if (objWeeklyPattern.NumberOfOccurrences != null)
                                        objWeekly.Occurrence = (int)objWeeklyPattern.NumberOfOccurrences;
                                    if (objWeeklyPattern.HasEnd && objWeeklyPattern.EndDate != null)
                                        objWeekly.EndBy = true;
                                    else
                                        objWeekly.EndAfter = true;
                                    // Weekdays become a list with a trailing separator: Monday and
                                    // Thursday give 'Monday;Thursday;'.
                                    if (objWeeklyPattern.DaysOfTheWeek != null && objWeeklyPattern.DaysOfTheWeek.Count > 0)
                                    {
                                        foreach (DayOfTheWeek objDOW in objWeeklyPattern.DaysOfTheWeek)
                                        {
                                            objWeekly.WeekDays = objWeekly.WeekDays + objDOW.ToString() + ";";
                                        }
                                    }
                                }
                            }
                            catch (Exception objEx)
                            {
                             
                            }
                            objRecurrence.WeeklyRecurrence = objWeekly;
                            objAppointment.RecurrenceType = (int)RecurrenceTypeEnm.WeeklyPattern;
                            break;

                        case "MonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Monthly;
                            objRecurrence.Duration = objExchangeAppointment.Duration.Hours * 60
                                + objExchangeAppointment.Duration.Minutes;
                            objRecurrence.RecurrenceStartDate = objExchangeAppointment.Recurrence.StartDate;
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            }
                            Monthly objMonthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern objMonthlyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern)
                                        objExchangeAppointment.Recurrence;
                                if (objMonthlyPattern != null)
                                {
                                    objMonthly.Interval = objMonthlyPattern.Interval;
                                    if (objMonthlyPattern.NumberOfOccurrences != null)
                                        objMonthly.Occurrence = (int)objMonthlyPattern.NumberOfOccurrences;
                                    if (objMonthlyPattern.HasEnd && objMonthlyPattern.EndDate != null)
                                        objMonthly.EndBy = true;
                                    else
                                        objMonthly.EndAfter = true;
                                    // Absolute monthly patterns keep DayOfMonth as text (15
                                    // becomes '15'). RecSubType.Day marks the by-date form.
                                    objMonthly.DayOfMonth = objMonthlyPattern.DayOfMonth.ToString();
                                    objMonthly.RecSubType = RecSubType.Day;
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.MonthlyRecurrence = objMonthly;
                            objAppointment.RecurrenceType = (int)RecurrenceTypeEnm.MonthlyPattern;
                            break;

                        // Relative monthly patterns share RecType.Monthly and the
                        // MonthlyRecurrence slot with absolute ones. RecSubType.Week_Day is what
                        // tells the two apart.
                        case "RelativeMonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Monthly;
                            objRecurrence.Duration = objExchangeAppointment.Duration.Hours * 60
                                + objExchangeAppointment.Duration.Minutes;
                            objRecurrence.RecurrenceStartDate = objExchangeAppointment.Recurrence.StartDate;
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            }
                            Monthly objMonthly1 = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern objMonthlyPattern1 =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern)
                                        objExchangeAppointment.Recurrence;
                                if (objMonthlyPattern1 != null)
                                {
                                    objMonthly1.Interval = objMonthlyPattern1.Interval;
                                    if (objMonthlyPattern1.NumberOfOccurrences != null)
                                        objMonthly1.Occurrence = (int)objMonthlyPattern1.NumberOfOccurrences;
                                    if (objMonthlyPattern1.HasEnd && objMonthlyPattern1.EndDate != null)
                                        objMonthly1.EndBy = true;
                                    else
                                        objMonthly1.EndAfter = true;
                                    // Week_Day holds the day name as text, while Week holds the
                                    // numeric value of the DayOfTheWeekIndex enum.
                                    objMonthly1.Week_Day = objMonthlyPattern1.DayOfTheWeek.ToString();
                                    objMonthly1.Week = (int)objMonthlyPattern1.DayOfTheWeekIndex;
                                    objMonthly1.RecSubType = RecSubType.Week_Day;
                                }
                            }
                            catch (Exception objEx)
                            {

                            }
                            objRecurrence.MonthlyRecurrence = objMonthly1;
                            objAppointment.RecurrenceType = (int)RecurrenceTypeEnm.MonthlyPattern;
                            break;

                        case "YearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Yearly;
                            objRecurrence.Duration = objExchangeAppointment.Duration.Hours * 60
                                + objExchangeAppointment.Duration.Minutes;
                            objRecurrence.RecurrenceStartDate = objExchangeAppointment.Recurrence.StartDate;
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            }
                            Yearly objYearly = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern objYearlyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern)
                                        objExchangeAppointment.Recurrence;
                                if (objYearlyPattern != null)
                                {
                                    // Yearly patterns carry no Interval here. Only the occurrence
                                    // count, the end style, the day of month and the month are
                                    // copied.
                                    if (objYearlyPattern.NumberOfOccurrences != null)
                                        objYearly.Occurrence = (int)objYearlyPattern.NumberOfOccurrences;
                                    if (objYearlyPattern.HasEnd && objYearlyPattern.EndDate != null)
                                        objYearly.EndBy = true;
                                    else
                                        objYearly.EndAfter = true;
                                    objYearly.DayOfMonth = objYearlyPattern.DayOfMonth.ToString();
                                    // MonthOfYearEnum receives the EWS Month value directly,
                                    // without any mapping.
                                    objYearly.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly.RecSubType = RecSubType.Day;
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.YearlyRecurrence = objYearly;
                            objAppointment.RecurrenceType = (int)RecurrenceTypeEnm.YearlyPattern;
                            break;

                        case "RelativeYearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Yearly;
                            objRecurrence.Duration = objExchangeAppointment.Duration.Hours * 60
                                + objExchangeAppointment.Duration.Minutes;
                            objRecurrence.RecurrenceStartDate = objExchangeAppointment.Recurrence.StartDate;
                            if (objExchangeAppointment.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)objExchangeAppointment.Recurrence.EndDate;
                            }
                            Yearly objYearly1 = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern objYearlyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern)
                                        objExchangeAppointment.Recurrence;
                                if (objYearlyPattern != null)
                                {
                                    if (objYearlyPattern.NumberOfOccurrences != null)
                                        objYearly1.Occurrence = (int)objYearlyPattern.NumberOfOccurrences;
                                    if (objYearlyPattern.HasEnd && objYearlyPattern.EndDate != null)
                                        objYearly1.EndBy = true;
                                    else
                                        objYearly1.EndAfter = true;
                                    // These casts carry the numeric enum values across. WeekDays
                                    // and Weeks must keep the same numeric order as the EWS
                                    // DayOfTheWeek and DayOfTheWeekIndex enums for the mapping to
                                    // stay correct.
                                    objYearly1.WeekDaysEnum = (WeekDays)objYearlyPattern.DayOfTheWeek;
                                    objYearly1.WeekEnum = (Weeks)objYearlyPattern.DayOfTheWeekIndex;
                                    objYearly1.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly1.RecSubType = RecSubType.Week_Day;
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.YearlyRecurrence = objYearly1;
                            objAppointment.RecurrenceType = (int)RecurrenceTypeEnm.YearlyPattern;
                            break;
                    }
                    // Set after the switch, so it applies even when no case matched the pattern
                    // name.
                    objAppointment.IsRecurring = true;
                    objAppointment.RecurrenceObject = objRecurrence;
                }

                // Attachments are collected only in normal mode. In export mode the .ics file
                // written above is the output, and the Attachments list stays unset.
                if (m_downloadParams.m_objMode == Mode.NormalMode)
                {
                    if (objExchangeAppointment.Attachments != null
                        && objExchangeAppointment.Attachments.Count > 0)
                    {
                        objAppointment.Attachments = new ArrayList();

                        foreach (Microsoft.Exchange.WebServices.Data.Attachment
                            objAttachmentExch in objExchangeAppointment.Attachments)
                        {

                            // A stop request ends the attachment loop but not the method.
                            // Attachments gathered so far are kept, and the appointment is still
                            // raised.
                            if (CommonFlags.IsStop)
                            {
                                break;
                            }

                            try
                            {
                                // Each attachment ID chains reader, mailbox, folder and the parent
                                // appointment's local ID with a new GUID, tying the attachment to
                                // the AppointmentID created above.
                                AttachmentID objAttachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                                     folderId.m_objMailboxId.m_strMailboxID,
                                                     folderId.m_strFolderID,
                                                     objAppointmentID.strCalendarID,
                                                     System.Guid.NewGuid().ToString());
                                Attachment objAttachment = new Attachment();
                                if (objAttachment != null)
                                {
                                    // IsInline maps to Hidden, and both the file name and the
                                    // display name take the server attachment name.
                                    objAttachment.Hidden = objAttachmentExch.IsInline;
                                    objAttachment.LastModificationTime = objAttachmentExch.LastModifiedTime;

                                    objAttachment.PathName = objAttachmentExch.ContentLocation;

                                    objAttachment.FileName = objAttachmentExch.Name;

                                    objAttachment.DisplayName = objAttachmentExch.Name;

                                    objAttachment.FileSize = objAttachmentExch.Size;

                                    // The extension comes from the name. An attachment with no
                                    // extension whose content type mentions 'message' (for example
                                    // message/rfc822) is labelled '.msg'. Other attachments
                                    // without an extension keep an empty extension.
                                    objAttachment.Extension = Path.GetExtension(objAttachmentExch.Name);
                                    try
                                    {
                                        if (string.IsNullOrEmpty(objAttachment.Extension))
                                        {
                                            if (!string.IsNullOrEmpty(objAttachmentExch.ContentType) && objAttachmentExch.ContentType.ToLower().Contains("message"))
                                            {
                                                objAttachment.Extension = ".msg";
                                            }
                                        }
                                    }
                                    catch (Exception objEx)
                                    {
                                    }

                                    FileAttachment attachment =  null;
                                        attachment = objAttachmentExch as FileAttachment;

                                    objAttachment.Attachment_ID = objAttachID;

                                    TheradAttachmentData tad = new TheradAttachmentData();
                                    tad.attachmentName = objAttachmentExch.Name;
                                    tad.tmppath = m_DestinationTempPath;
                                    tad.objFileAttach = attachment;
                                    tad.objAttachID = objAttachID;
                                    tad.attachment = objAttachment;
                                    tad.username = p_username;


                                    string AttchmentPath = null;
                                    // saveattachment writes the content to a GUID-named temp file,
                                    // fills AsArray, raises eventUpdateAttachmentEntry and returns
                                    // the path through the ref argument. If it fails, the path
                                    // stays null and File.Exists(null) returns false, so neither
                                    // branch below touches the file system.
                                    saveattachment(objAttachmentExch.Name, m_DestinationTempPath, objAttachmentExch, objAttachID, objAttachment, p_username, ref AttchmentPath);
                                    // Bytes are re-read unless an attachment filter with
                                    // ExcludeAll is configured. A null params object, a null
                                    // GetParams or a null filter all count as keep. The temp file
                                    // is deleted in both branches, so the attachment's data lives
                                    // only in memory afterwards.
                                    if (m_downloadParams == null || (m_downloadParams.m_objGetParams == null || m_downloadParams.m_objGetParams.AttachFilter == null || !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll))
                                    {
                                        if (File.Exists(AttchmentPath))
                                        {
                                            objAttachment.AsArray = System.IO.File.ReadAllBytes(AttchmentPath);
                                            try { System.IO.File.Delete(AttchmentPath); }
                                            catch (Exception exc1) { }
                                        }
                                    }
                                    else
                                    {
                                        if (File.Exists(AttchmentPath))
                                        {
                                            try { System.IO.File.Delete(AttchmentPath); }
                                            catch (Exception exc1) { }
                                        }
                                    }
                                    attachment = null;
                                    // The attachment is added only after the file steps succeed.
                                    // An exception above skips the Add and goes to the
                                    // per-attachment catch.
                                    objAppointment.Attachments.Add(objAttachment);
                                }
                            }
                            catch (Exception objEx)
                            {
                                // A failure on one attachment is logged and the loop moves on to
                                // the next one. The failed attachment is not added.
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment():: InsideForeach  Attachments :: ", objEx);
                                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                            }
                        }
                    }
                }

                // retStatus becomes true only if an eveCalendarFound handler exists. The
                // downloaded-ID notification follows the found event, so a handler exception skips
                // the notification and lands in the outer catch with retStatus still false.
                if (objAppointment != null)
                {
                    if (eveCalendarFound != null)
                    {
                        eveCalendarFound(objAppointment);
                        retStatus = true;
                        // The notification runs while holding a lock on the delegate instance,
                        // which serialises threads that read the same subscriber list.
                        lock (eventUpdateDownloadedItemsID)
                        {
                            if (eventUpdateDownloadedItemsID != null && retStatus)
                                eventUpdateDownloadedItemsID(retStatus, objExchangeAppointment.Id.ToString());
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                // Catches everything not handled above, including cast failures and handler
                // exceptions, and returns the current retStatus.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment()::", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
            return retStatus;
        }
        #endregion

        #region  G E T  O 3 6 5  M A I L  V A L U E S
        /// <summary>
        /// Converts one EWS EmailMessage into a Mail, raises eventMail with it, then disposes it.
        /// Unlike the appointment path, a load failure that is neither a version error nor a
        /// request error, or a failed export write, returns false at once. The finally block
        /// disposes the Mail and clears locals and parameters, which does not affect any reference
        /// the caller holds.
        /// </summary>
        public Boolean RetriveO365MailValues(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, String p_FolderPath, String p_username)
        {
            Boolean retStatus = false;
            Mail objMail = null;
            EmailMessage email = null;
            MailManipulator objMailManipulator = null;

            MailID objMailID = null;

            try
            {
                // Requests first-class properties plus MimeContent in one call. MimeContent is not
                // part of the first-class set, so it has to be named explicitly.
                PropertySet pMail = new PropertySet(BasePropertySet.FirstClassProperties, ItemSchema.MimeContent);
                // Direct cast. A non-EmailMessage item throws here, the outer catch logs it, and
                // the method returns false.
                email = (EmailMessage)p_obj_Item;
                try
                {
                    if (CommonFlags.IsStop)
                        return false;
                    email.Load(pMail);
                }
                catch (ServiceVersionException svEx)
                {
                    // On a version error the same two-step fallback as for appointments runs, with
                    // a stop check before each load. Thread IDs are logged around each call so
                    // interleaved worker threads can be told apart in the log.
                    ExceptionLogger.logError("::::::::Error while loading property set. :" + Thread.CurrentThread.ManagedThreadId.ToString(), null);
                    try
                    {
                        PropertySet propertyFirstClass = new PropertySet(BasePropertySet.FirstClassProperties);
                        if (CommonFlags.IsStop)
                            return false;

                        ExceptionLogger.logError("::::::::Error while loading property set.:: Before Load :" + Thread.CurrentThread.ManagedThreadId.ToString(), null);
                        email.Load(propertyFirstClass);

                        ExceptionLogger.logError("::::::::Error while loading property set.:: After Load :" + Thread.CurrentThread.ManagedThreadId.ToString(), null);
                    }
                    catch (Exception e)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving FirstClassProperties:" + Thread.CurrentThread.ManagedThreadId.ToString(), e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                    }

                    try
                    {
                        PropertyDefinitionBase[] thePropertySet = new PropertyDefinitionBase[] { ItemSchema.MimeContent };
                        PropertySet propertyMIMEContent = new PropertySet(thePropertySet);
                        if (CommonFlags.IsStop)
                            return false;
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving MimeContent:: Before load:" + Thread.CurrentThread.ManagedThreadId.ToString(), null);
                        email.Load(propertyMIMEContent);
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving MimeContent:: After load:" + Thread.CurrentThread.ManagedThreadId.ToString(), null);

                    }
                    catch (Exception e)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving MimeContent", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                    }
                }
                catch (ServiceRequestException e)
                {
                    try
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                        // Same retry on a forcibly-closed connection as for appointments. The
                        // service's KeepAlive is not touched here, because this method receives no
                        // service object.
                        if (e.Message.ToLower() == "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            if (CommonFlags.IsStop)
                                return false;
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException :: ==== Before Load====:" + Thread.CurrentThread.ManagedThreadId.ToString(), null);
                            email.Load(pMail);
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException :: ==== After Load====:" + Thread.CurrentThread.ManagedThreadId.ToString(), null);
                        }
                    }
                    catch (Exception ev)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException :: Inner Catch block ::",ev);
                        if (IsConnectionDisconnectedExcpetion(ev))
                            return false;
                    }
                }
                catch (Exception objEx)
                {

                    // Any other load error ends the method with false.
                    // IsConnectionDisconnectedExcpetion still runs first for its side effect of
                    // setting m_ConnectionError.
                    ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues", objEx);
                    ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                    if (IsConnectionDisconnectedExcpetion(objEx))
                        return false;
                    return false;
                }


                objMail = null;
                objMail = new Mail();



                // Each call creates a fresh GUID-based local ID. Attachments reference it through
                // m_strMailID.
                objMailID = new MailID(folderId.m_objMailboxId.m_strReaderID,
                                             folderId.m_objMailboxId.m_strMailboxID,
                                             folderId.m_strFolderID,
                                             System.Guid.NewGuid().ToString());

                objMail.m_objIPMClassType = IPMClassType.ipmMail;
                objMail.m_objMailID = objMailID;

  

                // Export mode writes the raw MIME to a new GUID-named .eml file. If the directory
                // is missing, the name already exists or MimeContent is absent, the method returns
                // false, and the finally block still disposes the Mail.
                if (m_downloadParams.m_objMode == Mode.ExportMode)
                {
                    try
                    {
                        objMail.m_strEMLFilePath = m_DestinationTempPath + "\\" + System.Guid.NewGuid().ToString() + ".eml";
                        FileStream objFileStream = new FileStream(objMail.m_strEMLFilePath, FileMode.CreateNew);
                        byte[] bytes = email.MimeContent.Content;
                        objFileStream.Write(bytes, 0, bytes.Length);
                        objFileStream.Flush();
                        objFileStream.Close();
                    }
                    catch (Exception exc)
                    {
                        return false;
                    }
                }

                // Stop check after the export write, so an exported file may already exist on disk
                // when a stop returns false here.
                if (CommonFlags.IsStop)
                {
                    return false;
                }
                // As with appointments, attachments are downloaded only in normal mode.
                if (m_downloadParams.m_objMode == Mode.NormalMode)
                {

                    if (email.Attachments != null
                        && email.Attachments.Count > 0)
                    {
                        objMail.Attachments = new ArrayList();
                        // These loop variables are declared outside the loop and cleared in the
                        // finally after every iteration, whether it succeeded or failed.
                        Attachment objAttachment = null;
                        AttachmentID objAttachID = null;
                        FileAttachment attachment = null;

                        foreach (Microsoft.Exchange.WebServices.Data.Attachment
                            objAttachmentExch in email.Attachments)
                        {
                            if (CommonFlags.IsStop)
                            {
                                break;
                            }

                            try
                            {
                                string AttchmentPath = null;
                                objAttachment = new Attachment();

                                // The attachment ID chains the folder identity with this mail's
                                // local ID and a new GUID, so every attachment maps back to its
                                // parent Mail.
                                objAttachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                                     folderId.m_objMailboxId.m_strMailboxID,
                                                     folderId.m_strFolderID,
                                                     objMailID.m_strMailID,
                                                     System.Guid.NewGuid().ToString());

                                if (objAttachment != null)
                                {
                                    objAttachment.Hidden = objAttachmentExch.IsInline;
                                    objAttachment.LastModificationTime = objAttachmentExch.LastModifiedTime;
                                    objAttachment.PathName = objAttachmentExch.ContentLocation;
                                    objAttachment.FileName = objAttachmentExch.Name;
                                    objAttachment.DisplayName = objAttachmentExch.Name;
                                    objAttachment.FileSize = objAttachmentExch.Size;
                                    objAttachment.Extension = Path.GetExtension(objAttachmentExch.Name);
                                    try
                                    {
                                        if (string.IsNullOrEmpty(objAttachment.Extension))
                                        {
                                            if (!string.IsNullOrEmpty(objAttachmentExch.ContentType) && objAttachmentExch.ContentType.ToLower().Contains("message"))
                                            {
                                                objAttachment.Extension = ".msg";
                                            }
                                        }
                                    }
                                    catch (Exception objEx)
                                    {
                                    }
                                    objAttachment.Attachment_ID = objAttachID;
                                    attachment = objAttachmentExch as FileAttachment;
                                    // Same save-then-read sequence as the appointment path. On
                                    // failure, AttchmentPath stays null and the file checks below
                                    // do nothing.
                                    saveattachment(objAttachmentExch.Name, m_DestinationTempPath, objAttachmentExch, objAttachID, objAttachment, p_username, ref AttchmentPath);
                                    // Bytes are not re-read only when ExcludeAll is set. In that
                                    // case there is no delete inside this if, and the
                                    // unconditional delete after the Add removes the temp file.
                                    if (m_downloadParams == null || (m_downloadParams.m_objGetParams == null || m_downloadParams.m_objGetParams.AttachFilter == null || !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll))
                                    {
                                        if (File.Exists(AttchmentPath))
                                        {
                                            objAttachment.AsArray = System.IO.File.ReadAllBytes(AttchmentPath);
                                            try { System.IO.File.Delete(AttchmentPath); }
                                            catch (Exception exc1) { }
                                        }
                                    }
                                    objMail.Attachments.Add(objAttachment);
                                    // Final cleanup, so no temp file remains whichever branch ran.
                                    // If the file was already deleted above, File.Exists is false
                                    // and nothing happens.
                                    if (File.Exists(AttchmentPath))
                                        File.Delete(AttchmentPath);

                                    attachment = null;
                                    objAttachment = null;
                                    objAttachID = null;
                                }
                            }
                            catch (Exception objEx)
                            {
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues():: InsideForeach  Attachments :: ", objEx);
                                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                            }
                            finally
                            {
                                attachment = null;
                                objAttachment = null;
                                objAttachID = null;
                            }
                        }
                    }
                }
                // Stop check between the attachment downloads and the field copying. A stop during
                // the downloads returns false without raising the mail.
                if (CommonFlags.IsStop)
                {
                    return false;
                }

                try
                {
                    if (email.Subject != null)
                        objMail.Subject = email.Subject;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // ServiceObjectPropertyException, which EWS throws when Body was not loaded,
                    // has its own empty catch. Both catches leave the body fields empty.
                    if (email.Body != null && email.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (email.Body != null)
                        {
                            objMail.HTMLBody = email.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (email.Body != null)
                        {
                            objMail.Body = email.Body.Text;
                        }
                    }
                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceObjectPropertyException ex)
                {
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // Importance maps by name as in the appointment path. An unexpected value
                    // leaves the Mail default.
                    switch (email.Importance)
                    {
                        case Importance.High:
                            objMail.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.High;
                            break;
                        case Importance.Low:
                            objMail.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Low;
                            break;
                        case Importance.Normal:
                            objMail.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Normal;
                            break;
                    }
                }
                catch (Exception objEx)
                {
                }

                String category = null;
                try
                {
                    if (email.Categories != null && email.Categories.Count > 0)
                    {

                        foreach (String cat in email.Categories)
                        {
                            // Categories are joined with ';' and no leading separator. Because
                            // category starts null, 'A' then 'B' give 'A' and then 'A;B'.
                            category += (category == null ? "" : ";") + cat;
                        }
                        if(!string.IsNullOrEmpty(category))
                            objMail.Categories = category;
                        category = null;
                    }
                }
                catch (Exception objEx)
                {
                }
                category = null;
                try
                {
                    if (email.ConversationId != null)
                        objMail.ConversationIndex = email.ConversationId.ToString();
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Created, received and sent times use the same MinValue/MaxValue sentinel
                    // checks as appointments.
                    if (email.DateTimeCreated != DateTime.MaxValue && email.DateTimeCreated!=DateTime.MinValue)
                        objMail.CreationTime = email.DateTimeCreated;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (email.DateTimeReceived != DateTime.MinValue && email.DateTimeReceived != DateTime.MaxValue)
                        objMail.ReceivedDateTime = email.DateTimeReceived;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (email.DateTimeSent != DateTime.MaxValue && email.DateTimeSent != DateTime.MinValue)
                        objMail.SentOn = email.DateTimeSent;
                }
                catch (Exception objEx)
                {
                }

            
                // Each recipient contributes its address, or its display name when the address is
                // empty, followed by ';'. One addressed recipient and one name-only recipient give
                // 'a@x;Name;'.
                try
                {
                    if (email.ToRecipients != null)
                    {
                        for (int i = 0; i < email.ToRecipients.Count; i++)
                        {
                            {
                                if (!string.IsNullOrEmpty(email.ToRecipients[i].Address))
                                    objMail.To = objMail.To + email.ToRecipients[i].Address + ";";
                                else
                                    objMail.To = objMail.To + email.ToRecipients[i].Name + ";";
                            }
                        }

                        if (objMail.To != null)
                            objMail.To.TrimEnd(';');
                    }
                }
                catch (Exception objEx)
                {
                }

                // Falls back to DisplayTo only when the recipient loop produced nothing or threw
                // before appending anything.
                if (string.IsNullOrEmpty(objMail.To))
                {
                    if (email.DisplayTo != null)
                    {
                        objMail.To = email.DisplayTo;
                    }
                }

                try
                {
                    // CC follows the same address-or-name rule and has its own DisplayCc fallback
                    // below.
                    if (email.CcRecipients != null)
                    {
                        for (int i = 0; i < email.CcRecipients.Count; i++)
                        {
                            {
                                if (!string.IsNullOrEmpty(email.CcRecipients[i].Address))
                                    objMail.CC = objMail.CC + email.CcRecipients[i].Address + ";";
                                else
                                    objMail.CC = objMail.CC + email.CcRecipients[i].Name + ";";
                            }
                        }

                        if (objMail.CC != null)
                            objMail.CC.TrimEnd(';');
                    }
                }
                catch (Exception objEx)
                {
                }
                if (string.IsNullOrEmpty(objMail.CC))
                {
                    if (email.DisplayCc != null)
                        objMail.CC = email.DisplayCc;
                }

                // BCC uses the same address-or-name rule but has no display fallback, so it stays
                // unset when BccRecipients is empty.
                try
                {
                    if (email.BccRecipients != null)
                    {
                        for (int i = 0; i < email.BccRecipients.Count; i++)
                        {
                            {
                                if (!string.IsNullOrEmpty(email.BccRecipients[i].Address))
                                    objMail.BCC = objMail.BCC + email.BccRecipients[i].Address + ";";
                                else
                                    objMail.BCC = objMail.BCC + email.BccRecipients[i].Name + ";";
                            }
                        }

                        if (objMail.BCC != null)
                            objMail.BCC.TrimEnd(';');
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // The From address and name become the sender fields. A null From leaves both
                    // unset.
                    if (email.From != null)
                    {
                        objMail.SenderEmailAddress = email.From.Address;
                        objMail.SenderName = email.From.Name;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // UnRead is the inverse of the server's IsRead flag.
                    objMail.UnRead = !email.IsRead;
                }
                catch (Exception eex)
                {
                }

                InternetMessageHeaderCollection imhdt = null;
                try
                {
                    // All internet headers are joined, each in its ToString form followed by CRLF,
                    // into TransportMessageHeader. An empty collection leaves the field unset.
                    if (email.InternetMessageHeaders != null)
                    {
                        imhdt = email.InternetMessageHeaders;
                        string imhd = null;
                        foreach (InternetMessageHeader ii in imhdt)
                        {
                            imhd = imhd + ii.ToString() + "\r\n";
                        }
                         if(!string.IsNullOrEmpty(imhd))
                             objMail.TransportMessageHeader = imhd;
                    }
                }
                catch (Exception objEx)
                {
                }
                finally 
                {
                    imhdt = null;
                }

                try
                {
                    // The message's InReplyTo value is stored in ReplyTo.
                    if (email.InReplyTo != null)
                    {
                        objMail.ReplyTo = email.InReplyTo;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (email.Id != null)
                    {
                        // EntryID keeps the full server ItemId string, the same text later passed
                        // to eventUpdateDownloadedItemsID.
                        objMail.EntryID = (email.Id).ToString();
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
					// As with appointments, IsDeleted receives IsDirty only when it is true.
					if (email.IsDirty)
					{
						objMail.IsDeleted = email.IsDirty;
					}
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (email.LastModifiedTime != DateTime.MinValue && email.LastModifiedTime != DateTime.MaxValue)
                    {
                        objMail.LastModificationTime = email.LastModifiedTime;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // The parent folder's server ID, in string form.
                    if (email.ParentFolderId != null)
                        objMail.Parent = (email.ParentFolderId).ToString();
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objMail.Size = email.Size;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objMail.m_strFolderPath = p_FolderPath;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (email.ReminderDueBy != DateTime.MinValue && email.ReminderDueBy != DateTime.MaxValue)
                    {
                        objMail.ReminderTime = email.ReminderDueBy;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // InternetMessageID receives the server item's UniqueId string, not a value
                    // read from the message headers.
                    objMail.InternetMessageID = email.Id.UniqueId;
                }
                catch (Exception objEx)
                {
                }


                // MD5 is computed after every field is set, unlike the appointment path, where it
                // is computed midway through.
                objMailManipulator = new MailManipulator();
                objMail.MD5 = objMailManipulator.GetMD5Value(objMail);

                if (objMail != null)
                {
                    if (eventMail != null)
                    {
                        // The handler holds the Mail only for the duration of this call, because
                        // the finally block disposes it right after.
                        eventMail(objMail);
                        retStatus = true;
                        lock (eventUpdateDownloadedItemsID)
                        {
                            if (eventUpdateDownloadedItemsID != null && retStatus)
                                eventUpdateDownloadedItemsID(retStatus, email.Id.ToString());
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues()::", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
            finally
            {
                // Dispose runs on every exit path. When the method returned before creating the
                // Mail, objMail is null and the resulting exception is swallowed.
                try { objMail.Dispose(); }
                catch (Exception objEx)
                {
                }
                objMail = null;
                email = null;
                objMailManipulator = null;
                objMailID = null;
                // Clearing the parameters changes only this method's local copies. The caller's
                // item and folder objects are unaffected.
                p_obj_Item = null;
                folderId = null;
                p_FolderPath = null;
                p_username = null;
            }
            return retStatus;
        }
        #endregion

        /// <summary>
        /// Adapter with an object parameter. It unpacks a TheradAttachmentData and forwards its
        /// fields to saveattachment, discarding the returned path. Any exception, including an
        /// argument of the wrong type, is logged instead of propagating.
        /// </summary>
        private void SaveAttachmentTask(Object obj)
        {
            TheradAttachmentData tad = null;
            try
            {
                tad = (TheradAttachmentData)obj;
                string attachmentpath = null;
                saveattachment(tad.attachmentName, tad.tmppath,
                    tad.objFileAttach,
                    tad.objAttachID,
                    tad.attachment,
                    tad.username,
                    ref attachmentpath);
            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->SaveAttachmentTask()::", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
        }

        /// <summary>
        /// Downloads one attachment's content to a unique file under tmppath and reports it. Item
        /// attachments are reloaded with MimeContent and written as raw MIME bytes. Anything else
        /// is treated as a FileAttachment, which EWS saves directly to the path. On success,
        /// AsArray is filled from the file, AttchmentPath is set and eventUpdateAttachmentEntry is
        /// raised. A failure during download is logged, and the event is not raised.
        /// </summary>
        private void saveattachment(String attachmentName, String tmppath, 
            Microsoft.Exchange.WebServices.Data.Attachment objExchAttach, 
            AttachmentID objAttachID, 
            Attachment attachment,
            String p_username, ref String AttchmentPath)
        {
            String attachmentUniqueId = null;
            AttachmentEntry objAttachmentEntry = new AttachmentEntry();

            try
            {
                // The temp name is a new GUID plus the original extension, so 'report.pdf' gives
                // '<guid>.pdf'. A name with no extension yields a bare GUID.
                String str = Path.GetExtension(attachmentName);
                String tempFileName = System.Guid.NewGuid().ToString() + str;
                
                // Creates the temp directory on demand. From here on, tmppath holds the full file
                // path rather than the directory.
                if (!Directory.Exists(tmppath))
                    Directory.CreateDirectory(tmppath);
                tmppath = tmppath + "\\" + tempFileName;
                
                // The collision loop appends a counter to the current name on each pass. If
                // 'x.pdf' exists it tries 'x_1.pdf'; if that exists too it tries 'x_1_2.pdf',
                // because each name is built from the latest candidate. The original extension is
                // reapplied every time.
                if (File.Exists(tmppath))
                {
                    string outPath = tmppath;
                    int num = 1;
                    while (File.Exists(outPath))
                    {
                        string FileName = Path.GetFileNameWithoutExtension(outPath);
                        FileName = FileName + "_" + num;
                        string tempath = outPath.Substring(0, outPath.LastIndexOf('\\'));
                        outPath = tempath + "\\" + FileName + str;
                        num++;
                    }
                    tmppath = outPath;
                }

                // An ItemAttachment must be loaded with MimeContent before its Item exposes the
                // raw bytes. The other branch casts directly, so an attachment of any other
                // subclass throws there and is logged below.
                if (objExchAttach is ItemAttachment)
                {
                    ((ItemAttachment)objExchAttach).Load(ItemSchema.MimeContent);
                    File.WriteAllBytes(tmppath, ((ItemAttachment)objExchAttach).Item.MimeContent.Content);
                }
                else
                    ((FileAttachment)objExchAttach).Load(tmppath);
                // AsArray is filled here already. The Retrive methods may read the same file again
                // before deleting it.
                if(File.Exists(tmppath))
                    attachment.AsArray = System.IO.File.ReadAllBytes(tmppath);
                // GetUniqueID on the attachment ID becomes the key that subscribers receive.
                attachmentUniqueId = objAttachID.GetUniqueID();
                objAttachmentEntry.Attachment_Path = tmppath;
                // The path goes back to the caller only after the write succeeded. An earlier
                // failure leaves the caller's variable unchanged.
                AttchmentPath = tmppath;
                objAttachmentEntry.attachment = attachment;

                if (eventUpdateAttachmentEntry != null)
                {
                    eventUpdateAttachmentEntry(attachmentUniqueId, objAttachmentEntry);
                }
            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->saveattachment() :: ", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
            finally
            {
                objAttachmentEntry = null;
            }

        }
        /// <summary>
        /// Classifies an exception as a dropped connection purely by its runtime type name
        /// containing the ServiceRequestException full name. A derived type with a different name
        /// does not match. A match also sets m_ConnectionError.
        /// </summary>
        private Boolean IsConnectionDisconnectedExcpetion(Exception p)
        {
            if (p.GetType().ToString().Contains("Microsoft.Exchange.WebServices.Data.ServiceRequestException"))
            {
                m_ConnectionError = true;
                return true;
            }
            else return false;
        }
       
        #region  G E T  C O N T A C T   G R O U P 

        /// <summary>
        /// Converts an EWS ContactGroup into a DistListItem and raises it through eveContactfound.
        /// It returns nothing, so callers learn of success only through the events. There is no
        /// retry on load errors; a load failure goes straight to the outer catch and is logged.
        /// Attachments are downloaded whatever m_downloadParams.m_objMode says.
        /// </summary>
        internal void RetriveContactgroup(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, String p_FolderPath, ExchangeService p_ExchnageService, String p_username)
        {
            DistListItem objDistListItem = null;       
            ContactGroup objContactGroup = null;
            
            try
            {
                PropertySet pContactGroup = new PropertySet(BasePropertySet.FirstClassProperties, new PropertyDefinitionBase[] { 
                    ItemSchema.MimeContent,
                    ItemSchema.Body,
                    ItemSchema.Attachments,
                    ItemSchema.Categories, 
                    ItemSchema.DateTimeCreated,
                    ItemSchema.DateTimeReceived,
                    ItemSchema.DateTimeSent,
                    ItemSchema.DisplayCc,
                    ContactGroupSchema.DisplayName,
                    ItemSchema.DisplayTo, 
                    ContactGroupSchema.FileAs,
                    ItemSchema.Flag, 
                    ItemSchema.Id, 
                    ItemSchema.InReplyTo,
                    ItemSchema.ItemClass, 
                    ItemSchema.LastModifiedName,
                    ItemSchema.LastModifiedTime,
                    ContactGroupSchema.Members,
                    ItemSchema.RetentionDate, 
                    ItemSchema.Subject
                    });
                objContactGroup = (Microsoft.Exchange.WebServices.Data.ContactGroup)p_obj_Item;
                // Load with no argument fetches the group's default first-class properties in one
                // request. There is no stop check or version fallback before it.
                objContactGroup.Load();

                // The local group ID is a fresh GUID, and the group's attachments reference it
                // through strDistributionListID.
                DistributionListID objDistID = new DistributionListID(folderId.m_objMailboxId.m_strReaderID,
                                     folderId.m_objMailboxId.m_strMailboxID,
                                     folderId.m_strFolderID, Guid.NewGuid().ToString());
                objDistListItem = new DistListItem();
                objDistListItem.DistList_ID = objDistID;

                try
                {
                    objDistListItem.DLName = objContactGroup.DisplayName;
                }
                catch (Exception objEx)
                {
                }

                // Stop check after the load. Returning here raises nothing and reports no
                // downloaded ID.
                if (CommonFlags.IsStop)
                {
                    return;
                }

                try
                {
                    // Attachments are processed only when HasAttachments is true. Errors anywhere
                    // in the block are swallowed, so the group is still raised.
                    if (objContactGroup.HasAttachments && objContactGroup.Attachments != null)
                    {
                        objDistListItem.Attachments = new ArrayList();


                        foreach (Microsoft.Exchange.WebServices.Data.Attachment
                            objAttachmentExch in objContactGroup.Attachments)
                        {

                            if (CommonFlags.IsStop)
                            {
                                break;
                            }

                            try
                            {
                                AttachmentID objAttachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                                     folderId.m_objMailboxId.m_strMailboxID,
                                                     folderId.m_strFolderID,
                                                     objDistID.strDistributionListID,
                                                     System.Guid.NewGuid().ToString());
                                Attachment objAttachment = new Attachment();
                                if (objAttachment != null)
                                {
                                    objAttachment.Hidden = objAttachmentExch.IsInline;
                                    objAttachment.LastModificationTime = objAttachmentExch.LastModifiedTime;

                                    objAttachment.PathName = objAttachmentExch.ContentLocation;

                                    objAttachment.FileName = objAttachmentExch.Name;

                                    objAttachment.DisplayName = objAttachmentExch.Name;

                                    objAttachment.FileSize = objAttachmentExch.Size;

                                    objAttachment.Extension = Path.GetExtension(objAttachmentExch.Name);

                                    try
                                    {
                                        if (string.IsNullOrEmpty(objAttachment.Extension))
                                        {
                                            if (!string.IsNullOrEmpty(objAttachmentExch.ContentType) && objAttachmentExch.ContentType.ToLower().Contains("message"))
                                            {
                                                objAttachment.Extension = ".msg";
                                            }
                                        }
                                    }
                                    catch (Exception objEx)
                                    {
                                    }

                                    FileAttachment attachment = null;

                                    attachment = objAttachmentExch as FileAttachment;
                                    
                                    objAttachment.Attachment_ID = objAttachID;

                                    TheradAttachmentData tad = new TheradAttachmentData();
                                    tad.attachmentName = objAttachmentExch.Name;
                                    tad.tmppath = m_DestinationTempPath;
                                    tad.objFileAttach = attachment;
                                    tad.objAttachID = objAttachID;
                                    tad.attachment = objAttachment;
                                    tad.username = p_username;

                                    string AttachmentPath = null;
                                    saveattachment(objAttachmentExch.Name, m_DestinationTempPath, objAttachmentExch, objAttachID, objAttachment, p_username, ref AttachmentPath);

                                    // Same keep-unless-ExcludeAll rule as the other kinds, with
                                    // the temp file deleted on both branches.
                                    if (m_downloadParams == null || 
                                        (m_downloadParams.m_objGetParams == null || 
                                        m_downloadParams.m_objGetParams.AttachFilter == null || !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll))
                                    {
                                        if (File.Exists(AttachmentPath))
                                        {
                                            objAttachment.AsArray = System.IO.File.ReadAllBytes(AttachmentPath);
                                            try { System.IO.File.Delete(AttachmentPath); }
                                            catch (Exception exc1) { }
                                        }
                                    }
                                    else
                                    {
                                        if (File.Exists(AttachmentPath))
                                        {
                                            try { System.IO.File.Delete(AttachmentPath); }
                                            catch (Exception exc1) { }
                                        }
                                    }
                                    attachment = null;
                                    objDistListItem.Attachments.Add(objAttachment);
                                }

                                
                            }
                            catch (Exception objEx)
                            {
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment():: InsideForeach  Attachments :: ", objEx);
                                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objContactGroup.Body != null && objContactGroup.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (objContactGroup.Body != null)
                        {
                            objDistListItem.HTMLBody = objContactGroup.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (objContactGroup.Body != null)
                        {
                            objDistListItem.Body = objContactGroup.Body.Text;
                        }
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Categories are concatenated with no separator: 'A' and 'B' become 'AB'. The
                    // other item kinds use comma or semicolon lists.
                    if (objContactGroup.Categories != null && objContactGroup.Categories.Count > 0)
                    {
                        string category = null;
                        foreach (String cat in objContactGroup.Categories)
                        {
                            category = category + cat;
                        }
                        if (!string.IsNullOrEmpty(category))
                            objDistListItem.Categories = category;
                        category = null;
                    }
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // Dates here are copied without the MinValue/MaxValue sentinel checks used for
                    // the other item kinds.
                    objDistListItem.CreationTime = objContactGroup.DateTimeCreated;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // EntryID takes the UniqueId string of the group's server ID.
                    objDistListItem.EntryID = (objContactGroup.Id).UniqueId;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    objDistListItem.FileAs = objContactGroup.FileAs;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    objDistListItem.FlagDueBy = objContactGroup.Flag.DueDate;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // FlagStatus and Importance are plain enum-to-int casts here, not the named
                    // importance mapping used for mails and appointments.
                    objDistListItem.FlagStatus = (int)objContactGroup.Flag.FlagStatus;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    objDistListItem.FolderPath = p_FolderPath;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    objDistListItem.Importance = (int)objContactGroup.Importance;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    objDistListItem.IPMClass = objContactGroup.ItemClass;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // MemberCount is the server's member count even if some entries fail to
                    // convert. Each member keeps its email address when it has one and its name
                    // otherwise. A member with neither is still added, as an empty entry.
                    if (objContactGroup.Members != null)
                    {
                        objDistListItem.MemberCount = objContactGroup.Members.Count;
                        if (objContactGroup.Members.Count > 0)
                        {
                            objDistListItem.Members = new ArrayList();
                            foreach (GroupMember oo in objContactGroup.Members)
                            {
                                try
                                {
                                    DistListEntry member = new DistListEntry();
                                    if (oo.AddressInformation != null && oo.AddressInformation.Address != null)
                                    {
                                        member.EmailID = oo.AddressInformation.Address;
                                    }
                                    else if (oo.AddressInformation != null && oo.AddressInformation.Name != null)
                                    {
                                        member.Name = oo.AddressInformation.Name;
                                    }
                                    objDistListItem.Members.Add(member);
                                }
                                catch (Exception objEx)
                                {

                                }
                            }
                        }
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objDistListItem.CC = objContactGroup.DisplayCc;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // To takes the InReplyTo text when present and DisplayTo otherwise.
                    if (objContactGroup.InReplyTo != null)
                    {
                        objDistListItem.To = objContactGroup.InReplyTo;
                    }
                    else
                    {
                        objDistListItem.To = objContactGroup.DisplayTo;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objDistListItem.ReceivedTime = objContactGroup.DateTimeReceived;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objDistListItem.Subject = objContactGroup.Subject;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objDistListItem.Size = objContactGroup.Size;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // The IPM class type is set last, just before the item is raised.
                    objDistListItem.m_objIPMClassType = IPMClassType.ipmDistList;
                }
                catch (Exception objEx)
                {
                }

                if (objDistListItem != null)
                {
                    if (eveContactfound != null)
                    {
                        // The downloaded-ID notification follows only when a contact handler
                        // exists, and it reports Id.ToString().
                        eveContactfound(objDistListItem);
                        if (eventUpdateDownloadedItemsID != null)
                            eventUpdateDownloadedItemsID(true, objContactGroup.Id.ToString());
                    }
                }
            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveContactgroup :: ", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
        }
        #endregion

        #region  G E T  C O N T A C T
        /// <summary>
        /// Converts an EWS Contact into a ContactItem and raises eveContactfound. Five extended
        /// properties are requested alongside the first-class set. Load errors get the same version
        /// fallback and connection retry as appointments. Returns true only when a handler was
        /// attached and called without throwing.
        /// </summary>
        internal Boolean RetriveContact(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, String p_FolderPath, ExchangeService p_ExchnageService, String p_username)
        {
            Boolean retStatus = false;
            ContactItem objcontactitem = null;
            Microsoft.Exchange.WebServices.Data.Contact objcontacts = null;
            try
            {
                // Extended properties are addressed either by property tag or by property set plus
                // id, all typed String. They are added to the request and read later with
                // TryGetProperty into Hobby, School, Location, PersonalHomePage and Title.
                ExtendedPropertyDefinition Hobby = new ExtendedPropertyDefinition(0x3A43, MapiPropertyType.String);
                ExtendedPropertyDefinition School = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Address, 0x80E9, MapiPropertyType.String);
                ExtendedPropertyDefinition Location = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 0x8208, MapiPropertyType.String);
                ExtendedPropertyDefinition WorkWeb = new ExtendedPropertyDefinition(0x3A50, MapiPropertyType.String);
                ExtendedPropertyDefinition title = new ExtendedPropertyDefinition(0x3A45, MapiPropertyType.String);
                PropertyDefinitionBase[] thePropertySet =                 new PropertyDefinitionBase[]
                                {
                                    ItemSchema.MimeContent,
                                    ServiceObjectSchema.ExtendedProperties,
                                    ContactSchema.ContactSource, 
                                    ContactSchema.Profession
                                };
                // Combines the first-class set, the explicit list and the five extended
                // definitions, so a single Load returns all of them.
                PropertySet dpPropertySet = new PropertySet(BasePropertySet.FirstClassProperties, thePropertySet);
                dpPropertySet.Add(Hobby);
                dpPropertySet.Add(School);
                dpPropertySet.Add(Location);
                dpPropertySet.Add(WorkWeb);
                dpPropertySet.Add(title);


                objcontacts = (Microsoft.Exchange.WebServices.Data.Contact)p_obj_Item;
                try
                {

                    if (CommonFlags.IsStop)
                        return false;

                    objcontacts.Load(dpPropertySet);
                }
                catch (ServiceVersionException svEx)
                {
                    // On a version error the fallback reloads the plain set and then MimeContent.
                    // The extended properties are not requested again, so the TryGetProperty calls
                    // below find nothing.
                    ExceptionLogger.logError("::::::::Error while loading property set. ", null);
                    try
                    {
                        PropertySet basePropertyFirstClass = new PropertySet(BasePropertySet.FirstClassProperties);
                        if (CommonFlags.IsStop)
                            return false;
                        objcontacts.Load(basePropertyFirstClass);
                    }
                    catch (Exception e)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveContact:: Retriving FirstClassProperties", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                    }

                    //Load eml content seperately
                    //could not load it with first class property set
                    try
                    {
                        thePropertySet = new PropertyDefinitionBase[] { ItemSchema.MimeContent };
                        PropertySet mimeContent = new PropertySet(thePropertySet);
                        if (CommonFlags.IsStop)
                            return false;

                        objcontacts.Load(mimeContent);

                    }
                    catch (Exception e)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveContact:: Retriving MimeContent", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                    }
                }
                catch (ServiceRequestException e)
                {
                    try
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveContact:: _ServiceRequestException", e);
                        ExceptionLogger.logError("Stack Trace :: " + e.StackTrace, null);
                        if (e.Message.ToLower() == "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            // As for appointments, KeepAlive is set on the caller's service before
                            // the single retry with the full property set.
                            p_ExchnageService.KeepAlive = true;
                            if (CommonFlags.IsStop)
                                return false;

                            objcontacts.Load(dpPropertySet);
                        }
                    }
                    catch (Exception ev)
                    {
                        if (IsConnectionDisconnectedExcpetion(ev))
                            return false;
                    }
                }
                catch (Exception objEx)
                {

                    ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveContact", objEx);
                    ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                    if (IsConnectionDisconnectedExcpetion(objEx))
                        return false;
                }

                objcontactitem = null;
                objcontactitem = new ContactItem();

                // A fresh GUID local ID; the contact's attachments reference it through
                // strContactID.
                ContactID objContactID = new ContactID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, Guid.NewGuid().ToString());

                objcontactitem.m_objIPMClassType = IPMClassType.ipmContact;
                objcontactitem.Contact_ID = objContactID;

                // Contacts download attachments in every mode, not only in normal mode.
                if (objcontacts.Attachments != null
                    && objcontacts.Attachments.Count > 0)
                {

                    objcontactitem.Attachments = new ArrayList();


                    foreach (Microsoft.Exchange.WebServices.Data.Attachment
                        objAttachmentExch in objcontacts.Attachments)
                    {

                        if (CommonFlags.IsStop)
                        {
                            break;
                        }

                        try
                        {
                            AttachmentID objAttachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                folderId.m_objMailboxId.m_strMailboxID,
                                folderId.m_strFolderID,
                                objContactID.strContactID,
                                System.Guid.NewGuid().ToString());
                            Attachment objAttachment = new Attachment();
                            if (objAttachment != null)
                            {
                                objAttachment.Hidden = objAttachmentExch.IsInline;
                                objAttachment.LastModificationTime = objAttachmentExch.LastModifiedTime;

                                objAttachment.PathName = objAttachmentExch.ContentLocation;

                                objAttachment.FileName = objAttachmentExch.Name;

                                objAttachment.DisplayName = objAttachmentExch.Name;

                                objAttachment.FileSize = objAttachmentExch.Size;

                                objAttachment.Extension = Path.GetExtension(objAttachmentExch.Name);
                                try
                                {
                                    if (string.IsNullOrEmpty(objAttachment.Extension))
                                    {
                                        if (!string.IsNullOrEmpty(objAttachmentExch.ContentType) && objAttachmentExch.ContentType.ToLower().Contains("message"))
                                        {
                                            objAttachment.Extension = ".msg";
                                        }
                                    } }
                                catch (Exception objEx)
                                {
                                }

                                FileAttachment attachment = null;

                                attachment = objAttachmentExch as FileAttachment;
                                
                                objAttachment.Attachment_ID = objAttachID;

                                TheradAttachmentData tad = new TheradAttachmentData();
                                tad.attachmentName = objAttachmentExch.Name;
                                tad.tmppath = m_DestinationTempPath;
                                tad.objFileAttach = attachment;
                                tad.objAttachID = objAttachID;
                                tad.attachment = objAttachment;
                                tad.username = p_username;

                                string AttachmentPath = null;
                                saveattachment(objAttachmentExch.Name,
                                    m_DestinationTempPath, objAttachmentExch, 
                                    objAttachID, objAttachment, 
                                    p_username, ref AttachmentPath);
                                // When bytes are kept, the file is not deleted inside this branch.
                                // The unconditional delete after the Add removes it.
                                if (m_downloadParams == null || (m_downloadParams.m_objGetParams == null || m_downloadParams.m_objGetParams.AttachFilter == null || !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll))
                                {
                                    if (File.Exists(AttachmentPath))
                                    {
                                        objAttachment.AsArray = System.IO.File.ReadAllBytes(AttachmentPath);
                                    }
                                }
                                else
                                {
                                    if (File.Exists(AttachmentPath))
                                    { 
                                        try { System.IO.File.Delete(AttachmentPath); }
                                        catch (Exception exc1) { }
                                    }
                                }
                                attachment = null;
                                objcontactitem.Attachments.Add(objAttachment);
                                if (File.Exists(AttachmentPath))
                                    File.Delete(AttachmentPath);
                            }
                        }
                        catch (Exception objEx)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues():: InsideForeach  Attachments :: ", objEx);
                            ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                        }
                    }
                }


                // Stop check after the attachments. Returning here raises nothing, even though the
                // attachment events have already fired.
                if (CommonFlags.IsStop)
                {

                    return false;
                }

                try
                {


                    // TryGetProperty returns false when the server sent no value, so an absent
                    // extended property leaves its field untouched. A non-string value would throw
                    // on the cast and skip the rest of this block.
                    Object Hobbyvalue = null;
                    if (objcontacts.TryGetProperty(Hobby, out Hobbyvalue))
                    {

                        objcontactitem.Hobby = (String)Hobbyvalue;
                    }
                    Object Schoolvalue = null;
                    if (objcontacts.TryGetProperty(School, out Schoolvalue))
                    {

                        objcontactitem.School = (String)Schoolvalue;
                    }

                    Object Locationvalue = null;
                    if (objcontacts.TryGetProperty(Location, out Locationvalue))
                    {
                        objcontactitem.Location = (String)Locationvalue;
                    }


                    Object WorkWebvalue = null;
                    if (objcontacts.TryGetProperty(WorkWeb, out WorkWebvalue))
                    {
                        objcontactitem.PersonalHomePage = (String)WorkWebvalue;
                    }

                    Object titlevalue = null;
                    if (objcontacts.TryGetProperty(title, out titlevalue))
                    {
                        objcontactitem.Title = (String)titlevalue;
                    }
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    // Name fields are copied only when non-null, each in its own try with a bare
                    // catch.
                    if (!(objcontacts.GivenName == null))
                        objcontactitem.FirstName = objcontacts.GivenName;
                }
                catch { }
                try
                {
                    if (!(objcontacts.MiddleName == null))
                        objcontactitem.MiddleName = objcontacts.MiddleName;
                }
                catch { }
                try
                {
                    if (!(objcontacts.AssistantName == null))
                        objcontactitem.AssistantName = objcontacts.AssistantName;
                }
                catch { }

                try
                {
                    if (!(objcontacts.CompanyName == null))
                        objcontactitem.CompanyName = objcontacts.CompanyName;
                }
                catch { }

                try
                {
                    if (!(objcontacts.CompleteName == null))
                    {
                        // CompleteName overrides earlier values field by field when present.
                        // MiddleName from above and the extended-property Title are replaced when
                        // the CompleteName has values for them.
                        CompleteName cp = objcontacts.CompleteName;
                        if (cp.FullName != null)
                            objcontactitem.FullName = cp.FullName;
                        if (cp.Initials != null)
                            objcontactitem.Initials = cp.Initials;
                        if (cp.MiddleName != null)
                            objcontactitem.MiddleName = cp.MiddleName;
                        if (cp.NickName != null)
                            objcontactitem.NickName = cp.NickName;
                        if (cp.Suffix != null)
                            objcontactitem.Suffix = cp.Suffix;
                        if (cp.Surname != null)
                            objcontactitem.LastName = cp.Surname;
                        if (cp.Title != null)
                            objcontactitem.Title = cp.Title;
                        if (cp.YomiGivenName != null)
                            objcontactitem.YomiFirstName = cp.YomiGivenName;
                        if (cp.YomiSurname != null)
                            objcontactitem.YomiLastName = cp.YomiSurname;
                    }
                }
                catch { }

                try
                {
                    if (!(objcontacts.PhysicalAddresses == null))
                    {
                        PhysicalAddressEntry phyaddressEntry = null;
                        PhysicalAddressDictionary physicalAddresses = objcontacts.PhysicalAddresses;
                        // Each address kind (Business, Home, Other) is copied only when the
                        // dictionary contains that key with a non-null entry.
                        if (physicalAddresses.Contains(PhysicalAddressKey.Business)
                            && physicalAddresses[PhysicalAddressKey.Business] != null)
                        {
                            phyaddressEntry = physicalAddresses[PhysicalAddressKey.Business];
                            objcontactitem.BusinessAddressCity = phyaddressEntry.City;
                            objcontactitem.BusinessAddressCountry = phyaddressEntry.CountryOrRegion;
                            objcontactitem.BusinessAddressPostalCode = phyaddressEntry.PostalCode;
                            objcontactitem.BusinessAddressState = phyaddressEntry.State;
                            objcontactitem.BusinessAddressStreet = phyaddressEntry.Street;
                        }
                        phyaddressEntry = null;
                        if (physicalAddresses.Contains(PhysicalAddressKey.Home)
                            && physicalAddresses[PhysicalAddressKey.Home] != null)
                        {
                            phyaddressEntry = physicalAddresses[PhysicalAddressKey.Home];
                            objcontactitem.HomeAddressCity = phyaddressEntry.City;
                            objcontactitem.HomeAddressCountry = phyaddressEntry.CountryOrRegion;
                            objcontactitem.HomeAddressPostalCode = phyaddressEntry.PostalCode;
                            objcontactitem.HomeAddressState = phyaddressEntry.State;
                            objcontactitem.HomeAddressStreet = phyaddressEntry.Street;
                        }
                        phyaddressEntry = null;
                        if (physicalAddresses.Contains(PhysicalAddressKey.Other)
                           && physicalAddresses[PhysicalAddressKey.Other] != null)
                        {
                            phyaddressEntry = physicalAddresses[PhysicalAddressKey.Other];
                            objcontactitem.OtherAddressCity = phyaddressEntry.City;
                            objcontactitem.OtherAddressCountry = phyaddressEntry.CountryOrRegion;
                            objcontactitem.OtherAddressPostalCode = phyaddressEntry.PostalCode;
                            objcontactitem.OtherAddressState = phyaddressEntry.State;
                            objcontactitem.OtherAddressStreet = phyaddressEntry.Street;
                        }
                        phyaddressEntry = null;
                    }
                }
                catch { }

                try
                {
                    if (!(objcontacts.EmailAddresses == null))
                    {
                        EmailAddressDictionary eadd = objcontacts.EmailAddresses;
                        // Up to three email slots are copied. MailboxType is stored as its enum
                        // name, and the entry's Id, when set, as its UniqueId.
                        if (eadd.Contains(EmailAddressKey.EmailAddress1) && eadd[EmailAddressKey.EmailAddress1] != null)
                        {
                            if (eadd[EmailAddressKey.EmailAddress1].Address != null)
                                objcontactitem.Email1Address = eadd[EmailAddressKey.EmailAddress1].Address;
                            if (eadd[EmailAddressKey.EmailAddress1].MailboxType != null && eadd[EmailAddressKey.EmailAddress1].MailboxType.Value != null)
                                objcontactitem.Email1AddressType = eadd[EmailAddressKey.EmailAddress1].MailboxType.Value.ToString();
                            objcontactitem.Email1DisplayName = eadd[EmailAddressKey.EmailAddress1].Name;
                            if (eadd[EmailAddressKey.EmailAddress1].Id != null)
                                objcontactitem.Email1EntryID = eadd[EmailAddressKey.EmailAddress1].Id.UniqueId;
                        }
                        if (eadd.Contains(EmailAddressKey.EmailAddress2) && eadd[EmailAddressKey.EmailAddress2] != null)
                        {
                            if (eadd[EmailAddressKey.EmailAddress2].Address != null)
                                objcontactitem.Email2Address = eadd[EmailAddressKey.EmailAddress2].Address;
                            if (eadd[EmailAddressKey.EmailAddress2].MailboxType != null && eadd[EmailAddressKey.EmailAddress2].MailboxType.Value != null)
                                objcontactitem.Email2AddressType = eadd[EmailAddressKey.EmailAddress2].MailboxType.Value.ToString();
                            objcontactitem.Email2DisplayName = eadd[EmailAddressKey.EmailAddress2].Name;
                            if (eadd[EmailAddressKey.EmailAddress2].Id != null)
                                objcontactitem.Email2EntryID = eadd[EmailAddressKey.EmailAddress2].Id.UniqueId;
                        }
                        if (eadd.Contains(EmailAddressKey.EmailAddress3) && eadd[EmailAddressKey.EmailAddress3] != null)
                        {
                            if (eadd[EmailAddressKey.EmailAddress3].Address != null)
                                objcontactitem.Email3Address = eadd[EmailAddressKey.EmailAddress3].Address;
                            if (eadd[EmailAddressKey.EmailAddress3].MailboxType != null && eadd[EmailAddressKey.EmailAddress3].MailboxType.Value != null)
                                objcontactitem.Email3AddressType = eadd[EmailAddressKey.EmailAddress3].MailboxType.Value.ToString();
                            objcontactitem.Email3DisplayName = eadd[EmailAddressKey.EmailAddress3].Name;
                            if (eadd[EmailAddressKey.EmailAddress3].Id != null)
                                objcontactitem.Email3EntryID = eadd[EmailAddressKey.EmailAddress3].Id.UniqueId;
                        }
                    }
                }
                catch { }

                try
                {
                    if (!(objcontacts.Companies == null))
                    {
                        foreach (String com in objcontacts.Companies)
                        {
                            try
                            {
                                // Companies are joined with a trailing comma, as in 'A,B,'.
                                objcontactitem.Companies = objcontactitem.Companies + com + ",";
                            }
                            catch (Exception objEx)
                            {
                            }
                        }

                    }
                }
                catch { }

                try
                {
                    if (objcontacts.Children != null)
                    {
                        foreach (String child in objcontacts.Children)
                        {
                            try
                            {
                                // Children are joined with a trailing comma and space, as in 'Tom,
                                // Ann, '.
                                objcontactitem.Children = objcontactitem.Children + child + ", ";
                            }
                            catch (Exception objEx)
                            {
                            }
                        }

                    }
                }
                catch { }

                try
                {
                    // The three IM slots are joined with commas, each in its own try because a
                    // missing key throws. Starting from null, with only slot 2 set as 'x', the
                    // result is ',x' after slot 2; slot 3 throws and leaves it as is; Trim(',')
                    // then yields 'x'.
                    objcontactitem.IMAddress = (objcontacts.ImAddresses[ImAddressKey.ImAddress1]);
                }
                catch { }
                try
                {
                    objcontactitem.IMAddress = objcontactitem.IMAddress + "," + (objcontacts.ImAddresses[ImAddressKey.ImAddress2]);
                }
                catch { }
                try
                {
                    objcontactitem.IMAddress = objcontactitem.IMAddress + "," + (objcontacts.ImAddresses[ImAddressKey.ImAddress3]);
                }
                catch { }
                try
                {
                    objcontactitem.IMAddress = objcontactitem.IMAddress.Trim(',');
                }
                catch { }

                try
                {
                    // These straight copies assign even null values, each in its own bare try.
                    objcontactitem.FileAs = objcontacts.FileAs;
                }
                catch { }

                try
                {
                    objcontactitem.Profession = objcontacts.Profession;
                }
                catch { }

                try
                {
                    objcontactitem.Spouse = objcontacts.SpouseName;
                }
                catch { }

                try
                {
                    objcontactitem.NetMeetingAlias = objcontacts.Alias;
                }
                catch { }
                try
                {
                    objcontactitem.JobTitle = objcontacts.JobTitle;
                }
                catch { }

                try
                {
                    objcontactitem.Department = objcontacts.Department;
                }
                catch { }
                try
                {
                    objcontactitem.OfficeLocation = objcontacts.OfficeLocation;
                }
                catch { }
                try
                {
                    objcontactitem.BusinessHomePage = objcontacts.BusinessHomePage;
                }
                catch { }

                try
                {

                    // Same HTML-or-text body split as the other item kinds.
                    if (objcontacts.Body != null && objcontacts.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (objcontacts.Body != null)
                        {
                            objcontactitem.HTMLBody = objcontacts.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (objcontacts.Body != null)
                        {
                            objcontactitem.Body = objcontacts.Body.Text;
                        }
                    }
                    

                }
                catch (Exception objEx)
                {
                }
                try
                {
                    switch (objcontacts.Importance)
                    {
                        case Importance.High:
                            objcontactitem.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.High;
                            break;
                        case Importance.Low:
                            objcontactitem.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Low;
                            break;
                        case Importance.Normal:
                            objcontactitem.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Normal;
                            break;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.Categories != null && objcontacts.Categories.Count > 0)
                    {
                        string category = null;
                        foreach (String cat in objcontacts.Categories)
                        {
                            // Comma list with no leading separator, as in 'A,B'.
                            category += (category == null ? "" : ",") + cat;
                        }
                        if (!string.IsNullOrEmpty(category))
                            objcontactitem.Categories = category;
                        category = null;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.ConversationId != null)
                        objcontactitem.ConversationIndex = objcontacts.ConversationId.ToString();
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.DateTimeCreated != DateTime.MaxValue && objcontacts.DateTimeCreated != DateTime.MinValue)
                        objcontactitem.CreationTime = objcontacts.DateTimeCreated;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.DateTimeReceived != DateTime.MinValue && objcontacts.DateTimeReceived != DateTime.MaxValue)
                        objcontactitem.ReceivedTime = objcontacts.DateTimeReceived;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.DateTimeSent != DateTime.MaxValue && objcontacts.DateTimeSent != DateTime.MinValue)
                        objcontactitem.SentOn = objcontacts.DateTimeSent;
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    if (objcontacts.Id != null)
                    {
                        // EntryID holds the full ItemId string.
                        objcontactitem.EntryID = (objcontacts.Id).ToString();
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
					if (objcontacts.IsDirty)
					{
						objcontactitem.IsDeleted = objcontacts.IsDirty;
					}
                }
                catch (Exception objEx)
                {
                }
                try
                {
                    if (objcontacts.LastModifiedTime != DateTime.MinValue && objcontacts.LastModifiedTime != DateTime.MaxValue)
                    {
                        objcontactitem.LastModificationTime = objcontacts.LastModifiedTime;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    objcontactitem.Size = objcontacts.Size;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // The folder path goes to the FoldePath property as it is spelled on
                    // ContactItem.
                    objcontactitem.FoldePath = p_FolderPath;
                }
                catch (Exception objEx)
                {
                }
                
                try
                {
                    if (objcontacts.ReminderDueBy != DateTime.MinValue && objcontacts.ReminderDueBy != DateTime.MaxValue)
                    {
                        objcontactitem.ReminderTime = objcontacts.ReminderDueBy;
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    // Birthday and anniversary are nullable. Convert.ToDateTime unwraps the value
                    // once it has passed the null and sentinel checks.
                    if (objcontacts.Birthday != null &&
                        objcontacts.Birthday != DateTime.MaxValue &&
                        objcontacts.Birthday != DateTime.MinValue)
                        objcontactitem.Birthday = Convert.ToDateTime(objcontacts.Birthday);
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.WeddingAnniversary != null && objcontacts.WeddingAnniversary != DateTime.MaxValue && objcontacts.WeddingAnniversary != DateTime.MinValue)
                        objcontactitem.Anniversary = Convert.ToDateTime(objcontacts.WeddingAnniversary);
                }
                catch (Exception objEx)
                {
                }

                // Each phone key is copied only when present and non-null. Keys not listed here
                // are ignored.
                PhoneNumberDictionary phoneNumbers = null;
                try
                {
                    if (objcontacts.PhoneNumbers != null)
                        phoneNumbers = objcontacts.PhoneNumbers;
                    if (phoneNumbers != null)
                    {
                        if (phoneNumbers.Contains(PhoneNumberKey.BusinessPhone2) && phoneNumbers[PhoneNumberKey.BusinessPhone2] != null)
                            objcontactitem.Business2TelephoneNumber = phoneNumbers[PhoneNumberKey.BusinessPhone2];
                        if (phoneNumbers.Contains(PhoneNumberKey.AssistantPhone) && phoneNumbers[PhoneNumberKey.AssistantPhone] != null)
                            objcontactitem.AssistantTelephoneNumber = phoneNumbers[PhoneNumberKey.AssistantPhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.BusinessFax) && phoneNumbers[PhoneNumberKey.BusinessFax] != null)
                            objcontactitem.BusinessFaxNumber = phoneNumbers[PhoneNumberKey.BusinessFax];
                        if (phoneNumbers.Contains(PhoneNumberKey.BusinessPhone) && phoneNumbers[PhoneNumberKey.BusinessPhone] != null)
                            objcontactitem.BusinessTelephoneNumber = phoneNumbers[PhoneNumberKey.BusinessPhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.Callback) && phoneNumbers[PhoneNumberKey.Callback] != null)
                            objcontactitem.CallbackTelephoneNumber = phoneNumbers[PhoneNumberKey.Callback];
                        if (phoneNumbers.Contains(PhoneNumberKey.CarPhone) && phoneNumbers[PhoneNumberKey.CarPhone] != null)
                            objcontactitem.CarTelephoneNumber = phoneNumbers[PhoneNumberKey.CarPhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.CompanyMainPhone) && phoneNumbers[PhoneNumberKey.CompanyMainPhone] != null)
                            objcontactitem.CompanyMainTelephoneNumber = phoneNumbers[PhoneNumberKey.CompanyMainPhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.HomeFax) && phoneNumbers[PhoneNumberKey.HomeFax] != null)
                            objcontactitem.HomeFaxNumber = phoneNumbers[PhoneNumberKey.HomeFax];
                        if (phoneNumbers.Contains(PhoneNumberKey.HomePhone) && phoneNumbers[PhoneNumberKey.HomePhone] != null)
                            objcontactitem.HomeTelephoneNumber = phoneNumbers[PhoneNumberKey.HomePhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.HomePhone2) && phoneNumbers[PhoneNumberKey.HomePhone2] != null)
                            objcontactitem.Home2TelephoneNumber = phoneNumbers[PhoneNumberKey.HomePhone2];
                        if (phoneNumbers.Contains(PhoneNumberKey.Isdn) && phoneNumbers[PhoneNumberKey.Isdn] != null)
                            objcontactitem.ISDNNumber = phoneNumbers[PhoneNumberKey.Isdn];
                        if (phoneNumbers.Contains(PhoneNumberKey.MobilePhone) && phoneNumbers[PhoneNumberKey.MobilePhone] != null)
                            objcontactitem.MobileTelephoneNumber = phoneNumbers[PhoneNumberKey.MobilePhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.OtherFax) && phoneNumbers[PhoneNumberKey.OtherFax] != null)
                            objcontactitem.OtherFaxNumber = phoneNumbers[PhoneNumberKey.OtherFax];
                        if (phoneNumbers.Contains(PhoneNumberKey.OtherTelephone) && phoneNumbers[PhoneNumberKey.OtherTelephone] != null)
                            objcontactitem.OtherTelephoneNumber = phoneNumbers[PhoneNumberKey.OtherTelephone];
                        if (phoneNumbers.Contains(PhoneNumberKey.Pager) && phoneNumbers[PhoneNumberKey.Pager] != null)
                            objcontactitem.PagerNumber = phoneNumbers[PhoneNumberKey.Pager];
                        if (phoneNumbers.Contains(PhoneNumberKey.PrimaryPhone) && phoneNumbers[PhoneNumberKey.PrimaryPhone] != null)
                            objcontactitem.PrimaryTelephoneNumber = phoneNumbers[PhoneNumberKey.PrimaryPhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.RadioPhone) && phoneNumbers[PhoneNumberKey.RadioPhone] != null)
                            objcontactitem.RadioTelephoneNumber = phoneNumbers[PhoneNumberKey.RadioPhone];
                        if (phoneNumbers.Contains(PhoneNumberKey.Telex) && phoneNumbers[PhoneNumberKey.Telex] != null)
                            objcontactitem.TelexNumber = phoneNumbers[PhoneNumberKey.Telex];
                        if (phoneNumbers.Contains(PhoneNumberKey.TtyTddPhone) && phoneNumbers[PhoneNumberKey.TtyTddPhone] != null)
                            objcontactitem.TTYTDDTelephoneNumber = phoneNumbers[PhoneNumberKey.TtyTddPhone];
                    }
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (objcontacts.Mileage != null)
                        objcontactitem.Mileage = objcontacts.Mileage;
                }
                catch (Exception objEx)
                {
                }

                try
                {
                    if (!(objcontacts.Manager == null))
                        objcontactitem.ManagerName = objcontacts.Manager;
                }
                catch (Exception objEx)
                {
                }

                // Success requires an attached handler, as for appointments. The downloaded-ID
                // notification reports Id.UniqueId for contacts.
                if (objcontactitem != null)
                {
                    if (eveContactfound != null)
                    {
                        eveContactfound(objcontactitem);
                        retStatus = true;
                        lock (eventUpdateDownloadedItemsID)
                        {
                            if (eventUpdateDownloadedItemsID != null && retStatus)
                                eventUpdateDownloadedItemsID(retStatus, objcontacts.Id.UniqueId.ToString());
                        }
                    }
                }
            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues()::", objEx);
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
            return retStatus;

        }
        #endregion

        #region   G E T  O 3 6 5   T A S K

        /// <summary>
        /// Converts an EWS Task into a TaskItem and raises eveTaskFound. Around the load, only a
        /// ServiceVersionException is caught locally, and it is ignored; any other load failure
        /// goes to the outer catch. After conversion the method returns true whether or not a
        /// handler was attached.
        /// </summary>
        internal Boolean RetriveO365Task(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, String p_FolderPath, ExchangeService p_ExchnageService, String p_username)
        {
            Boolean retStatus = false;
            TaskItem objTask = null;
            Microsoft.Exchange.WebServices.Data.Task task = null;

            try
            {
                if (CommonFlags.IsStop)
                    return false;

               
                // Requests task-specific fields such as work totals, recurrence, status, owner and
                // companies, plus MimeContent, on top of the first-class set.
                Microsoft.Exchange.WebServices.Data.PropertyDefinitionBase[] thePropertySet =
                    new Microsoft.Exchange.WebServices.Data.PropertyDefinitionBase[]
                    {
                        TaskSchema.ActualWork, 
                        ItemSchema.Attachments, 
                        TaskSchema.BillingInformation, 
                        ItemSchema.Body, 
                        ItemSchema.Categories, 
                        TaskSchema.Companies,
                        TaskSchema.CompleteDate, 
                        ItemSchema.DateTimeCreated, 
                        ItemSchema.DateTimeReceived, 
                        ItemSchema.DateTimeSent, 
                        ItemSchema.DisplayCc,
                        ItemSchema.DisplayTo,
                        TaskSchema.DueDate,
                        ItemSchema.Flag, 
                        ItemSchema.HasAttachments, 
                        ItemSchema.Id, 
                        ItemSchema.Importance, 
                        ItemSchema.InReplyTo, 
                        ItemSchema.InternetMessageHeaders, 
                        TaskSchema.IsComplete, 
                        TaskSchema.IsRecurring, 
                        ItemSchema.IsReminderSet, 
                        ItemSchema.IsResend, 
                        ItemSchema.IsSubmitted,
                        TaskSchema.IsTeamTask,
                        ItemSchema.IsUnmodified, 
                        ItemSchema.LastModifiedTime, 
                        TaskSchema.Mileage,
                        TaskSchema.Mode, 
                        ItemSchema.NormalizedBody, 
                        TaskSchema.Owner,
                        TaskSchema.PercentComplete, 
                        TaskSchema.TotalWork,
                        TaskSchema.Recurrence,
                        ItemSchema.ReminderDueBy,
                        ItemSchema.ReminderMinutesBeforeStart, 
                        ItemSchema.RetentionDate, 
                        ItemSchema.Sensitivity,
                        ItemSchema.Size, 
                        TaskSchema.StartDate,
                        TaskSchema.Status,
                        TaskSchema.StatusDescription,
                        ItemSchema.Subject, 
                        ItemSchema.TextBody, 
                        ItemSchema.MimeContent
                    };
                PropertySet dpPropertySetFirstClassProperties = null;
                try
                {
                    dpPropertySetFirstClassProperties = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, thePropertySet);
                }
                catch (Exception exce)
                {
                }
                // Direct cast. A non-Task item throws into the outer catch and the method returns
                // false.
                task = (Microsoft.Exchange.WebServices.Data.Task)p_obj_Item;
                try
                {
                    if (CommonFlags.IsStop)
                        return false;
                    task.Load(dpPropertySetFirstClassProperties);
                }
                catch (ServiceVersionException svEx)
                {                  
                }         

                // After a swallowed version error, conversion continues with whatever the item
                // already held. Most reads below have no try of their own, so an unloaded property
                // throws into the outer catch.
                TaskID objTaskID = new TaskID(folderId.m_objMailboxId.m_strReaderID,
                                     folderId.m_objMailboxId.m_strMailboxID,
                                     folderId.m_strFolderID, Guid.NewGuid().ToString());


                objTask = new TaskItem();
                objTask.m_objIPMClassType = IPMClassType.ipmTask;
                objTask.Task_ID = objTaskID;

                // Subject, CC and To are read through the base Item reference, which is the same
                // object as task. Empty strings are skipped.
                if (!string.IsNullOrEmpty(p_obj_Item.Subject))
                {
                    objTask.Subject = p_obj_Item.Subject;
                }
                
                if (!string.IsNullOrEmpty(p_obj_Item.DisplayCc))
                {
                    objTask.CC = p_obj_Item.DisplayCc;
                }

                if (!string.IsNullOrEmpty(p_obj_Item.DisplayTo))
                {
                    objTask.To = p_obj_Item.DisplayTo;
                }
                
                // Nullable task dates are copied only when they have a value other than MinValue.
                if (task.StartDate.HasValue && task.StartDate != DateTime.MinValue)
                {
                    objTask.StartDate = task.StartDate.Value;
                }
                if (task.DueDate.HasValue && task.DueDate != DateTime.MinValue)
                {
                    objTask.DueDate = task.DueDate.Value;
                }
                if (task.CompleteDate.HasValue && task.CompleteDate != DateTime.MinValue)
                {
                    objTask.DateCompleted = task.CompleteDate.Value;
                }
                try
                {
                    if (task.IsComplete)
                        objTask.Complete = true;
                }
                catch (Exception exc)
                {
                }
                // A case-sensitive 'HTML' check on the body type name decides between HTMLBody and
                // Body.
                if (task.Body != null)
                    if (task.Body.BodyType.ToString() == "HTML")
                        objTask.HTMLBody = task.Body.ToString().TrimStart();
                    else
                        objTask.Body = task.Body.Text;

                // Categories become 'A;B': each gets a trailing ';' and TrimEnd removes the last
                // one.
                if (task.Categories != null && task.Categories.Count > 0)
                {
                    foreach(String cat in task.Categories)
                    {
                         objTask.Categories = objTask.Categories + cat + ";";
                    }
                    objTask.Categories = objTask.Categories.TrimEnd(';');
                }

                // Importance and Sensitivity are direct int casts of the EWS enums here.
                objTask.Importance = (int)task.Importance;
                
                // PercentComplete is a double in EWS, and the cast truncates: 37.9 becomes 37.
                objTask.PercentComplete = (int) task.PercentComplete;
                try
                {
                    if (task.IsReminderSet)
                    {
                        try
                        {
                            objTask.ReminderSet = task.IsReminderSet;
                            // A concrete due time wins. Only when ReminderDueBy is MinValue are
                            // the minutes before start copied instead.
                            if (DateTime.MinValue != task.ReminderDueBy)
                                objTask.ReminderTime = task.ReminderDueBy;
                            else
                                objTask.ReminderMinutesBeforeStart = task.ReminderMinutesBeforeStart;
                        }
                        catch (Exception exc)
                        { }
                    }
                }
                catch (Exception exc)
                {
                }

                objTask.Sensitivity = (int)task.Sensitivity;

                // Status is matched by enum name. An unrecognised name leaves the TaskItem
                // default.
                switch (task.Status.ToString())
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
                    default:
                        break;
                }

                if (task.ActualWork != null)
                {
                    // Work values are nullable and copied only when present.
                    objTask.ActualWork = (int)task.ActualWork;
                }

                if (task.TotalWork != null)
                {
                    objTask.TotalWork = (int)task.TotalWork;
                }

                if (!string.IsNullOrEmpty(task.BillingInformation))
                {
                    objTask.BillingInformation = task.BillingInformation;
                }

                if(!string.IsNullOrEmpty(task.Mileage))
                {
                    objTask.Mileage = task.Mileage;
                }

                if (task.Companies != null && task.Companies.Count > 0)
                {
                    foreach(String comp in task.Companies)
                    {
                         objTask.Companies = objTask.Companies + comp + ";";
                    }
                    // Companies become 'A;B' with the same trailing-separator trim.
                    objTask.Companies = objTask.Companies.TrimEnd(';');
                }

                if (!string.IsNullOrEmpty(task.Owner))
                {
                    objTask.Owner = task.Owner;
                }

                // The same pattern-name switch as for appointments, but without duration or
                // RecurrenceType. The monthly variants here add NoEndDate for the case with
                // neither an end date nor an occurrence count.
                if (task.Recurrence != null)
                {
                    Recurrence objRecurrence = new Recurrence();
                    String sType = task.Recurrence.GetType().Name;
                    switch (sType)
                    {
                        case "DailyPattern":
                            objRecurrence.RecurrencePattern = RecType.Daily;
                            objRecurrence.RecurrenceStartDate = task.Recurrence.StartDate;
                            if (task.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)task.Recurrence.EndDate;
                            }
                            Daily objDaily = new Daily();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern objDailyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.DailyPattern)
                                        task.Recurrence;
                                if (objDailyPattern != null)
                                {
                                    objDaily.Interval = objDailyPattern.Interval;
                                    if (objDailyPattern.NumberOfOccurrences != null)
                                        objDaily.Occurrence = (int)objDailyPattern.NumberOfOccurrences;
                                    if (objDailyPattern.HasEnd && objDailyPattern.EndDate != null)
                                    {
                                        objDaily.EndBy = true;
                                    }
                                    else
                                    {
                                        objDaily.EndAfter = true;
                                    }
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.DailyRecurrence = objDaily;
                            break;

                        case "WeeklyPattern":
                            objRecurrence.RecurrencePattern = RecType.Weekly;
                            objRecurrence.RecurrenceStartDate = task.Recurrence.StartDate;
                            if (task.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)task.Recurrence.EndDate;
                            }
                            Weekly objWeekly = new Weekly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern objWeeklyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.WeeklyPattern)
                                        task.Recurrence;
                                if (objWeeklyPattern != null)
                                {
                                    objWeekly.Interval = objWeeklyPattern.Interval;
                                    if (objWeeklyPattern.NumberOfOccurrences != null)
                                        objWeekly.Occurrence = (int)objWeeklyPattern.NumberOfOccurrences;
                                    if (objWeeklyPattern.HasEnd && objWeeklyPattern.EndDate != null)
                                        objWeekly.EndBy = true;
                                    else
                                        objWeekly.EndAfter = true;
                                    if (objWeeklyPattern.DaysOfTheWeek != null && objWeeklyPattern.DaysOfTheWeek.Count > 0)
                                    {
                                        foreach (DayOfTheWeek objDOW in objWeeklyPattern.DaysOfTheWeek)
                                        {
                                            objWeekly.WeekDays = objWeekly.WeekDays + objDOW.ToString() + ";";
                                        }
                                    }
                                }
                            }
                            catch (Exception objEx)
                            {

                            }
                            objRecurrence.WeeklyRecurrence = objWeekly;
                            break;

                        case "MonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Monthly;
                            objRecurrence.RecurrenceStartDate = task.Recurrence.StartDate;
                            if (task.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)task.Recurrence.EndDate;
                            }
                            Monthly objMonthly = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern objMonthlyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.MonthlyPattern)
                                        task.Recurrence;
                                if (objMonthlyPattern != null)
                                {
                                    objMonthly.Interval = objMonthlyPattern.Interval;
                                    if (objMonthlyPattern.NumberOfOccurrences != null)
                                        objMonthly.Occurrence = (int)objMonthlyPattern.NumberOfOccurrences;
                                    // Three-way end style: an end date gives EndBy, otherwise an
                                    // occurrence count gives EndAfter, and neither gives
                                    // NoEndDate.
                                    if (objMonthlyPattern.HasEnd && objMonthlyPattern.EndDate != null)
                                        objMonthly.EndBy = true;
                                    else if (objMonthlyPattern.NumberOfOccurrences != null)
                                        objMonthly.EndAfter = true;
                                    else
                                        objMonthly.NoEndDate = true;
                                    objMonthly.DayOfMonth = objMonthlyPattern.DayOfMonth.ToString();
                                    objMonthly.RecSubType = RecSubType.Day;
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.MonthlyRecurrence = objMonthly;
                            break;

                        case "RelativeMonthlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Monthly;
                            objRecurrence.RecurrenceStartDate = task.Recurrence.StartDate;
                            if (task.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)task.Recurrence.EndDate;
                            }
                            Monthly objMonthly1 = new Monthly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern objMonthlyPattern1 =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeMonthlyPattern)
                                        task.Recurrence;
                                if (objMonthlyPattern1 != null)
                                {
                                    objMonthly1.Interval = objMonthlyPattern1.Interval;
                                    if (objMonthlyPattern1.NumberOfOccurrences != null)
                                        objMonthly1.Occurrence = (int)objMonthlyPattern1.NumberOfOccurrences;
                                    if (objMonthlyPattern1.HasEnd && objMonthlyPattern1.EndDate != null)
                                        objMonthly1.EndBy = true;
                                    else if (objMonthlyPattern1.NumberOfOccurrences != null)
                                        objMonthly1.EndAfter = true;
                                    else
                                        objMonthly1.NoEndDate = true;
                                    objMonthly1.Week_Day = objMonthlyPattern1.DayOfTheWeek.ToString();
                                    objMonthly1.Week = (int)objMonthlyPattern1.DayOfTheWeekIndex;
                                    objMonthly1.RecSubType = RecSubType.Week_Day;
                                }
                            }
                            catch (Exception objEx)
                            {

                            }
                            objRecurrence.MonthlyRecurrence = objMonthly1;
                            break;

                        case "YearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Yearly;
                            objRecurrence.RecurrenceStartDate = task.Recurrence.StartDate;
                            if (task.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)task.Recurrence.EndDate;
                            }
                            Yearly objYearly = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern objYearlyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.YearlyPattern)
                                        task.Recurrence;
                                if (objYearlyPattern != null)
                                {
                                    if (objYearlyPattern.NumberOfOccurrences != null)
                                        objYearly.Occurrence = (int)objYearlyPattern.NumberOfOccurrences;
                                    if (objYearlyPattern.HasEnd && objYearlyPattern.EndDate != null)
                                        objYearly.EndBy = true;
                                    else
                                        objYearly.EndAfter = true;
                                    objYearly.DayOfMonth = objYearlyPattern.DayOfMonth.ToString();
                                    objYearly.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly.RecSubType = RecSubType.Day;
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.YearlyRecurrence = objYearly;
                            break;

                        case "RelativeYearlyPattern":
                            objRecurrence.RecurrencePattern = RecType.Yearly;
                            objRecurrence.RecurrenceStartDate = task.Recurrence.StartDate;
                            if (task.Recurrence.EndDate != null)
                            {
                                objRecurrence.RecurrenceEndDate =
                                    (DateTime)task.Recurrence.EndDate;
                            }
                            Yearly objYearly1 = new Yearly();
                            try
                            {
                                Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern objYearlyPattern =
                                    (Microsoft.Exchange.WebServices.Data.Recurrence.RelativeYearlyPattern)
                                        task.Recurrence;
                                if (objYearlyPattern != null)
                                {
                                    if (objYearlyPattern.NumberOfOccurrences != null)
                                        objYearly1.Occurrence = (int)objYearlyPattern.NumberOfOccurrences;
                                    if (objYearlyPattern.HasEnd && objYearlyPattern.EndDate != null)
                                        objYearly1.EndBy = true;
                                    else
                                        objYearly1.EndAfter = true;
                                    objYearly1.WeekDaysEnum = (WeekDays)objYearlyPattern.DayOfTheWeek;
                                    objYearly1.WeekEnum = (Weeks)objYearlyPattern.DayOfTheWeekIndex;
                                    objYearly1.MonthOfYearEnum = objYearlyPattern.Month;
                                    objYearly1.RecSubType = RecSubType.Week_Day;
                                }
                            }
                            catch (Exception objEx)
                            {
                            }
                            objRecurrence.YearlyRecurrence = objYearly1;
                            break;
                    }
                    // Marked recurring after the switch even if no case matched.
                    objTask.IsRecurring = true;
                    objTask.ObjectRecurrence = objRecurrence;
                }


                // Task attachments are downloaded in every mode.
                if (task.Attachments != null
                    && task.Attachments.Count > 0)
                {
                    objTask.Attachments = new ArrayList();


                    foreach (Microsoft.Exchange.WebServices.Data.Attachment
                        objAttachmentExch in task.Attachments)
                    {

                        if (CommonFlags.IsStop)
                        {
                            break;
                        }

                        try
                        {
                            AttachmentID objAttachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                                 folderId.m_objMailboxId.m_strMailboxID,
                                                 folderId.m_strFolderID,
                                                 objTaskID.strTaskID,
                                                 System.Guid.NewGuid().ToString());
                            Attachment objAttachment = new Attachment();
                            if (objAttachment != null)
                            {
                                
                                objAttachment.Hidden = objAttachmentExch.IsInline;
                              
                                objAttachment.LastModificationTime = objAttachmentExch.LastModifiedTime;

                                objAttachment.PathName = objAttachmentExch.ContentLocation;
                                objAttachment.FileName = objAttachmentExch.Name;
                                objAttachment.DisplayName = objAttachmentExch.Name;
                                objAttachment.FileSize = objAttachmentExch.Size;
                                objAttachment.Extension = Path.GetExtension(objAttachmentExch.Name);
                                try
                                {
                                    if (string.IsNullOrEmpty(objAttachment.Extension))
                                    {
                                        if (!string.IsNullOrEmpty(objAttachmentExch.ContentType) && objAttachmentExch.ContentType.ToLower().Contains("message"))
                                        {
                                            objAttachment.Extension = ".msg";
                                        }
                                    }
                                }
                                catch (Exception objEx)
                                {
                                }

                                FileAttachment attachment = null;
                                attachment = objAttachmentExch as FileAttachment;

                                objAttachment.Attachment_ID = objAttachID;

                                TheradAttachmentData tad = new TheradAttachmentData();
                                tad.attachmentName = objAttachmentExch.Name;
                                tad.tmppath = m_DestinationTempPath;
                                tad.objFileAttach = attachment;
                                tad.objAttachID = objAttachID;
                                tad.attachment = objAttachment;
                                tad.username = p_username;

                                string AttachmentPath = null;
                                saveattachment(objAttachmentExch.Name, m_DestinationTempPath, objAttachmentExch, objAttachID, objAttachment, p_username, ref AttachmentPath);
                                if (m_downloadParams == null || (m_downloadParams.m_objGetParams == null || m_downloadParams.m_objGetParams.AttachFilter == null || !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll))
                                {
                                    if (File.Exists(AttachmentPath))
                                    {
                                        objAttachment.AsArray = System.IO.File.ReadAllBytes(AttachmentPath);
                                        try { System.IO.File.Delete(AttachmentPath); }
                                        catch (Exception exc1) { }
                                    }
                                }
                                else
                                {
                                    if (File.Exists(AttachmentPath))
                                    {
                                        try { System.IO.File.Delete(AttachmentPath); }
                                        catch (Exception exc1) { }
                                    }
                                }
                                attachment = null;
                                objTask.Attachments.Add(objAttachment);
                            }
                        }
                        catch (Exception objEx)
                        {
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task():: InsideForeach  Attachments :: ", objEx);
                            ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
                        }

                    }
                }

                if (objTask != null)
                {
                    if (eveTaskFound != null)
                    {
                        eveTaskFound(objTask);
                        retStatus = true;
                        // The notification runs under the same delegate lock as the appointment
                        // and mail paths.
                        lock (eventUpdateDownloadedItemsID)
                        {
                            if (eventUpdateDownloadedItemsID != null && retStatus)
                                eventUpdateDownloadedItemsID(retStatus, task.Id.ToString());
                        }
                    }
                }
                // Set unconditionally once conversion reaches this point.
                retStatus = true;

            }
            catch (Exception objEx)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Task()::", objEx);
                
                ExceptionLogger.logError("Stack Trace :: " + objEx.StackTrace, null);
            }
            return retStatus;
        }
        #endregion
        /// <summary>
        /// IDisposable implementation. The body releases nothing, so disposing leaves the events
        /// and fields as they were.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (this!=null)
                {
                }
            }
            catch (Exception eg)
            {
            }
        }

        /// <summary>
        /// Sets the log prefix and clears the configuration fields. Callers must assign
        /// m_DestinationTempPath and m_downloadParams, and attach handlers, before calling the
        /// Retrive methods.
        /// </summary>
        public DownloadO365Mails()
        {
            m_ClassName = "DownloadO365Mails";
            m_ConnectionError = false;
            m_strReaderID = null;
            m_strMailboxID = null;
            m_DestinationTempPath = null;
            m_downloadParams = null;
        }
    }
}
