/*
 * Copies a DistListItem from the messaging-items model onto a Redemption RDODistListItem and
 * stores it in a PST folder. SaveDistListToPST gets the folder from CreateFolderIfNotPresent and
 * adds a new distribution-list item to it. It hands that item to DistListItemToRDODistLst, which
 * fills in attachments, scalar properties and members, and then saves it inside a disk-full retry
 * loop. Mapping runs before Save, so everything the mapper writes is in place when the item is
 * stored. Both methods release the COM wrappers they hold in finally blocks and log failures to
 * m_objLogFile instead of letting them escape.
 */
using System;
using System.Linq;
using System.IO;
using Redemption;
using TORTEZA.SysMessagingItems;
using System.Windows.Forms;
using Logger;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        /// <summary>
        /// Fills an existing RDODistListItem from distListItem without saving it; the caller owns
        /// the target and its Save. Returns false only when an argument is null. Otherwise it
        /// returns true even if mapping stopped partway, because any exception is caught and logged
        /// below.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool DistListItemToRDODistLst(DistListItem distListItem, ref RDODistListItem rdoDistLstObj)
        {
            // Null input returns before anything is written to the target.
            if (distListItem == null || rdoDistLstObj == null)
            {
                return false;
            }

            // A failure here stops the remaining assignments. Properties set before the failing
            // one stay on the target and later ones are skipped, yet the method still reports
            // true.
            try
            {
                // AlternateRecipientAllowed
                if (distListItem.AlternateRecipientAllowed != false)
                {
                    // Boolean flags are copied only when true, so a false source value leaves the
                    // target's own default untouched. The same pattern is used for every flag
                    // below except ReminderSet.
                    rdoDistLstObj.AlternateRecipientAllowed = distListItem.AlternateRecipientAllowed;
                }

                // Attachments are processed first, one at a time. Each attachment has its own
                // try/finally, so one failing attachment is logged and the loop moves on to the
                // next.
                if (distListItem.Attachments != null && distListItem.Attachments.Count > 0)
                {
                    // Declared outside the loop so the finally block can release and clean up
                    // whatever the current iteration created. The path keeps its value across
                    // iterations and is passed back into SaveAttachToFile.
                    string strAttachmentFilePath = String.Empty;
                    RDOAttachment rdoAttach = null;
                    RDOAttachments rdoAttachments = null;
                    foreach (Attachment attachment in distListItem.Attachments)
                    {
                        try
                        {
                            // Regular attachments
                            if (!attachment.IsEmbeded || attachment.IsOLEObject == true)
                            {
                                // The returned path is the file that Add reads from and that the
                                // finally block deletes after this attachment is done.
                                strAttachmentFilePath = SaveAttachToFile(strAttachmentFilePath, attachment);
                                // The collection wrapper is fetched again for each attachment
                                // because the finally block releases it at the end of every
                                // iteration.
                                rdoAttachments = rdoDistLstObj.Attachments;
                                if (attachment.IsOLEObject != true)
                                {
                                    // Non-OLE attachments are added by value, keeping the source's
                                    // position and file name.
                                    rdoAttach = rdoAttachments.Add(strAttachmentFilePath, rdoAttachmentType.olByValue, attachment.Position, attachment.FileName);
                                }
                                else if (attachment.IsOLEObject == true)
                                {
                                    // OLE objects take this branch even when flagged as embedded,
                                    // because the outer condition admits them first.
                                    rdoAttach = rdoAttachments.Add(strAttachmentFilePath, rdoAttachmentType.olOLE, attachment.Position, attachment.FileName);
                                }

                                if (attachment.AttachmentContactPhoto)
                                {
                                    // This field is written only for contact-photo attachments.
                                    rdoAttach.set_Fields(0x7FFF000B, attachment.AttachmentContactPhoto);
                                }

                                if (attachment.AttachmentContactPhoto && attachment.AttachmentLinkID >= 0)
                                {
                                    // The link ID is written only for a contact photo whose ID is
                                    // zero or more; a negative ID is treated as absent.
                                    rdoAttach.set_Fields(0x7FFA0003, attachment.AttachmentLinkID);
                                }

                                if (!string.IsNullOrEmpty(attachment.ContentID))
                                {
                                    // The content ID is stored whenever one exists. The hidden
                                    // flag below depends on the HTML body.
                                    rdoAttach.set_Fields(0x3712001E, attachment.ContentID);
                                    // Hides the attachment when there is no HTML body, or when the
                                    // body text contains the content ID. Example: ContentID "img1"
                                    // with a body containing "cid:img1" gives an IndexOf of at
                                    // least 0, so the attachment is hidden. An empty body gives
                                    // -1, so it stays visible.
                                    if (distListItem.HTMLBody == null || (distListItem.HTMLBody != null && distListItem.HTMLBody.IndexOf(attachment.ContentID) != -1))
                                    {
                                        // Hidden marks the attachment as inline content rather
                                        // than as a listed file.
                                        rdoAttach.Hidden = true;
                                    }
                                }
                            }
                            // Embeded Message
                            else if (attachment.IsEmbeded)
                            {
                                // The ref parameter is typed object, so the list item is passed
                                // through a local object variable. rdoAttach is also passed by ref
                                // so the helper can supply the attachment that is saved and
                                // released below.
                                object rdoDistLstObjRef = rdoDistLstObj;
                                this.MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.distlistitem", ref rdoDistLstObjRef, ref rdoAttach, attachment);
                                // Clears only the local alias; rdoDistLstObj itself is not
                                // released here.
                                rdoDistLstObjRef = null;
                            }
                            // One Save serves both branches. If rdoAttach was not assigned, the
                            // exception is caught and logged by the handler below.
                            rdoAttach.Save();
                        }
                        catch (Exception ex)
                        {
                            // Logs the failure and continues with the next attachment; the
                            // exception does not reach the outer handler.
                            m_objLogFile.LogInformation("In Attachement loop");
                            m_objLogFile.LogInformation(ex.Message);
                            m_objLogFile.LogInformation(ex.StackTrace);
                        }
                        finally
                        {
                            // Each wrapper is released and nulled every iteration, so the next
                            // attachment starts with fresh references.
                            if (rdoAttach != null)
                            {
                                Marshal.ReleaseComObject(rdoAttach);
                                rdoAttach = null;
                            }
                            // Released after the attachment it produced.
                            if (rdoAttachments != null)
                            {
                                Marshal.ReleaseComObject(rdoAttachments);
                                rdoAttachments = null;
                            }
                            // Delete Regular attachment File
                            if (!string.IsNullOrEmpty(strAttachmentFilePath) && File.Exists(strAttachmentFilePath))
                            {
                                // Deletes the file written for this attachment. The File.Exists
                                // check means a path left over from an earlier iteration, already
                                // deleted, is skipped.
                                File.Delete(strAttachmentFilePath);
                            }                            
                        }
                    }
                }

                // AutoForwarded
                if (distListItem.AutoForwarded != false)
                {
                    rdoDistLstObj.AutoForwarded = distListItem.AutoForwarded;
                }

                // BCC
                if (!string.IsNullOrEmpty(distListItem.BCC))
                {
                    // String properties are copied only when non-empty; null and "" both leave the
                    // target unchanged. The same rule holds for every string field below.
                    rdoDistLstObj.BCC = distListItem.BCC;
                }

                // BillingInformation
                if (!string.IsNullOrEmpty(distListItem.BillingInformation))
                {
                    rdoDistLstObj.BillingInformation = distListItem.BillingInformation;
                }

                // Body
                if (!string.IsNullOrEmpty(distListItem.Body))
                {
                    rdoDistLstObj.Body = distListItem.Body;
                }

                // BodyFormat
                if (distListItem.BodyFormat > 0 && distListItem.BodyFormat < 4)
                {
                    // Only BodyFormat values 1 to 3 are copied. Zero, negative or larger values
                    // leave the target's format as it is.
                    rdoDistLstObj.BodyFormat = distListItem.BodyFormat;
                }

                // Categories
                if (!string.IsNullOrEmpty(distListItem.Categories))
                {
                    rdoDistLstObj.Categories = distListItem.Categories;
                }

                // CC
                if (!string.IsNullOrEmpty(distListItem.CC))
                {
                    rdoDistLstObj.CC = distListItem.CC;
                }

                // CheckSum
                if (distListItem.CheckSum > 0)
                {
                    // CheckSum is copied only when positive.
                    rdoDistLstObj.CheckSum = distListItem.CheckSum;
                }

                // Companies
                if (!string.IsNullOrEmpty(distListItem.Companies))
                {
                    rdoDistLstObj.Companies = distListItem.Companies;
                }

                // ConversationTopic
                if (!string.IsNullOrEmpty(distListItem.ConversationTopic))
                {
                    rdoDistLstObj.ConversationTopic = distListItem.ConversationTopic;
                }

                // DeferredDeliveryTime
                if (distListItem.DeferredDeliveryTime != DateTime.MinValue)
                {
                    // DateTime.MinValue is the "unset" marker. Dates equal to it are skipped here
                    // and in every date field below.
                    rdoDistLstObj.DeferredDeliveryTime = distListItem.DeferredDeliveryTime;
                }

                // DeleteAfterSubmit
                if (distListItem.DeleteAfterSubmit != false)
                {
                    rdoDistLstObj.DeleteAfterSubmit = distListItem.DeleteAfterSubmit;
                }

                // DLName
                if (!string.IsNullOrEmpty(distListItem.DLName))
                {
                    rdoDistLstObj.DLName = distListItem.DLName;
                }

                // DownloadPictures
                if (distListItem.DownloadPictures != false)
                {
                    rdoDistLstObj.DownloadPictures = distListItem.DownloadPictures;
                }

                // ExpiryTime
                if (distListItem.ExpiryTime != DateTime.MinValue)
                {
                    rdoDistLstObj.ExpiryTime = distListItem.ExpiryTime;
                }
                // FlagDueBy
                if (distListItem.FlagDueBy != DateTime.MinValue)
                {
                    rdoDistLstObj.FlagDueBy = distListItem.FlagDueBy;
                }

                // FlagIcon
                if (distListItem.FlagIcon > 0 && distListItem.FlagIcon <= 6)
                {
                    // Only FlagIcon values 1 to 6 are accepted.
                    rdoDistLstObj.FlagIcon = distListItem.FlagIcon;
                }

                // FlagRequest
                if (!string.IsNullOrEmpty(distListItem.FlagRequest))
                {
                    rdoDistLstObj.FlagRequest = distListItem.FlagRequest;
                }

                // FlagStatus
                if (distListItem.FlagStatus > 0)
                {
                    // FlagStatus is copied only when positive.
                    rdoDistLstObj.FlagStatus = distListItem.FlagStatus;
                }

                // HidePaperClip
                if (distListItem.HidePaperClip != false)
                {
                    rdoDistLstObj.HidePaperClip = distListItem.HidePaperClip;
                }

                // HTMLBody
                if (!string.IsNullOrEmpty(distListItem.HTMLBody))
                {
                    rdoDistLstObj.HTMLBody = distListItem.HTMLBody;
                }

                // Importance
                if (distListItem.Importance >= 0 && distListItem.Importance <= 2)
                {
                    // Importance accepts 0 to 2, so 0 is copied here, unlike the positive-only
                    // checks elsewhere.
                    rdoDistLstObj.Importance = distListItem.Importance;
                }

                // InternetCodepage
                if (distListItem.InternetCodepage > 0)
                {
                    // A codepage of zero or less is left unset.
                    rdoDistLstObj.InternetCodepage = distListItem.InternetCodepage;
                }

                // Members
                if (distListItem.Members != null)
                {
                    // Members are appended in source order through AddMemberEx using each entry's
                    // Name, EmailID and Type. A null list is skipped, and an empty list adds
                    // nothing.
                    foreach (DistListEntry member in distListItem.Members)
                    {
                        rdoDistLstObj.AddMemberEx(member.Name, member.EmailID, member.Type);
                    }
                }

                // MessageClass
                if (!string.IsNullOrEmpty(distListItem.MessageClass))
                {
                    rdoDistLstObj.MessageClass = distListItem.MessageClass;
                }

                // Mileage
                if (!string.IsNullOrEmpty(distListItem.Mileage))
                {
                    rdoDistLstObj.Mileage = distListItem.Mileage;
                }

                // NoAging
                if (distListItem.NoAging != false)
                {
                    rdoDistLstObj.NoAging = distListItem.NoAging;
                }

                // OriginatorDeliveryReportRequested
                if (distListItem.OriginatorDeliveryReportRequested != false)
                {
                    rdoDistLstObj.OriginatorDeliveryReportRequested = distListItem.OriginatorDeliveryReportRequested;
                }

                // ReadReceiptRequested
                if (distListItem.ReadReceiptRequested != false)
                {
                    rdoDistLstObj.ReadReceiptRequested = distListItem.ReadReceiptRequested;
                }

                // ReceivedByName
                if (!string.IsNullOrEmpty(distListItem.ReceivedByName))
                {
                    rdoDistLstObj.ReceivedByName = distListItem.ReceivedByName;
                }

                // ReceivedOnBehalfOfEntryID
                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfEntryID))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfEntryID = distListItem.ReceivedOnBehalfOfEntryID;
                }

                // ReceivedOnBehalfOfName
                if (!string.IsNullOrEmpty(distListItem.ReceivedOnBehalfOfName))
                {
                    rdoDistLstObj.ReceivedOnBehalfOfName = distListItem.ReceivedOnBehalfOfName;
                }

                // ReceivedTime
                if (distListItem.ReceivedTime != DateTime.MinValue)
                {
                    rdoDistLstObj.ReceivedTime = distListItem.ReceivedTime;
                }

                // RecipientReassignmentProhibited
                if (distListItem.RecipientReassignmentProhibited != false)
                {
                    rdoDistLstObj.RecipientReassignmentProhibited = distListItem.RecipientReassignmentProhibited;
                }

                // ReminderOverrideDefault
                if (distListItem.ReminderOverrideDefault != false)
                {
                    rdoDistLstObj.ReminderOverrideDefault= distListItem.ReminderOverrideDefault;
                }

                // ReminderPlaySound
                if (distListItem.ReminderPlaySound != false)
                {
                    rdoDistLstObj.ReminderPlaySound = distListItem.ReminderPlaySound;
                }

                // ReminderSet
                if (distListItem.ReminderSet == true)
                {
                    // ReminderSet is always written, true or false, unlike the other flags, which
                    // are written only when true.
                    rdoDistLstObj.ReminderSet = true;
                }
                else
                {
                    rdoDistLstObj.ReminderSet = false;
                }

                // ReminderSoundFile
                if (!string.IsNullOrEmpty(distListItem.ReminderSoundFile))
                {
                    rdoDistLstObj.ReminderSoundFile = distListItem.ReminderSoundFile;
                }
                // ReminderTime
                if (distListItem.ReminderTime != DateTime.MinValue)
                {
                    rdoDistLstObj.ReminderTime = distListItem.ReminderTime;
                }

                // RTFBody
                if (!string.IsNullOrEmpty(distListItem.RTFBody))
                {
                    rdoDistLstObj.RTFBody = distListItem.RTFBody;
                }

                // SenderEmailAddress
                if (!string.IsNullOrEmpty(distListItem.SenderEmailAddress))
                {
                    rdoDistLstObj.SenderEmailAddress = distListItem.SenderEmailAddress;
                }

                // SenderEmailType
                if (!string.IsNullOrEmpty(distListItem.SenderEmailType))
                {
                    rdoDistLstObj.SenderEmailType = distListItem.SenderEmailType;
                }

                // SenderEntryID
                if (!string.IsNullOrEmpty(distListItem.SenderEntryID))
                {
                    rdoDistLstObj.SenderEntryID = distListItem.SenderEntryID;
                }

                // SenderName
                if (!string.IsNullOrEmpty(distListItem.SenderName))
                {
                    rdoDistLstObj.SenderName = distListItem.SenderName;
                }

                // Sensitivity
                if (distListItem.Sensitivity >= 0 && distListItem.Sensitivity < 4)
                {
                    // Sensitivity accepts 0 to 3.
                    rdoDistLstObj.Sensitivity = distListItem.Sensitivity;
                }

                // Sent is set to true for every item regardless of the source, before SentOn is
                // applied.
                rdoDistLstObj.Sent = true;

                // SentOn
                if (distListItem.SentOn != DateTime.MinValue)
                {
                    rdoDistLstObj.SentOn = distListItem.SentOn;
                }

                // SentOnBehalfOfEmailAddress
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailAddress))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailAddress = distListItem.SentOnBehalfOfEmailAddress;
                }

                // SentOnBehalfOfEmailType
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEmailType))
                {
                    rdoDistLstObj.SentOnBehalfOfEmailType = distListItem.SentOnBehalfOfEmailType;
                }

                // SentOnBehalfOfEntryID
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfEntryID))
                {
                    rdoDistLstObj.SentOnBehalfOfEntryID = distListItem.SentOnBehalfOfEntryID;
                }

                // SentOnBehalfOfName
                if (!string.IsNullOrEmpty(distListItem.SentOnBehalfOfName))
                {
                    rdoDistLstObj.SentOnBehalfOfName = distListItem.SentOnBehalfOfName;
                }

                // Subject
                if (!string.IsNullOrEmpty(distListItem.Subject))
                {
                    rdoDistLstObj.Subject = distListItem.Subject;
                }

                // To
                if (!string.IsNullOrEmpty(distListItem.To))
                {
                    rdoDistLstObj.To = distListItem.To;
                }
                
                // VotingOptions
                if (!string.IsNullOrEmpty(distListItem.VotingOptions))
                {
                    rdoDistLstObj.VotingOptions = distListItem.VotingOptions;
                }
                
                // VotingResponse
                if (!string.IsNullOrEmpty(distListItem.VotingResponse))
                {
                    rdoDistLstObj.VotingResponse = distListItem.VotingResponse;
                }

                // Flags
                rdoDistLstObj.set_Fields(0x0E070003, (long)distListItem.Flags);
                
                 // Set Contacts
                try {
                     // This block has its own empty catch, so a failure writing Contacts is
                     // neither logged nor able to skip the final return. The Flags field just
                     // above is always written, cast to long.
                     if (!String.IsNullOrEmpty(distListItem.Contacts)) {
                        rdoDistLstObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", distListItem.Contacts);
                     }
                }
                catch (Exception) {
                 }  
            }
            catch (Exception ex)
            {
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
            }

            // Reached whether or not the mapping threw.
            return true;
        }

        /// <summary>
        /// Creates a distribution-list item in the folder at p_strFolderPath, maps p_DistListItem
        /// onto it, and saves it. Returns true only when Save succeeded. The caller receives the
        /// result as a bool rather than as an exception.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool SaveDistListToPST(GenericMessageItem p_DistListItem, string p_strFolderPath)
        {
            RDOFolder rdoFolder = null;
            // Casting null yields null, so a null argument gets past this line and returns false
            // at the check below. The local is nulled in finally.
            DistListItem distListItem = (DistListItem)p_DistListItem;
            RDODistListItem rdoDistLstObj = null;
            bool retValue = false;

            try
            {
                if (p_DistListItem == null)
                {
                    return false;
                }

                // Create the folder
                rdoFolder = CreateFolderIfNotPresent(p_strFolderPath);
                // Adds a new, unsaved distribution-list item to the folder. Nothing is stored
                // until Save succeeds in the loop below.
                rdoDistLstObj = (RDODistListItem)rdoFolder.Items.Add(rdoItemType.olDistributionListItem);

                // Map properties
                DistListItemToRDODistLst(distListItem, ref rdoDistLstObj);

                // Save is attempted only while DiskFullContinue is true. If it is false on entry,
                // the item is never saved and false is returned.
                while (DiskFullContinue == true)
                {
                    try
                    {
                        // On success, breaks out with true.
                        rdoDistLstObj.Save();
                        retValue = true;
                        break;
                    }
                    catch (Exception ex)
                    {
                        // A disk-full error raises the drive-full event and then loops. Save is
                        // retried for as long as DiskFullContinue stays true, so the event handler
                        // decides whether to keep trying.
                        if (ex.Message.Contains("MAPI_E_NOT_ENOUGH_DISK") == true)
                        {
                            RaiseOnExportDriveFull();
                        }
                        else
                        {
                            // Any other save error is logged with the class and method names and
                            // ends the loop with false.
                            m_objLogFile.LogError("RedemptionWriter", "SaveDistListToPST", ex);
                            retValue = false;
                            break;
                        }
                        // Keeps false while the disk-full retry continues, so leaving the loop
                        // because DiskFullContinue turned false returns false.
                        retValue = false;
                    }
                }   
            }
            catch (Exception ex)
            {
                // Errors from creating the folder or adding the item land here. The message is
                // checked for the disk-full text so the drive-full event can still be raised.
                if (ex.Message.Contains(" MAPI_E_NOT_ENOUGH_DISK") == true)
                {
                    RaiseOnExportDriveFull();
                }
                retValue = false;
                m_objLogFile.LogInformation(ex.Message);
                m_objLogFile.LogInformation(ex.StackTrace);
            }
            finally
            {
                //Release

                if (rdoFolder != null)
                {
                    // The folder and the item wrappers are released here on every path, including
                    // the early null return.
                    Marshal.ReleaseComObject(rdoFolder);
                    rdoFolder = null;
                }

                if (rdoDistLstObj != null)
                {
                    // Released after the save attempt, whether or not Save succeeded.
                    Marshal.ReleaseComObject(rdoDistLstObj);
                    rdoDistLstObj = null;
                }
                distListItem = null;
            }
            // True only if Save completed without an exception.
            return retValue;
        }
    }
}
