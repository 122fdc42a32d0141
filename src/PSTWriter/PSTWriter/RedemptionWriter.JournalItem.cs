/*
 * Copies the fields of a JournalItem into an RDOJournalItem that the caller supplies, as part of
 * the RedemptionWriter partial class. Attachments are handled first. By-value ones are written to
 * a temporary file, added through the target's Attachments collection and saved, while embedded
 * messages are handed to MapToRDOEmbeddedAttachmentObject. Scalar properties follow, each copied
 * only when it passes a presence or range check, so unset source values leave the target's current
 * values in place. The COM wrappers obtained for each attachment are released, and its temporary
 * file deleted, before the next attachment is processed.
 */
using System;
using System.Linq;
using Logger;
using System.Runtime.InteropServices;
using System.IO;
using TORTEZA.SysMessagingItems;
using Redemption;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {

        #region MAPI 

        /// <summary>
        /// Returns false only when either argument is null. An exception reaching the outer catch
        /// is logged through m_objLogFile and the method still returns true, so true means the item
        /// was processed, not that every field was written. The target passed by ref is filled in
        /// place and never replaced.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool JournalItemToRDOJrnl(JournalItem JrnlItem, ref RDOJournalItem rdoJrnlObj)
        {
            try
            {
                if (JrnlItem == null || rdoJrnlObj == null)
                {
                    return false;
                }

                // Boolean flags in this method are copied only when true, so a false source value
                // leaves whatever the target already holds.
                if (JrnlItem.AlternateRecipientAllowed)
                {
                    rdoJrnlObj.AlternateRecipientAllowed = JrnlItem.AlternateRecipientAllowed;
                }

                if (JrnlItem.Attachments != null && JrnlItem.Attachments.Count > 0)
                {
                    RDOAttachment rdoAttachment = null;
                    RDOAttachments rdoAttachmentsObj = null;
                    // Counts attachments marked Hidden. After each by-value attachment it is
                    // compared with the total attachment count to decide whether the whole item
                    // gets the flag below.
                    int hiddenAttachments = 0;
                    // Declared outside the loop, so the path from one attachment is passed back
                    // into SaveAttachToFile for the next.
                    string fileName = string.Empty;

                    foreach (Attachment attachItem in JrnlItem.Attachments)
                    {
                        try
                        {
                            // Non-embedded attachments with no data are skipped entirely.
                            if (!attachItem.IsEmbeded && attachItem.AsArray == null)
                            {
                                continue;
                            }
                            // An attachment flagged embedded but with a null EmbeddedMessage fails
                            // this test and falls through to the by-value path below.
                            if (attachItem.IsEmbeded && attachItem.EmbeddedMessage != null)
                            {
                                string strClassName = "torteza.sysmessagingitems.journal";
                                object message = rdoJrnlObj;
                                // The journal is boxed into an object so it can go by ref, and
                                // rdoAttachment goes by ref so that anything the helper leaves in
                                // it is released in finally. The continue still runs finally but
                                // skips the hidden-count check after it.
                                MapToRDOEmbeddedAttachmentObject(strClassName, ref message, ref rdoAttachment, attachItem);
                                continue;
                            }
                            else
                            {
                                // The returned path is what Add reads; the finally block deletes
                                // that file once the attachment is stored or has failed.
                                fileName = SaveAttachToFile(fileName, attachItem);
                                
                                // Attachments is fetched again on each iteration because the
                                // previous wrapper is released in finally.
                                rdoAttachmentsObj = rdoJrnlObj.Attachments;
                                rdoAttachment = rdoAttachmentsObj.Add(fileName, rdoAttachmentType.olByValue, attachItem.Position, attachItem.FileName);
                                if (!string.IsNullOrEmpty(attachItem.ContentID))
                                {
                                    // Stores the ContentID on the attachment under this property
                                    // tag, before the Hidden decision below.
                                    rdoAttachment.set_Fields((object)0x3712001E, attachItem.ContentID);

                                    // Hides the attachment when there is no HTML body, or when the
                                    // HTML body contains the ContentID text. For example,
                                    // ContentID "img1" with a body holding "cid:img1" is hidden,
                                    // while a ContentID absent from a non-null body stays visible.
                                    if (JrnlItem.HTMLBody == null || (JrnlItem.HTMLBody != null && JrnlItem.HTMLBody.IndexOf(attachItem.ContentID)!=-1))
                                    {
                                        rdoAttachment.Hidden = true;
                                        hiddenAttachments++;
                                    }
                                }

                                rdoAttachment.Save();
                            }
                        }
                        catch (Exception attachex)
                        {
                            // Failures are logged and the loop moves to the next attachment; the
                            // continue skips the hidden-count check for this one.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(attachex.Message);
                            m_objLogFile.LogInformation(attachex.StackTrace);
                            continue;
                        }
                        finally
                        {
                            // Runs after every path through the try, including each continue, so
                            // the per-attachment COM wrappers are released and the temporary file
                            // removed before the next iteration.
                            if (rdoAttachment != null)
                            {
                                Marshal.ReleaseComObject(rdoAttachment);
                            }
                            if (rdoAttachmentsObj != null)
                            {
                                Marshal.ReleaseComObject(rdoAttachmentsObj);
                            }

                            // Nulling both references keeps a later iteration's finally from
                            // releasing a wrapper that was already released, for example when an
                            // embedded attachment never sets rdoAttachmentsObj.
                            rdoAttachmentsObj = null;
                            rdoAttachment = null;
                            if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                            {
                                File.Delete(fileName);
                            }
                        }

                        try
                        {
                            // Reached only after a by-value attachment completes without an
                            // exception. With three attachments all hidden, the count reaches 3 on
                            // the third pass and the named property is set to true. Any skipped or
                            // embedded attachment keeps the count below the total, so the property
                            // is then never set. Errors here are ignored.
                            if (hiddenAttachments == JrnlItem.Attachments.Count)
                            {
                                rdoJrnlObj.set_Fields((object)"http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                            }
                        }
                        catch (Exception exX)
                        {

                        }
                    }
                }

                if (JrnlItem.AutoForwarded)
                {
                    rdoJrnlObj.AutoForwarded = JrnlItem.AutoForwarded;
                }
                if (!string.IsNullOrEmpty(JrnlItem.BCC))
                {
                    rdoJrnlObj.BCC = JrnlItem.BCC;
                }
                if (!String.IsNullOrEmpty(JrnlItem.BillingInformation))
                {
                    rdoJrnlObj.BillingInformation = JrnlItem.BillingInformation; 
                }
                if (!String.IsNullOrEmpty(JrnlItem.Body))
                {
                    rdoJrnlObj.Body = JrnlItem.Body;
                }
                // Range checks like this one copy only values inside the accepted range:
                // BodyFormat 1 to 3, FlagIcon 1 to 6, Importance 0 to 2 and Sensitivity 0 to 3. A
                // BodyFormat of 0 or 4, for instance, is not written.
                if (JrnlItem.BodyFormat > 0 && JrnlItem.BodyFormat < 4)
                {
                    rdoJrnlObj.BodyFormat = JrnlItem.BodyFormat;
                }   
                if (!String.IsNullOrEmpty(JrnlItem.Categories))
                {
                    rdoJrnlObj.Categories = JrnlItem.Categories;
                }
                if (!String.IsNullOrEmpty(JrnlItem.CC))
                {
                    rdoJrnlObj.CC = JrnlItem.CC; 
                }
                if (!String.IsNullOrEmpty(JrnlItem.Companies))
                {
                    rdoJrnlObj.Companies = JrnlItem.Companies;
                }
                if (!String.IsNullOrEmpty(JrnlItem.ConversationTopic))
                {
                    rdoJrnlObj.ConversationTopic = JrnlItem.ConversationTopic;
                }
                // Dates equal to this value are treated as unset and not copied; a
                // DeferredDeliveryTime of 1/1/4500 leaves the target's value alone. Month and day
                // are both 1, so day-first and month-first cultures parse the string the same way.
                DateTime defaultTime = DateTime.Parse("1/1/4500 12:00:00 AM");
                if (JrnlItem.DeferredDeliveryTime != defaultTime)
                {
                    rdoJrnlObj.DeferredDeliveryTime = JrnlItem.DeferredDeliveryTime;
                }
                if (JrnlItem.DeleteAfterSubmit)
                {
                    rdoJrnlObj.DeleteAfterSubmit = JrnlItem.DeleteAfterSubmit;
                }
                if (JrnlItem.DocPosted)
                {
                    rdoJrnlObj.DocPosted = JrnlItem.DocPosted;
                }
                if (JrnlItem.DocPrinted)
                {
                    rdoJrnlObj.DocPrinted = JrnlItem.DocPrinted;
                }
                if (JrnlItem.DocRouted)
                {
                    rdoJrnlObj.DocRouted = JrnlItem.DocRouted;
                }
                if (JrnlItem.DocSaved)
                {
                    rdoJrnlObj.DocSaved = JrnlItem.DocSaved;
                }
                if (JrnlItem.DownloadPictures)
                {
                    rdoJrnlObj.DownloadPictures = JrnlItem.DownloadPictures;
                }
                // Zero or negative durations are not copied.
                if (JrnlItem.Duration > 0)
                {
                    rdoJrnlObj.Duration = JrnlItem.Duration;
                }
                if (JrnlItem.ExpiryTime != defaultTime)
                {
                    rdoJrnlObj.ExpiryTime = JrnlItem.ExpiryTime;
                }
                if (JrnlItem.FlagDueBy != defaultTime)
                {
                    rdoJrnlObj.FlagDueBy = JrnlItem.FlagDueBy;
                }
                if (JrnlItem.FlagIcon > 0 && JrnlItem.FlagIcon <= 6)
                {
                    rdoJrnlObj.FlagIcon = JrnlItem.FlagIcon;
                }
                if (!string.IsNullOrEmpty(JrnlItem.FlagRequest))
                {
                    rdoJrnlObj.FlagRequest = JrnlItem.FlagRequest;
                }
                if (JrnlItem.FlagStatus > 0)
                {
                    rdoJrnlObj.FlagStatus = JrnlItem.FlagStatus;
                }
                if (JrnlItem.HidePaperClip)
                {
                    rdoJrnlObj.HidePaperClip = JrnlItem.HidePaperClip;
                }
                if (!String.IsNullOrEmpty(JrnlItem.HTMLBody))
                {
                    rdoJrnlObj.HTMLBody = JrnlItem.HTMLBody;
                }
                if (JrnlItem.Importance >= 0 && JrnlItem.Importance <= 2)
                {
                    rdoJrnlObj.Importance = JrnlItem.Importance;
                }
                if (JrnlItem.InternetCodepage > 0)
                {
                    rdoJrnlObj.InternetCodepage = JrnlItem.InternetCodepage;
                }
                // Both branches write the same value, so the target always ends up with
                // IPM.Activity. A source class such as IPM.Note is replaced, not kept.
                if (!string.IsNullOrEmpty(JrnlItem.MessageClass) && "IPM.Activity" == JrnlItem.MessageClass)
                {
                    rdoJrnlObj.MessageClass = JrnlItem.MessageClass;
                }
                else
                {
                    rdoJrnlObj.MessageClass = "IPM.Activity";
                }
                if (!String.IsNullOrEmpty(JrnlItem.Mileage))
                {
                    rdoJrnlObj.Mileage = JrnlItem.Mileage;
                }
                if (JrnlItem.NoAging)
                {
                    rdoJrnlObj.NoAging = JrnlItem.NoAging;
                }
                if (JrnlItem.OriginatorDeliveryReportRequested)
                {
                    rdoJrnlObj.OriginatorDeliveryReportRequested = JrnlItem.OriginatorDeliveryReportRequested;
                }
                if (JrnlItem.ReadReceiptRequested)
                {
                    rdoJrnlObj.ReadReceiptRequested = JrnlItem.ReadReceiptRequested;
                }
                if (!String.IsNullOrEmpty(JrnlItem.ReceivedByName))
                {
                    rdoJrnlObj.ReceivedByName = JrnlItem.ReceivedByName;
                }
                if (!String.IsNullOrEmpty(JrnlItem.ReceivedOnBehalfOfEntryID))
                {
                    rdoJrnlObj.ReceivedOnBehalfOfEntryID = JrnlItem.ReceivedOnBehalfOfEntryID;
                }
                if (!String.IsNullOrEmpty(JrnlItem.ReceivedOnBehalfOfName))
                {
                    rdoJrnlObj.ReceivedOnBehalfOfName = JrnlItem.ReceivedOnBehalfOfName;
                }
                if (JrnlItem.ReceivedTime != defaultTime)
                {
                    rdoJrnlObj.ReceivedTime = JrnlItem.ReceivedTime;
                }
                if (JrnlItem.RecipientReassignmentProhibited)
                {
                    rdoJrnlObj.RecipientReassignmentProhibited = JrnlItem.RecipientReassignmentProhibited;
                }
                if (JrnlItem.ReminderOverrideDefault)
                {
                    rdoJrnlObj.ReminderOverrideDefault = JrnlItem.ReminderOverrideDefault;
                }
                if (JrnlItem.ReminderPlaySound)
                {
                    rdoJrnlObj.ReminderPlaySound = JrnlItem.ReminderPlaySound;
                }
                // Unlike the other flags, ReminderSet is written in both cases, so false clears
                // any reminder already set on the target.
                if (JrnlItem.ReminderSet)
                {
                    rdoJrnlObj.ReminderSet = true;
                }
                else
                {
                    rdoJrnlObj.ReminderSet = false;
                }
                if (!String.IsNullOrEmpty(JrnlItem.ReminderSoundFile))
                {
                    rdoJrnlObj.ReminderSoundFile = JrnlItem.ReminderSoundFile;
                }
                if (JrnlItem.ReminderTime != defaultTime)
                {
                    rdoJrnlObj.ReminderTime = JrnlItem.ReminderTime;
                }
                if (!String.IsNullOrEmpty(JrnlItem.RTFBody))
                {
                    rdoJrnlObj.RTFBody = JrnlItem.RTFBody;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SenderEmailAddress))
                {
                    rdoJrnlObj.SenderEmailAddress = JrnlItem.SenderEmailAddress;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SenderEmailType))
                {
                    rdoJrnlObj.SenderEmailType = JrnlItem.SenderEmailType;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SenderEntryID))
                {
                    rdoJrnlObj.SenderEntryID = JrnlItem.SenderEntryID;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SenderName))
                {
                    rdoJrnlObj.SenderName = JrnlItem.SenderName;
                }
                if (JrnlItem.Sensitivity >= 0 && JrnlItem.Sensitivity < 4)
                {
                    rdoJrnlObj.Sensitivity = JrnlItem.Sensitivity;
                }
                if (JrnlItem.SentOn != defaultTime)
                {
                    rdoJrnlObj.SentOn = JrnlItem.SentOn;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SentOnBehalfOfEmailAddress))
                {
                    rdoJrnlObj.SentOnBehalfOfEmailAddress = JrnlItem.SentOnBehalfOfEmailAddress;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SentOnBehalfOfEmailType))
                {
                    rdoJrnlObj.SentOnBehalfOfEmailType = JrnlItem.SentOnBehalfOfEmailType;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SentOnBehalfOfEntryID))
                {
                    rdoJrnlObj.SentOnBehalfOfEntryID = JrnlItem.SentOnBehalfOfEntryID;
                }
                if (!String.IsNullOrEmpty(JrnlItem.SentOnBehalfOfName))
                {
                    rdoJrnlObj.SentOnBehalfOfName = JrnlItem.SentOnBehalfOfName;
                }
                if (JrnlItem.Start != defaultTime)
                {
                    rdoJrnlObj.Start = JrnlItem.Start;
                }
                if (JrnlItem.End != defaultTime)
                {
                    rdoJrnlObj.End = JrnlItem.End;
                }
                if (!String.IsNullOrEmpty(JrnlItem.Subject))
                {
                    rdoJrnlObj.Subject = JrnlItem.Subject;
                }
                if (!String.IsNullOrEmpty(JrnlItem.To))
                {
                    rdoJrnlObj.To = JrnlItem.To;
                }
                if (!String.IsNullOrEmpty(JrnlItem.Type))
                {
                    rdoJrnlObj.Type = JrnlItem.Type;
                }
                if (JrnlItem.UnRead)
                {
                    rdoJrnlObj.UnRead = JrnlItem.UnRead;
                }
                if (!String.IsNullOrEmpty(JrnlItem.VotingOptions))
                {
                    rdoJrnlObj.VotingOptions = JrnlItem.VotingOptions;
                }
                if (!String.IsNullOrEmpty(JrnlItem.VotingResponse))
                {
                    rdoJrnlObj.VotingResponse = JrnlItem.VotingResponse;
                }
                
                // Written on every call, even when Flags is zero, with the value widened to long
                // before it is stored under this tag.
                rdoJrnlObj.set_Fields((object)0x0E070003, (long)JrnlItem.Flags);

                // Kept in its own try so that a failure writing Contacts is swallowed without
                // reaching the outer log; the method returns true either way.
                try
                {
                    if (!string.IsNullOrEmpty(JrnlItem.Contacts))
                    {
                        rdoJrnlObj.set_Fields((object)"http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", JrnlItem.Contacts);
                    }
                }
                catch (Exception exp)
                {
                }

            }
            catch (Exception ex)
            {
                // A failure at any point stops copying the remaining fields, and those set before
                // it stay on the target.
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
            }
            // True is returned here whether or not an exception was caught above.
            return true;
        }

        #endregion

    }
}
