/*
 * Copies one task item from the messaging model onto a Redemption task object, attachments first
 * and then the scalar and task-specific properties. Each attachment becomes either an embedded
 * message, through MapToRDOEmbeddedAttachmentObject, or a file saved by SaveAttachToFile and added
 * by value. A counter tracks inline attachments whose content ID appears in the HTML body. If
 * every attachment is inline, a flag is set on the item. Most properties are written only when the
 * source holds a non-default value, so Redemption's own defaults stay in place otherwise. The
 * caller's task object is only filled in here, never saved.
 */
using System;
using Logger;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using TORTEZA.SysMessagingItems;
using AttachmentOptions = TORTEZA.SysMessagingItems.AttachmentOptions;
using AttachmentType = TORTEZA.SysMessagingItems.AttachmentType;
using Redemption;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// The caller keeps ownership of rdoTaskObj; the method sets properties on it but never
        /// replaces the reference. The result is always true: errors caught inside are logged or
        /// dropped, not returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TaskItemToRDOTask(TaskItem taskItem, ref RDOTaskItem rdoTaskObj)
        {
            // Any exception not caught by an inner handler ends the copying at that point and goes
            // to the log. Properties after the failing one stay unset, and the method still
            // returns true.
            try
            {
                // Numeric and boolean properties follow one rule: zero or false means "not set" in
                // the source, so only positive or true values are written. A source value of false
                // therefore cannot clear a target that is already true.
                if (taskItem.ActualWork > 0)
                    rdoTaskObj.ActualWork = taskItem.ActualWork;

                if (taskItem.AlternateRecipientAllowed == true)
                    rdoTaskObj.AlternateRecipientAllowed = taskItem.AlternateRecipientAllowed;

                /* Add attachments */
                if (taskItem.Attachments != null && taskItem.Attachments.Count > 0)
                {
                    // These locals are declared outside the loop so the finally block can release
                    // them. The finally nulls them again before the next iteration begins.
                    RDOAttachment attachment = null;
                    RDOAttachments attachments = null;
                    int count = 0;
                    // The previous iteration's saved path is passed back into SaveAttachToFile
                    // each time. The result of that call decides which file Attachments.Add reads.
                    string origFilePath = string.Empty;
                    /* Add file attachments and embedded message attachments */
                    foreach (Attachment objAttachments in taskItem.Attachments)
                    {
                        // Each attachment has its own try, so one failing attachment is logged and
                        // skipped without losing the rest. A failure can come from saving, adding,
                        // setting fields or Save.
                        try
                        {
                            // A non-embedded attachment with no byte array has nothing to write
                            // and is skipped. It still counts toward Attachments.Count in the
                            // inline check after the loop, so its presence alone stops the
                            // all-inline flag from being set.
                            if (objAttachments.IsEmbeded == false && objAttachments.AsArray == null)
                                continue;
                            /* IsEmbeded === true => Embedded attachment. Hence save it in different format */
                            if (objAttachments.IsEmbeded == true && objAttachments.EmbeddedMessage != null)
                            {
                                // The task is boxed into an object local because the helper takes
                                // its first argument by ref as object. Any reassignment the helper
                                // makes to rdoObj does not reach rdoTaskObj.
                                object rdoObj = rdoTaskObj;
                                // attachment is passed by ref, so whatever COM object the helper
                                // leaves in it is released by the finally block. The continue
                                // skips the content-ID handling, so embedded messages never add to
                                // count.
                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.task", ref rdoObj, ref attachment, objAttachments);
                                continue;
                            }
                            else
                            {
                                /* Save file attachment */
                                origFilePath = SaveAttachToFile(origFilePath, objAttachments);
                                // An attachment flagged as embedded but with a null
                                // EmbeddedMessage also lands here and is stored as a file. The
                                // Attachments collection is fetched on every pass so it can be
                                // released in the finally block.
                                attachments = rdoTaskObj.Attachments;
                                // The attachment is added by value at the source Position with the
                                // source FileName as its display name. The file's contents come
                                // from the path returned just before.
                                attachment = attachments.Add(origFilePath, Redemption.rdoAttachmentType.olByValue, objAttachments.Position, objAttachments.FileName);
                            }
                            // Only attachments with a content ID are candidates for inline use;
                            // the ID is stored on the attachment under a fixed property tag.
                            if (!string.IsNullOrEmpty(objAttachments.ContentID) == true)
                            {
                                attachment.set_Fields(0x3712001E, objAttachments.ContentID);
                                // An attachment is hidden and counted when there is no HTML body
                                // at all, or when the HTML body contains its content ID. For
                                // example, HTMLBody "<img src=cid:a1>" with ContentID "a1" is
                                // hidden, while ContentID "b2" stays visible. The test reads the
                                // source item's HTMLBody, because the target's body is assigned
                                // only later.
                                if (taskItem.HTMLBody == null || (taskItem.HTMLBody != null && taskItem.HTMLBody.IndexOf(objAttachments.ContentID) != -1))
                                {
                                    attachment.Hidden = true;
                                    count++;
                                }
                            }
                            // Each attachment is saved on its own. An exception thrown by an
                            // earlier step means Save is not reached for that attachment.
                            attachment.Save();
                        }
                        catch (Exception ex)
                        {
                            // The three log lines mark the failure as coming from the attachment
                            // loop. They record the message and stack trace before moving to the
                            // next attachment.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(ex.Message);
                            m_objLogFile.LogInformation(ex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // The release runs on every exit from the iteration, including
                            // continue and the catch path. This keeps one COM reference from being
                            // held per attachment.
                            if (attachment != null) Marshal.ReleaseComObject(attachment);
                            if (attachments != null) Marshal.ReleaseComObject(attachments);
                            // Setting the locals to null stops the next iteration's finally from
                            // releasing an object a second time when that iteration never
                            // reassigns them.
                            attachments = null;
                            attachment = null;
                        }
                    }
                    // Setting this flag may throw, and the exception is swallowed so the scalar
                    // properties below are still copied.
                    try
                    {
                        // The flag is written only when every listed attachment was counted as
                        // hidden. For example, with 3 attachments of which 3 are hidden, the flag
                        // is set; with 2 hidden and one plain file, it is not. Embedded messages
                        // and skipped attachments are never counted.
                        if (count == taskItem.Attachments.Count)
                            rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                    }
                    catch (Exception exAttachCount)
                    {
                    }
                }

                if (taskItem.AutoForwarded == true)
                    rdoTaskObj.AutoForwarded = taskItem.AutoForwarded;

                // String properties follow one rule: null or empty means absent, so an empty
                // source never overwrites a value.
                if (!string.IsNullOrEmpty(taskItem.BCC))
                    rdoTaskObj.BCC = taskItem.BCC;

                if (!string.IsNullOrEmpty(taskItem.BillingInformation))
                    rdoTaskObj.BillingInformation = taskItem.BillingInformation;

                if (!string.IsNullOrEmpty(taskItem.Body))
                    rdoTaskObj.Body = taskItem.Body;

                // Only BodyFormat values 1 to 3 are copied; 0 and anything above 3 leave the
                // target's format unchanged.
                if (taskItem.BodyFormat > 0 && taskItem.BodyFormat < 4)
                    rdoTaskObj.BodyFormat = taskItem.BodyFormat;

                if (!string.IsNullOrEmpty(taskItem.CardData))
                    rdoTaskObj.CardData = taskItem.CardData;

                if (!string.IsNullOrEmpty(taskItem.Categories))
                    rdoTaskObj.Categories = taskItem.Categories;

                if (!string.IsNullOrEmpty(taskItem.CC))
                    rdoTaskObj.CC = taskItem.CC;

                if (!string.IsNullOrEmpty(taskItem.Companies))
                    rdoTaskObj.Companies = taskItem.Companies;

                if (taskItem.Complete == true)
                    rdoTaskObj.Complete = taskItem.Complete;

                if (!string.IsNullOrEmpty(taskItem.ConversationTopic))
                    rdoTaskObj.ConversationTopic = taskItem.ConversationTopic;

                // Date properties use a far-future sentinel date as "no value". The sentinel is
                // parsed again for each comparison, and any other date, including
                // DateTime.MinValue, is copied.
                if (taskItem.DateCompleted != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.DateCompleted = taskItem.DateCompleted;

                if (taskItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.DeferredDeliveryTime = taskItem.DeferredDeliveryTime;

                if (taskItem.DeleteAfterSubmit == true)
                    rdoTaskObj.DeleteAfterSubmit = taskItem.DeleteAfterSubmit;

                if (taskItem.DownloadPictures == true)
                    rdoTaskObj.DownloadPictures = taskItem.DownloadPictures;

                if (taskItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.ExpiryTime = taskItem.ExpiryTime;

                if (taskItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.FlagDueBy = taskItem.FlagDueBy;

                // FlagIcon is copied only in the range 1 to 6. Importance (0 to 2) and Sensitivity
                // (0 to 3) include 0, so their lowest value is written explicitly.
                if (taskItem.FlagIcon > 0 && taskItem.FlagIcon <= 6)
                    rdoTaskObj.FlagIcon = taskItem.FlagIcon;

                if (!string.IsNullOrEmpty(taskItem.FlagRequest))
                    rdoTaskObj.FlagRequest = taskItem.FlagRequest;

                if (taskItem.FlagStatus > 0)
                    rdoTaskObj.FlagStatus = taskItem.FlagStatus;

                if (taskItem.HidePaperClip == true)
                    rdoTaskObj.HidePaperClip = taskItem.HidePaperClip;

                if (!string.IsNullOrEmpty(taskItem.HTMLBody))
                    rdoTaskObj.HTMLBody = taskItem.HTMLBody;

                if (taskItem.Importance >= 0 && taskItem.Importance <= 2)
                    rdoTaskObj.Importance = taskItem.Importance;

                if (taskItem.InternetCodepage > 0)
                    rdoTaskObj.InternetCodepage = taskItem.InternetCodepage;

                // The target's message class ends up "IPM.Task" in every case. The source value is
                // used only when it already equals that string; a custom class such as
                // "IPM.Task.Custom" is replaced.
                if (!string.IsNullOrEmpty(taskItem.MessageClass) && "IPM.Task" == taskItem.MessageClass)
                    rdoTaskObj.MessageClass = taskItem.MessageClass;
                else
                    rdoTaskObj.MessageClass = "IPM.Task";

                if (!string.IsNullOrEmpty(taskItem.Mileage))
                    rdoTaskObj.Mileage = taskItem.Mileage;

                if (taskItem.NoAging == true)
                    rdoTaskObj.NoAging = taskItem.NoAging;

                if (taskItem.Ordinal > 0)
                    rdoTaskObj.Ordinal = taskItem.Ordinal;

                if (taskItem.OriginatorDeliveryReportRequested == true)
                    rdoTaskObj.OriginatorDeliveryReportRequested = taskItem.OriginatorDeliveryReportRequested;

                if (!string.IsNullOrEmpty(taskItem.Owner))
                    rdoTaskObj.Owner = taskItem.Owner;

                // PercentComplete is copied only from 1 to 100. A value of 0 or anything out of
                // range leaves the target untouched.
                if (taskItem.PercentComplete > 0 && taskItem.PercentComplete <= 100)
                    rdoTaskObj.PercentComplete = taskItem.PercentComplete;

                if (taskItem.ReadReceiptRequested == true)
                    rdoTaskObj.ReadReceiptRequested = taskItem.ReadReceiptRequested;

                if (!string.IsNullOrEmpty(taskItem.ReceivedByName))
                    rdoTaskObj.ReceivedByName = taskItem.ReceivedByName;

                if (!string.IsNullOrEmpty(taskItem.ReceivedOnBehalfOfEntryID))
                    rdoTaskObj.ReceivedOnBehalfOfEntryID = taskItem.ReceivedOnBehalfOfEntryID;

                if (!string.IsNullOrEmpty(taskItem.ReceivedOnBehalfOfName))
                    rdoTaskObj.ReceivedOnBehalfOfName = taskItem.ReceivedOnBehalfOfName;

                if (taskItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.ReceivedTime = taskItem.ReceivedTime;

                if (taskItem.RecipientReassignmentProhibited == true)
                    rdoTaskObj.RecipientReassignmentProhibited = taskItem.RecipientReassignmentProhibited;

                if (taskItem.ReminderOverrideDefault == true)
                    rdoTaskObj.ReminderOverrideDefault = taskItem.ReminderOverrideDefault;

                if (taskItem.ReminderPlaySound == true)
                    rdoTaskObj.ReminderPlaySound = taskItem.ReminderPlaySound;

                // Unlike the other booleans, ReminderSet is always written, so a false source
                // explicitly turns the reminder off on the target.
                if (taskItem.ReminderSet == true)
                    rdoTaskObj.ReminderSet = true;
                else
                    rdoTaskObj.ReminderSet = false;

                if (!string.IsNullOrEmpty(taskItem.ReminderSoundFile))
                    rdoTaskObj.ReminderSoundFile = taskItem.ReminderSoundFile;

                if (taskItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.ReminderTime = taskItem.ReminderTime;

                if (!string.IsNullOrEmpty(taskItem.Role))
                    rdoTaskObj.Role = taskItem.Role;

                if (!string.IsNullOrEmpty(taskItem.RTFBody))
                    rdoTaskObj.RTFBody = taskItem.RTFBody;

                if (!string.IsNullOrEmpty(taskItem.SchedulePlusPriority))
                    rdoTaskObj.SchedulePlusPriority = taskItem.SchedulePlusPriority;

                if (!string.IsNullOrEmpty(taskItem.SenderEmailAddress))
                    rdoTaskObj.SenderEmailAddress = taskItem.SenderEmailAddress;

                if (!string.IsNullOrEmpty(taskItem.SenderEmailType))
                    rdoTaskObj.SenderEmailType = taskItem.SenderEmailType;

                if (!string.IsNullOrEmpty(taskItem.SenderEntryID))
                    rdoTaskObj.SenderEntryID = taskItem.SenderEntryID;

                if (!string.IsNullOrEmpty(taskItem.SenderName))
                    rdoTaskObj.SenderName = taskItem.SenderName;

                if (taskItem.Sensitivity >= 0 && taskItem.Sensitivity < 4)
                    rdoTaskObj.Sensitivity = taskItem.Sensitivity;

                if (taskItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.SentOn = taskItem.SentOn;

                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfEmailAddress))
                    rdoTaskObj.SentOnBehalfOfEmailAddress = taskItem.SentOnBehalfOfEmailAddress;

                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfEmailType))
                    rdoTaskObj.SentOnBehalfOfEmailType = taskItem.SentOnBehalfOfEmailType;

                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfEntryID))
                    rdoTaskObj.SentOnBehalfOfEntryID = taskItem.SentOnBehalfOfEntryID;

                if (!string.IsNullOrEmpty(taskItem.SentOnBehalfOfName))
                    rdoTaskObj.SentOnBehalfOfName = taskItem.SentOnBehalfOfName;

                if (taskItem.StartDate != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.StartDate = taskItem.StartDate;

                if (taskItem.DueDate != DateTime.Parse("1/1/4500 12:00:00 AM"))
                    rdoTaskObj.DueDate = taskItem.DueDate;

                // Status is written only when positive and is cast to int for the Redemption
                // property.
                if (taskItem.Status > 0)
                    rdoTaskObj.Status = (int)taskItem.Status;

                if (!string.IsNullOrEmpty(taskItem.StatusOnCompletionRecipients))
                    rdoTaskObj.StatusOnCompletionRecipients = taskItem.StatusOnCompletionRecipients;

                if (!string.IsNullOrEmpty(taskItem.StatusUpdateRecipients))
                    rdoTaskObj.StatusUpdateRecipients = taskItem.StatusUpdateRecipients;

                if (!string.IsNullOrEmpty(taskItem.Subject))
                    rdoTaskObj.Subject = taskItem.Subject;

                if (taskItem.TeamTask == true)
                    rdoTaskObj.TeamTask = taskItem.TeamTask;

                if (!string.IsNullOrEmpty(taskItem.To))
                    rdoTaskObj.To = taskItem.To;

                if (taskItem.TotalWork > 0)
                    rdoTaskObj.TotalWork = taskItem.TotalWork;

                if (taskItem.UnRead == true)
                    rdoTaskObj.UnRead = taskItem.UnRead;

                if (!string.IsNullOrEmpty(taskItem.VotingOptions))
                    rdoTaskObj.VotingOptions = taskItem.VotingOptions;

                if (!string.IsNullOrEmpty(taskItem.VotingResponse))
                    rdoTaskObj.VotingResponse = taskItem.VotingResponse;

                // Flags is written without any check, converted to a 64-bit integer, under a fixed
                // property tag. A conversion or write failure here jumps to the outer catch and
                // skips every task-specific property below.
                rdoTaskObj.set_Fields(0x0E070003, Convert.ToInt64(taskItem.Flags));

                #region Task specific properties
                // Each task-specific named property has its own try with an empty catch. A
                // property that cannot be written is dropped silently, without logging, and the
                // remaining ones are still attempted.
                try
                {
                    if (taskItem.TaskAccepted == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8108000B", taskItem.TaskAccepted);
                }
                catch (Exception exTaskAccepted)
                {
                    //Do nothing for any exception
                }
                try
                {
                    if (taskItem.TaskResetReminder == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8107000B", taskItem.TaskResetReminder);
                }
                catch (Exception exTaskResetReminder)
                {
                    //Do nothing for any exception
                }
                try
                {
                    if (taskItem.TaskDeadOccur == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/8109000B", taskItem.TaskDeadOccur);
                }
                catch (Exception exTaskDeadOccur)
                {
                    //Do nothing for any exception
                }
                try
                {
                    // TaskHistory is written only when positive, following the numeric rule above.
                    if (taskItem.TaskHistory > 0)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/811A0003", taskItem.TaskHistory);
                }
                catch (Exception exTaskHistory)
                {
                    //Do nothing for any exception
                }
                try
                {
                    // Recurrence is passed to set_Fields as the source string, unchanged.
                    if (!string.IsNullOrEmpty(taskItem.Recurrence))
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/81160102", taskItem.Recurrence);
                }
                catch (Exception exTaskRecurrence)
                {
                    //Do nothing for any exception
                }
                try
                {
                    if (taskItem.TaskFCreator == true)
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062003-0000-0000-C000-000000000046}/811E000B", taskItem.TaskFCreator);
                }
                catch (Exception exTaskFCreator)
                {
                    //Do nothing for any exception
                }
                try
                {
                    // Contacts is stored as the raw source string under a named property of a
                    // different property set from the task properties above.
                    if (!string.IsNullOrEmpty(taskItem.Contacts))
                        rdoTaskObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", taskItem.Contacts);
                }
                catch (Exception exTaskContacts)
                {
                    //Do nothing for any exception
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Only the message and stack trace are logged here, with no marker of where the
                // failure happened. Whatever was set before the exception stays on rdoTaskObj.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
            }
            // Reached on success and after a logged exception alike, so callers cannot tell a
            // partial copy from a full one by the return value.
            return true;
        }
    }
}
