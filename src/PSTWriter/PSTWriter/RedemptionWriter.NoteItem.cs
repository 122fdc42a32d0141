/*
 * Copies a source sticky-note item, field by field, onto a Redemption RDONoteItem supplied by
 * reference. Attachments are written first: each one is saved to a file, added to the target by
 * value, tagged and possibly hidden, and saved; then its COM wrappers are released and the file is
 * deleted. Scalar and string properties follow, each copied only when it holds a value the code
 * treats as set, so unset values leave the target untouched. A contacts named property is written
 * last in its own guarded block. Failures are logged through m_objLogFile rather than thrown, and
 * the method never calls Save on the target note itself.
 */
using System;
using Redemption;
using TORTEZA.SysMessagingItems;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    /// <summary>
    /// This is the main class which implements the required written methods.  
    /// Calls will be made to this class by the interface(s) to write the
    /// set MSG files into PST format.
    /// </summary>
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// This method copies a note item into a Redemption note item
        /// </summary>
        /// <param name="noteItem">noteItem</param>
        /// <param name="rdoNoteObj">rdoNoteObj</param>
        /// <returns>false if either item is null, otherwise true</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool NoteItemToRDONote(NoteItem noteItem, ref Redemption.RDONoteItem
                                           rdoNoteObj)
        {

            // With either reference null, nothing is touched and the caller gets false; this is
            // the only path that returns false.
            if (noteItem == null || rdoNoteObj == null)
            {
                return false;

            }
            // Any exception escaping the property copy is logged by the outer catch and the method
            // still returns true. A true result therefore means only that both arguments were
            // non-null, not that every property was written.
            try
            {

                #region "NoteItem object properties."


                // Boolean properties here follow one pattern: only a true source value is written,
                // so a false source leaves whatever the target already holds.
                if (noteItem.AlternateRecipientAllowed != false)
                {
                    rdoNoteObj.AlternateRecipientAllowed = noteItem.AlternateRecipientAllowed;
                }

                #region "Attachments"
                // A null or empty collection skips the whole block; when present, attachments are
                // added before any body or header property is set.
                if (noteItem.Attachments != null && noteItem.Attachments.Count > 0)
                {
                    // These are declared outside the loop so the finally block can see the current
                    // path and COM references and clean them up even when an iteration throws.
                    string attachPath = string.Empty;
                    RDOAttachment objRDOExportAttach = null;
                    RDOAttachments objRDOExportAttachs = null;
                    int nhiddenCount = 0;
                    foreach (Attachment objExportAttach in noteItem.Attachments)
                    {
                        try
                        {
                            // SaveAttachToFile receives the previous iteration's path and returns
                            // the path that is then handed to Add; the file at that path is
                            // deleted in the finally block.
                            attachPath = SaveAttachToFile(attachPath, objExportAttach);

                            // The Attachments collection is fetched afresh for each attachment and
                            // released in finally, so no COM reference to it outlives one
                            // iteration.
                            objRDOExportAttachs = rdoNoteObj.Attachments;
                            // Adds the file as a by-value copy, placed at the source attachment's
                            // Position and shown under its FileName.
                            objRDOExportAttach = objRDOExportAttachs.Add(attachPath,
                                                   rdoAttachmentType.olByValue,
                                                   objExportAttach.Position,
                                                   objExportAttach.FileName);

                            // Only attachments with a non-empty content ID get the extra property
                            // and may be hidden.
                            if (!string.IsNullOrEmpty(objExportAttach.ContentID))
                            {

                                // Stores the content ID string on the new attachment under the
                                // given property tag.
                                objRDOExportAttach.set_Fields(
                                    0x3712001E,
                                    objExportAttach.ContentID);
                                // The attachment is hidden when the note has no HTML body at all,
                                // or when the HTML body contains the content ID. For example, ID
                                // "img1" with an HTMLBody containing "cid:img1" is hidden, while
                                // an HTML body lacking "img1" leaves it visible.
                                if (noteItem.HTMLBody == null || (noteItem.HTMLBody != null && noteItem.HTMLBody.IndexOf(objExportAttach.ContentID) != -1))
                                {
                                    objRDOExportAttach.Hidden = true;
                                    nhiddenCount++;
                                }


                            }

                            // Saving commits the added file and its tag before the wrappers are
                            // released in finally.
                            objRDOExportAttach.Save();

                        }
                        catch (Exception exc)
                        {
                            // A failing attachment is logged and skipped: the finally block still
                            // releases its COM objects and deletes its file, and the loop moves on
                            // to the next attachment.
                            m_objLogFile.LogInformation("In Attachment loop");
                            m_objLogFile.LogInformation(exc.Message);
                            m_objLogFile.LogInformation(exc.StackTrace);

                            continue;
                        }
                        finally
                        {

                            // Releasing and then nulling each wrapper means a later iteration that
                            // throws before reassignment will not release a stale reference a
                            // second time.
                            if (objRDOExportAttach != null)
                            {
                                Marshal.ReleaseComObject(objRDOExportAttach);
                                objRDOExportAttach = null;
                            }

                            if (objRDOExportAttachs != null)
                            {
                                Marshal.ReleaseComObject(objRDOExportAttachs);
                            }
                            objRDOExportAttachs = null;

                            // The file is removed whether the attachment was added or failed; an
                            // empty path skips the existence check.
                            if (!string.IsNullOrEmpty(attachPath))
                                if (File.Exists(attachPath))
                                    File.Delete(attachPath);
                        }
                    }


                }
                #endregion
                if (noteItem.AutoForwarded != false)
                {
                    rdoNoteObj.AutoForwarded = noteItem.AutoForwarded;
                }
                // String properties are copied only when non-empty, so a null or empty source
                // string never blanks a value already on the target.
                if (string.IsNullOrEmpty(noteItem.BCC) == false)
                {
                    rdoNoteObj.BCC = noteItem.BCC;
                }
                if (string.IsNullOrEmpty(noteItem.BillingInformation) == false)
                {
                    rdoNoteObj.BillingInformation = noteItem.BillingInformation;
                }
                if (string.IsNullOrEmpty(noteItem.Body) == false)
                {
                    rdoNoteObj.Body = noteItem.Body;
                }
                // BodyFormat is copied only in the range 1 to 3; 0, or 4 and above, leaves the
                // target's format as it is.
                if (noteItem.BodyFormat > 0 && noteItem.BodyFormat < 4)
                {
                    rdoNoteObj.BodyFormat = noteItem.BodyFormat;
                }
                if (string.IsNullOrEmpty(noteItem.Categories) == false)
                {
                    rdoNoteObj.Categories = noteItem.Categories;
                }
                if (string.IsNullOrEmpty(noteItem.CC) == false)
                {
                    rdoNoteObj.CC = noteItem.CC;
                }

                // Any non-negative Color is cast to rdoNoteColor as it is; negative values count
                // as unset and are skipped.
                if (noteItem.Color >= 0)
                {
                    rdoNoteObj.Color = (rdoNoteColor)noteItem.Color;
                }
                if (string.IsNullOrEmpty(noteItem.Companies) == false)
                {
                    rdoNoteObj.Companies = noteItem.Companies;
                }


                if (string.IsNullOrEmpty(noteItem.ConversationTopic) == false)
                {
                    rdoNoteObj.ConversationTopic = noteItem.ConversationTopic;
                }
                // DateTime fields treat the value 1/1/4500 12:00:00 AM as unset: a source date
                // equal to it is skipped, and any other date is copied. The same comparison guards
                // ExpiryTime, FlagDueBy, ReceivedTime, ReminderTime and SentOn below.
                if (noteItem.DeferredDeliveryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoNoteObj.DeferredDeliveryTime = noteItem.DeferredDeliveryTime;
                }
                if (noteItem.DeleteAfterSubmit != false)
                {
                    rdoNoteObj.DeleteAfterSubmit = noteItem.DeleteAfterSubmit;
                }
                if (noteItem.DownloadPictures != false)
                {
                    rdoNoteObj.DownloadPictures = noteItem.DownloadPictures;
                }
                if (noteItem.ExpiryTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoNoteObj.ExpiryTime = noteItem.ExpiryTime;
                }




                if (noteItem.FlagDueBy != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoNoteObj.FlagDueBy = noteItem.FlagDueBy;
                }
                // FlagIcon is copied only from 1 to 6, and FlagStatus below only when positive, so
                // 0 leaves the target's flag state unchanged.
                if (noteItem.FlagIcon > 0 && noteItem.FlagIcon <= 6)
                {
                    rdoNoteObj.FlagIcon = noteItem.FlagIcon;
                }
                if (string.IsNullOrEmpty(noteItem.FlagRequest) == false)
                {
                    rdoNoteObj.FlagRequest = noteItem.FlagRequest;
                }
                if (noteItem.FlagStatus > 0)
                {
                    rdoNoteObj.FlagStatus = noteItem.FlagStatus;
                }
                // Height, Left, Top and Width are each copied only when positive, so a zero size
                // or position keeps the target's value.
                if (noteItem.Height > 0)
                {
                    rdoNoteObj.Height = noteItem.Height;
                }


                if (noteItem.HidePaperClip != false)
                {
                    rdoNoteObj.HidePaperClip = noteItem.HidePaperClip;
                }
                // HTMLBody is assigned after Body and BodyFormat, and RTFBody later still. When
                // several are present, this order decides which assignment is made last.
                if (string.IsNullOrEmpty(noteItem.HTMLBody) == false)
                {
                    rdoNoteObj.HTMLBody = noteItem.HTMLBody;
                }
                // Importance is accepted from 0 to 2, and Sensitivity below from 0 to 3; values
                // outside those ranges are skipped.
                if (noteItem.Importance >= 0 && noteItem.Importance <= 2)
                {
                    rdoNoteObj.Importance = noteItem.Importance;
                }

                if (noteItem.InternetCodepage > 0)
                {
                    rdoNoteObj.InternetCodepage = noteItem.InternetCodepage;
                }

                if (noteItem.Left > 0)
                {
                    rdoNoteObj.Left = noteItem.Left;
                }
                // Both branches give the same result: the message class always ends as
                // IPM.StickyNote, so a source class such as IPM.Note is replaced rather than
                // copied.
                if (string.IsNullOrEmpty(noteItem.MessageClass) == false &&
                    noteItem.MessageClass == "IPM.StickyNote")
                {
                    rdoNoteObj.MessageClass = noteItem.MessageClass;
                }
                else
                {
                    rdoNoteObj.MessageClass = "IPM.StickyNote";
                }
                if (string.IsNullOrEmpty(noteItem.Mileage) == false)
                {
                    rdoNoteObj.Mileage = noteItem.Mileage;
                }
                if (noteItem.NoAging != false)
                {
                    rdoNoteObj.NoAging = noteItem.NoAging;
                }
                if (noteItem.OriginatorDeliveryReportRequested != false)
                {
                    rdoNoteObj.OriginatorDeliveryReportRequested = noteItem.OriginatorDeliveryReportRequested;
                }

                if (noteItem.ReadReceiptRequested != false)
                {
                    rdoNoteObj.ReadReceiptRequested = noteItem.ReadReceiptRequested;
                }
                if (string.IsNullOrEmpty(noteItem.ReceivedByEntryID) == false)
                {
                    rdoNoteObj.ReceivedByEntryID = noteItem.ReceivedByEntryID;
                }
                if (string.IsNullOrEmpty(noteItem.ReceivedByName) == false)
                {
                    rdoNoteObj.ReceivedByName = noteItem.ReceivedByName;
                }
                if (string.IsNullOrEmpty(noteItem.ReceivedOnBehalfOfEntryID) == false)
                {
                    rdoNoteObj.ReceivedOnBehalfOfEntryID = noteItem.ReceivedOnBehalfOfEntryID;
                }

                if (string.IsNullOrEmpty(noteItem.ReceivedOnBehalfOfName) == false)
                {
                    rdoNoteObj.ReceivedOnBehalfOfName = noteItem.ReceivedOnBehalfOfName;
                }
                if (noteItem.ReceivedTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoNoteObj.ReceivedTime = noteItem.ReceivedTime;
                }

                if (noteItem.RecipientReassignmentProhibited != false)
                {
                    rdoNoteObj.RecipientReassignmentProhibited = noteItem.RecipientReassignmentProhibited;
                }
                if (noteItem.ReminderOverrideDefault != false)
                {
                    rdoNoteObj.ReminderOverrideDefault = noteItem.ReminderOverrideDefault;
                }
                if (noteItem.ReminderPlaySound != false)
                {
                    rdoNoteObj.ReminderPlaySound = noteItem.ReminderPlaySound;
                }
                // Unlike the other booleans, ReminderSet is always written, so a false source
                // clears a reminder flag already set on the target.
                if (noteItem.ReminderSet != false)
                {
                    rdoNoteObj.ReminderSet = true;
                }
                else
                {
                    rdoNoteObj.ReminderSet = false;
                }
                if (string.IsNullOrEmpty(noteItem.ReminderSoundFile) == false)
                {
                    rdoNoteObj.ReminderSoundFile = noteItem.ReminderSoundFile;
                }
                if (noteItem.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoNoteObj.ReminderTime = noteItem.ReminderTime;
                }
                if (string.IsNullOrEmpty(noteItem.RTFBody) == false)
                {
                    rdoNoteObj.RTFBody = noteItem.RTFBody;
                }

                if (string.IsNullOrEmpty(noteItem.SenderEmailAddress) == false)
                {
                    rdoNoteObj.SenderEmailAddress = noteItem.SenderEmailAddress;
                }
                if (string.IsNullOrEmpty(noteItem.SenderEmailType) == false)
                {
                    rdoNoteObj.SenderEmailType = noteItem.SenderEmailType;
                }
                if (string.IsNullOrEmpty(noteItem.SenderEntryID) == false)
                {
                    rdoNoteObj.SenderEntryID = noteItem.SenderEntryID;
                }

                if (string.IsNullOrEmpty(noteItem.SenderName) == false)
                {
                    rdoNoteObj.SenderName = noteItem.SenderName;
                }
                if (noteItem.Sensitivity >= 0 && noteItem.Sensitivity < 4)
                {
                    rdoNoteObj.Sensitivity = noteItem.Sensitivity;
                }
                if (noteItem.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
                {
                    rdoNoteObj.SentOn = noteItem.SentOn;
                }
                if (string.IsNullOrEmpty(noteItem.SentOnBehalfOfEmailAddress) == false)
                {
                    rdoNoteObj.SentOnBehalfOfEmailAddress = noteItem.SentOnBehalfOfEmailAddress;
                }
                if (string.IsNullOrEmpty(noteItem.SentOnBehalfOfEmailType) == false)
                {
                    rdoNoteObj.SentOnBehalfOfEmailType = noteItem.SentOnBehalfOfEmailType;
                }
                if (string.IsNullOrEmpty(noteItem.SentOnBehalfOfEntryID) == false)
                {
                    rdoNoteObj.SentOnBehalfOfEntryID = noteItem.SentOnBehalfOfEntryID;
                }
                if (string.IsNullOrEmpty(noteItem.SentOnBehalfOfName) == false)
                {
                    rdoNoteObj.SentOnBehalfOfName = noteItem.SentOnBehalfOfName;
                }

                if (string.IsNullOrEmpty(noteItem.Subject) == false)
                {
                    rdoNoteObj.Subject = noteItem.Subject;
                }
                if (string.IsNullOrEmpty(noteItem.To) == false)
                {
                    rdoNoteObj.To = noteItem.To;
                }
                if (noteItem.Top > 0)
                {
                    rdoNoteObj.Top = noteItem.Top;
                }
                if (noteItem.UnRead != false)
                {
                    rdoNoteObj.UnRead = noteItem.UnRead;
                }
                if (string.IsNullOrEmpty(noteItem.VotingOptions) == false)
                {
                    rdoNoteObj.VotingOptions = noteItem.VotingOptions;
                }
                if (string.IsNullOrEmpty(noteItem.VotingResponse) == false)
                {
                    rdoNoteObj.VotingResponse = noteItem.VotingResponse;
                }
                if (noteItem.Width > 0)
                {
                    rdoNoteObj.Width = noteItem.Width;
                }
                // This write is unconditional: the source Flags value, widened to long, is stored
                // under the given property tag and replaces whatever the target held there.
                rdoNoteObj.set_Fields(0x0E070003,
                                     (long)noteItem.Flags);


                #endregion

                #region "Contacts"
                // Writes the Contacts string into a named property addressed by its schema string.
                // This inner try swallows any failure without logging, so a failure here neither
                // reaches the outer catch nor stops the method.
                try
                {
                    if (string.IsNullOrEmpty(noteItem.Contacts) == false)
                    {
                        rdoNoteObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", noteItem.Contacts);
                    }
                }
                catch (Exception)
                {


                }

                #endregion


            }
            catch (Exception exc)
            {
                // Only the message and stack trace are logged; execution then falls through to the
                // return below.
                m_objLogFile.LogInformation(exc.Message);
                m_objLogFile.LogInformation(exc.StackTrace);

            }

            return true;
        }
    }
}
