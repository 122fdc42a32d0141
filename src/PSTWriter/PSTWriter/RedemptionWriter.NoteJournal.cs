/*
 * Copies sticky-note and journal items from the extractor's message model into Redemption RDO
 * items inside a PST folder and saves them. Two helpers turn weekday and week-of-month enums into
 * integer codes. Both save methods follow the same path: cast the generic item, get the target
 * folder from CreateFolderIfNotPresent, add a new item to its Items collection, then copy
 * properties one by one, skipping DateTime.MinValue and MaxValue placeholders. File attachments
 * pass through a temp file under m_strTempFolderPath, named via removeInvalidChar and
 * ToTempFileName, and deleted right after Redemption adds it. Saving runs in a loop guarded by
 * DiskFullContinue that raises RaiseOnExportDriveFull on a disk-full MAPI error and tries again,
 * while the folder, item and attachment references held in variables are released in finally
 * blocks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using TORTEZA.SysMessagingItems;
using Redemption;
using System.Runtime.InteropServices;
using Logger;
using System.IO;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// mapping DAY of Week enum to redemption
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void setWeekDayValue(ref Int32 p_WeekDayValue, TORTEZA.SysMessagingItems.WeekDays p_WeekDay)
        {
            // Writes a bit flag for one weekday into p_WeekDayValue, with Sunday as bit 0 (value
            // 1) up to Saturday as bit 6 (value 64). A WeekDays value with no case leaves the
            // caller's variable unchanged, because it is passed by ref and only assigned inside a
            // matching case.
            try
            {
                switch (p_WeekDay)
                {
                    case WeekDays.mfrsunday:
                        p_WeekDayValue = 1;
                        break;

                    case WeekDays.mfrmonday:
                        p_WeekDayValue = 2;
                        break;

                    case WeekDays.mfrtuesday:
                        p_WeekDayValue = 4;
                        break;

                    case WeekDays.mfrwednesday:
                        p_WeekDayValue = 8;
                        break;

                    case WeekDays.mfrthursday:
                        p_WeekDayValue = 16;
                        break;

                    case WeekDays.mfrfriday:
                        p_WeekDayValue = 32;
                        break;

                    case WeekDays.mfrsaturday:
                        p_WeekDayValue = 64;
                        break;

                    // 62 is Monday to Friday combined: 2 + 4 + 8 + 16 + 32.
                    case WeekDays.mfrweekday:
                        p_WeekDayValue = 62;
                        break;

                    // 65 is Sunday plus Saturday: 1 + 64.
                    case WeekDays.mfrweekend:
                        p_WeekDayValue = 65;
                        break;

                    // 127 sets all seven day bits: 1 + 2 + 4 + 8 + 16 + 32 + 64.
                    case WeekDays.mfrdaily:
                        p_WeekDayValue = 127;
                        break;
                }

            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so the caller goes on with whatever
                // p_WeekDayValue held before the call.
                m_objLogFile.LogError("RedemptionWriter", "setWeekDayValue", ex);
            }
        }

        /// <summary>
        /// Turns the week-of-month enum into an ordinal in p_intInstanceValue: first through fourth
        /// give 1 through 4, and last is kept apart from them as 5. As in setWeekDayValue, a Weeks
        /// value with no case leaves the ref argument as the caller set it, and exceptions are
        /// logged instead of thrown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void setInstanceValue(ref Int32 p_intInstanceValue, TORTEZA.SysMessagingItems.Weeks p_Week)
        {
            try
            {
                switch (p_Week)
                {
                    case Weeks.first:
                        p_intInstanceValue = 1;
                        break;

                    case Weeks.second:
                        p_intInstanceValue = 2;
                        break;

                    case Weeks.third:
                        p_intInstanceValue = 3;
                        break;

                    case Weeks.fourth:
                        p_intInstanceValue = 4;
                        break;

                    case Weeks.last:
                        p_intInstanceValue = 5;
                        break;
                }

            }
            catch (Exception ex)
            {
                // Logged only; p_intInstanceValue keeps its earlier value.
                m_objLogFile.LogError("RedemptionWriter", "setInstanceValue", ex);
            }
        }

        /// <summary>
        /// keeps only the last name part of an attachment name so the file lands directly in the temp folder
        /// </summary>
        private static String ToTempFileName(String p_strName)
        {
            // A null name is turned into an empty string first. Path.GetFileName then drops any
            // directory part, so "docs\report.pdf" becomes "report.pdf". This puts the file
            // straight into the temp folder rather than into a subfolder named by the attachment.
            String name = Path.GetFileName(p_strName ?? String.Empty);
            // A name that is empty, or made only of dots and spaces such as ".." or " . ", would
            // point at a folder rather than a file. It is replaced with the same fallback name the
            // callers use when an attachment carries no name at all.
            if (String.IsNullOrEmpty(name) || name.Trim('.', ' ').Length == 0)
            {
                return "Sys_Recovered";
            }
            return name;
        }

        /// <summary>
        /// this method will move data from NoteItem to Redemption NoteItem
        /// </summary>
        /// <param name="f_messageItem">message item extracted from source extractor</param>
        /// <param name="p_FolderPath">full folder name</param>

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean SaveNoteItemToPST(TORTEZA.SysMessagingItems.GenericMessageItem f_messageItem, string p_FolderPath)
        {
            // strMethodName is only the label for log entries. noteItem, note and folder are
            // declared before the try so the finally block can release whatever was created before
            // an error.
            String strMethodName = "SaveNoteItemToPST";
            NoteItem noteItem = null;

            RDONoteItem note = null;
            RDOFolder folder = null;

            // retVal stays false unless note.Save succeeds inside the retry loop below, and every
            // failure path sets or leaves it false.
            Boolean retVal = false;
            try
            {
                // The cast throws InvalidCastException when the item is not a NoteItem. The outer
                // catch logs it, and the method returns false before any folder or item is
                // created.
                noteItem = (NoteItem)f_messageItem;

                // Create Folder
                folder = CreateFolderIfNotPresent(p_FolderPath);

                // The new note is added to the target folder's Items collection here. All
                // properties and attachments are then set on it before the Save loop runs.
                note = (RDONoteItem)folder.Items.Add(rdoItemType.olNoteItem);

                // Property copying has its own try, so a failing setter stops the remaining copies
                // and attachments. The save loop below still runs, and the note is saved with
                // whatever had been set up to that point.
                try
                {
                    note.AlternateRecipientAllowed = noteItem.AlternateRecipientAllowed;
                    note.AutoForwarded = noteItem.AutoForwarded;
                    note.BCC = noteItem.BCC;
                    // A null subject is stored as an empty string rather than passed through.
                    if (noteItem.Subject == null)
                    {
                        note.Subject = string.Empty;
                    }
                    else
                    {
                        note.Subject = noteItem.Subject;
                    }
                    // Body, HTMLBody and RTFBody are each written only when non-empty. Empty
                    // source formats are skipped, and the ones carrying text are written in the
                    // order Body, HTMLBody, RTFBody.
                    if (!String.IsNullOrEmpty(noteItem.Body))
                    {
                        note.Body = noteItem.Body;
                    }
                    note.BodyFormat = noteItem.BodyFormat;
                    // Categories has its own try, so a bad value is logged and the rest of the
                    // properties are still copied.
                    try
                    {
                        note.Categories = noteItem.Categories;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", strMethodName, "error in setting categories", ex );
                    }
                    note.CC = noteItem.CC;
                    // Color is cast straight from the source number to rdoNoteColor, so both
                    // enumerations have to use the same numeric values for each colour.
                    note.Color = (Redemption.rdoNoteColor)noteItem.Color;
                    note.Companies = noteItem.Companies;
                    // An error setting ConversationIndex is swallowed without logging, and copying
                    // goes on.
                    try
                    {
                        note.ConversationIndex = noteItem.ConversationIndex;
                    }
                    catch
                    {
                    }
                    note.ConversationTopic = noteItem.ConversationTopic;
                    try
                    {
                        // CreationTime is treated as local time, and the local UTC offset for that
                        // moment is subtracted before writing DAV:creationdate. For example, 10:00
                        // at +02:00 is stored as 08:00. The offset is taken for the item's own
                        // date, so daylight saving on that date applies. Any error here is
                        // swallowed.
                        TimeSpan utcOffset = TimeZoneInfo.Local.GetUtcOffset(noteItem.CreationTime);
                        if (noteItem.CreationTime != DateTime.MinValue && noteItem.CreationTime != DateTime.MaxValue)
                        {
                            note.set_Fields("DAV:creationdate", noteItem.CreationTime.Subtract(utcOffset));
                        }
                    }
                    catch
                    {
                    }
                    // DateTime.MinValue and MaxValue mean "not set" in the source item, so such
                    // dates are skipped and the new item keeps its default. The same guard
                    // protects every date property below.
                    if (noteItem.DeferredDeliveryTime != DateTime.MinValue && noteItem.DeferredDeliveryTime != DateTime.MaxValue)
                    {
                        note.DeferredDeliveryTime = noteItem.DeferredDeliveryTime;
                    }
                    note.DownloadPictures = noteItem.DownloadPictures;
                    if (noteItem.ExpiryTime != DateTime.MaxValue && noteItem.ExpiryTime!= DateTime.MinValue )
                    {
                        note.ExpiryTime = noteItem.ExpiryTime;
                    }
                    if (noteItem.FlagDueBy != DateTime.MinValue && noteItem.FlagDueBy != DateTime.MaxValue)
                    {
                        note.FlagDueBy = noteItem.FlagDueBy;
                    }
                    note.FlagIcon = noteItem.FlagIcon;
                    String isFlagRequest = noteItem.FlagRequest;//[FlagRequest]
                    note.FlagStatus = noteItem.FlagStatus;
                    note.Height = noteItem.Height;
                    note.HidePaperClip = noteItem.HidePaperClip;
                    if (!String.IsNullOrEmpty(noteItem.HTMLBody))
                    {
                        note.HTMLBody = noteItem.HTMLBody;
                    }
                    note.Importance = noteItem.Importance;
                    note.InternetCodepage = noteItem.InternetCodepage;
                    note.Left = noteItem.Left;
                    note.Mileage = noteItem.Mileage;
                    note.NoAging = noteItem.NoAging;
                    note.OriginatorDeliveryReportRequested = noteItem.OriginatorDeliveryReportRequested;
                    note.ReadReceiptRequested = noteItem.ReadReceiptRequested;
                    note.ReceivedByEntryID = noteItem.ReceivedByEntryID;
                    note.ReceivedByName = noteItem.ReceivedByName;
                    note.ReceivedOnBehalfOfEntryID = noteItem.ReceivedOnBehalfOfEntryID;
                    note.ReceivedOnBehalfOfName = noteItem.ReceivedOnBehalfOfName;
                    if (noteItem.ReceivedTime != DateTime.MaxValue && noteItem.ReceivedTime != DateTime.MinValue)
                    {
                        note.ReceivedTime = noteItem.ReceivedTime;
                    }
                    note.RecipientReassignmentProhibited = noteItem.RecipientReassignmentProhibited;
                    // Reminder properties are copied only when the source has a reminder set;
                    // otherwise the new note keeps its defaults and ReminderTime is never touched.
                    if (noteItem.ReminderSet)
                    {
                        note.ReminderOverrideDefault = noteItem.ReminderOverrideDefault;
                        note.ReminderPlaySound = noteItem.ReminderPlaySound;
                        note.ReminderSet = noteItem.ReminderSet;
                        note.ReminderSoundFile = noteItem.ReminderSoundFile;
                        if (noteItem.ReminderTime != DateTime.MinValue && noteItem.ReminderTime != DateTime.MaxValue)
                        {
                            note.ReminderTime = noteItem.ReminderTime;
                        }
                    }
                    if (!String.IsNullOrEmpty(noteItem.RTFBody))
                    {
                        note.RTFBody = noteItem.RTFBody;
                    }
                    note.SenderEmailAddress = noteItem.SenderEmailAddress;
                    note.SenderEmailType = noteItem.SenderEmailType;
                    note.SenderEntryID = noteItem.SenderEntryID;
                    note.SenderName = noteItem.SenderName;
                    note.Sensitivity = noteItem.Sensitivity;
                    note.Sent = noteItem.Sent;
                    //If SentOn time is greater than CreationTime, note cannot be added 
                    if (noteItem.CreationTime != DateTime.MinValue && noteItem.CreationTime != DateTime.MaxValue)
                    {
                        // SentOn is filled from CreationTime as given, without the UTC offset
                        // subtraction used for DAV:creationdate above.
                        note.SentOn = noteItem.CreationTime;
                    }
                    else
                    {
                        // When CreationTime is a placeholder, SentOn is left unset and the raw
                        // value is written to the log as info.
                        m_objLogFile.LogInfo("RedemptionWriter", "SaveNoteItemToPST", "NoteItem", "No Subject", "creationtime", noteItem.CreationTime.ToString());
                    }
                    note.SentOnBehalfOfEmailAddress = noteItem.SentOnBehalfOfEmailAddress;
                    note.SentOnBehalfOfEmailType = noteItem.SentOnBehalfOfEmailType;
                    note.SentOnBehalfOfEntryID = noteItem.SentOnBehalfOfEntryID;
                    note.SentOnBehalfOfName = noteItem.SentOnBehalfOfName;
                    note.Top = noteItem.Top;
                    // MessageClass is set to IPM.StickyNote whatever the source carried, so the
                    // saved item is a sticky note in the PST.
                    note.MessageClass = "IPM.StickyNote";
                    note.To = noteItem.To;
                    note.UnRead = noteItem.UnRead;
                    note.VotingOptions = noteItem.VotingOptions;
                    note.VotingResponse = noteItem.VotingResponse;

                    // Attachments are processed in source order, and attachmentIndex doubles as
                    // the position passed to Redemption for file attachments. An exception here
                    // falls to the inner catch, which ends work on the remaining attachments but
                    // still lets the note be saved.
                    if (noteItem.Attachments != null)
                    {
                        if (noteItem.Attachments.Count > 0)
                        {
                            // Add the attachment to the mailItem if the mail message contains any attachement
                            for (int attachmentIndex = 0; attachmentIndex < noteItem.Attachments.Count; attachmentIndex++)
                            {
                                TORTEZA.SysMessagingItems.Attachment tortezaAttachment = (TORTEZA.SysMessagingItems.Attachment)noteItem.Attachments[attachmentIndex];

                                // Null entries in the collection are skipped.
                                if (tortezaAttachment != null)
                                {
                                    // Non-embedded attachments go through a temp file: the bytes
                                    // are written to disk, Redemption adds the file by value, and
                                    // the file is then removed.
                                    if (tortezaAttachment.IsEmbeded == false )
                                    {
                                        String filePath = m_strTempFolderPath;
                                        String TempfileName = String.Empty;
                                        // The temp name is chosen in this order: FileName, then
                                        // DisplayName, then "Sys_Recovered" plus Extension, then
                                        // bare "Sys_Recovered". For example, no FileName with
                                        // DisplayName "Invoice" gives "Invoice", and only
                                        // Extension ".pdf" gives "Sys_Recovered.pdf".
                                        if (!String.IsNullOrEmpty(tortezaAttachment.FileName))
                                        {
                                            TempfileName = tortezaAttachment.FileName;
                                        }
                                        else if (!String.IsNullOrEmpty(tortezaAttachment.DisplayName))
                                        {
                                            TempfileName = tortezaAttachment.DisplayName;
                                        }
                                        else if (!String.IsNullOrEmpty(tortezaAttachment.Extension))
                                        {
                                            TempfileName = "Sys_Recovered" + tortezaAttachment.Extension;
                                        }
                                        else
                                        {
                                            TempfileName = "Sys_Recovered";
                                        }

                                        // Remove '<' from the attachment name
                                        TempfileName = removeInvalidChar(TempfileName);
                                        // Runs after removeInvalidChar, keeping only the last path
                                        // part, and falls back to "Sys_Recovered" if nothing
                                        // usable remains.
                                        TempfileName = ToTempFileName(TempfileName);

                                        // All three branches join the temp folder and the cleaned
                                        // name with the platform separator in the same way. For
                                        // example, folder C:\Temp and name a.txt give
                                        // C:\Temp\a.txt.
                                        if (!String.IsNullOrEmpty(tortezaAttachment.FileName))
                                        {
                                            filePath = filePath + System.IO.Path.DirectorySeparatorChar + TempfileName;
                                        }
                                        else if (!String.IsNullOrEmpty(tortezaAttachment.DisplayName))
                                        {
                                            filePath = filePath + System.IO.Path.DirectorySeparatorChar + TempfileName;
                                        }
                                        else
                                        {
                                            filePath = filePath + System.IO.Path.DirectorySeparatorChar + TempfileName;
                                        }
                                        // WriteAllBytes overwrites an existing file of the same
                                        // name. Two attachments with the same name do not meet,
                                        // since each temp file is deleted before the next pass
                                        // writes. A null AsArray makes WriteAllBytes throw, which
                                        // ends attachment processing through the inner catch.
                                        Byte[] binData = tortezaAttachment.AsArray;
                                        File.WriteAllBytes(filePath, binData);
                                        // The attachment is shown under the source FileName even
                                        // when the temp file was named from DisplayName or the
                                        // fallback.
                                        note.Attachments.Add(filePath, Redemption.rdoAttachmentType.olByValue, attachmentIndex, tortezaAttachment.FileName);

                                        // Delete the file after reading
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                    }
                                    else
                                    {
                                        // Embedded items are built by
                                        // MapToRDOEmbeddedAttachmentObject, which gets the note as
                                        // an object by ref. The rdoNoteAttachment reference it
                                        // leaves behind is released at once when non-null, since
                                        // nothing else here uses it.
                                        Object objNote = note;
                                        Redemption.RDOAttachment rdoNoteAttachment = null;
                                        this.MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.noteitem", ref objNote, ref rdoNoteAttachment, tortezaAttachment);
                                        if (rdoNoteAttachment != null)
                                        {
                                            Marshal.ReleaseComObject(rdoNoteAttachment);
                                            rdoNoteAttachment = null;
                                        }
                                        objNote = null;

                                    }
                                }
                            }
                        }
                    }
                } catch ( Exception innerEx)
                {
                    m_objLogFile.LogError("RedemptionWriter", strMethodName, " Exception while setting property :" + innerEx);
                }

                // On success, retVal is set and the loop ends. An error whose message contains
                // MAPI_E_NOT_ENOUGH_DISK raises the drive-full event and tries again for as long
                // as DiskFullContinue is true. Any other error is logged and ends the loop with
                // false. If DiskFullContinue is false on entry, Save is never attempted and the
                // method returns false.
                while (DiskFullContinue) // This loop will attempt with retry in case drive full
                {
                    try
                    {
                        note.Save();
                        retVal = true;
                        break;//added on 30/JULY
                    }
                    catch (Exception exp)
                    {
                        // Disk-full is recognised only by this text inside the exception message.
                        if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            m_objLogFile.LogError("RedemptionWriter", strMethodName, exp);
                            retVal = false;
                            break;//ADDED ON 30/JULY
                        }
                        retVal = false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors outside the copy block and the save loop land here, such as a failed
                // cast, folder creation or Items.Add. A disk-full message still raises the event
                // before the error is logged and false is returned.
                if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }
                m_objLogFile.LogError("RedemptionWriter", strMethodName, " Exception :" + ex);
                retVal = false;
            }
            finally
            {
                // Releases the COM references this method holds, on success and on every error
                // path alike. The folder is released before the note.
                if (folder != null)
                {
                    Marshal.ReleaseComObject(folder);
                    folder = null;
                }

                if (note != null)
                {
                    Marshal.ReleaseComObject(note);
                    note = null;
                }

                noteItem = null;
            }
            return retVal;
        }

        /// <summary>
        /// Writes a journal entry the same way as SaveNoteItemToPST, with three differences. Each
        /// attachment has its own try, so one bad attachment is logged and the rest continue. OLE
        /// objects are added as files of type olOLE at their own Position. When an RTF body exists,
        /// a second pass turns it into plain text for Body and saves again. Returns true only when
        /// the last Save attempted succeeds and nothing after it throws.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Boolean SaveJournalItemToPST(TORTEZA.SysMessagingItems.GenericMessageItem f_messageItem, String FolderPath)
        {
            // Log entries from this method appear under the label createJournalItem.
            String strMethodName = "createJournalItem";

            // The cast sits outside the try, so a non-journal item throws InvalidCastException to
            // the caller instead of being logged and returned as false.
            JournalItem journalItem = (JournalItem)f_messageItem;

            String subject = String.Empty;
            String body = String.Empty;
            RDOFolder folder = null;
            Redemption.RDOJournalItem rdoJournalItem = null;
            DateTime creationTime = DateTime.MinValue;
            DateTime end = DateTime.MinValue;
            Boolean retVal = false;
            try
            {
                //Create Folder
                folder = CreateFolderIfNotPresent(FolderPath);


                subject = journalItem.Subject;
                body = journalItem.Body;
                creationTime = journalItem.CreationTime;
                end = journalItem.End;
                try
                {
                    var categories = journalItem.Categories;
                }
                catch ( Exception)
                {
                }

                var attachments = journalItem.Attachments;
                rdoJournalItem = null;
                try
                {
                    // Items.Add sits inside the copy try here, so its failure is logged by the
                    // inner catch rather than by the outer one.
                    rdoJournalItem = (Redemption.RDOJournalItem)folder.Items.Add(rdoItemType.olJournalItem);
                    rdoJournalItem.AlternateRecipientAllowed = journalItem.AlternateRecipientAllowed;
                    rdoJournalItem.AutoForwarded = journalItem.AutoForwarded;
                    rdoJournalItem.BCC = journalItem.BCC;
                    rdoJournalItem.BillingInformation = journalItem.BillingInformation;
                    // Only a non-empty Body is copied; RTFBody is handled after this block and
                    // HTMLBody further down.
                    if (!String.IsNullOrEmpty(journalItem.Body))
                    {
                        rdoJournalItem.Body = journalItem.Body;
                    }
                    // A bad Categories value is logged and does not stop the remaining copies.
                    try
                    {
                        rdoJournalItem.Categories = journalItem.Categories;
                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", strMethodName, "error in setting categories", ex);
                    }
                    rdoJournalItem.CC = journalItem.CC;
                    rdoJournalItem.Companies = journalItem.Companies;
                    rdoJournalItem.ConversationTopic = journalItem.ConversationTopic;
                    if (journalItem.DeferredDeliveryTime != DateTime.MinValue && journalItem.DeferredDeliveryTime != DateTime.MaxValue)
                    {
                        rdoJournalItem.DeferredDeliveryTime = journalItem.DeferredDeliveryTime;
                    }
                    rdoJournalItem.DeleteAfterSubmit = journalItem.DeleteAfterSubmit;
                    rdoJournalItem.DocPosted = journalItem.DocPosted;
                    rdoJournalItem.DocPrinted = journalItem.DocPrinted;
                    rdoJournalItem.DocRouted = journalItem.DocRouted;
                    rdoJournalItem.DocSaved = journalItem.DocSaved;
                    // Contacts is written through the named field urn:schemas:calendar:contact via
                    // set_Fields, and only when it is neither null nor empty.
                    if (journalItem.Contacts != null && journalItem.Contacts != "")
                    {
                        rdoJournalItem.set_Fields("urn:schemas:calendar:contact", journalItem.Contacts);
                    }
                    rdoJournalItem.DownloadPictures = journalItem.DownloadPictures;
                    if (journalItem.End != DateTime.MinValue && journalItem.End != DateTime.MaxValue)
                    {
                        rdoJournalItem.End = journalItem.End;
                    }
                    if (journalItem.ExpiryTime != DateTime.MinValue && journalItem.ExpiryTime != DateTime.MaxValue)
                    {
                        rdoJournalItem.ExpiryTime = journalItem.ExpiryTime;
                    }
                    if (journalItem.FlagDueBy != DateTime.MinValue && journalItem.FlagDueBy != DateTime.MaxValue)
                    {
                        rdoJournalItem.FlagDueBy = journalItem.FlagDueBy;
                    }
                    rdoJournalItem.FlagIcon = journalItem.FlagIcon;
                    String isFlagRequest = journalItem.FlagRequest;//[FlagRequest]
                    rdoJournalItem.FlagStatus = journalItem.FlagStatus;
                    rdoJournalItem.HidePaperClip = journalItem.HidePaperClip;
                    if (!String.IsNullOrEmpty(journalItem.HTMLBody))
                    {
                        rdoJournalItem.HTMLBody = journalItem.HTMLBody;
                    }
                    rdoJournalItem.Importance = journalItem.Importance;
                    rdoJournalItem.InternetCodepage = journalItem.InternetCodepage;
                    // MessageClass is forced to IPM.Activity whatever the source carried.
                    rdoJournalItem.MessageClass = "IPM.Activity";
                    rdoJournalItem.Mileage = journalItem.Mileage;
                    rdoJournalItem.NoAging = journalItem.NoAging;
                    rdoJournalItem.OriginatorDeliveryReportRequested = journalItem.OriginatorDeliveryReportRequested;
                    rdoJournalItem.ReadReceiptRequested = journalItem.ReadReceiptRequested;
                    rdoJournalItem.ReceivedByEntryID = journalItem.ReceivedByEntryID;
                    rdoJournalItem.ReceivedByName = journalItem.ReceivedByName;
                    rdoJournalItem.ReceivedOnBehalfOfEntryID = journalItem.ReceivedOnBehalfOfEntryID;
                    rdoJournalItem.ReceivedOnBehalfOfName = journalItem.ReceivedOnBehalfOfName;
                    if (journalItem.ReceivedTime != DateTime.MinValue && journalItem.ReceivedTime != DateTime.MaxValue)
                    {
                        rdoJournalItem.ReceivedTime = journalItem.ReceivedTime;
                    }
                    rdoJournalItem.RecipientReassignmentProhibited = journalItem.RecipientReassignmentProhibited;
                    // Reminder fields are copied only when the source has a reminder, and
                    // ReminderTime only when it is a real date.
                    if (journalItem.ReminderSet)
                    {
                        rdoJournalItem.ReminderOverrideDefault = journalItem.ReminderOverrideDefault;
                        rdoJournalItem.ReminderPlaySound = journalItem.ReminderPlaySound;
                        rdoJournalItem.ReminderSet = journalItem.ReminderSet;
                        rdoJournalItem.ReminderSoundFile = journalItem.ReminderSoundFile;
                        if (journalItem.ReminderTime != DateTime.MaxValue && journalItem.ReminderTime != DateTime.MinValue)
                        {
                            rdoJournalItem.ReminderTime = journalItem.ReminderTime;
                        }
                    }
                    rdoJournalItem.SenderEmailAddress = journalItem.SenderEmailAddress;
                    rdoJournalItem.SenderEmailType = journalItem.SenderEmailType;
                    rdoJournalItem.SenderEntryID = journalItem.SenderEntryID;
                    rdoJournalItem.SenderName = journalItem.SenderName;
                    rdoJournalItem.Sensitivity = journalItem.Sensitivity;
                    if (journalItem.SentOn != DateTime.MinValue && journalItem.SentOn != DateTime.MaxValue)
                    {
                        rdoJournalItem.SentOn = journalItem.SentOn;
                    }
                    rdoJournalItem.SentOnBehalfOfEmailAddress = journalItem.SentOnBehalfOfEmailAddress;
                    rdoJournalItem.SentOnBehalfOfEmailType = journalItem.SentOnBehalfOfEmailType;
                    rdoJournalItem.SentOnBehalfOfEntryID = journalItem.SentOnBehalfOfEntryID;
                    rdoJournalItem.SentOnBehalfOfName = journalItem.SentOnBehalfOfName;
                    if (journalItem.Start != DateTime.MinValue && journalItem.Start != DateTime.MaxValue)
                    {
                        rdoJournalItem.Start = journalItem.Start;
                    }
                    rdoJournalItem.Subject = journalItem.Subject;
                    rdoJournalItem.To = journalItem.To;
                    // Type falls back to EntryID when the source Type is null, and is left unset
                    // when both are null. An error here is logged and copying continues.
                    try
                    {
                        if (journalItem.Type != null)
                        {
                            rdoJournalItem.Type = journalItem.Type;
                        }
                        else if (journalItem.EntryID != null)
                        {
                            rdoJournalItem.Type = journalItem.EntryID;
                        }

                    }
                    catch (Exception ex)
                    {
                        m_objLogFile.LogError("RedemptionWriter", strMethodName, " Exception while setting type :" + ex);
                    }
                    rdoJournalItem.UnRead = journalItem.UnRead;
                    rdoJournalItem.VotingOptions = journalItem.VotingOptions;
                    rdoJournalItem.VotingResponse = journalItem.VotingResponse;

                    //Added for TORTEZA upgradation: setting the duration only if valid 
                    if (journalItem.Duration >= 0)
                    {
                        // A negative Duration is skipped so the item keeps its default, while zero
                        // and above are copied.
                        rdoJournalItem.Duration = journalItem.Duration;
                    }

                    // Add attachments if any
                    if (journalItem.Attachments != null)
                    {
                        // Each attachment has its own try/catch/finally here, unlike in the note
                        // path. A failure is logged and the loop moves on, and the finally
                        // releases rdoAttachment after every pass so the shared variable is null
                        // again for the next one.
                        if (journalItem.Attachments.Count > 0)
                        {
                            // Add the attachment to the mailItem if the mail message contains any attachement
                            Redemption.RDOAttachment rdoAttachment = null;
                            for (int attachmentIndex = 0; attachmentIndex < journalItem.Attachments.Count; attachmentIndex++)
                            {
                                try
                                {
                                    TORTEZA.SysMessagingItems.Attachment tortezaAttachment = (TORTEZA.SysMessagingItems.Attachment)journalItem.Attachments[attachmentIndex];
                                    if (tortezaAttachment != null)
                                    {
                                        //Inline images (OLE objects) are added as files
                                        if (tortezaAttachment.IsEmbeded == false || tortezaAttachment.IsOLEObject == true)
                                        {
                                            // The temp name follows the same order as in the note
                                            // path: FileName, DisplayName, "Sys_Recovered" plus
                                            // Extension, then "Sys_Recovered". It is cleaned by
                                            // removeInvalidChar and ToTempFileName before use.
                                            String TempFilePath = m_strTempFolderPath;
                                            String TempfileName = String.Empty;
                                            if (!String.IsNullOrEmpty(tortezaAttachment.FileName))
                                            {
                                                TempfileName = tortezaAttachment.FileName;
                                            }
                                            else if (!String.IsNullOrEmpty(tortezaAttachment.DisplayName))
                                            {
                                                TempfileName = tortezaAttachment.DisplayName;
                                            }
                                            else if (!String.IsNullOrEmpty(tortezaAttachment.Extension))
                                            {
                                                TempfileName = "Sys_Recovered" + tortezaAttachment.Extension;
                                            }
                                            else
                                            {
                                                TempfileName = "Sys_Recovered";
                                            }

                                            // Remove '<' from the attachment name
                                            TempfileName = removeInvalidChar(TempfileName);
                                            TempfileName = ToTempFileName(TempfileName);

                                            // All three branches build the path the same way, as
                                            // the temp folder, the separator and the cleaned name.
                                            if (!String.IsNullOrEmpty(tortezaAttachment.FileName))
                                            {
                                                TempFilePath = TempFilePath + System.IO.Path.DirectorySeparatorChar + TempfileName;
                                            }
                                            else if (!String.IsNullOrEmpty(tortezaAttachment.DisplayName))
                                            {
                                                TempFilePath = TempFilePath + System.IO.Path.DirectorySeparatorChar + TempfileName;
                                            }
                                            else
                                            {
                                                TempFilePath = TempFilePath + System.IO.Path.DirectorySeparatorChar + TempfileName;
                                            }
                                            // If AsArray is null, WriteAllBytes throws, and only
                                            // this attachment is skipped through the
                                            // per-attachment catch.
                                            Byte[] binData = tortezaAttachment.AsArray;
                                            File.WriteAllBytes(TempFilePath, binData);
                                            //Create a RDO attachment object,set its value. 
                                            //Then, manually add this attachment to the JournalItem collection.
                                            if (!tortezaAttachment.IsOLEObject)
                                            {
                                                // Ordinary files are added by value at
                                                // attachmentIndex under the source FileName.
                                                rdoAttachment = rdoJournalItem.Attachments.Add(TempFilePath, rdoAttachmentType.olByValue, attachmentIndex, tortezaAttachment.FileName);
                                            }
                                            else if (tortezaAttachment.IsOLEObject)
                                            {
                                                // OLE objects are added as rdoAttachmentType.olOLE
                                                // at the attachment's own Position rather than at
                                                // the loop index.
                                                rdoAttachment = rdoJournalItem.Attachments.Add(TempFilePath, rdoAttachmentType.olOLE, tortezaAttachment.Position, tortezaAttachment.FileName);
                                            }

                                            // Delete the file after reading
                                            if (File.Exists(TempFilePath))
                                            {
                                                File.Delete(TempFilePath);
                                            }
                                        }
                                        else if ( tortezaAttachment.IsEmbeded == true && tortezaAttachment.IsOLEObject == false)
                                        {
                                            // Embedded non-OLE items go to
                                            // MapToRDOEmbeddedAttachmentObject with the journal
                                            // item passed as an object. Whatever it leaves in
                                            // rdoAttachment is released in the finally below.
                                            Object objJournal = rdoJournalItem;
                                            this.MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.journalitem", ref objJournal, ref rdoAttachment, tortezaAttachment);
                                            objJournal = null;
                                        }
                                    }
                                    tortezaAttachment = null;
                                }
                                catch (Exception attachEx)
                                {
                                    m_objLogFile.LogError("RedemptionWriter", strMethodName, " Exception while adding attachment :" + attachEx);
                                }
                                finally
                                {
                                    if ( rdoAttachment != null )
                                    {
                                        Marshal.ReleaseComObject(rdoAttachment);
                                        rdoAttachment = null;
                                    }
                                }
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError("RedemptionWriter", strMethodName, " Exception while setting property :" + ex);
                }

                // RTFBody is set outside the copy try, so an exception here goes to the outer
                // catch and the item is not saved.
                if (!String.IsNullOrEmpty(journalItem.RTFBody))
                {
                    rdoJournalItem.RTFBody = journalItem.RTFBody;
                }

                // Same retry scheme as the note save. A disk-full error raises the event and
                // retries while DiskFullContinue is true, and other errors are logged and give
                // false.
                while (DiskFullContinue) // This loop will attempt with retry in case drive full
                {
                    try
                    {
                        rdoJournalItem.Save();        // Exception will thrown if drive is full
                        retVal = true;
                        break;//ADDED ON 30-JULY-2013
                    }
                    catch (Exception exp)
                    {
                        if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            m_objLogFile.LogError("RedemptionWriter", strMethodName, exp);
                            retVal = false;
                            break;//ADDED ON 30-JULY-2013
                        }
                        retVal = false;
                    }
                }

                // The second pass runs when an RTF body exists and BodyFormat after the first save
                // is anything but 3. The RTF is loaded into a RichTextBox to pull out its plain
                // text, which becomes Body, and the item is saved again. retVal then reflects this
                // second save, so a failure here returns false even after a successful first save.
                if (!String.IsNullOrEmpty(journalItem.RTFBody))
                {
                    if (rdoJournalItem.BodyFormat != 3)
                    {
                        // The control is disposed by using. Assigning invalid RTF to Rtf throws
                        // ArgumentException, which reaches the outer catch and makes the result
                        // false.
                        using (RichTextBox rtfMailBody = new RichTextBox())
                        {
                            rtfMailBody.Rtf = journalItem.RTFBody;
                            rdoJournalItem.Body = rtfMailBody.Text;
                            // Same disk-full retry loop as above, now saving the plain-text Body.
                            while (DiskFullContinue) // This loop will attempt with retry in case drive full
                            {
                                try
                                {
                                    rdoJournalItem.Save();
                                    retVal = true;
                                    break;//ADDED ON 30-JULY-2013
                                }
                                catch (Exception exp)
                                {
                                    if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                    {
                                        RaiseOnExportDriveFull();
                                    }
                                    else
                                    {
                                        m_objLogFile.LogError("RedemptionWriter", strMethodName, exp);
                                        retVal = false;
                                        break;//ADDED ON 30-JULY-2013
                                    }
                                    retVal = false;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged first, then the drive-full event is raised when the message
                // matches the text checked here, and the result is false.
                m_objLogFile.LogError("RedemptionWriter", strMethodName, ex);
                if (ex.Message.Contains(" MAPI_E_NOT_ENOUGH_DISK"))
                {
                    RaiseOnExportDriveFull();
                }
                retVal = false;
            }
            finally
            {
                // Releases the folder and journal COM references on every path, and drops the
                // reference to the source item.
                if (folder != null)
                {
                    Marshal.ReleaseComObject(folder);
                    folder = null;
                }

                if (rdoJournalItem != null)
                {
                    Marshal.ReleaseComObject(rdoJournalItem);
                    rdoJournalItem = null;
                }

                journalItem = null;
            }
            return retVal;
        }
    }
}
