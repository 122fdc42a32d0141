/*
 * Turns one Exchange Web Services item from an Office 365 mailbox into an in-house
 * SysMessagingItems.Mail record and hands it on. RetriveO365MailValues first loads the item's
 * first-class properties and MIME content from the server, with separate recovery paths for
 * version, request, server-busy and other errors. Depending on the download mode in
 * m_downloadParams, it then writes the MIME content to an .eml file under m_DestinationTempPath or
 * collects attachment bytes through saveattachment. After that it copies subject, body,
 * recipients, dates and flags onto the mail, computes its MD5 and passes it to
 * f_objDownloadMail_eGetMail before reporting through _eventO365ItemStatus. The shared m_IsStop
 * flag is polled before each load and between the download stages, and once it is seen set the
 * call returns false without handing the mail off.
 */
namespace TORTEZA.Office365Reader
{
    #region Namespaces

    using MessagingHelper;
    using System;
    using System.Collections.Generic;
    using System.Collections;
    using System.IO;
    using TORTEZA.Reader.Reader2;
    using Microsoft.Exchange.WebServices.Data;
    using TORTEZA.Util;
    #endregion

    /// <summary>
    /// Class Office365MailReader, which would connect to the Source data - Office365 box and download the mails and its attachments.
    /// </summary>
    internal partial class Office365MailReader : TORTEZA.Reader.Reader2.ICloudReader.ICloudReader, IReader2, TORTEZA.Reader.IReader
    {
        #region Public_Methods

