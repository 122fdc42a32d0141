/*
 * Copies an appointment from the messaging-items model onto a Redemption appointment object, one
 * property at a time, as part of the partial RedemptionWriter class. The method first marks the
 * target as a meeting. It then copies attachments through temporary files, then the standard
 * properties, then recipients with their sender or attendee roles, and last the MAPI named
 * properties it writes by URL through set_Fields. Most source values are copied only when they
 * look set: true booleans, non-empty strings, positive or in-range numbers, and dates other than
 * the 1/1/4500 placeholder. Errors are logged or swallowed at several levels, and any non-null
 * pair of arguments returns true.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TORTEZA.SysMessagingItems;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// Sets Appointment Item properties
        /// </summary>
        /// <param name="apptItem"></param>
        /// <param name="rdoAppObj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool AppointmentItemToRDOAppt(AppointmentItem apptItem,
            ref Redemption.RDOAppointmentItem rdoAppObj)
        {
            // Only a null argument yields false. Any later failure is logged or swallowed and the
            // method still returns true, so callers cannot use the result to detect a partly
            // copied item. rdoAppObj is written through but never reassigned here, so the ref has
            // no effect on the caller's variable.
            if (null == apptItem || null == rdoAppObj)
            {
                return false;
            }

            // The outer try covers every step. An exception that no inner block catches skips all
            // remaining properties, is logged with its stack trace, and falls through to return
            // true.
            try
            {
                // Set unconditionally before anything else, so every appointment written here is
                // marked as a meeting whatever the source holds.
                rdoAppObj.MeetingStatus = Redemption.rdoMeetingStatus.olMeeting;

                #region AllDayEvent

                // This boolean, and most of those below, is copied only when true. A false source
                // value leaves whatever the target already holds rather than forcing false.
                // ReminderSet and UnRead are the exceptions that write both states.
                if (apptItem.AllDayEvent)
                {
                    rdoAppObj.AllDayEvent = apptItem.AllDayEvent;
                }

                #endregion

                #region AlternateRecipientAllowed

                if (apptItem.AlternateRecipientAllowed)
                {
                    rdoAppObj.AlternateRecipientAllowed = apptItem.AlternateRecipientAllowed;
                }

                #endregion

                #region Attachments

                // A null or empty collection skips the whole attachment block, including the check
                // after the loop that can mark all attachments as hidden.
                if (apptItem.Attachments != null && apptItem.Attachments.Count > 0)
                {
                    Redemption.RDOAttachment rdoAttach = null;
                    Redemption.RDOAttachments rdoAttCollection = null;
                    // nCidCount counts attachments that received a content ID and were hidden.
                    // After the loop it is compared with the total source count.
                    int nCidCount = 0;
                    // fileName lives outside the loop and is passed into SaveAttachToFile, which
                    // returns the path actually used. The finally block deletes whatever path it
                    // holds after each iteration.
                    string fileName = string.Empty;
                    foreach (Attachment currAttachment in apptItem.Attachments)
                    {
                        try
                        {
                            // An item that is neither embedded nor has byte content is skipped.
                            // The continue still runs the finally block, so COM release and
                            // temp-file cleanup happen for skipped items too.
                            if (!currAttachment.IsEmbeded && null == currAttachment.AsArray)
                            {
                                //for calendar item, no attachment exists or 
                                //it is a extraneous attachment created as part of
                                //meeting (for example, smime.p7m)
                                continue;
                            }

                            #region Embedded Attachment
                            // Embedded messages go to MapToRDOEmbeddedAttachmentObject with the
                            // appointment boxed as object and a lowercase type key string.
                            // rdoAttach is passed by ref, so the finally block releases whatever
                            // that call leaves in it.
                            if (currAttachment.IsEmbeded && currAttachment.EmbeddedMessage != null)
                            {
                                object rdoItem = rdoAppObj;
                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.appointmentitem", ref rdoItem, ref rdoAttach, currAttachment);
                                continue;
                            }
                            #endregion

                            // Non-embedded content is first written to a file on disk, because Add
                            // is called here with a path. The source Position and FileName become
                            // the attachment position and display name.
                            fileName = SaveAttachToFile(fileName, currAttachment);
                            // The collection is fetched again on each iteration and released in
                            // finally, so each COM reference covers a single attachment.
                            rdoAttCollection = rdoAppObj.Attachments;
                            rdoAttach = rdoAttCollection.Add(fileName, Redemption.rdoAttachmentType.olByValue,
                                currAttachment.Position, currAttachment.FileName);

                            //Set content id if exists
                            if (!string.IsNullOrEmpty(currAttachment.ContentID))
                            {
                                //Property "Attachment Content ID" in MAPI
                                //Property Tag: 0x3712001E
                                rdoAttach.set_Fields(0x3712001E, currAttachment.ContentID);

                                //If htmlbody is null and cid is set, then this attachment could an
                                //embedded attachment that belongs to Rtf. So set the hidden true
                                if (null == apptItem.HTMLBody || //No html body
                                    (apptItem.HTMLBody != null && //but mentions the cid in html body
                                    apptItem.HTMLBody.IndexOf(currAttachment.ContentID) != -1))
                                {
                                    // Hidden is set when there is no HTML body at all, or when the
                                    // HTML body contains the content ID. An empty but non-null
                                    // HTMLBody never contains a non-empty ID, so those attachments
                                    // stay visible. Example: ContentID "img1" with an HTMLBody
                                    // containing "cid:img1" sets Hidden and raises nCidCount by
                                    // one.
                                    rdoAttach.Hidden = true;
                                    nCidCount++;
                                }
                            }
                            // Each attachment is saved on its own. The appointment object itself
                            // is never saved in this method.
                            rdoAttach.Save();
                        }
                        catch (Exception ex)
                        {
                            // A failing attachment is logged and skipped, and the loop moves on.
                            // An attachment whose Save throws after it was hidden has already been
                            // counted in nCidCount.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(ex.Message);
                            m_objLogFile.LogInformation(ex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // Releasing and then nulling both references keeps them out of the
                            // next iteration. Otherwise a skipped item's continue would reach this
                            // block and release the previous attachment a second time.
                            if (rdoAttach != null)
                            {
                                Marshal.ReleaseComObject(rdoAttach);
                            }

                            if (rdoAttCollection != null)
                            {
                                Marshal.ReleaseComObject(rdoAttCollection);
                            }

                            rdoAttCollection = null;
                            rdoAttach = null;

                            // Deletes the temporary file after each attachment, whether Add and
                            // Save succeeded or not. A path that no longer exists is ignored.
                            if (!string.IsNullOrEmpty(fileName))
                            {
                                if (System.IO.File.Exists(fileName))
                                {
                                    System.IO.File.Delete(fileName);

                                }
                            }
                        }
                    }
                    try
                    {
                        int nAttCount = apptItem.Attachments.Count;
                        // The flag is written only when every source attachment was hidden. Count
                        // includes skipped items, so it can fail to match. Example: two
                        // attachments, one skipped as an smime.p7m and one hidden, give 1 against
                        // 2, so nothing is written. Any failure here is swallowed by the empty
                        // catch.
                        if (nCidCount == nAttCount)
                        {
                            rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                        }
                    }
                    catch (Exception exx)
                    {
                    }

                }

                #endregion

                #region AutoForwarded


                if (apptItem.AutoForwarded)
                {
                    rdoAppObj.AutoForwarded = apptItem.AutoForwarded;
                }

                #endregion

                #region BillingInformation

                // Strings here and below are copied only when non-empty, so an empty source string
                // never blanks a value the target already has.
                if (!string.IsNullOrEmpty(apptItem.BillingInformation))
                {
                    rdoAppObj.BillingInformation = apptItem.BillingInformation;
                }

                #endregion

                #region Body

                if (!string.IsNullOrEmpty(apptItem.Body))
                {
                    rdoAppObj.Body = apptItem.Body;
                }

                #endregion

                #region BodyFormat

                // Only values 1 to 3 are copied. A 0, a negative value or anything above 3 leaves
                // the target's body format untouched.
                if (apptItem.BodyFormat > 0 && apptItem.BodyFormat < 4)
                {
                    rdoAppObj.BodyFormat = apptItem.BodyFormat;
                }

                #endregion

                #region BusyStatus

                if (apptItem.BusyStatus > 0 && apptItem.BusyStatus < 4)
                {
                    // The integer is cast to rdoBusyStatus only for 1 to 3. A source value of 0 is
                    // never written, so the target keeps its own default.
                    rdoAppObj.BusyStatus = (Redemption.rdoBusyStatus)apptItem.BusyStatus;
                }

                #endregion

                #region Categories

                if (!string.IsNullOrEmpty(apptItem.Categories))
                {
                    rdoAppObj.Categories = apptItem.Categories;
                }

                #endregion

                #region Companies

                if (!string.IsNullOrEmpty(apptItem.Companies))
                {
                    rdoAppObj.Companies = apptItem.Companies;

                }

                #endregion

                #region ConferenceServerAllowExternal

                if (apptItem.ConferenceServerAllowExternal)
                {
                    rdoAppObj.ConferenceServerAllowExternal = apptItem.ConferenceServerAllowExternal;
                }

                #endregion

                #region ConferenceServerPassword

                if (!string.IsNullOrEmpty(apptItem.ConferenceServerPassword))
                {
                    rdoAppObj.ConferenceServerPassword = apptItem.ConferenceServerPassword;
                }

                #endregion

                #region ConversationTopic

                if (!string.IsNullOrEmpty(apptItem.ConversationTopic))
                {
                    rdoAppObj.ConversationTopic = apptItem.ConversationTopic;
                }

                #endregion

                #region DeferredDeliveryTime

                // Midnight on 1/1/4500 serves as the "no date" value throughout, and a date equal
                // to it is not copied. The string is parsed again at every such check. Because
                // month and day are both 1, day-first and month-first cultures read it the same
                // way.
                if (apptItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.DeferredDeliveryTime = apptItem.DeferredDeliveryTime;
                }

                #endregion

                #region DeleteAfterSubmit

                if (apptItem.DeleteAfterSubmit)
                {
                    rdoAppObj.DeleteAfterSubmit = apptItem.DeleteAfterSubmit;
                }

                #endregion

                #region DownloadPictures

                if (apptItem.DownloadPictures)
                {
                    rdoAppObj.DownloadPictures = apptItem.DownloadPictures;
                }
                #endregion

                #region ExpiryTime

                if (apptItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.ExpiryTime = apptItem.ExpiryTime;
                }

                #endregion

                #region FlagDueBy

                if (apptItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.FlagDueBy = apptItem.FlagDueBy;
                }

                #endregion

                #region FlagIcon

                // Only flag icon values 1 through 6 are copied.
                if (apptItem.FlagIcon > 0 && apptItem.FlagIcon <= 6)
                {
                    rdoAppObj.FlagIcon = apptItem.FlagIcon;
                }

                #endregion

                #region FlagRequest

                if (!string.IsNullOrEmpty(apptItem.FlagRequest))
                {
                    rdoAppObj.FlagRequest = apptItem.FlagRequest;
                }

                #endregion

                #region FlagStatus

                // Any positive status is copied, with no upper bound, unlike FlagIcon above.
                if (apptItem.FlagStatus > 0)
                {
                    rdoAppObj.FlagStatus = apptItem.FlagStatus;
                }

                #endregion

                #region ForceUpdateToAllAttendees

                if (apptItem.ForceUpdateToAllAttendees)
                {
                    rdoAppObj.ForceUpdateToAllAttendees = apptItem.ForceUpdateToAllAttendees;
                }
                #endregion


                #region GlobalAppointmentID

                if (!string.IsNullOrEmpty(apptItem.GlobalAppointmentID))
                {
                    rdoAppObj.GlobalAppointmentID = apptItem.GlobalAppointmentID;
                }

                #endregion

                #region HidePaperClip

                if (apptItem.HidePaperClip)
                {
                    rdoAppObj.HidePaperClip = apptItem.HidePaperClip;
                }

                #endregion

                #region HTMLBody

                // Written after Body. The same source string was already used in the attachment
                // loop to decide which attachments to hide.
                if (!string.IsNullOrEmpty(apptItem.HTMLBody))
                {
                    rdoAppObj.HTMLBody = apptItem.HTMLBody;
                }

                #endregion

                #region Importance (rdoImportance)

                // Importance is the one range here that includes 0, so 0, 1 and 2 are all written.
                if (apptItem.Importance >= 0 && apptItem.Importance <= 2)
                {
                    rdoAppObj.Importance = apptItem.Importance;
                }

                #endregion

                #region InternetCodepage

                // Zero or negative code pages are skipped, and positive values pass with no
                // further check.
                if (apptItem.InternetCodepage > 0)
                {
                    rdoAppObj.InternetCodepage = apptItem.InternetCodepage;
                }

                #endregion

                #region IsOnlineMeeting.

                if (apptItem.IsOnlineMeeting)
                {
                    rdoAppObj.IsOnlineMeeting = apptItem.IsOnlineMeeting;

                }

                #endregion

                #region Location

                if (!string.IsNullOrEmpty(apptItem.Location))
                {
                    rdoAppObj.Location = apptItem.Location;
                }

                #endregion

                #region MeetingWorkspaceURL

                if (!string.IsNullOrEmpty(apptItem.MeetingWorkspaceURL))
                {
                    rdoAppObj.MeetingWorkspaceURL = apptItem.MeetingWorkspaceURL;
                }

                #endregion

                #region MessageClass

                // Any class other than exactly IPM.Appointment is replaced by IPM.Appointment,
                // including null, empty or a longer derived class string. The written item
                // therefore always carries that class. The comparison is case-sensitive.
                if (!string.IsNullOrEmpty(apptItem.MessageClass) &&
                    "IPM.Appointment" == apptItem.MessageClass)
                {
                    rdoAppObj.MessageClass = apptItem.MessageClass;
                }
                else
                {
                    rdoAppObj.MessageClass = "IPM.Appointment";
                }

                #endregion

                #region Mileage

                if (!string.IsNullOrEmpty(apptItem.Mileage))
                {
                    rdoAppObj.Mileage = apptItem.Mileage;
                }

                #endregion

                #region NetMeetingAutoStart

                if (apptItem.NetMeetingAutoStart)
                {
                    rdoAppObj.NetMeetingAutoStart = apptItem.NetMeetingAutoStart;
                }

                #endregion

                #region NetMeetingDocPathName

                if (!string.IsNullOrEmpty(apptItem.NetMeetingDocPathName))
                {
                    rdoAppObj.NetMeetingDocPathName = apptItem.NetMeetingDocPathName;
                }

                #endregion

                #region NetMeetingOrganizerAlias

                if (!string.IsNullOrEmpty(apptItem.NetMeetingOrganizerAlias))
                {
                    rdoAppObj.NetMeetingOrganizerAlias = apptItem.NetMeetingOrganizerAlias;
                }

                #endregion

                #region NetMeetingServer

                if (!string.IsNullOrEmpty(apptItem.NetMeetingServer))
                {
                    rdoAppObj.NetMeetingServer = apptItem.NetMeetingServer;
                }

                #endregion

                #region NetShowURL

                if (!string.IsNullOrEmpty(apptItem.NetShowURL))
                {
                    rdoAppObj.NetShowURL = apptItem.NetShowURL;
                }

                #endregion

                #region NoAging

                if (apptItem.NoAging)
                {
                    rdoAppObj.NoAging = apptItem.NoAging;
                }

                #endregion

                #region OriginatorDeliveryReportRequested

                if (apptItem.OriginatorDeliveryReportRequested)
                {
                    rdoAppObj.OriginatorDeliveryReportRequested = apptItem.OriginatorDeliveryReportRequested;
                }

                #endregion

                #region ReadReceiptRequested

                if (apptItem.ReadReceiptRequested)
                {
                    rdoAppObj.ReadReceiptRequested = apptItem.ReadReceiptRequested;
                }

                #endregion

                #region ReceivedByName

                if (!string.IsNullOrEmpty(apptItem.ReceivedByName))
                {
                    rdoAppObj.ReceivedByName = apptItem.ReceivedByName;
                }

                #endregion

                #region ReceivedOnBehalfOfName

                if (!string.IsNullOrEmpty(apptItem.ReceivedOnBehalfOfName))
                {
                    rdoAppObj.ReceivedOnBehalfOfName = apptItem.ReceivedOnBehalfOfName;
                }
                #endregion

                #region ReceivedTime

                if (apptItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.ReceivedTime = apptItem.ReceivedTime;
                }

                #endregion

                #region RecipientReassignmentProhibited

                if (apptItem.RecipientReassignmentProhibited)
                {
                    rdoAppObj.RecipientReassignmentProhibited = apptItem.RecipientReassignmentProhibited;
                }

                #endregion

                #region Recipents

                #region Recipents for( n + 1)

                // Recipient errors are handled at two levels. Each recipient has its own try that
                // logs and moves on. The outer catch silently drops errors from reading the
                // collection or from ResolveAll.
                try
                {

                    if (apptItem.Recipients != null)
                    {

                        // lFla is declared outside the loop and changes only on a name match. A
                        // recipient that matches none of the three lists keeps the previous
                        // attendee's type, or -1 if it is the first.
                        int n; long iFlags = 0; long lFla = -1; //lFla => Attendee Type Flag
                        for (n = 0; n < apptItem.Recipients.Count; n++)
                        {
                            try
                            {
                                // The cast requires each entry to be a DistListEntry; any other
                                // type throws, is logged, and that recipient is skipped. flags
                                // must parse as a long. A non-numeric string throws before Add, so
                                // that recipient is never added.
                                DistListEntry item = (DistListEntry)apptItem.Recipients[n];
                                iFlags = long.Parse(item.flags);

                                ((Redemption.IRDOAppointmentItem)rdoAppObj).Recipients.Add(item.Name);
                                // After Add, the collection's Count is used as the index of the
                                // entry just added. Every later write for this recipient goes
                                // through get__Item with that index.
                                int nIdx = rdoAppObj.Recipients.Count;
                                rdoAppObj.Recipients.get__Item(nIdx).Address = item.EmailID;
                                #region Store sender information in (n+1)th recipient

                                // The value 2 bit in the parsed flags routes the entry to the
                                // sender branch. Example: flags "3" gives 3 & 2 = 2, the sender
                                // branch; flags "1" gives 0, the attendee branch. Unlike the
                                // attendee branch, this branch writes the email, type and entry ID
                                // with no null checks.
                                if ((iFlags & 2L) == 2L)
                                {
                                    // The whole parsed flags value is stored, not just the bit
                                    // tested above.
                                    rdoAppObj.Recipients.get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FFD0003", iFlags);
                                    rdoAppObj.Recipients.get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3003001E",
                                        (item.EmailID));
                                    rdoAppObj.Recipients.get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3002000A",
                                        (item.Type));
                                    rdoAppObj.Recipients.get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FF70102",
                                        item.EntryID);

                                }
                                else
                                {
                                    #region Set Attendee Type Flags

                                    // The role is found by substring search for the name in the
                                    // attendee strings, in the order required, optional,
                                    // resources. A name found in several lists takes the first
                                    // match. A short name such as "Sam" also matches inside
                                    // "Samantha".
                                    if (
                                        apptItem.RequiredAttendees != null &&
                                        apptItem.RequiredAttendees.IndexOf(item.Name) != -1
                                    )
                                    {
                                        // The Redemption recipient-type enumeration value is
                                        // widened to long and later written to the recipient
                                        // through set_Fields.
                                        lFla = (long)Redemption.rdoRecipientType.olTo;
                                    }
                                    else if (
                                        apptItem.OptionalAttendees != null &&
                                        apptItem.OptionalAttendees.IndexOf(item.Name) != -1
                                    )
                                    {
                                        lFla = (long)Redemption.rdoRecipientType.olCC;
                                    }
                                    else if (
                                        apptItem.Resources != null &&
                                        apptItem.Resources.IndexOf(item.Name) != -1
                                    )
                                    {
                                        lFla = (long)Redemption.rdoRecipientType.olBCC;
                                    }
                                    ((Redemption.IRDORecipients)((Redemption.IRDOAppointmentItem)rdoAppObj).Recipients).get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x0C150003", lFla);
                                    #endregion

                                    // Null fields are skipped here, so the recipient keeps
                                    // whatever Add and the Address assignment already gave it for
                                    // that property.
                                    if (null != item.EmailID)
                                    {
                                        ((Redemption.IRDORecipients)((Redemption.IRDOAppointmentItem)rdoAppObj).Recipients).get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3003001E", item.EmailID);
                                    }

                                    if (null != item.Type)
                                    {
                                        ((Redemption.IRDORecipients)((Redemption.IRDOAppointmentItem)rdoAppObj).Recipients).get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x3002000A", item.Type);
                                    }

                                    if (null != item.EntryID)
                                    {
                                        ((Redemption.IRDORecipients)((Redemption.IRDOAppointmentItem)rdoAppObj).Recipients).get__Item(nIdx).set_Fields("http://schemas.microsoft.com/mapi/proptag/0x5FF70102", item.EntryID);
                                    }
                                }
                                #endregion
                            }
                            catch (Exception exRecip)
                            {
                                // After logging, the loop continues with n + 1. Count is read
                                // again on each pass, so the loop bound follows the source list.
                                m_objLogFile.LogInformation("In Recipient loop");
                                m_objLogFile.LogInformation(exRecip.Message);
                                m_objLogFile.LogInformation(exRecip.StackTrace);
                            }
                        }
                        // Resolution runs once, after every recipient has been added and tagged.
                        rdoAppObj.Recipients.ResolveAll(false, null);
                    }
                }
                catch (Exception regEQ)
                {
                }
                #endregion

                #endregion

                #region ReminderMinutesBeforeStart

                // A reminder lead of 0 minutes is not written, so a zero in the source leaves the
                // target's own value.
                if (apptItem.ReminderMinutesBeforeStart > 0)
                {
                    rdoAppObj.ReminderMinutesBeforeStart = apptItem.ReminderMinutesBeforeStart;
                }

                #endregion

                #region ReminderOverrideDefault

                if (apptItem.ReminderOverrideDefault)
                {
                    rdoAppObj.ReminderOverrideDefault = apptItem.ReminderOverrideDefault;
                }

                #endregion

                #region ReminderPlaySound

                if (apptItem.ReminderPlaySound)
                {
                    rdoAppObj.ReminderPlaySound = apptItem.ReminderPlaySound;
                }


                #endregion

                #region ReminderSet

                if (apptItem.ReminderSet)
                {
                    // ReminderSet is always written, so a false source clears a reminder the
                    // target may already have.
                    rdoAppObj.ReminderSet = true;
                }
                else
                {
                    rdoAppObj.ReminderSet = false;
                }

                #endregion

                #region ReminderSoundFile

                if (!string.IsNullOrEmpty(apptItem.ReminderSoundFile))
                {
                    rdoAppObj.ReminderSoundFile = apptItem.ReminderSoundFile;

                }


                #endregion

                #region ReminderTime

                if (apptItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.ReminderTime = apptItem.ReminderTime;
                }

                #endregion

                #region ReplyTime

                if (apptItem.ReplyTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.ReplyTime = apptItem.ReplyTime;

                }
                #endregion

                #region ResponseRequested

                if (apptItem.ResponseRequested)
                {
                    rdoAppObj.ResponseRequested = apptItem.ResponseRequested;
                }

                #endregion

                #region RTFBody

                // Of the three body writes, RTFBody comes last, after Body and HTMLBody.
                if (!string.IsNullOrEmpty(apptItem.RTFBody))
                {
                    rdoAppObj.RTFBody = apptItem.RTFBody;
                }

                #endregion

                #region SendAsICal

                if (apptItem.SendAsICal)
                {
                    rdoAppObj.SendAsICal = apptItem.SendAsICal;
                }

                #endregion

                #region SenderEmailAddress

                if (!string.IsNullOrEmpty(apptItem.SenderEmailAddress))
                {
                    rdoAppObj.SenderEmailAddress = apptItem.SenderEmailAddress;
                }


                #endregion

                #region SenderEmailType

                if (!string.IsNullOrEmpty(apptItem.SenderEmailType))
                {
                    rdoAppObj.SenderEmailType = apptItem.SenderEmailType;
                }

                #endregion

                #region SenderEntryID

                if (!string.IsNullOrEmpty(apptItem.SenderEntryID))
                {
                    rdoAppObj.SenderEntryID = apptItem.SenderEntryID;
                }

                #endregion

                #region SenderName

                if (!string.IsNullOrEmpty(apptItem.SenderName))
                {
                    rdoAppObj.SenderName = apptItem.SenderName;
                }

                #endregion

                #region Sensitivity

                // Sensitivity accepts 0 through 3. Negative values and 4 or more are skipped.
                if (apptItem.Sensitivity >= 0 && apptItem.Sensitivity < 4)
                {
                    rdoAppObj.Sensitivity = apptItem.Sensitivity;
                }

                #endregion

                #region SentOn

                if (apptItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.SentOn = apptItem.SentOn;
                }

                #endregion

                #region SentOnBehalfOfEmailAddress

                if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEmailAddress))
                {
                    rdoAppObj.SentOnBehalfOfEmailAddress = apptItem.SentOnBehalfOfEmailAddress;
                }

                #endregion

                #region SentOnBehalfOfEmailType

                if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEmailType))
                {
                    rdoAppObj.SentOnBehalfOfEmailType = apptItem.SentOnBehalfOfEmailType;
                }

                #endregion

                #region SentOnBehalfOfEntryID

                if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfEntryID))
                {
                    rdoAppObj.SentOnBehalfOfEntryID = apptItem.SentOnBehalfOfEntryID;
                }

                #endregion

                #region SentOnBehalfOfName

                if (!string.IsNullOrEmpty(apptItem.SentOnBehalfOfName))
                {
                    rdoAppObj.SentOnBehalfOfName = apptItem.SentOnBehalfOfName;
                }

                #endregion

                #region Duration

                // Duration is written before Start and End. Duration is skipped when zero or
                // negative; Start and End are skipped when they hold the placeholder date.
                if (apptItem.Duration > 0)
                {
                    rdoAppObj.Duration = apptItem.Duration;
                }

                #endregion

                #region Start

                // Start and End are tested independently, so a source with only one of them set
                // writes just that one.
                if (apptItem.Start != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.Start = apptItem.Start;
                }

                #endregion

                #region End

                if (apptItem.End != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoAppObj.End = apptItem.End;
                }

                #endregion

                #region Subject

                if (!string.IsNullOrEmpty(apptItem.Subject))
                {
                    rdoAppObj.Subject = apptItem.Subject;
                }

                #endregion

                #region UnRead

                // Written unconditionally, so the target's read state always mirrors the source.
                rdoAppObj.UnRead = apptItem.UnRead;

                #endregion

                #region VotingOptions

                if (!string.IsNullOrEmpty(apptItem.VotingOptions))
                {
                    rdoAppObj.VotingOptions = apptItem.VotingOptions;
                }
                #endregion

                #region VotingResponse

                if (!string.IsNullOrEmpty(apptItem.VotingResponse))
                {
                    rdoAppObj.VotingResponse = apptItem.VotingResponse;
                }
                #endregion

                #region Flags
                //Message flags

                rdoAppObj.set_Fields(0x0E070003, (long)apptItem.Flags);
                #endregion

                #region MeetingRequestWasSent

                // From here on, each named property has its own try with an empty catch. A failure
                // on one is dropped without logging and the next block still runs.
                try
                {

                    //Indicates whether request or task response is already sent
                    if (apptItem.MeetingRequestWasSent)
                    {
                        // Boolean named properties in this group, including the counter-proposal,
                        // new-time-proposal and recurring flags below, are written only when true.
                        // A false source never writes them.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8229000B", apptItem.MeetingRequestWasSent);
                    }
                }
                catch (Exception exx)
                {
                }
                // Only values 1 to 10 are written to the color property. A 0 or anything above 10
                // is ignored.
                if (apptItem.ApptColor > 0 && apptItem.ApptColor <= 10)
                {
                    try
                    {

                        //Property that defines calendar color coding ie. LabelColor
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82140003", apptItem.ApptColor);
                    }
                    catch (Exception exx)
                    {
                    }
                }

                #endregion

                #region IntendedBusyStatus

                // Accepts 1 through 4, while BusyStatus above stops at 3.
                if ((apptItem.IntendedBusyStatus) > 0 && (apptItem.IntendedBusyStatus <= 4))
                {
                    try
                    {
                        //Set the attibute since it might not be present in original mail
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82240003", apptItem.IntendedBusyStatus);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region ApptCounterProposalDuration
                //Set appointment counter proposal duration
                if (apptItem.ApptCounterProposalDuration > 0)
                {
                    try
                    {

                        // Only a positive duration is written; zero or negative values are
                        // skipped.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82560003",
                            apptItem.ApptCounterProposalDuration);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region ApptAuxFlags
                //Set appointment auxiliary flags
                if (apptItem.ApptAuxFlags > 0)
                {
                    try
                    {

                        // Any positive auxiliary flags value is written as is, with no masking.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82070003",
                            apptItem.ApptAuxFlags);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region ApptCounterProposal

                try
                {
                    //Indicates whether a new time has been proposed
                    if (apptItem.ApptCounterProposal)
                    {
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8257000B", apptItem.ApptCounterProposal);
                    }
                }
                catch (Exception exx)
                {
                }

                #endregion

                #region ApptProposalNum
                if (apptItem.ApptProposalNum > 0)
                {
                    try
                    {

                        // Zero or negative proposal counts are skipped.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82590003", apptItem.ApptProposalNum);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region AllowNewTimeProposal
                try
                {
                    //Indicates whether new time proposal is enabled
                    if (apptItem.AllowNewTimeProposal)
                    {
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/825A000B", apptItem.AllowNewTimeProposal);
                    }
                }
                catch (Exception exx)
                {
                }
                #endregion

                #region IsRecurring
                //Bool value; determines whether appointment is recurring

                try
                {
                    if (apptItem.IsRecurring)
                    {
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8223000B", apptItem.IsRecurring);
                    }
                }
                catch (Exception exx)
                {
                }
                #endregion

                #region RecurrenceType

                if (apptItem.RecurrenceType > 0)
                {
                    try
                    {

                        // Any positive recurrence type is written, with no upper bound checked
                        // here.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82310003", apptItem.RecurrenceType);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region RecurrenceString

                if (!string.IsNullOrEmpty(apptItem.RecurrenceString))
                {
                    try
                    {
                        // RecurrenceString and RecurrenceState are written independently of each
                        // other and of IsRecurring, so any one of them can appear without the
                        // others.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8232001F", apptItem.RecurrenceString);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region RecurrenceState

                if (!string.IsNullOrEmpty(apptItem.RecurrenceState))
                {
                    try
                    {
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82160102", apptItem.RecurrenceState);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region TimeZone

                if (!string.IsNullOrEmpty(apptItem.TimeZone))
                {
                    try
                    {
                        // The time zone string is written only when non-empty, and any failure is
                        // dropped.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/8234001F", apptItem.TimeZone);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region ClipStart

                if (apptItem.ClipStart != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    try
                    {
                        // ClipStart and ClipEnd reuse the placeholder-date test and pass the
                        // DateTime values straight to set_Fields.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82350040", apptItem.ClipStart);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region ClipEnd

                if (apptItem.ClipEnd != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    try
                    {
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82360040", apptItem.ClipEnd);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region AutoStartWhen
                if (apptItem.AutoStartWhen > 0)
                {
                    try
                    {

                        // Only a positive value is written.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062002-0000-0000-C000-000000000046}/82450003",
                            apptItem.AutoStartWhen);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region CommonStart

                if (apptItem.CommonStart != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    try
                    {
                        // CommonStart, CommonEnd, TaskMode and Contacts use the 00062008 property
                        // set, while the blocks above use 00062002. Keep each URL with its own set
                        // when editing.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85160040", apptItem.CommonStart);
                    }
                    catch (Exception exx)
                    {
                    }
                }

                #endregion

                #region CommonEnd

                if (apptItem.CommonEnd != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    try
                    {
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85170040", apptItem.CommonEnd);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region TaskMode
                if (apptItem.TaskMode > 0)
                {
                    try
                    {
                        // Only a positive task mode is written.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/85180003", apptItem.TaskMode);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion

                #region Contacts

                if (!string.IsNullOrEmpty(apptItem.Contacts))
                {
                    try
                    {
                        // The contacts string is passed to set_Fields as it stands, with no
                        // splitting or other conversion.
                        rdoAppObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", apptItem.Contacts);
                    }
                    catch (Exception exx)
                    {
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Logs the failure and falls through to return true. Properties after the failing
                // one are not copied.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
            }
            // True means only that both arguments were non-null, not that every property or
            // attachment was written.
            return true;
        }
    }
}
