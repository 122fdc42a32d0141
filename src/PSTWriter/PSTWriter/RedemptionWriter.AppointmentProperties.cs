/*
 * Copies one appointment from the program's own message model into a new appointment created in a
 * Redemption RDO folder, and saves it there. The single method first creates the target item and
 * copies scalar fields, skipping dates that hold DateTime.MinValue or DateTime.MaxValue. It then
 * writes attachments, either through a temporary file or through the embedded-item helper. Finally
 * it describes recurrence in one of three ways (raw named properties, an RDORecurrencePattern, or
 * nothing) before saving. Every save uses the same loop, which retries on a disk-full error while
 * DiskFullContinue stays true. The item and folder COM wrappers are released on exit.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.SysWriterCommon;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Redemption;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region Helper Functions

        /// <summary>
        /// Builds a new appointment in p_RdoFolder from p_AppointmentItem and returns whether the
        /// final save succeeded. bool_Status starts true. It becomes false when an exception
        /// reaches the outer catch, when a save fails for a reason other than lack of disk, when
        /// the disk-full retry loop ends without a successful save, when a monthly or yearly
        /// recurrence lacks its detail object, or when the relative-monthly branch throws. Failures
        /// while copying fields or adding single attachments are only logged and do not change the
        /// result. The method releases the folder wrapper it was given, so the caller should treat
        /// that wrapper as consumed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        bool setProperties(TORTEZA.SysMessagingItems.AppointmentItem p_AppointmentItem, RDOFolder p_RdoFolder)
        {
            #region Variables Declaration
            // Passed to every LogError call so log entries from this method can be told apart.
            string methodName = "setProperties";
            // Starts true and is overwritten only on the failure paths and by the save loops. A
            // path that never runs a save body leaves it at true.
            bool bool_Status = true;
            // The new target item. It is released in the finally block whether or not the copy
            // succeeds.
            RDOAppointmentItem rdoAppointmentItem = null;
            // Filled only on the recurrence-pattern route and released at the end of that route.
            RDORecurrencePattern objRecPattern = null;
            // Holds the caller's folder so the finally block can release it.
            RDOFolder Folder = null;
            AppointmentItem objTortezaAppointmentItem = null;
            Recurrence objTortezaRecurrenceItem = null;
            #endregion
            try
            {
                #region Creating rdoAppoinmentItem
                // Working copies of both parameters. Later code reads only these locals.
                Folder = p_RdoFolder;
                objTortezaAppointmentItem = p_AppointmentItem;

                // Adds a fresh appointment to the folder's Items collection. An exception here
                // goes straight to the outer catch, so nothing is saved and the method returns
                // false.
                rdoAppointmentItem = (RDOAppointmentItem)Folder.Items.Add(rdoItemType.olAppointmentItem);
                #endregion
                #region try to setProperties
                // A failure in any assignment below abandons the remaining assignments in this
                // block. The item still continues on to attachments and saving, with whatever
                // fields were set before the failure.
                try
                {


                    // The message class is set explicitly rather than left to whatever the Add
                    // call produced.
                    rdoAppointmentItem.MessageClass = "IPM.Appointment";

                    rdoAppointmentItem.AlternateRecipientAllowed = objTortezaAppointmentItem.AlternateRecipientAllowed;
                    rdoAppointmentItem.AutoForwarded = objTortezaAppointmentItem.AutoForwarded;
                    rdoAppointmentItem.BCC = objTortezaAppointmentItem.BCC;

                    rdoAppointmentItem.BillingInformation = objTortezaAppointmentItem.BillingInformation;
                    // Body, HTMLBody and RTFBody are each written only when the source value is
                    // non-null, so a missing representation does not overwrite one the item
                    // already has. They are applied in the order Body, HTMLBody, RTFBody.
                    if (objTortezaAppointmentItem.Body != null)
                    {
                        rdoAppointmentItem.Body = objTortezaAppointmentItem.Body;
                    }
                    rdoAppointmentItem.BodyFormat = objTortezaAppointmentItem.BodyFormat;
                    // A numeric cast with no range check. The source's BusyStatus numbering must
                    // match rdoBusyStatus, or an out-of-range value is passed through unchanged.
                    rdoAppointmentItem.BusyStatus = (rdoBusyStatus)objTortezaAppointmentItem.BusyStatus;
                    // Categories sits in its own try so that a rejected category value is logged
                    // and the remaining fields are still copied.
                    try
                    {
                        rdoAppointmentItem.Categories = objTortezaAppointmentItem.Categories;
                    }
                    catch (Exception exCategories)
                    {
                        m_objLogFile.LogError("RedemptionWriter", methodName, "error in setting categories", exCategories);
                    }

                    // CC is written again further down from OptionalAttendees. That later
                    // assignment is the one that remains on the item.
                    rdoAppointmentItem.CC = objTortezaAppointmentItem.CC;
                    rdoAppointmentItem.Companies = objTortezaAppointmentItem.Companies;

                    rdoAppointmentItem.ConferenceServerAllowExternal = objTortezaAppointmentItem.ConferenceServerAllowExternal;
                    rdoAppointmentItem.ConferenceServerPassword = objTortezaAppointmentItem.ConferenceServerPassword;
                    rdoAppointmentItem.ConversationTopic = objTortezaAppointmentItem.ConversationTopic;

                    // DateTime.MinValue and DateTime.MaxValue are both treated as "not set". The
                    // same two-sided guard is repeated for every date below, so an unset source
                    // date leaves the target's own value in place.
                    if (objTortezaAppointmentItem.DeferredDeliveryTime != DateTime.MaxValue && objTortezaAppointmentItem.DeferredDeliveryTime != DateTime.MinValue)
                    {
                        rdoAppointmentItem.DeferredDeliveryTime = objTortezaAppointmentItem.DeferredDeliveryTime;
                    }


                    rdoAppointmentItem.DeleteAfterSubmit = objTortezaAppointmentItem.DeleteAfterSubmit;

                    rdoAppointmentItem.DownloadPictures = objTortezaAppointmentItem.DownloadPictures;

                    // The end-time-zone and UTC variants are written here, but the plain Start and
                    // End are written much later. When several of these are present, the local
                    // Start and End values are the last to be applied.
                    if (objTortezaAppointmentItem.EndInEndTimeZone != DateTime.MinValue && objTortezaAppointmentItem.EndInEndTimeZone != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.EndInEndTimeZone = objTortezaAppointmentItem.EndInEndTimeZone;
                    }
                    if (objTortezaAppointmentItem.EndUTC != DateTime.MinValue && objTortezaAppointmentItem.EndUTC != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.EndUTC = objTortezaAppointmentItem.EndUTC;
                    }

                    if (objTortezaAppointmentItem.FlagDueBy != DateTime.MinValue && objTortezaAppointmentItem.FlagDueBy != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.FlagDueBy = objTortezaAppointmentItem.FlagDueBy;
                    }
                    // Flag fields are copied straight across. FlagDueBy above is the only flag
                    // value that is range-guarded.
                    rdoAppointmentItem.FlagIcon = objTortezaAppointmentItem.FlagIcon;

                    objTortezaAppointmentItem.FlagRequest = objTortezaAppointmentItem.FlagRequest;




                    rdoAppointmentItem.FlagStatus = objTortezaAppointmentItem.FlagStatus;


                    rdoAppointmentItem.GlobalAppointmentID = objTortezaAppointmentItem.GlobalAppointmentID;

                    rdoAppointmentItem.HidePaperClip = objTortezaAppointmentItem.HidePaperClip;


                    if (objTortezaAppointmentItem.HTMLBody != null)
                    {
                        rdoAppointmentItem.HTMLBody = objTortezaAppointmentItem.HTMLBody;
                    }
                    // Importance is copied only when it lies in 0 to 2. For example, a source
                    // value of 3 or -1 is ignored and the item keeps its default importance.
                    if (objTortezaAppointmentItem.Importance >= 0 && objTortezaAppointmentItem.Importance <= 2)
                    {
                        rdoAppointmentItem.Importance = objTortezaAppointmentItem.Importance;
                    }

                    // The codepage is copied as given. No validation is applied to it.
                    rdoAppointmentItem.InternetCodepage = objTortezaAppointmentItem.InternetCodepage;

                    rdoAppointmentItem.IsOnlineMeeting = objTortezaAppointmentItem.IsOnlineMeeting;

                    rdoAppointmentItem.Location = objTortezaAppointmentItem.Location;

                    // Like BusyStatus, MeetingStatus and NetMeetingType are plain numeric casts
                    // into the library's enums.
                    rdoAppointmentItem.MeetingStatus = (rdoMeetingStatus)objTortezaAppointmentItem.MeetingStatus;
                    rdoAppointmentItem.MeetingWorkspaceURL = objTortezaAppointmentItem.MeetingWorkspaceURL;
                    rdoAppointmentItem.Mileage = objTortezaAppointmentItem.Mileage;

                    rdoAppointmentItem.NetMeetingAutoStart = objTortezaAppointmentItem.NetMeetingAutoStart;
                    rdoAppointmentItem.NetMeetingDocPathName = objTortezaAppointmentItem.NetMeetingDocPathName;
                    rdoAppointmentItem.NetMeetingOrganizerAlias = objTortezaAppointmentItem.NetMeetingOrganizerAlias;
                    rdoAppointmentItem.NetMeetingServer = objTortezaAppointmentItem.NetMeetingServer;
                    rdoAppointmentItem.NetMeetingType = (rdoNetMeetingType)objTortezaAppointmentItem.NetMeetingType;
                    rdoAppointmentItem.NetShowURL = objTortezaAppointmentItem.NetShowURL;

                    rdoAppointmentItem.NoAging = objTortezaAppointmentItem.NoAging;
                    rdoAppointmentItem.OptionalAttendees = objTortezaAppointmentItem.OptionalAttendees;

                    rdoAppointmentItem.OriginatorDeliveryReportRequested = objTortezaAppointmentItem.OriginatorDeliveryReportRequested;




                    // Receipt and received-by fields are copied verbatim. Only ReceivedTime is
                    // guarded against the unset sentinels.
                    rdoAppointmentItem.ReadReceiptRequested = objTortezaAppointmentItem.ReadReceiptRequested;
                    rdoAppointmentItem.ReceivedByEntryID = objTortezaAppointmentItem.ReceivedByEntryID;
                    rdoAppointmentItem.ReceivedByName = objTortezaAppointmentItem.ReceivedByName;
                    rdoAppointmentItem.ReceivedOnBehalfOfEntryID = objTortezaAppointmentItem.ReceivedOnBehalfOfEntryID;
                    rdoAppointmentItem.ReceivedOnBehalfOfName = objTortezaAppointmentItem.ReceivedOnBehalfOfName;
                    if (objTortezaAppointmentItem.ReceivedTime != DateTime.MinValue && objTortezaAppointmentItem.ReceivedTime != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.ReceivedTime = objTortezaAppointmentItem.ReceivedTime;
                    }

                    rdoAppointmentItem.RecipientReassignmentProhibited = objTortezaAppointmentItem.RecipientReassignmentProhibited;

                    // Reminder fields are copied only when the source has a reminder set.
                    // Otherwise the new item keeps the library's default reminder settings.
                    if (objTortezaAppointmentItem.ReminderSet)
                    {
                        // The empty catch drops any reminder error silently. One failing reminder
                        // field also skips the reminder fields after it, with no log entry.
                        try
                        {
                            rdoAppointmentItem.ReminderMinutesBeforeStart = objTortezaAppointmentItem.ReminderMinutesBeforeStart;
                            rdoAppointmentItem.ReminderOverrideDefault = objTortezaAppointmentItem.ReminderOverrideDefault;
                            rdoAppointmentItem.ReminderPlaySound = objTortezaAppointmentItem.ReminderPlaySound;
                            rdoAppointmentItem.ReminderSet = objTortezaAppointmentItem.ReminderSet;
                            rdoAppointmentItem.ReminderSoundFile = objTortezaAppointmentItem.ReminderSoundFile;

                            if (objTortezaAppointmentItem.ReminderTime != DateTime.MinValue && objTortezaAppointmentItem.ReminderTime != DateTime.MaxValue)
                            {
                                rdoAppointmentItem.ReminderMinutesBeforeStart = objTortezaAppointmentItem.ReminderMinutesBeforeStart;
                            }
                        }
                        catch (Exception) { }
                    }

                    // ReplyTime follows the same unset-date rule as the other dates.
                    if (objTortezaAppointmentItem.ReplyTime != DateTime.MinValue && objTortezaAppointmentItem.ReplyTime != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.ReplyTime = objTortezaAppointmentItem.ReplyTime;
                    }

                    // When an organizer address is present, it is added to the recipients as an
                    // originator with address type SMTP. The display-name argument is an empty
                    // string.
                    if (!String.IsNullOrEmpty(objTortezaAppointmentItem.Organizer))
                    {
                        RDORecipient Reciepient = rdoAppointmentItem.Recipients.AddEx(objTortezaAppointmentItem.Organizer, "", "SMTP", rdoMailRecipientType.olOriginator);
                        // The new recipient is looked up again through the collection by its
                        // Index, and the numeric property tag 0x5FFD0003 is set to 3 on that
                        // entry.
                        rdoAppointmentItem.Recipients[Reciepient.Index].set_Fields(0x5FFD0003, 3);
                    }

                    // Required attendees become To and optional attendees become CC. This replaces
                    // the CC value copied earlier.
                    rdoAppointmentItem.To = objTortezaAppointmentItem.RequiredAttendees;
                    rdoAppointmentItem.CC = objTortezaAppointmentItem.OptionalAttendees;

                    // Resources is taken directly from the source. It is not added to the
                    // recipient list here.
                    rdoAppointmentItem.Resources = objTortezaAppointmentItem.Resources;

                    rdoAppointmentItem.ResponseRequested = objTortezaAppointmentItem.ResponseRequested;
                    if (objTortezaAppointmentItem.RTFBody != null)
                    {
                        rdoAppointmentItem.RTFBody = objTortezaAppointmentItem.RTFBody;

                    }

                    // Sender and sent-on-behalf fields are copied as given, with no check that the
                    // address, type and entry ID agree with each other.
                    rdoAppointmentItem.SendAsICal = objTortezaAppointmentItem.SendAsICal;
                    rdoAppointmentItem.SenderEmailAddress = objTortezaAppointmentItem.SenderEmailAddress;
                    rdoAppointmentItem.SenderEmailType = objTortezaAppointmentItem.SenderEmailType;
                    rdoAppointmentItem.SenderEntryID = objTortezaAppointmentItem.SenderEntryID;
                    rdoAppointmentItem.SenderName = objTortezaAppointmentItem.SenderName;
                    rdoAppointmentItem.Sensitivity = objTortezaAppointmentItem.Sensitivity;

                    if (objTortezaAppointmentItem.SentOn != DateTime.MinValue && objTortezaAppointmentItem.SentOn != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.SentOn = objTortezaAppointmentItem.SentOn;
                    }

                    rdoAppointmentItem.SentOnBehalfOfEmailAddress = objTortezaAppointmentItem.SentOnBehalfOfEmailAddress;
                    rdoAppointmentItem.SentOnBehalfOfEmailType = objTortezaAppointmentItem.SentOnBehalfOfEmailType;
                    rdoAppointmentItem.SentOnBehalfOfEntryID = objTortezaAppointmentItem.SentOnBehalfOfEntryID;
                    rdoAppointmentItem.SentOnBehalfOfName = objTortezaAppointmentItem.SentOnBehalfOfName;

                    // The start-time-zone and UTC starts are applied before the plain Start and
                    // End below.
                    if (objTortezaAppointmentItem.StartInStartTimeZone != DateTime.MinValue && objTortezaAppointmentItem.StartInStartTimeZone != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.StartInStartTimeZone = objTortezaAppointmentItem.StartInStartTimeZone;
                    }
                    if (objTortezaAppointmentItem.StartUTC != DateTime.MinValue && objTortezaAppointmentItem.StartUTC != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.StartUTC = objTortezaAppointmentItem.StartUTC;
                    }
                    // Start is set before End. Both follow the unset-date rule, so either one can
                    // be skipped independently.
                    if (objTortezaAppointmentItem.Start != DateTime.MinValue && objTortezaAppointmentItem.Start != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.Start = objTortezaAppointmentItem.Start;
                    }
                    if (objTortezaAppointmentItem.End != DateTime.MinValue && objTortezaAppointmentItem.End != DateTime.MaxValue)
                    {
                        rdoAppointmentItem.End = objTortezaAppointmentItem.End;
                    }

                    rdoAppointmentItem.Duration = rdoAppointmentItem.Duration;
                    // AllDayEvent is applied after Start and End have been set.
                    rdoAppointmentItem.AllDayEvent = objTortezaAppointmentItem.AllDayEvent;

                    // The last plain fields copied. The voting options and voting response are
                    // taken as given.
                    rdoAppointmentItem.Subject = objTortezaAppointmentItem.Subject;
                    rdoAppointmentItem.UnRead = objTortezaAppointmentItem.UnRead;
                    rdoAppointmentItem.VotingOptions = objTortezaAppointmentItem.VotingOptions;
                    rdoAppointmentItem.VotingResponse = objTortezaAppointmentItem.VotingResponse;
                }
                catch (Exception e)
                {
                    // Logs the exception and carries on. A partly filled item still reaches the
                    // attachment and save steps.
                    m_objLogFile.LogError("RedemptionWriter", methodName, " Exception : in Propert assigning" + e);
                }
                #endregion

                #region For attachment
                // objRdoAttachment keeps the most recently created attachment across loop
                // iterations and is also handed by ref to the embedded helper. It is released
                // once, after the loop ends.
                RDOAttachment objRdoAttachment = null;
                RDOAttachments rdoAttachments = null;
                // A null or empty attachment list skips this whole section.
                if (objTortezaAppointmentItem.Attachments != null && objTortezaAppointmentItem.Attachments.Count > 0)
                {
                    for (int i = 0; i < objTortezaAppointmentItem.Attachments.Count; i++)
                    {
                        try
                        {
                            // The list element is cast to the model's Attachment type. An element
                            // of any other type throws, is logged by the per-attachment catch, and
                            // the loop moves on.
                            TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)objTortezaAppointmentItem.Attachments[i];
                            if (objAttachment != null)
                            {

                                #region For non-embeded attachment

                                // Plain files and OLE objects both take the temporary-file route,
                                // even when an OLE object is also flagged as embedded. Only
                                // embedded items that are not OLE objects go to the embedded
                                // helper below.
                                if (!objAttachment.IsEmbeded || objAttachment.IsOLEObject)
                                {
                                    string TempPath = m_strTempFolderPath;
                                    if (objAttachment.FileName != null)
                                    {
                                        // NUL, carriage-return and line-feed characters are
                                        // stripped from the source attachment's FileName in place.
                                        // The cleaned name is used both for the temp path and as
                                        // the name passed to Add.
                                        objAttachment.FileName = objAttachment.FileName.Replace("\0", "");
                                        objAttachment.FileName = objAttachment.FileName.Replace("\r", "");
                                        objAttachment.FileName = objAttachment.FileName.Replace("\n", "");
                                    }
                                    // Picks the temp file name by priority: FileName, then
                                    // DisplayName, then "Sys_Recovered" plus Extension, then plain
                                    // "Sys_Recovered". For example, if FileName is null,
                                    // DisplayName is empty and Extension is ".pdf", the name
                                    // becomes "Sys_Recovered.pdf".
                                    string strFileName = string.Empty;
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    {
                                        strFileName = objAttachment.FileName;
                                    }
                                    else if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                    {
                                        strFileName = objAttachment.DisplayName;
                                    }
                                    else if (!string.IsNullOrEmpty(objAttachment.Extension))
                                    {
                                        strFileName = "Sys_Recovered" + objAttachment.Extension;
                                    }
                                    else
                                    {
                                        strFileName = "Sys_Recovered";
                                    }
                                    // The chosen name is passed through removeInvalidChar before
                                    // it becomes part of a file path.
                                    strFileName = removeInvalidChar(strFileName);
                                    // All three branches build the same path, the temp folder plus
                                    // the platform separator plus the cleaned name. For example,
                                    // "tmp" and "a.txt" give "tmp" + separator + "a.txt".
                                    if (!string.IsNullOrEmpty(objAttachment.FileName))
                                    {
                                        TempPath = TempPath + System.IO.Path.DirectorySeparatorChar + strFileName;
                                    }
                                    else if (!string.IsNullOrEmpty(objAttachment.DisplayName))
                                    {
                                        TempPath = TempPath + System.IO.Path.DirectorySeparatorChar + strFileName;
                                    }
                                    else
                                    {
                                        TempPath = TempPath + System.IO.Path.DirectorySeparatorChar + strFileName;
                                    }
                                    // The attachment's bytes are written to the temp path,
                                    // replacing any file already there with that name.
                                    byte[] _MyByteArray = objAttachment.AsArray;

                                    System.IO.File.WriteAllBytes(TempPath, _MyByteArray);

                                    // The collection wrapper is fetched fresh for each attachment
                                    // and released in the finally block below.
                                    rdoAttachments = rdoAppointmentItem.Attachments;
                                    // A by-value attachment is positioned at its loop index i,
                                    // while an OLE attachment uses its own Position. Both receive
                                    // the cleaned FileName as display name, which may be null when
                                    // the name came from DisplayName or Extension instead.
                                    if (!objAttachment.IsOLEObject)
                                    {
                                        objRdoAttachment = rdoAttachments.Add(TempPath, rdoAttachmentType.olByValue/*1*/, i, objAttachment.FileName);
                                    }
                                    else if (objAttachment.IsOLEObject)
                                    {
                                        objRdoAttachment = rdoAttachments.Add(TempPath, rdoAttachmentType.olOLE/*6*/, objAttachment.Position, objAttachment.FileName);
                                    }

                                    // The attachment is saved into the item before its temp file
                                    // is removed. Deletion happens only on this successful path.
                                    objRdoAttachment.Save();
                                    if (File.Exists(TempPath))
                                    {
                                        File.Delete(TempPath);
                                    }
                                }
                                #endregion


                                #region For embeded attachment

                                else if (objAttachment.IsEmbeded)
                                {
                                    // The item is passed as object through a local, so the
                                    // helper's ref parameter cannot replace rdoAppointmentItem
                                    // itself. The type string tells the helper what kind of parent
                                    // it is attaching to.
                                    object objParentObj = rdoAppointmentItem;
                                    MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.appointmentitem", ref objParentObj, ref objRdoAttachment, objAttachment);
                                    objParentObj = null;
                                }

                                #endregion
                            }

                            objAttachment = null;
                        }
                        catch (Exception e)
                        {
                            // A failing attachment is logged and skipped. The loop continues with
                            // the next one, and the method's result is unaffected.
                            m_objLogFile.LogError("RedemptionWriter", methodName, "While adding attachment :: ", e);
                        }
                        finally
                        {
                            // Releases the Attachments collection on every iteration. It is
                            // non-null only on the temp-file route, because it is reset to null
                            // after each release.
                            if (rdoAttachments != null)
                            {
                                Marshal.ReleaseComObject(rdoAttachments);
                                rdoAttachments = null;
                            }
                        }
                    }
                    // Releases the last attachment wrapper once the loop has finished.
                    if (objRdoAttachment != null)
                    {
                        Marshal.ReleaseComObject(objRdoAttachment);
                        objRdoAttachment = null;
                    }
                }

                #endregion

                #region For Recurrace Item
                // Recurring items take one of three routes. If RecurrenceState is non-null, raw
                // named properties are written. Otherwise, if RecurrenceObject is non-null, an
                // RDORecurrencePattern is built. Otherwise the item is saved without recurrence
                // data.
                if (objTortezaAppointmentItem.IsRecurring)
                {
                    #region  When not Recurrence Pattern at all
                    #region For recurrence type key

                    // Even an empty RecurrenceState selects this route. In that case the state
                    // block below writes nothing, and only the type and the recurrence string can
                    // be stored.
                    if ((objTortezaAppointmentItem != null && objTortezaAppointmentItem.RecurrenceState != null))
                    {
                        try
                        {

                            // A positive RecurrenceType is written to a named property in the
                            // item's property set, together with a boolean named property set to
                            // true. A zero or negative type writes neither.
                            if (objTortezaAppointmentItem.RecurrenceType > 0)
                            {
                                rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", objTortezaAppointmentItem.RecurrenceType);//Key
                                rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", true);
                            }
                        }
                        catch (Exception e)
                        {
                            m_objLogFile.LogInformation("Error in setting recurrence type");
                            m_objLogFile.LogError("RedemptionWriter", methodName, e);
                        }
                        #endregion
                        #region recurrence state key
                        try
                        {
                            if (!String.IsNullOrEmpty(objTortezaAppointmentItem.RecurrenceState))
                            {
                                // The state string is written as-is to its own named property, and
                                // the same boolean named property is set to true again. Each of
                                // these two blocks has its own try, so one can fail without
                                // stopping the other.
                                rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102", objTortezaAppointmentItem.RecurrenceState);
                                rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", true);
                            }
                        }
                        catch (Exception e)
                        {
                            m_objLogFile.LogInformation("Error in setting recurrence state");
                            m_objLogFile.LogError("RedemptionWriter", methodName, e);
                        }
                        #endregion
                        #region recurrence string

                        // Unlike the two blocks above, this write has no local try. If it fails,
                        // control jumps to the outer catch, the item is not saved, and the method
                        // returns false.
                        if (!String.IsNullOrEmpty(objTortezaAppointmentItem.RecurrenceString))
                        {
                            rdoAppointmentItem.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F", objTortezaAppointmentItem.RecurrenceString);
                        }
                        // The save loop. On success it sets true and exits. On an error whose
                        // message contains MAPI_E_NOT_ENOUGH_DISK, it raises the drive-full event,
                        // marks false, and tries again for as long as DiskFullContinue remains
                        // true. Any other error is logged, marks false, and exits. If
                        // DiskFullContinue is false on entry, no save is attempted.
                        while (DiskFullContinue)
                        {
                            try
                            {
                                rdoAppointmentItem.Save();
                                bool_Status = true;
                                break;
                            }
                            catch (Exception exp)
                            {
                                if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                {
                                    RaiseOnExportDriveFull();
                                }
                                else
                                {
                                    m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                    bool_Status = false;
                                    break;
                                }
                                bool_Status = false;
                            }
                        }
                        #endregion
                    }
                    #endregion
                    #region For Recurrence Pattern
                    else if (objTortezaAppointmentItem.RecurrenceObject != null)
                    {
                        // Obtains the item's recurrence pattern object. It is filled in by the
                        // switch below and released after the switch.
                        objRecPattern = rdoAppointmentItem.GetRecurrencePattern();

                        objTortezaRecurrenceItem = objTortezaAppointmentItem.RecurrenceObject;

                        #region For Daily
                        // Picks the pattern kind from the source's RecurrencePattern. For each
                        // kind, the matching detail object supplies the interval, occurrences, end
                        // settings and days.
                        switch (objTortezaAppointmentItem.RecurrenceObject.RecurrencePattern)
                        {
                            case RecType.Daily:

                                // Errors while filling the daily pattern are swallowed by an empty
                                // catch. The item is still saved below with whatever parts of the
                                // pattern were set.
                                try
                                {
                                    if (objTortezaRecurrenceItem.DailyRecurrence != null)
                                    {
                                        objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursDaily;

                                        // The interval is copied only when positive. A zero or
                                        // negative value leaves the library's default interval.
                                        if (objTortezaRecurrenceItem.DailyRecurrence.Interval > 0)
                                        {
                                            objRecPattern.Interval = objTortezaRecurrenceItem.DailyRecurrence.Interval;
                                        }

                                        // Occurrences is copied only in the range 1 to 999. For
                                        // example, 0 or 1000 is ignored.
                                        if ((objTortezaRecurrenceItem.DailyRecurrence.Occurrence > 0) && (objTortezaRecurrenceItem.DailyRecurrence.Occurrence < 1000))
                                        {
                                            objRecPattern.Occurrences = objTortezaRecurrenceItem.DailyRecurrence.Occurrence;
                                        }

                                        if ((objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MinValue) && (objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MaxValue))
                                        {
                                            objRecPattern.PatternStartDate = objTortezaRecurrenceItem.RecurrenceStartDate;
                                        }

                                        // The end is chosen in priority order: EndBy sets an end
                                        // date, NoEndDate sets the no-end kind, and EndAfter sets
                                        // the count kind. Only the first flag that is true takes
                                        // effect.
                                        if (objTortezaRecurrenceItem.DailyRecurrence.EndBy)
                                        {
                                            if ((objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MinValue && objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MaxValue) && (objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MinValue && objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MaxValue))
                                            {
                                                // When the end date equals the start date, the end
                                                // is pushed one millisecond later, so the stored end
                                                // never equals the start. A different end date is
                                                // used unchanged.
                                                if (objTortezaRecurrenceItem.RecurrenceEndDate == objTortezaRecurrenceItem.RecurrenceStartDate)
                                                {
                                                    objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate.AddMilliseconds(1);
                                                }
                                                else
                                                {
                                                    objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate;
                                                }
                                            }
                                        }
                                        else if (objTortezaRecurrenceItem.DailyRecurrence.NoEndDate)
                                        {
                                            objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByNoEndDate;
                                        }
                                        else if (objTortezaRecurrenceItem.DailyRecurrence.EndAfter)
                                        {
                                            objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByOccurrenceCount;
                                        }

                                        if (objTortezaRecurrenceItem.DailyRecurrence.EveryWeekDay)
                                        {
                                            // 0x3E is the OR of the digit bits for "1" to "5" in
                                            // the weekly table (0x02, 0x04, 0x08, 0x10, 0x20). It
                                            // is also the value the yearly branch uses for
                                            // Work_Day.
                                            objRecPattern.DayOfWeekMask = 0x3E;
                                        }
                                    }
                                }
                                catch (Exception)
                                {
                                }
                                // The same save loop as in the state route. It runs even when
                                // DailyRecurrence is null or the pattern filling above threw.
                                while (DiskFullContinue)
                                {
                                    try
                                    {
                                        rdoAppointmentItem.Save();
                                        bool_Status = true;
                                        break;
                                    }
                                    catch (Exception exp)
                                    {
                                        if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                        {
                                            RaiseOnExportDriveFull();
                                        }
                                        else
                                        {
                                            m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                            bool_Status = false;
                                            break;
                                        }
                                        bool_Status = false;
                                    }
                                }
                                break;
                            #endregion
                            #region For weekly

                            // The weekly assignments have no local try. An exception here reaches
                            // the outer catch and skips the save. A null WeeklyRecurrence skips
                            // the pattern setup but still saves.
                            case RecType.Weekly:
                                {
                                    if (objTortezaAppointmentItem.RecurrenceObject.WeeklyRecurrence != null)
                                    {

                                        objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursWeekly;

                                        if (objTortezaRecurrenceItem.WeeklyRecurrence.Interval > 0)
                                        {
                                            objRecPattern.Interval = objTortezaRecurrenceItem.WeeklyRecurrence.Interval;
                                        }

                                        if ((objTortezaRecurrenceItem.WeeklyRecurrence.Occurrence > 0) && (objTortezaRecurrenceItem.WeeklyRecurrence.Occurrence < 1000))
                                        {
                                            objRecPattern.Occurrences = objTortezaRecurrenceItem.WeeklyRecurrence.Occurrence;
                                        }


                                        if ((objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MinValue) && (objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MaxValue))
                                        {
                                            objRecPattern.PatternStartDate = objTortezaRecurrenceItem.RecurrenceStartDate;
                                        }


                                        if (objTortezaRecurrenceItem.WeeklyRecurrence.EndBy)
                                        {
                                            if ((objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MinValue && objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MaxValue))
                                            {
                                                if (objTortezaRecurrenceItem.RecurrenceEndDate == objTortezaRecurrenceItem.RecurrenceStartDate)
                                                {
                                                    objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate.AddMilliseconds(1);
                                                }
                                                else
                                                {
                                                    objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate;
                                                }
                                            }
                                        }
                                        else if (objTortezaRecurrenceItem.WeeklyRecurrence.NoEndDate)
                                        {
                                            objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByNoEndDate;
                                        }
                                        else if (objTortezaRecurrenceItem.WeeklyRecurrence.EndAfter)
                                        {
                                            objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByOccurrenceCount;
                                        }


                                        // A WeekDaysInNumber from 1 to 127 is taken as a
                                        // ready-made day mask. Anything else falls back to parsing
                                        // the WeekDays text.
                                        if (objTortezaRecurrenceItem.WeeklyRecurrence.WeekDaysInNumber > 0 && objTortezaRecurrenceItem.WeeklyRecurrence.WeekDaysInNumber < 128)
                                        {
                                            objRecPattern.DayOfWeekMask = objTortezaRecurrenceItem.WeeklyRecurrence.WeekDaysInNumber;
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(objTortezaRecurrenceItem.WeeklyRecurrence.WeekDays))
                                            {
                                                // Each ";"-separated token from "0" to "6" ORs in
                                                // bit 1 shifted by that digit, and unknown tokens
                                                // are ignored. For example, "1;3;5" gives 0x02 |
                                                // 0x08 | 0x20 = 0x2A. The bits are ORed into the
                                                // mask the pattern already holds.
                                                string[] WeekDays = objTortezaRecurrenceItem.WeeklyRecurrence.WeekDays.Split(';');
                                                foreach (string str in WeekDays)
                                                {
                                                    switch (str)
                                                    {
                                                        case "1":
                                                            objRecPattern.DayOfWeekMask |= 0x02;
                                                            break;
                                                        case "2":
                                                            objRecPattern.DayOfWeekMask |= 0x04;
                                                            break;
                                                        case "3":
                                                            objRecPattern.DayOfWeekMask |= 0x08;
                                                            break;
                                                        case "4":
                                                            objRecPattern.DayOfWeekMask |= 0x10;

                                                            break;
                                                        case "5":
                                                            objRecPattern.DayOfWeekMask |= 0x20;
                                                            break;
                                                        case "6":
                                                            objRecPattern.DayOfWeekMask |= 0x40;
                                                            break;
                                                        case "0":
                                                            objRecPattern.DayOfWeekMask |= 0x1;
                                                            break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The weekly save loop, with the same retry and logging rules
                                    // as the first one.
                                    while (DiskFullContinue)
                                    {
                                        try
                                        {
                                            rdoAppointmentItem.Save();
                                            bool_Status = true;
                                            break;
                                        }
                                        catch (Exception exp)
                                        {
                                            if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                            {
                                                RaiseOnExportDriveFull();
                                            }
                                            else
                                            {
                                                m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                                bool_Status = false;
                                                break;
                                            }
                                            bool_Status = false;
                                        }
                                    }

                                    break;
                                }
                            #endregion
                            #region For Monthly
                            case RecType.Monthly:
                                {
                                    // A null MonthlyRecurrence leaves the item unsaved and returns
                                    // false.
                                    if (objTortezaAppointmentItem.RecurrenceObject.MonthlyRecurrence != null)
                                    {
                                        // The day-of-month subtype maps to the plain monthly type.
                                        // Every other subtype goes to the nth-weekday branch
                                        // below.
                                        if (objTortezaRecurrenceItem.MonthlyRecurrence.RecSubType == RecSubType.DayOfMonth)
                                        {
                                            objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthly;

                                            if (!string.IsNullOrEmpty(objTortezaRecurrenceItem.MonthlyRecurrence.DayOfMonth))
                                            {
                                                // Empty entries are dropped by the split. Each token
                                                // goes through Convert.ToInt32, which throws on a
                                                // non-numeric token; that exception reaches the
                                                // outer catch and the item is not saved.
                                                string[] Days = objTortezaRecurrenceItem.MonthlyRecurrence.DayOfMonth.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                                                foreach (string Day in Days)
                                                {
                                                    objRecPattern.DayOfMonth = Convert.ToInt32(Day);
                                                }
                                            }

                                            // Interval and Occurrences are copied here without the
                                            // range checks the other branches apply. A zero or
                                            // out-of-range value is passed straight to the
                                            // pattern.
                                            objRecPattern.Interval = objTortezaRecurrenceItem.MonthlyRecurrence.Interval;
                                            objRecPattern.Occurrences = objTortezaRecurrenceItem.MonthlyRecurrence.Occurrence;

                                            if ((objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MinValue) && (objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MaxValue))
                                            {
                                                objRecPattern.PatternStartDate = objTortezaRecurrenceItem.RecurrenceStartDate;
                                            }

                                            // This branch looks only at NoEndDate. When it is
                                            // false, an end date is set if one is present, using
                                            // the same one-millisecond adjustment when end equals
                                            // start. When it is true, the pattern's NoEndDate is
                                            // set instead of PatternEndKind.
                                            if (!objTortezaRecurrenceItem.MonthlyRecurrence.NoEndDate)
                                            {
                                                if ((objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MinValue && objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MaxValue))
                                                {
                                                    if (objTortezaRecurrenceItem.RecurrenceEndDate == objTortezaRecurrenceItem.RecurrenceStartDate)
                                                    {
                                                        objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate.AddMilliseconds(1);
                                                    }
                                                    else
                                                    {
                                                        objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                objRecPattern.NoEndDate = true;
                                            }
                                            // This save loop runs only for the day-of-month
                                            // subtype. The nth-weekday subtype has its own loop
                                            // inside its try.
                                            while (DiskFullContinue)
                                            {
                                                try
                                                {
                                                    rdoAppointmentItem.Save();
                                                    bool_Status = true;
                                                    break;
                                                }
                                                catch (Exception exp)
                                                {
                                                    if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                                    {
                                                        RaiseOnExportDriveFull();
                                                    }
                                                    else
                                                    {
                                                        m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                                        bool_Status = false;
                                                        break;
                                                    }
                                                    bool_Status = false;
                                                }
                                            }

                                        }
                                        else
                                        {
                                            // The whole nth-weekday setup, including its save, is
                                            // wrapped in a try. Any exception is logged and makes
                                            // the method return false.
                                            try
                                            {
                                                objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursMonthNth;

                                                if (objTortezaRecurrenceItem.MonthlyRecurrence.Interval > 0)
                                                {
                                                    objRecPattern.Interval = objTortezaRecurrenceItem.MonthlyRecurrence.Interval;
                                                }

                                                if ((objTortezaRecurrenceItem.MonthlyRecurrence.Occurrence > 0) && (objTortezaRecurrenceItem.MonthlyRecurrence.Occurrence < 1000))
                                                {
                                                    objRecPattern.Occurrences = objTortezaRecurrenceItem.MonthlyRecurrence.Occurrence;
                                                }

                                                if ((objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MinValue) && (objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MaxValue))
                                                {
                                                    objRecPattern.PatternStartDate = objTortezaRecurrenceItem.RecurrenceStartDate;
                                                }


                                                if (objTortezaRecurrenceItem.MonthlyRecurrence.EndBy)
                                                {
                                                    if ((objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MinValue && objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MaxValue))
                                                    {
                                                        if (objTortezaRecurrenceItem.RecurrenceEndDate == objTortezaRecurrenceItem.RecurrenceStartDate)
                                                        {
                                                            objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate.AddMilliseconds(1);
                                                        }
                                                        else
                                                        {
                                                            objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate;
                                                        }
                                                    }
                                                }
                                                else if (objTortezaRecurrenceItem.MonthlyRecurrence.NoEndDate)
                                                {
                                                    objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByNoEndDate;
                                                }
                                                else if (objTortezaRecurrenceItem.MonthlyRecurrence.EndAfter)
                                                {
                                                    objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByOccurrenceCount;
                                                }

                                                // As in the weekly branch, a number from 1 to 127 is
                                                // used directly as the mask. Otherwise Week_Day is
                                                // parsed, with the same digit table, after the mask
                                                // has been cleared to 0.
                                                if (objTortezaRecurrenceItem.MonthlyRecurrence.WeekDaysInNumber > 0 && objTortezaRecurrenceItem.MonthlyRecurrence.WeekDaysInNumber < 128)
                                                {
                                                    objRecPattern.DayOfWeekMask = objTortezaRecurrenceItem.MonthlyRecurrence.WeekDaysInNumber;
                                                }
                                                else if (!string.IsNullOrEmpty(objTortezaRecurrenceItem.MonthlyRecurrence.Week_Day))
                                                {
                                                    string[] WeekDays = objTortezaRecurrenceItem.MonthlyRecurrence.Week_Day.Split(';');
                                                    objRecPattern.DayOfWeekMask = 0;
                                                    foreach (string str in WeekDays)
                                                    {
                                                        switch (str)
                                                        {
                                                            case "1":
                                                                objRecPattern.DayOfWeekMask |= 0x02;
                                                                break;
                                                            case "2":
                                                                objRecPattern.DayOfWeekMask |= 0x04;
                                                                break;
                                                            case "3":
                                                                objRecPattern.DayOfWeekMask |= 0x08;
                                                                break;
                                                            case "4":
                                                                objRecPattern.DayOfWeekMask |= 0x10;

                                                                break;
                                                            case "5":
                                                                objRecPattern.DayOfWeekMask |= 0x20;
                                                                break;
                                                            case "6":
                                                                objRecPattern.DayOfWeekMask |= 0x40;
                                                                break;
                                                            case "0":
                                                                objRecPattern.DayOfWeekMask |= 0x1;
                                                                break;
                                                        }
                                                    }

                                                }

                                                // Week gives which occurrence in the month to use,
                                                // accepted only from 1 to 5. For example, 6 or 0
                                                // leaves Instance unchanged.
                                                if (objTortezaRecurrenceItem.MonthlyRecurrence.Week > 0 && objTortezaRecurrenceItem.MonthlyRecurrence.Week < 6)
                                                {
                                                    objRecPattern.Instance = objTortezaRecurrenceItem.MonthlyRecurrence.Week;
                                                }
                                                // The save loop for the nth-weekday subtype, with
                                                // the same retry rules as the others.
                                                while (DiskFullContinue)
                                                {
                                                    try
                                                    {
                                                        rdoAppointmentItem.Save();
                                                        bool_Status = true;
                                                        break;
                                                    }
                                                    catch (Exception exp)
                                                    {
                                                        if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                                        {
                                                            RaiseOnExportDriveFull();
                                                        }
                                                        else
                                                        {
                                                            m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                                            bool_Status = false;
                                                            break;
                                                        }
                                                        bool_Status = false;
                                                    }
                                                }
                                            }
                                            catch (Exception e)
                                            {
                                                m_objLogFile.LogError("RedemptionWriter", methodName, " Exception(relative) :" + e);
                                                bool_Status = false;
                                            }
                                        }

                                    }
                                    else
                                    {
                                        bool_Status = false;
                                    }
                                }
                                break;
                            #endregion

                            #region For Yearly
                            case RecType.Yearly:

                                // A null YearlyRecurrence leaves the item unsaved and returns
                                // false.
                                if (objTortezaAppointmentItem.RecurrenceObject.YearlyRecurrence != null)
                                {
                                    // The yearly branch applies the same interval, occurrence,
                                    // start and end rules as the daily and weekly branches. The
                                    // subtype then decides whether the type stays yearly or
                                    // becomes yearly-nth.
                                    objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;
                                    if (objTortezaRecurrenceItem.YearlyRecurrence.Interval > 0)
                                    {
                                        objRecPattern.Interval = objTortezaRecurrenceItem.YearlyRecurrence.Interval;
                                    }
                                    if ((objTortezaRecurrenceItem.YearlyRecurrence.Occurrence > 0) && (objTortezaRecurrenceItem.YearlyRecurrence.Occurrence < 1000))
                                    {
                                        objRecPattern.Occurrences = objTortezaRecurrenceItem.YearlyRecurrence.Occurrence;
                                    }


                                    if ((objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MinValue) && (objTortezaRecurrenceItem.RecurrenceStartDate != DateTime.MaxValue))
                                    {
                                        objRecPattern.PatternStartDate = objTortezaRecurrenceItem.RecurrenceStartDate;
                                    }
                                    if (objTortezaRecurrenceItem.YearlyRecurrence.EndBy)
                                    {
                                        if ((objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MinValue && objTortezaRecurrenceItem.RecurrenceEndDate != DateTime.MaxValue))
                                        {
                                            if (objTortezaRecurrenceItem.RecurrenceEndDate == objTortezaRecurrenceItem.RecurrenceStartDate)
                                            {
                                                objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate.AddMilliseconds(1);
                                            }
                                            else
                                            {
                                                objRecPattern.PatternEndDate = objTortezaRecurrenceItem.RecurrenceEndDate;
                                            }
                                        }
                                    }
                                    else if (objTortezaRecurrenceItem.YearlyRecurrence.NoEndDate)
                                    {
                                        objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByNoEndDate;
                                    }
                                    else if (objTortezaRecurrenceItem.YearlyRecurrence.EndAfter)
                                    {
                                        objRecPattern.PatternEndKind = rdoRecurrenceEndKind.olByOccurrenceCount;
                                    }


                                    if (objTortezaRecurrenceItem.YearlyRecurrence.RecSubType == RecSubType.DayOfMonth)
                                    {
                                        objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearly;


                                        // MonthOfYear is set only when the enum's integer value
                                        // lies in 1 to 12. Any other value keeps the library's
                                        // default month.
                                        if (((int)objTortezaRecurrenceItem.YearlyRecurrence.MonthOfYearEnum > 0) && ((int)objTortezaRecurrenceItem.YearlyRecurrence.MonthOfYearEnum <= 12))
                                        {
                                            objRecPattern.MonthOfYear = (int)objTortezaRecurrenceItem.YearlyRecurrence.MonthOfYearEnum;
                                        }

                                    }
                                    else
                                    {
                                        // WeekOfMonth defaults to 1, so an enum value not listed
                                        // in the switch is treated as the first week. Last maps to
                                        // 5.
                                        int WeekOfMonth = 1;
                                        objRecPattern.RecurrenceType = rdoRecurrenceType.olRecursYearNth;

                                        switch (objTortezaRecurrenceItem.YearlyRecurrence.WeekEnum)
                                        {
                                            case Weeks.First: WeekOfMonth = 1; break;
                                            case Weeks.Second: WeekOfMonth = 2; break;
                                            case Weeks.Third: WeekOfMonth = 3; break;
                                            case Weeks.Fourth: WeekOfMonth = 4; break;
                                            case Weeks.Last: WeekOfMonth = 5; break;
                                        }
                                        objRecPattern.Instance = Convert.ToInt32(WeekOfMonth);
                                        // Named days map to the same single bits as the digit
                                        // table. Weekend_Day is 0x01 | 0x40 = 0x41 (Sunday plus
                                        // Saturday). Day is 0x7F, all seven bits.
                                        switch (objTortezaRecurrenceItem.YearlyRecurrence.WeekDaysEnum)
                                        {
                                            case WeekDays.Sunday: objRecPattern.DayOfWeekMask = 0x01; break;
                                            case WeekDays.Monday: objRecPattern.DayOfWeekMask = 0x02; break;
                                            case WeekDays.Tuesday: objRecPattern.DayOfWeekMask = 0x04; break;
                                            case WeekDays.Wednesday: objRecPattern.DayOfWeekMask = 0x08; break;
                                            case WeekDays.Thursday: objRecPattern.DayOfWeekMask = 0x10; break;
                                            case WeekDays.Friday: objRecPattern.DayOfWeekMask = 0x20; break;
                                            case WeekDays.Saturday: objRecPattern.DayOfWeekMask = 0x40; break;
                                            case WeekDays.Work_Day: objRecPattern.DayOfWeekMask = 0x3E; break;
                                            case WeekDays.Weekend_Day: objRecPattern.DayOfWeekMask = 0x41; break;
                                            case WeekDays.Day: objRecPattern.DayOfWeekMask = 0x7F; break;
                                        }
                                    }
                                    // The yearly save loop, reached for both the day-of-month and
                                    // the nth-weekday yearly subtypes.
                                    while (DiskFullContinue)
                                    {
                                        try
                                        {
                                            rdoAppointmentItem.Save();
                                            bool_Status = true;
                                            break;
                                        }
                                        catch (Exception exp)
                                        {
                                            if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                            {
                                                RaiseOnExportDriveFull();
                                            }
                                            else
                                            {
                                                m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                                bool_Status = false;
                                                break;
                                            }
                                            bool_Status = false;
                                        }
                                    }

                                }
                                else
                                {
                                    bool_Status = false;
                                }
                                break;
                            #endregion
                            default:
                                break;
                        }
                        #region release COM object
                        // Releases the pattern wrapper once the switch has finished, whichever
                        // case ran.
                        if (objRecPattern != null)
                        {
                            Marshal.ReleaseComObject(objRecPattern);
                            objRecPattern = null;
                        }
                        #endregion
                    }
                    #endregion
                    #region When recuttringItem is as a single instance
                    else
                    {
                        // A recurring item with neither state data nor a pattern object is saved
                        // as it is, with no recurrence information written.
                        while (DiskFullContinue)
                        {
                            try
                            {
                                rdoAppointmentItem.Save();
                                bool_Status = true;
                                break;
                            }
                            catch (Exception exp)
                            {
                                if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                {
                                    RaiseOnExportDriveFull();
                                }
                                else
                                {
                                    m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                    bool_Status = false;
                                    break;
                                }
                                bool_Status = false;
                            }
                        }
                    }

                    #endregion
                }

                else // Non-Recurrence Item
                {
                    // Non-recurring items skip all recurrence handling and go straight to the save
                    // loop.
                    while (DiskFullContinue)
                    {
                        try
                        {
                            rdoAppointmentItem.Save();
                            bool_Status = true;
                            break;
                        }
                        catch (Exception exp)
                        {
                            if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                            {
                                RaiseOnExportDriveFull();
                            }
                            else
                            {
                                m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                bool_Status = false;
                                break;
                            }
                            bool_Status = false;
                        }
                    }
                }

                #endregion

            }
            catch (Exception e)
            {
                // Catches failures from item creation, from the unguarded recurrence writes, and
                // from the weekly and yearly pattern setup. In each case nothing more is saved and
                // the method returns false.
                bool_Status = false;
                m_objLogFile.LogError("RedemptionWriter", methodName, " Exception :" + e);
            }
            finally
            {
                // Releases the item wrapper and the folder wrapper received from the caller. This
                // runs after success and after failure alike.
                if (rdoAppointmentItem != null)
                {
                    Marshal.ReleaseComObject(rdoAppointmentItem);
                    rdoAppointmentItem = null;
                }
                if (Folder != null)
                {
                    Marshal.ReleaseComObject(Folder);
                    Folder = null;
                }
            }

            // Returns the status left by the last save loop or failure path that ran.
            return bool_Status;
        }
        #endregion

    }
}