        /// <summary>
        /// This function retrives individual item in o365 and converts it to in-house specific format
        /// </summary>
        /// <param name="p_obj_Item">o365 item from service object</param>
        /// <param name="folderId">folderid where item belongs</param>
        /// <param name="p_FolderPath">path of the folder where item belongs</param>
        /// <param name="p_username">email id of the mailbox</param>
        /// <returns>returns true if successful.</returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool RetriveO365MailValues(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, SysMessagingItems.FolderID folderId, string p_FolderPath, string p_username)
        {
            // Stays false on every early return. It becomes true only after the finished mail has
            // been passed to f_objDownloadMail_eGetMail, so the caller can read a true result as a
            // completed handoff.
            bool op_status = false;

            // All working objects are declared outside the try so that the finally block can
            // dispose the mail and clear each reference, whichever path the method leaves by.
            SysMessagingItems.Mail mail = null;
            EmailMessage _emailMessage = null;
            MessagingHelper.MailManipulator oManipulator = null;
            Microsoft.Exchange.WebServices.Data.PropertySet PropertySet = null;
            SysMessagingItems.MailID mailId = null;
            Microsoft.Exchange.WebServices.Data.PropertySet propset2 = null;
            Microsoft.Exchange.WebServices.Data.PropertySet propset3 = null;

            try
            {

                // GetBind Items
                PropertySet = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties, ItemSchema.MimeContent);

                // The cast throws InvalidCastException for anything that is not an EmailMessage.
                // That exception reaches the outermost catch, which logs it and returns false.
                _emailMessage = (EmailMessage)p_obj_Item;

                try
                {
                    // A stop is checked before each server round trip, so a stop request skips the
                    // network call rather than waiting on it.
                    if (m_IsStop)
                        return false;
                    _emailMessage.Load(PropertySet);
                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceVersionException)
                {
                    // The ServiceVersionException path splits the combined load into two requests:
                    // first-class properties alone, then MIME content alone. Each has its own
                    // catch, so a failure in one still lets the other run and processing continues
                    // with whatever loaded. These log lines only trace progress with the current
                    // managed thread id.
                    ExceptionLogger.logError("::::::::Error while loading property set. :" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                    try
                    {
                        propset3 = new Microsoft.Exchange.WebServices.Data.PropertySet(BasePropertySet.FirstClassProperties);
                        if (m_IsStop)
                            return false;
                        ExceptionLogger.logError("::::::::Error while loading property set.:: Before Load :" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                        // If this load fails, the error is logged and the MIME-only load below is
                        // still attempted.
                        _emailMessage.Load(propset3);
                        ExceptionLogger.logError("::::::::Error while loading property set.:: After Load :" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                    }
                    catch (Exception exFirstClass)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving FirstClassProperties:" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), exFirstClass);
                        ExceptionLogger.logError("Stack Trace :: " + exFirstClass.StackTrace, null);
                    }
                    try
                    {
                        propset2 = new Microsoft.Exchange.WebServices.Data.PropertySet(ItemSchema.MimeContent);
                        if (m_IsStop)
                            return false;
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving MimeContent:: Before load:" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                        // If this load fails too, the method still goes on and builds the mail
                        // from whatever properties are present. Reading an unloaded property later
                        // is covered by the per-field try blocks below.
                        _emailMessage.Load(propset2);
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving MimeContent:: After load:" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                    }
                    catch (Exception exMimeContent)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: Retriving MimeContent", exMimeContent);
                        ExceptionLogger.logError("Stack Trace :: " + exMimeContent.StackTrace, null);
                    }
                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceRequestException serviceRequestException)
                {
                    try
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException", serviceRequestException);
                        ExceptionLogger.logError("Stack Trace :: " + serviceRequestException.StackTrace, null);

                        // The full load is retried once only when the lowercased message exactly
                        // equals this connection-closed text. Any other ServiceRequestException is
                        // just logged, and the method continues with the message as it stands.
                        if (serviceRequestException.Message.ToLower() ==
                        "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            if (m_IsStop)
                                return false;
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException :: ==== Before Load====:" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                            // The retry reuses the original property set, so both first-class
                            // properties and MIME content are requested again in one call.
                            _emailMessage.Load(PropertySet);
                            ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException :: ==== After Load====:" + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString(), null);
                        }
                    }
                    catch (System.Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues:: _ServiceRequestException :: Inner Catch block ::", ex);
                        // Only a failed retry that IsConnectionDisconnectedExcpetion flags as a
                        // lost connection stops processing. Other retry failures fall through and
                        // the mail is still built.
                        if (IsConnectionDisconnectedExcpetion(ex))
                        {
                            return false;
                        }
                    }
                }
                catch (Microsoft.Exchange.WebServices.Data.ServerBusyException ex)
                {
                    // When the server names a back-off, the thread sleeps that many milliseconds
                    // and retries the full load once. With a back-off of zero or less, nothing is
                    // retried and the method continues without another load.
                    if (ex.BackOffMilliseconds > 0)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues : " + ex.BackOffMilliseconds.ToString(), null);
                        System.Threading.Thread.Sleep(ex.BackOffMilliseconds);
                        // This reload is not wrapped in its own try, so a second failure goes to
                        // the outermost catch and the method returns false.
                        _emailMessage.Load(PropertySet);
                    }
                }
                catch (Exception ex)
                {
                    // Any other load failure is logged with its stack trace and ends processing of
                    // this item with false.
                    ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues", ex);
                    ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

                    if (IsConnectionDisconnectedExcpetion(ex))
                    {
                        return false;
                    }
                    return false;
                }

                mail = null;
                mail = new SysMessagingItems.Mail();
                // The mail ID combines the reader, mailbox and folder IDs of the containing folder
                // with the item's EWS UniqueId. The same UniqueId is later stored as
                // InternetMessageID.
                mailId = new SysMessagingItems.MailID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, _emailMessage.Id.UniqueId);

                // Every item handled here is recorded as an ordinary note message, whatever its
                // actual item class.
                mail.m_objIPMClassType = SysMessagingItems.IPMClassType.ipmNote;
                mail.m_objMailID = mailId;

                #region Retriving EML data

