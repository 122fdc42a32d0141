/*
 * Copies one source mail object onto an Outlook RDOMail item through the Redemption library, as
 * part of the partial RedemptionWriter class. EmailItemToRDOMail handles attachments first.
 * Embedded messages go to MapToRDOEmbeddedAttachmentObject. Every other attachment is written to a
 * temporary file by SaveAttachToFile, added to the RDO attachment collection from that file, and
 * the file is deleted again in the same loop pass. After that, scalar properties, bodies, sender
 * data and several MAPI properties addressed by numeric tag or named-property URL are copied.
 * Errors go to m_objLogFile and are mostly contained per attachment or per property, so one bad
 * value does not stop the rest; the RDOMail item itself is not saved here.
 */
using System;
using System.Reflection;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

//Interop Email classes.
using TORTEZA.SysMessagingItems;

//Neutral Classes
using Logger;

//Redemption component.
using Redemption;

//Interfaces
using SysConvertItems;


namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
       /// <summary>
       /// Method to convert Email Msg Object into RDOMsg Outlook item
       /// </summary>
        /// <param name="p_EmailItemObj">Email Msg Object passed by Reference</param>
        /// <param name="p_RDOMailObj">RDOMail Outlook item passed by Reference</param>
        /// /// <param name="p_bIsDraft">Bool - To handle Sent and Received items</param>
        /// <returns>Returns an Outlook RDOMail item with the passed values</returns>

       [MethodImpl(MethodImplOptions.NoInlining)]
       public bool EmailItemToRDOMail(Mail p_EmailItemObj, ref RDOMail p_RDOMailObj,bool p_bIsDraft)
       {
           #region Member Variables
           // Precondition: a null source or target returns false before anything on the target is
           // touched.
           if (p_EmailItemObj == null || p_EmailItemObj == null || p_RDOMailObj == null)
               return false;
           #endregion

           // Any exception not absorbed by an inner try ends the copy here. Properties already
           // assigned stay on the target item, and the method returns false.
           try
           {                    
               #region Email Properties                

               //AlternateRecipientAllowed
               if (p_EmailItemObj.AlternateRecipientAllowed)
                   p_RDOMailObj.AlternateRecipientAllowed = p_EmailItemObj.AlternateRecipientAllowed;
               //Attachments
               if ((p_EmailItemObj.Attachments != null) && (p_EmailItemObj.Attachments.Count > 0))
               {
                   // These locals live across loop iterations. The finally block resets the two
                   // COM references to null after each attachment, but attachSavePath keeps the
                   // last path written and is passed back into SaveAttachToFile on the next pass.
                   RDOAttachment rdoAttach = null;
                   RDOAttachments rdoAttaches=null;
                   // Counts attachments that ended up hidden. It is compared with the full source
                   // collection count after the loop.
                   int nAttachHideCount = 0;
                   String attachSavePath=String.Empty;

                   #region Attachment Properties

                   // Each pass adds at most one RDO attachment, and the finally block releases
                   // that pass's COM objects, so no attachment reference outlives its iteration.
                   foreach (Attachment attach in p_EmailItemObj.Attachments)
                   {
                       try
                       {                        
                            // Null entries, and non-embedded entries without bytes, are skipped
                            // without being hidden. They still count in Attachments.Count, so they
                            // stop the all-hidden flag from being set after the loop.
                            if (attach == null)
                                continue;
                            if (!attach.IsEmbeded && attach.AsArray == null)
                                continue;

                                try
                                {

                                    /*
                                     * For embedded messages, we cannot add attachment to the rdo property.
                                     * We need to create a new MailItem and map the properties recursively.
                                     * After the entire recursion, the final mapped RDO Mail will be added to 
                                     * the attachment collection.
                                    */
                                    if (attach.IsEmbeded && attach.EmbeddedMessage != null)
                                    {                        
                                        // This type string is passed unchanged to the helper,
                                        // which decides how to map the embedded object.
                                        String strEmbeddedType = "torteza.sysmessagingitems.mail";
                                        // The helper takes a ref object, so the target is copied
                                        // into a local first. A reassignment of objRDOMail inside
                                        // the helper does not change p_RDOMailObj.
                                        object objRDOMail = p_RDOMailObj;
                                        MapToRDOEmbeddedAttachmentObject(strEmbeddedType, ref objRDOMail, ref rdoAttach, attach); 
                                        // The continue skips the Save below, but the finally block
                                        // still runs. It releases any rdoAttach the helper
                                        // returned through its ref argument and deletes a leftover
                                        // file at attachSavePath if one exists.
                                        continue;
                                    }
                                    else //If the attachment is a normal attachment save that as a file and add to the Attachments Collection.
                                    {
                                        // The attachment's bytes must be on disk before Add,
                                        // because the RDO collection is given a file path rather
                                        // than the byte array.
                                        attachSavePath = SaveAttachToFile(attachSavePath, attach);                                       

                                        // The collection is fetched again on every pass because
                                        // the finally block releases it at the end of each
                                        // iteration.
                                        rdoAttaches = p_RDOMailObj.Attachments;

                                        if (attach.IsOLEObject)
                                            rdoAttach = rdoAttaches.Add(attachSavePath, rdoAttachmentType.olOLE, attach.Position, attach.FileName);
                                        else
                                        {
                                            // Position and FileName are passed straight through.
                                            // The content-ID handling below applies only to
                                            // by-value attachments, never to OLE ones.
                                            rdoAttach = rdoAttaches.Add(attachSavePath, rdoAttachmentType.olByValue, attach.Position, attach.FileName);                                     

                                            // Since we support inline attachments this add support for inline attachments
                                            if (!String.IsNullOrEmpty(attach.ContentID))
                                            {
                                                // PR_ATTACH_CONTENT_ID
                                                rdoAttach.set_Fields(0x3712001E, attach.ContentID);
                                                /// Hide the attachment when its inline.
                                                /// Need to also check the scenario where the Inline attachement is not part of the actual body.
                                                /// Some of the outlook client seem to add attchments as Inline attachment irrespective of its presence in body.
                                                if (p_EmailItemObj.HTMLBody == null || (p_EmailItemObj.HTMLBody != null && p_EmailItemObj.HTMLBody.IndexOf(attach.ContentID) != -1))
                                                {
                                                    // An attachment is hidden when the HTML body is null
                                                    // or contains its content ID. For example, ContentID
                                                    // "img1" with an HTML body that references
                                                    // "cid:img1" gets hidden, while a body that never
                                                    // mentions it leaves the attachment visible.
                                                    rdoAttach.Hidden = true;
                                                    // Only attachments that carry a content ID can reach
                                                    // this counter.
                                                    nAttachHideCount++;
                                                }
                                            }
                                        }
                                    }

                                }    
                                catch (Exception ex)
                                {
                                    // After logging, control falls through to Save. A failure
                                    // inside the branch above therefore does not skip the attempt
                                    // to save whatever rdoAttach holds.
                                    m_objLogFile.LogInformation(ex.Message);
                                    m_objLogFile.LogInformation(ex.StackTrace);
                                }
                           
                                // The new attachment is saved here, before its COM reference is
                                // released in the finally block.
                                rdoAttach.Save();
                                               
                           
                       }
                       catch (Exception ex)
                       {
                           // Errors from Save or from the checks above end up here. The loop then
                           // moves on to the next attachment after the finally block has run.
                           m_objLogFile.LogInformation("In attachment loop");
                           m_objLogFile.LogInformation(ex.Message);
                           m_objLogFile.LogInformation(ex.StackTrace);
                           continue;
                       }
                       finally
                       {
                           //POST-MORTEM.
                           if (rdoAttach != null)
                               Marshal.ReleaseComObject(rdoAttach);

                           // Releasing both references on every pass keeps the COM objects from
                           // piling up for messages with many attachments.
                           if (rdoAttaches != null)
                               Marshal.ReleaseComObject(rdoAttaches);

                           // Nulling after release means the next iteration's finally never
                           // releases the same reference twice, for example when the embedded
                           // branch leaves rdoAttach unassigned.
                           rdoAttaches = null;
                           rdoAttach = null;
                       
                           //Should delete this only when File is really created
                           if (!String.IsNullOrEmpty(attachSavePath) && File.Exists(attachSavePath))
                               File.Delete(attachSavePath);
                       }
                   }
                   #endregion

                   /* If all the attachments are hidden, then set thenative body exported from CDO as the outlook native body.
                    * This is to allow mapping of the body exported from CDO. This solution is totally based on the MAPI properties.
                   */
                   try
                   {
                       // With 3 source attachments, 3 hidden means the flag is written and 2
                       // hidden means it is not. Any failure writing it is ignored.
                       if (nAttachHideCount == p_EmailItemObj.Attachments.Count)
                           p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8514000B", true);
                   }
                   catch (Exception)
                   {

                   }
               }
               // From here, booleans are copied only when true and strings only when non-empty, so
               // a false or empty source never clears a value already on the target. Body falls
               // back to BodyPrefix when Body is empty. BodyFormat is accepted only from 1 to 3
               // and FlagIcon only from 1 to 6, while DeferredDeliveryTime is copied without any
               // check.
               if (p_EmailItemObj.AutoForwarded)
                   p_RDOMailObj.AutoForwarded = p_EmailItemObj.AutoForwarded;
               //BCC
               if (!String.IsNullOrEmpty(p_EmailItemObj.BCC))
                   p_RDOMailObj.BCC = p_EmailItemObj.BCC;
               //BillingInformation
               if (!String.IsNullOrEmpty(p_EmailItemObj.BillingInformation))
                   p_RDOMailObj.BillingInformation = p_EmailItemObj.BillingInformation;
               //Body
               if (!String.IsNullOrEmpty(p_EmailItemObj.Body))
                   p_RDOMailObj.Body = p_EmailItemObj.Body;
                else
                   p_RDOMailObj.Body = p_EmailItemObj.BodyPrefix;


               //BodyFormat
               if (p_EmailItemObj.BodyFormat > 0 && p_EmailItemObj.BodyFormat < 4)
                   p_RDOMailObj.BodyFormat = p_EmailItemObj.BodyFormat;
               //Categories
               if (!String.IsNullOrEmpty(p_EmailItemObj.Categories))
                   p_RDOMailObj.Categories = p_EmailItemObj.Categories;
               //CC
               if (!String.IsNullOrEmpty(p_EmailItemObj.CC))
                   p_RDOMailObj.CC = p_EmailItemObj.CC;
               //Companies
               if (!String.IsNullOrEmpty(p_EmailItemObj.Companies))
                   p_RDOMailObj.Companies = p_EmailItemObj.Companies;
               //ConversationTopic
               if (!String.IsNullOrEmpty(p_EmailItemObj.ConversationTopic))
                   p_RDOMailObj.ConversationTopic = p_EmailItemObj.ConversationTopic;
               //DeferredDeliveryTime
               p_RDOMailObj.DeferredDeliveryTime = p_EmailItemObj.DeferredDeliveryTime;
               //DeleteAfterSubmit
               if (p_EmailItemObj.DeleteAfterSubmit)
                   p_RDOMailObj.DeleteAfterSubmit = p_EmailItemObj.DeleteAfterSubmit;
               //DownloadPictures
               if (p_EmailItemObj.DownloadPictures)
                   p_RDOMailObj.DownloadPictures = p_EmailItemObj.DownloadPictures;
               //FlagIcon
               if (p_EmailItemObj.FlagIcon > 0 && p_EmailItemObj.FlagIcon <= 6)
                   p_RDOMailObj.FlagIcon = p_EmailItemObj.FlagIcon;
               //FlagRequest
               if (!String.IsNullOrEmpty(p_EmailItemObj.FlagRequest))
                   p_RDOMailObj.FlagRequest = p_EmailItemObj.FlagRequest;
               //FlagStatus
               if (p_EmailItemObj.FlagStatus > 0)
                   p_RDOMailObj.FlagStatus = p_EmailItemObj.FlagStatus;
               //HidePaperClip
               if (p_EmailItemObj.HidePaperClip)
                   p_RDOMailObj.HidePaperClip = p_EmailItemObj.HidePaperClip;
               //HTMLBody
               try
               {
                   // getCharSet reads the charset from the HTML string, and the byte array takes
                   // priority over that string. With bytes and a non-empty charset but a zero
                   // codepage, the bytes are re-encoded. With a nonzero codepage, the raw bytes
                   // are written to a property tag. Otherwise the string is used.
                   String strCharSet = getCharSet(p_EmailItemObj.HTMLBody);
                   if (p_EmailItemObj.ByteArrHtmlBody != null && p_EmailItemObj.ByteArrHtmlBody.Length > 0)
                   { 
                       // Encoding.Convert turns the bytes from the named charset into UTF-8, and
                       // GetString then decodes them. An unknown charset name makes GetEncoding
                       // throw, which the catch below logs, leaving HTMLBody unset.
                       if(strCharSet != "" && p_EmailItemObj.InternetCodepage == 0)
                            p_RDOMailObj.HTMLBody = Encoding.UTF8.GetString(Encoding.Convert(Encoding.GetEncoding(strCharSet), Encoding.UTF8, p_EmailItemObj.ByteArrHtmlBody));
                      else if(p_EmailItemObj.InternetCodepage != 0)
                          p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/proptag/0x10130102", p_EmailItemObj.ByteArrHtmlBody);
                      else if (!String.IsNullOrEmpty(p_EmailItemObj.HTMLBody))
                          p_RDOMailObj.HTMLBody = p_EmailItemObj.HTMLBody;
                   }
                   else if (!String.IsNullOrEmpty(p_EmailItemObj.HTMLBody))
                       p_RDOMailObj.HTMLBody = p_EmailItemObj.HTMLBody;
               }
               catch(Exception ex)
               {
                   // Logging here lets the rest of the copy continue. Below, Importance is
                   // accepted only from 0 to 2, InternetCodepage is copied after the HTML body,
                   // and MessageClass ends up "IPM.Note" in both branches whatever the source
                   // holds.
                   m_objLogFile.LogInformation(ex.Message);
                   m_objLogFile.LogInformation(ex.StackTrace);
               }
               //Importance
               if (p_EmailItemObj.Importance >= 0 && p_EmailItemObj.Importance <= 2)
                   p_RDOMailObj.Importance = p_EmailItemObj.Importance;
               //InternetCodePage
               if(p_EmailItemObj.InternetCodepage>0)
                   p_RDOMailObj.InternetCodepage = p_EmailItemObj.InternetCodepage;
               //MessageClass
               if (!String.IsNullOrEmpty(p_EmailItemObj.MessageClass) && "IPM.Note" == p_EmailItemObj.MessageClass) 
                   p_RDOMailObj.MessageClass = p_EmailItemObj.MessageClass;
               else
                   p_RDOMailObj.MessageClass = "IPM.Note";
               //Mileage
               if (!String.IsNullOrEmpty(p_EmailItemObj.Mileage))
                   p_RDOMailObj.Mileage = p_EmailItemObj.Mileage;
               //NoAging
               if (p_EmailItemObj.NoAging)
                   p_RDOMailObj.NoAging = p_EmailItemObj.NoAging;
               //OriginatorDeliveryReportRequested
               if (p_EmailItemObj.OriginatorDeliveryReportRequested)
                   p_RDOMailObj.OriginatorDeliveryReportRequested = p_EmailItemObj.OriginatorDeliveryReportRequested;
               //ReadReceiptRequested
               if (p_EmailItemObj.ReadReceiptRequested)
                   p_RDOMailObj.ReadReceiptRequested = p_EmailItemObj.ReadReceiptRequested;
               //ReceivedByName
               if (!String.IsNullOrEmpty(p_EmailItemObj.ReceivedByName))
               {
                   // The ReceivedTime and ReminderTime checks below skip the copy when the source
                   // date equals the parsed "1/1/4500 12:00:00 AM" value. ReminderSet is written
                   // in both cases, so the target always mirrors the source's flag.
                   p_RDOMailObj.ReceivedByName = p_EmailItemObj.ReceivedByName;
               }
               //ReceivedOnBehalfOfName
               if (!String.IsNullOrEmpty(p_EmailItemObj.ReceivedOnBehalfOfName))
                   p_RDOMailObj.ReceivedOnBehalfOfName = p_EmailItemObj.ReceivedOnBehalfOfName;
               //ReceivedDateTime
               if (p_EmailItemObj.ReceivedDateTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                   p_RDOMailObj.ReceivedTime = p_EmailItemObj.ReceivedDateTime;
               //RecipientReassignmentProhibited
               if (p_EmailItemObj.RecipientReassignmentProhibited)
                   p_RDOMailObj.RecipientReassignmentProhibited = p_EmailItemObj.RecipientReassignmentProhibited;
               //ReminderOverrideDefault
               if (p_EmailItemObj.ReminderOverrideDefault)
                   p_RDOMailObj.ReminderOverrideDefault = p_EmailItemObj.ReminderOverrideDefault;
               //ReminderPlaySound
               if (p_EmailItemObj.ReminderPlaySound)
                   p_RDOMailObj.ReminderPlaySound = p_EmailItemObj.ReminderPlaySound;
               //ReminderSet
               if (p_EmailItemObj.ReminderSet)
                   p_RDOMailObj.ReminderSet = true;
               else
                   p_RDOMailObj.ReminderSet = false;
               //ReminderSoundFile
               if (!String.IsNullOrEmpty(p_EmailItemObj.ReminderSoundFile))
                   p_RDOMailObj.ReminderSoundFile = p_EmailItemObj.ReminderSoundFile;
               //ReminderTime
               if (p_EmailItemObj.ReminderTime != DateTime.Parse("1/1/4500 12:00:00 AM"))
                   p_RDOMailObj.ReminderTime = p_EmailItemObj.ReminderTime;
               //RTFBody
               if (!String.IsNullOrEmpty(p_EmailItemObj.RTFBody))
                   p_RDOMailObj.RTFBody = p_EmailItemObj.RTFBody;

               //SenderEmailAddress
               if (!String.IsNullOrEmpty(p_EmailItemObj.SenderEmailAddress))
                   p_RDOMailObj.SenderEmailAddress = p_EmailItemObj.SenderEmailAddress;
               // The sender type is copied separately from the address, so either one can be
               // present without the other.
               if (!String.IsNullOrEmpty(p_EmailItemObj.SenderEmailType))
                   p_RDOMailObj.SenderEmailType = p_EmailItemObj.SenderEmailType;

               //SenderEntryID
               if (!String.IsNullOrEmpty(p_EmailItemObj.SenderEntryID))
                   p_RDOMailObj.SenderEntryID = p_EmailItemObj.SenderEntryID;

               //SenderName
               if (!String.IsNullOrEmpty(p_EmailItemObj.SenderName))
                   p_RDOMailObj.SenderName = p_EmailItemObj.SenderName;

              //Sensitivity
               if (p_EmailItemObj.Sensitivity >= 0 && p_EmailItemObj.Sensitivity < 4)
                   p_RDOMailObj.Sensitivity = p_EmailItemObj.Sensitivity;

               // Since SetReceivedByName does not set for Sender Name set this too.
               string strSenderName = "http://schemas.microsoft.com/mapi/proptag/0x0042001F";
               // The name written to this property tag prefers SenderName and falls back to
               // SenderEmailAddress. When both are empty it is left alone.
               if (!String.IsNullOrEmpty(p_EmailItemObj.SenderName))
                   p_RDOMailObj.set_Fields(strSenderName, p_EmailItemObj.SenderName);
               else if (!String.IsNullOrEmpty(p_EmailItemObj.SenderEmailAddress))
                   p_RDOMailObj.set_Fields(strSenderName, p_EmailItemObj.SenderEmailAddress);
               
               //Mails outside Drafts are marked sent
               if (!p_bIsDraft)
                   p_RDOMailObj.Sent = true;

               //SentOn
               if (p_EmailItemObj.SentOn != DateTime.Parse("1/1/4500 12:00:00 AM"))
               {
                   // SentOn uses the same date check as ReceivedTime. Sent was set to true just
                   // above only when p_bIsDraft is false; for drafts the target's Sent value is
                   // left as it was.
                   p_RDOMailObj.SentOn = p_EmailItemObj.SentOn;
               }
               //SentOnBehalfOfEmailAddress
               if (!String.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEmailAddress))
                   p_RDOMailObj.SentOnBehalfOfEmailAddress = p_EmailItemObj.SentOnBehalfOfEmailAddress;
               //SentOnBehalfOfEmailType
               if (!String.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEmailType))
                   p_RDOMailObj.SentOnBehalfOfEmailType = p_EmailItemObj.SentOnBehalfOfEmailType;

               //SentOnBehalfOfEntryID
               if (!String.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfEntryID))
                   p_RDOMailObj.SentOnBehalfOfEntryID = p_EmailItemObj.SentOnBehalfOfEntryID;
               //SentOnBehalfOfName
               if (!String.IsNullOrEmpty(p_EmailItemObj.SentOnBehalfOfName))
                   p_RDOMailObj.SentOnBehalfOfName = p_EmailItemObj.SentOnBehalfOfName;
               //Subject
               if (!String.IsNullOrEmpty(p_EmailItemObj.Subject))
                   p_RDOMailObj.Subject = p_EmailItemObj.Subject;
               //To
               if (!String.IsNullOrEmpty(p_EmailItemObj.To))
                   p_RDOMailObj.To = p_EmailItemObj.To;

               // UnRead is copied without a condition, unlike the boolean properties above. A
               // false source does clear the read state on the target.
               p_RDOMailObj.UnRead = p_EmailItemObj.UnRead;

               //VotingOptions
               if (!String.IsNullOrEmpty(p_EmailItemObj.VotingOptions))
                   p_RDOMailObj.VotingOptions = p_EmailItemObj.VotingOptions;
               //VotingResponse
               if (!String.IsNullOrEmpty(p_EmailItemObj.VotingResponse))
                   p_RDOMailObj.VotingResponse = p_EmailItemObj.VotingResponse;

               // Each named property from here on is written inside its own try block. A failure
               // on one is silently skipped and does not stop the others or change the method's
               // return value.
               try
               {
                   if (!String.IsNullOrEmpty(p_EmailItemObj.Contacts))
                       p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/853A101F", p_EmailItemObj.Contacts);
               }
               catch (Exception)
               {

               }

               // This uses the same named-property namespace as the Contacts write above, with a
               // different identifier and a string value.
               try
               {
                   if (!String.IsNullOrEmpty(p_EmailItemObj.InetAcctID))
                       p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8581001F", p_EmailItemObj.InetAcctID);
               }
               catch (Exception)
               {

               }

               // This sits beside the previous block but takes its value from InetAcctName, and is
               // written under a separate identifier in the same namespace.
               try
               {
                   if (!String.IsNullOrEmpty(p_EmailItemObj.InetAcctName))
                       p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062008-0000-0000-C000-000000000046}/8580001F", p_EmailItemObj.InetAcctName);
               }
               catch (Exception)
               {

               }

               // This is the only block that uses a different property-set GUID. The value is
               // still taken as the source string.
               try
               {
                   if (!String.IsNullOrEmpty(p_EmailItemObj.RemoteEID))
                       p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/id/{00062014-0000-0000-C000-000000000046}/8F010102", p_EmailItemObj.RemoteEID);
               }
               catch (Exception)
               {

               }

               // This property is addressed by name under the string namespace rather than by a
               // numeric identifier.
               try
               {
                   if (!String.IsNullOrEmpty(p_EmailItemObj.XMailer))
                       p_RDOMailObj.set_Fields("http://schemas.microsoft.com/mapi/string/{00020386-0000-0000-C000-000000000046}/x-mailer", p_EmailItemObj.XMailer);
               }
               catch (Exception)
               {

               }

               // From here on the numeric-tag overload of set_Fields is used instead of URL
               // strings. The tag value is passed as a plain integer.
               try
               {
                   // PR_NEXT_SEND_ACCT
                   if (!String.IsNullOrEmpty(p_EmailItemObj.NextSendAcct))
                       p_RDOMailObj.set_Fields(0x0E29001F, p_EmailItemObj.NextSendAcct);
               }
               catch
               {
               }

               // This block has the same shape as the previous one. The source member is named
               // PrimarySentAcct.
               try
               {
                   // PR_PRIMARY_SEND_ACCT
                   if (!String.IsNullOrEmpty(p_EmailItemObj.PrimarySentAcct))
                       p_RDOMailObj.set_Fields(0x0E28001F, p_EmailItemObj.PrimarySentAcct);
               }
               catch
               {
               }

               // Headers are written only when the source carries them. An empty string leaves
               // whatever the target already has.
               try
               {
                   // PR_TRANSPORT_MESSAGE_HEADERS
                   if (!String.IsNullOrEmpty(p_EmailItemObj.TransportMessageHeader))
                       p_RDOMailObj.set_Fields(0x007D001F, p_EmailItemObj.TransportMessageHeader);
               }
               catch (Exception)
               {

               }

               // The same guarded pattern is used for the message ID.
               try
               {
                   // PR_INTERNET_MESSAGE_ID
                   if (!String.IsNullOrEmpty(p_EmailItemObj.InternetMessageID))
                       p_RDOMailObj.set_Fields(0x1035001F, p_EmailItemObj.InternetMessageID);
               }
               catch (Exception)
               {

               }

               // This is the last guarded write. Its failure is ignored like the others.
               try
               {
                   // PR_LIST_UNSUBSCRIBE
                   if (!String.IsNullOrEmpty(p_EmailItemObj.ListUnsubscribe))
                       p_RDOMailObj.set_Fields(0x1045001F, p_EmailItemObj.ListUnsubscribe);
               }
               catch (Exception)
               {

               }                

               // True only means the outer try finished. Individual property writes that failed
               // inside their own empty catch blocks are not reflected here.
               return true;

               #endregion
           }
           catch (Exception ex)
           {
               // The message and stack trace are logged as separate entries before the method
               // reports failure.
               m_objLogFile.LogInformation(ex.Message);
               m_objLogFile.LogInformation(ex.StackTrace);
               return false;
           }

       }

       /// <summary>
       /// Save the Attachment to a Temp Directory
       /// </summary>
       /// <returns>Path where the Attachment is saved</returns>
       [MethodImpl(MethodImplOptions.NoInlining)]
       private String SaveAttachToFile(String attachSavePath, Attachment attach)
       {
           // The directory and file name start empty so the catch block can still return a value
           // after a failure at any step.
           String strTempWrkDir = String.Empty;
           String strfileName = String.Empty;
           try
           {
               // Temporary files go in a Temp folder beside the running assembly. It is created on
               // first use, so the process needs write access to that folder.
               strTempWrkDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
               strTempWrkDir = Path.Combine(strTempWrkDir, "Temp");
               if (!Directory.Exists(strTempWrkDir))
                   Directory.CreateDirectory(strTempWrkDir);

               // FileName is preferred and DisplayName is the fallback. When both are empty,
               // strfileName stays empty.
               if (!String.IsNullOrEmpty(attach.FileName))
                   strfileName = attach.FileName;
               else if(!String.IsNullOrEmpty(attach.DisplayName))
                   strfileName = attach.DisplayName;
               
               // Path.GetFileName keeps only the last path segment, so a source name like
               // "dir\report.pdf" becomes "report.pdf" inside the Temp folder.
               attachSavePath = Path.Combine(strTempWrkDir, Path.GetFileName(strfileName));
               // WriteAllBytes replaces any existing file of the same name. Within one mail this
               // does not clash, because the caller deletes each file before the next attachment
               // is written.
               File.WriteAllBytes(attachSavePath, attach.AsArray);
           }
           catch (Exception ex)
           {
               // A failure is logged and not rethrown. The caller then receives whatever
               // attachSavePath held at that moment.
               m_objLogFile.LogInformation(ex.Message);
               m_objLogFile.LogInformation(ex.StackTrace);
           }

           // If the exception came before the combine, this is the path passed in, which may be
           // the previous attachment's already-deleted file.
           return attachSavePath;
       }
    }
}