                // The EML file and the attachments are tied to two different values of the same
                // mode field. For any single call, at most one of the two blocks runs.
                if (m_downloadParams.m_objMode == TORTEZA.MailExaminerCommon.Mode.downloadMessages)
                {
                    try
                    {
                        // The Mails subfolder is created on demand, so the first message written
                        // under a new temp path does not fail.
                        if (!Directory.Exists(Path.Combine(m_DestinationTempPath, "Mails")))
                        {
                            Directory.CreateDirectory(Path.Combine(m_DestinationTempPath, "Mails"));
                        }

                        // A fresh GUID names each file, so repeated downloads of the same message
                        // produce separate files rather than overwriting earlier ones.
                        mail.m_strEMLFilePath = Path.Combine(m_DestinationTempPath, "Mails", System.Guid.NewGuid().ToString() + ".eml");

                        // FileMode.CreateNew throws if the file already exists, which the GUID
                        // name makes practically impossible. Any write failure goes to the catch
                        // below.
                        using (FileStream objFileStream = new FileStream(mail.m_strEMLFilePath, FileMode.CreateNew))
                        {
                            // The MIME content is converted to a string and written as UTF-8
                            // bytes. The file therefore holds that string's encoding, not the raw
                            // bytes received from the server.
                            byte[] encodedText = System.Text.Encoding.UTF8.GetBytes(_emailMessage.MimeContent.ToString());
                            objFileStream.Write(encodedText, 0, encodedText.Length);
                            objFileStream.Flush();
                            objFileStream.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365MailValues():: ", ex);
                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        // Unlike most per-field failures, a failed EML write abandons the item and
                        // returns false, because the file is the main output in this mode.
                        return false;
                    }
                }

                #endregion
                if (m_IsStop)
                    return false;
                #region Retriving attachments
                // Attachments are gathered only in attachment mode, and only when the loaded
                // message has at least one. Otherwise mail.Attachments keeps whatever value the
                // Mail constructor gives it.
                if (m_downloadParams.m_objMode == TORTEZA.MailExaminerCommon.Mode.downloadAttachments)
                {
                    if (_emailMessage.Attachments != null && _emailMessage.Attachments.Count > 0)
                    {
                        mail.Attachments = new ArrayList();

                        SysMessagingItems.Attachment attachment = null;
                        SysMessagingItems.AttachmentID attachmentId = null;
                        Microsoft.Exchange.WebServices.Data.FileAttachment oFileAttachment = null;
                        string attachmentTempFilePath = null;

                        foreach (Microsoft.Exchange.WebServices.Data.Attachment item in _emailMessage.Attachments)
                        {
                            // A stop during the loop keeps the attachments gathered so far. The
                            // stop check after the loop then returns false, so the partial mail is
                            // never handed off.
                            if (m_IsStop)
                                break;

                            try
                            {
                                attachmentTempFilePath = null;

                                attachment = new SysMessagingItems.Attachment();
                                // Each attachment ID adds a new GUID to the mail's IDs, so the
                                // same attachment gets a different ID on every run.
                                attachmentId = new SysMessagingItems.AttachmentID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, mailId.m_strMailID, System.Guid.NewGuid().ToString());

                                if (attachment != null)
                                {
                                    // Inline attachments are marked Hidden, and the attachment's
                                    // content location is stored as its PathName.
                                    attachment.Hidden = item.IsInline;
                                    attachment.LastModificationTime = item.LastModifiedTime;
                                    attachment.PathName = item.ContentLocation;
                                    attachment.FileName = item.Name;
                                    attachment.DisplayName = item.Name;
                                    attachment.FileSize = item.Size;

                                    // Path.GetExtension returns an empty string when the name has
                                    // no extension. For example, a name like "Meeting notes" with
                                    // content type "message/rfc822" gets ".msg" from the fallback
                                    // below.
                                    attachment.Extension = System.IO.Path.GetExtension(item.Name);
                                    try
                                    {
                                        if (string.IsNullOrEmpty(attachment.Extension))
                                        {
                                            // The content-type test ignores case and matches
                                            // "message" anywhere in the string. Attachments that
                                            // are embedded messages can therefore get an extension
                                            // even when their names lack one.
                                            if (!string.IsNullOrEmpty(item.ContentType) && item.ContentType.ToLower().Contains("message"))
                                            {
                                                attachment.Extension = ".msg";
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {

                                    }

                                    // The ID is attached before saving so that saveattachment
                                    // receives both the ID and the populated attachment object.
                                    attachment.Attachment_ID = attachmentId;


                                    oFileAttachment = item as Microsoft.Exchange.WebServices.Data.FileAttachment;



                                    // Save Attachment to App Folder 
                                    saveattachment(item.Name, m_DestinationTempPath, item, attachmentId, attachment, p_username, ref attachmentTempFilePath);

                                    // saveattachment sets attachmentTempFilePath by ref. Its bytes
                                    // are read into AsArray unless an attachment filter is present
                                    // with ExcludeAll set. If the path stays null, File.Exists
                                    // returns false and no bytes are read.
                                    if (m_downloadParams == null || m_downloadParams.m_objGetParams == null || m_downloadParams.m_objGetParams.AttachFilter == null || m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll == false)
                                    {
                                        if (File.Exists(attachmentTempFilePath))
                                        {
                                            attachment.AsArray = File.ReadAllBytes(attachmentTempFilePath);

                                            try
                                            {
                                                // A failed delete here is ignored. The existence
                                                // check below tries the delete again.
                                                File.Delete(attachmentTempFilePath);
                                            }
                                            catch (Exception ex)
                                            { }
                                        }
                                    }

                                    // The attachment is added whether or not its bytes were read,
                                    // so excluded attachments still appear in the list with
                                    // metadata only.
                                    mail.Attachments.Add(attachment);

                                    // This removes the temp file in every case, including when the
                                    // filter skipped reading it. A failure here is caught by the
                                    // per-attachment catch after the attachment has already been
                                    // added.
                                    if (File.Exists(attachmentTempFilePath))
                                        File.Delete(attachmentTempFilePath);

                                    oFileAttachment = null;
                                    attachment = null;
                                    attachmentId = null;
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one attachment is logged and the loop moves on.
                                // That attachment is missing from the list if the failure came
                                // before it was added.
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues():: InsideForeach  Attachments :: ", ex);
                                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                            }
                            finally
                            {
                                // Per-iteration references are cleared on both the success and
                                // failure paths, so nothing from one attachment carries into the
                                // next.
                                oFileAttachment = null;
                                attachment = null;
                                attachmentId = null;
                            }
                        }
                    }
                }
                #endregion
                // This is the last stop check. A stop seen here discards the mail, including any
                // attachments collected above, while a stop set after this point no longer
                // prevents the handoff.
                if (m_IsStop)
                {
                    return false;
                }
                #region Mail Subject
                try
                {
                    // Each field copy below has its own try, so a property that was not loaded or
                    // cannot be read leaves only that field at its default, and the rest of the
                    // mail is still built.
                    if (_emailMessage.Subject != null)
                        mail.Subject = _emailMessage.Subject;
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail body
                try
                {
                    // The body type is compared by its uppercased enum name. HTML bodies keep
                    // their markup, trimmed of leading whitespace, in HTMLBody. Any other type
                    // stores the plain text in Body.
                    if (_emailMessage.Body != null && _emailMessage.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (_emailMessage.Body != null)
                        {
                            mail.HTMLBody = _emailMessage.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (_emailMessage.Body != null)
                        {
                            mail.Body = _emailMessage.Body.Text;
                        }
                    }
                }
                catch (Microsoft.Exchange.WebServices.Data.ServiceObjectPropertyException)
                {
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region  Mail Importance
                //0 : Low
                //1 : Normal
                //2 : High
                try
                {
                    // Any importance value not listed falls to the default branch and leaves
                    // mail.Importance unchanged.
                    switch (_emailMessage.Importance)
                    {
                        case Microsoft.Exchange.WebServices.Data.Importance.High:
                            mail.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.High;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Importance.Low:
                            mail.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Low;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Importance.Normal:
                            mail.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Normal;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail Sensitivity
                //0 : Normal
                //1 : Personal
                //2 : Private
                //3 : Confidential
                try
                {
                    // Sensitivity is stored as the numeric codes listed above rather than as an
                    // enum. An unknown value leaves the field unchanged.
                    switch (_emailMessage.Sensitivity)
                    {
                        case Microsoft.Exchange.WebServices.Data.Sensitivity.Normal:
                            mail.Sensitivity = 0;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Sensitivity.Personal:
                            mail.Sensitivity = 1;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Sensitivity.Private:
                            mail.Sensitivity = 2;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Sensitivity.Confidential:
                            mail.Sensitivity = 3;
                            break;
                        default:
                            break;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail Categories
                // Categories are joined with semicolons and no trailing separator.
                string Categories = null;
                try
                {
                    if (_emailMessage.Categories != null && _emailMessage.Categories.Count > 0)
                    {
                        foreach (string category in _emailMessage.Categories)
                        {
                            // For example, categories "Red" and "Work" give "" + "Red" = "Red" on
                            // the first pass, while the string is still null, and "Red" + ";" +
                            // "Work" = "Red;Work" on the second.
                            Categories += (Categories == null ? "" : ";") + category;
                        }
                        if (!string.IsNullOrEmpty(Categories))
                            mail.Categories = Categories;
                        Categories = null;
                    }
                }
                catch (Exception ex)
                {
                }
                Categories = null;
                #endregion

                #region  MAil ConversationIndex
                try
                {
                    // The conversation ID's string form is stored in ConversationIndex.
                    if (_emailMessage.ConversationId != null)
                        mail.ConversationIndex = _emailMessage.ConversationId.ToString();
                }
                catch (Exception ex)
                {
                }

                #endregion

                #region Mail DateTime

                #region DateTimeCreated
                try
                {
                    // DateTime.MinValue and MaxValue are treated as unset, so such a date leaves
                    // the mail's creation time at its default. The same rule applies to the other
                    // dates below.
                    if (_emailMessage.DateTimeCreated != DateTime.MaxValue && _emailMessage.DateTimeCreated != DateTime.MinValue)
                        mail.CreationTime = _emailMessage.DateTimeCreated;
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region DateTimeReceived

                try
                {
                    if (_emailMessage.DateTimeReceived != DateTime.MinValue && _emailMessage.DateTimeReceived != DateTime.MaxValue)
                        mail.ReceivedDateTime = _emailMessage.DateTimeReceived;
                }
                catch (Exception ex)
                {
                }

                #endregion

                #region DatetimeSent

                try
                {
                    if (_emailMessage.DateTimeSent != DateTime.MinValue && _emailMessage.DateTimeSent != DateTime.MaxValue)
                        mail.SentOn = _emailMessage.DateTimeSent;
                }
                catch (Exception ex)
                {
                }

                #endregion

                #endregion
                #region MAil To

                try
                {
                    if (_emailMessage.ToRecipients != null)
                    {
                        for (int i = 0; i < _emailMessage.ToRecipients.Count; i++)
                        {

                            if (!string.IsNullOrEmpty(_emailMessage.ToRecipients[i].Address))
                                mail.To = mail.To + _emailMessage.ToRecipients[i].Address + ";";
                            else
                                mail.To = mail.To + _emailMessage.ToRecipients[i].Name + ";";
                        }

                        if (mail.To != null)
                            mail.To = mail.To.TrimEnd(';');
                    }
                }
                catch (Exception ex)
                {
                }
                // When no recipient text was built, the server's DisplayTo string is used instead.
                // This fallback sits outside the try, so an exception from it reaches the
                // outermost catch and the method returns false.
                if (string.IsNullOrEmpty(mail.To))
                {
                    if (_emailMessage.DisplayTo != null)
                    {
                        mail.To = _emailMessage.DisplayTo;
                    }
                }
                #endregion

                #region  Mail Cc
                try
                {
                    if (_emailMessage.CcRecipients != null)
                    {
                        // CC uses the same address-or-name rule and trailing-separator trim as To.
                        for (int i = 0; i < _emailMessage.CcRecipients.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(_emailMessage.CcRecipients[i].Address))
                                mail.CC = mail.CC + _emailMessage.CcRecipients[i].Address + ";";
                            else
                                mail.CC = mail.CC + _emailMessage.CcRecipients[i].Name + ";";
                        }
                        if (mail.CC != null)
                            mail.CC = mail.CC.TrimEnd(';');
                    }
                }
                catch (Exception ex)
                {
                }
                // DisplayCc is the fallback for an empty CC list. Like the To fallback, it is
                // outside the try block.
                if (string.IsNullOrEmpty(mail.CC))
                {
                    if (_emailMessage.DisplayCc != null)
                        mail.CC = _emailMessage.DisplayCc;
                }
                #endregion

                #region Mail BCC
                try
                {
                    // BCC follows the same joining rule as To and CC but has no display-string
                    // fallback, so an empty list leaves it unset.
                    if (_emailMessage.BccRecipients != null)
                    {
                        for (int i = 0; i < _emailMessage.BccRecipients.Count; i++)
                        {
                            if (!string.IsNullOrEmpty(_emailMessage.BccRecipients[i].Address))
                                mail.BCC = mail.BCC + _emailMessage.BccRecipients[i].Address + ";";
                            else
                                mail.BCC = mail.BCC + _emailMessage.BccRecipients[i].Name + ";";
                        }

                        if (mail.BCC != null)
                            mail.BCC = mail.BCC.TrimEnd(';');
                    }
                }
                catch (Exception ex)
                {
                }

                #endregion

                #region Mail From
                try
                {
                    if (_emailMessage.From != null)
                    {
                        // Both the sender's address and name come from the From mailbox. Without a
                        // From value, neither is set.
                        mail.SenderEmailAddress = _emailMessage.From.Address;
                        mail.SenderName = _emailMessage.From.Name;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail Read Status
                try
                {
                    // EWS reports read state, while the mail stores unread state, so the flag is
                    // inverted.
                    mail.UnRead = !_emailMessage.IsRead;
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail This.TransportMessageHeaders

                InternetMessageHeaderCollection InternetMessageHeaders = null;
                try
                {
                    // Each header's string form is followed by CRLF, so a non-empty result always
                    // ends with a line break. An empty collection leaves TransportMessageHeader
                    // unset.
                    if (_emailMessage.InternetMessageHeaders != null)
                    {
                        InternetMessageHeaders = _emailMessage.InternetMessageHeaders;
                        string ITEM = null;


                        foreach (InternetMessageHeader item in InternetMessageHeaders)
                        {
                            ITEM = ITEM + item.ToString() + "\r\n";
                        }
                        if (!string.IsNullOrEmpty(ITEM))
                            mail.TransportMessageHeader = ITEM;


                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    InternetMessageHeaders = null;
                }


                #endregion

                #region Mail ReplyTo
                try
                {
                    if (_emailMessage.InReplyTo != null)
                    {
                        // The message's InReplyTo value is what fills ReplyTo.
                        mail.ReplyTo = _emailMessage.InReplyTo;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail EntrID
                try
                {
                    if (_emailMessage.Id != null)
                    {
                        // EntryID gets the full ItemId string, while the mail ID and
                        // InternetMessageID use only its UniqueId part.
                        mail.EntryID = _emailMessage.Id.ToString();
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail IsDeleted
                try
                {
                    // IsDeleted is written only when IsDirty is true. Otherwise it keeps the Mail
                    // default.
                    if (_emailMessage.IsDirty)
                    {
                        mail.IsDeleted = _emailMessage.IsDirty;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail LastModificationtime
                try
                {
                    if (_emailMessage.LastModifiedTime != DateTime.MinValue && _emailMessage.LastModifiedTime != DateTime.MaxValue)
                    {
                        mail.LastModificationTime = _emailMessage.LastModifiedTime;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region MAil Parent
                try
                {
                    if (_emailMessage.ParentFolderId != null)
                        mail.Parent = _emailMessage.ParentFolderId.ToString();
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail Size
                try
                {
                    // Size is the item size the server reported, not the length of the EML file
                    // written above.
                    mail.Size = _emailMessage.Size;
                }
                catch (Exception ex)
                {
                }
                #endregion
                #region Mail FolderPath
                try
                {
                    // The caller's folder path is copied as given, without checks.
                    mail.m_strFolderPath = p_FolderPath;
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail ReminderTime
                try
                {
                    // A reminder time is copied only when the server gave a real date, not one of
                    // the two DateTime sentinels.
                    if (_emailMessage.ReminderDueBy != DateTime.MinValue && _emailMessage.ReminderDueBy != DateTime.MaxValue)
                    {
                        mail.ReminderTime = _emailMessage.ReminderDueBy;
                    }
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region  Mail UniqueId

                try
                {
                    mail.InternetMessageID = _emailMessage.Id.UniqueId;
                }
                catch (Exception ex)
                {
                }
                #endregion

                #region Mail Hash value
                // The MD5 is computed from the finished mail object, after every field above has
                // been filled. A field set after this line would not be in place when the hash
                // runs.
                oManipulator = new MailManipulator();
                mail.MD5 = oManipulator.GetMD5Value(mail);
                #endregion
                if (mail != null)
                {
                    // The mail is passed on first, and only then is op_status set and the item's
                    // ID string reported as successful.
                    f_objDownloadMail_eGetMail(mail);
                    op_status = true;
                    _eventO365ItemStatus(op_status, _emailMessage.Id.ToString());

                }
            }
            catch (Exception ex)
            {
                // If a later step such as the status callback throws, op_status may already be
                // true and is still returned. Failures before the handoff return false.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->retriveO365MailValues()::", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
            finally
            {
                try
                {
                    // Dispose runs right after the handoff call returns. Its try also absorbs the
                    // NullReferenceException raised when the method failed before the mail was
                    // created.
                    mail.Dispose();
                }
                catch (Exception ex)
                {

                }

                // Every local and parameter is nulled so that the EWS message and mail objects are
                // no longer referenced once the call ends.
                mail = null;
                _emailMessage = null;
                oManipulator = null;
                PropertySet = null;
                mailId = null;
                p_obj_Item = null;
                folderId = null;
                p_FolderPath = null;
                p_username = null;
                propset2 = null;
                propset3 = null;
            }

            // Returns true only when the mail was passed to f_objDownloadMail_eGetMail. It returns
            // false on a stop, a fatal load error, a failed EML write, or any exception that
            // reached the outer catch before the handoff.
            return op_status;
        }

        #endregion

    }//end class Office365MailReader

}//end namespace TORTEZA.Office365Reader
