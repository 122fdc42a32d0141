/*
 * Turns a mail item that carries an EML file path into an Outlook .msg file in a destination
 * folder, by two routes. SaveMailUsingAspose loads the EML with Aspose.Email, overrides
 * recipients, body, sender, headers, dates, categories and flag from the Mail object, and saves
 * the MAPI result. SaveMail hands the EML to the Methods helper for conversion. Both routes
 * validate the target, strip invalid file-name characters, shorten overlong paths and raise
 * eOnLongPathToExport when the saved path differs from the requested one. Drive-full conditions
 * surface through eDriveFullInfo, and failures are logged and turned into a false result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Application = System.Windows.Forms.Application;
using MailBee.Outlook;
using MSGWriter;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using Standard = TORTEZA.SysMessagingItems;
using System.Threading;
using TORTEZA;

namespace MSGWriter
{
	class MailToMSGConverter
	{
        /// <summary>
        /// Raised when the destination drive is full. It is relayed from Methods.eDriveFullInfo and
        /// also raised directly by convertMailToMSG_2 before its 30-second wait.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        public delegate void ExportDriveFullInfo();

        //Implement File Rename Event of Writer
        public delegate void ExportFileNameChanged(ExportFileInfo p_objEptFileInfo);
        /// <summary>
        /// Raised only after a successful save whose path was changed by long-path shortening. It
        /// carries the requested path and the path actually written.
        /// </summary>
        public event ExportFileNameChanged eOnLongPathToExport;

		#region "Constructor"
        /// <summary>
        /// Passed to the Methods conversion calls in convertMailToMSG. SaveMail overwrites it with
        /// its argument on every call.
        /// </summary>
        public bool m_diskFullInfo = true;
        /// <summary>
        /// Serializes file-name selection and the Aspose save within one converter instance.
        /// Separate instances hold separate locks.
        /// </summary>
        private object _LockExport = new object();
        internal static string m_CreateParam_DestPath;
        private Methods objMethods;
        /// <summary>
        /// Static, so every converter instance shares it. SaveMailUsingAspose reads it after the
        /// space check and clears it afterwards.
        /// </summary>
        internal static bool m_ExportFaildDueToDriveFullError;

		public MailToMSGConverter()
		{
            // If anything below fails, objMethods stays null. Later save calls then hit a
            // NullReferenceException, which their own catch blocks log before returning false.
            objMethods = null;
			try 
			{
				// Configures log4net from the application configuration on every construction.
				log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                // Subscribed before any save, so drive-full notices from Methods reach this
                // class's subscribers.
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
		        MailBee.Outlook.MsgConvert.LicenseKey = MessageClass.RegKey;
			}
			catch (Exception exc) 
			{
				MessageClass.ObjLogger.Error("MailToMSGConverter->MailToMSGConverter :: ",exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
			}
		}

        /// <summary>
        /// Forwards the Methods drive-full notice to this class's subscribers. An exception thrown
        /// by a subscriber is logged here and not passed back into Methods.
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->objMethods_eDriveFullInfo :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
        }

		#endregion

		#region "Public Methods"
        /// <summary>
        /// Save mail as MSG file using Aspose
        /// </summary>
        /// <param name="ObjParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="FileNameChanged"></param>
        /// <param name="p_DiskFullInfo"></param>
        /// <returns></returns>
        internal bool SaveMailUsingAspose(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged, bool p_DiskFullInfo, out string OriginalPath)
        {
            bool isSaved = false;
            FileNameChanged = false;
            p_DiskFullInfo = false;
            SavedFilePath = null;
            OriginalPath = null;
            try
            {
                //Check that the mail size does not exceed the free space at the destination
                objMethods.checkIfMinimumSpaceAvailableAtDestination(ObjParams.DestinationFolderPath, ((Mail)ObjParams.objGenericMsgItem).Size);
                // The static flag is read right after the space check. When it is set, no file is
                // written and false is returned.
                if (m_ExportFaildDueToDriveFullError == false)
                {
                    isSaved = convertMailToMSG_2(ObjParams, out SavedFilePath, out FileNameChanged, out OriginalPath);
                }
                // Cleared after every pass that gets this far, so one skipped mail does not block
                // the following ones.
                m_ExportFaildDueToDriveFullError = false;
            }
            catch (Exception exc)
            {

                MessageClass.ObjLogger.Error("MailToMSGConverter->SaveMailUsingAspose :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
            return isSaved;
        }

        /// <summary>
        /// Method for conversion of EML to MSG using Aspose
        /// </summary>
        /// <param name="ObjParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <param name="FileNameChanged"></param>
        /// <param name="OriginalPath"></param>
        /// <returns></returns>
        private bool convertMailToMSG_2(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged, out string OriginalPath)
        {
            bool isSaved = false;
            string DestinationFilePath = null;
            SavedFilePath = null;
            bool p_Ischanged = false;
            FileNameChanged = false;
            Aspose.Email.MailMessage mailMsg = null;
            OriginalPath = null;
            Aspose.Email.Mapi.MapiMessage msg = null;
            try
            {
                bool isValidParams = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);

                //Check if validation parameters valid or not
                if (!isValidParams)
                {
                    // Returns false with SavedFilePath and OriginalPath still null.
                    return isSaved;
                }

                // The sanitized name is written back into ObjParams, so the rename event later
                // builds OriginalFileName from the sanitized name.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                if (ObjParams.demoLimitationDetails != null)
                {
                    // Demo settings go into static MessageClass fields. They stay in force for
                    // later items until another item carries demoLimitationDetails.
                    MessageClass.DEMO_HTML_TEXT = ObjParams.demoLimitationDetails.HTMLDEMOTEXT;
                    MessageClass.IsDemoVersion = ObjParams.demoLimitationDetails.IS_DEMO_VERSION;
                }
                //4. Final MSG file path
                DestinationFilePath = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                // OriginalPath keeps the unshortened path, even when the file is later saved under
                // a shorter or numbered name.
                OriginalPath = DestinationFilePath;
                //5. If the file path is more than 256 characters, then need to handle 
                DestinationFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, DestinationFilePath, false, out p_Ischanged);
                // FileNameChanged reflects only the long-path shortening. A new name from
                // GetNewFilePathIfFileAlreadyExists or from the reserved-name fallback below does
                // not set it.
                FileNameChanged = p_Ischanged;

                lock (_LockExport)
                {
                    // Name selection and the save share one lock region, so another thread using
                    // this instance cannot choose a name between this selection and this write.
                    DestinationFilePath = objMethods.GetNewFilePathIfFileAlreadyExists(DestinationFilePath);
                    // Loads the raw EML. SetProperties then overlays the Mail object's fields
                    // before conversion to MAPI.
                    mailMsg = Aspose.Email.MailMessage.Load(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, new Aspose.Email.EmlLoadOptions());

                    msg = SetProperties(ref mailMsg, ObjParams.objGenericMsgItem);
                    // Saved with DefaultMsg here, while the fallback saves in the catch blocks and
                    // in RetryIfIOError use DefaultMsgUnicode.
                    msg.Save(DestinationFilePath,Aspose.Email.SaveOptions.DefaultMsg);
                    SavedFilePath = DestinationFilePath;
                    isSaved = true;
                }
                // The event is raised outside the lock. An exception from a subscriber falls into
                // the general catch below and is logged, while isSaved stays true.
                if (p_Ischanged && isSaved)
                {
                    //To Implement File Rename Event of Writer
                    ExportFileInfo objInfo = new ExportFileInfo();
                    objInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                    objInfo.ChangedFileName = DestinationFilePath;
                    if (eOnLongPathToExport != null)
                    {
                        eOnLongPathToExport(objInfo);
                    }
                }
            }
            catch (IOException exc)
            {
                bool isFirstException = true;
                // Keeps the low 16 bits of the HRESULT, where a Win32 error code is carried. For
                // example, 0x80070070 & 0xFFFF gives 0x70, which is 112.
                int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(exc) & ((1 << 16) - 1);
                // Any other IOException leaves isFirstException true, so no retry is made and
                // false is returned.
                if (errorCode == 39 || errorCode == 112)
                {
                    //Thrown when available disk space has reached the limit
                    if (eDriveFullInfo != null)
                        eDriveFullInfo();
                    // Blocks the calling thread for 30 seconds, then runs the whole conversion
                    // again from validation onward. Each further drive-full round raises the event
                    // and waits again.
                    Thread.Sleep(30000);
                    // The recursive call reassigns all out values and disposes its own messages.
                    // This call's mailMsg and msg are disposed by the finally below.
                    isSaved = convertMailToMSG_2(ObjParams, out SavedFilePath, out FileNameChanged, out OriginalPath);
                    isFirstException = false;
                }
                if (!isFirstException && !isSaved)
                    isSaved = RetryIfIOError(DestinationFilePath, (Mail)ObjParams.objGenericMsgItem, out SavedFilePath);
            }
            catch (Exception ex)
            {
                int iCounter = 1;
                // A save to a reserved device name such as CON.msg fails with this FileStream
                // message, and the case is recognised by matching that text.
                if (ex.Message.Contains("FileStream will not open Win32 devices such as disk partitions and tape drives. Avoid use of"))
                {
                    //The problem is that the file name is "CON.msg" which is a reserved name so just use a different file name.
                    do
                    {
                        // Builds numbered names until one does not exist, straight from the folder
                        // and sanitized name without long-path shortening. For name CON it tries
                        // CON(1).msg, then CON(2).msg, and so on.
                        DestinationFilePath = ObjParams.DestinationFolderPath + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + "(" + iCounter.ToString() + ")" + MessageClass.FileExtension;
                        iCounter++;

                    } while (File.Exists(DestinationFilePath));

                    //Save the file
                    try
                    {
                        // Reuses the MapiMessage built by SetProperties. It is still undisposed
                        // here because the finally runs after this catch.
                        msg.Save(DestinationFilePath, Aspose.Email.SaveOptions.DefaultMsgUnicode);
                        SavedFilePath = DestinationFilePath;
                        isSaved = true;
                    }
                    catch (Exception exc)
                    {
                        MessageClass.ObjLogger.Error("MailToMSGConverter->convertMailToMSG_2 :: ", exc);
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error("MailToMSGConverter->convertMailToMSG_2 :: ", ex);
                    MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
                }

            }
            finally
            {
                // Both objects are disposed on every exit, including the early return after failed
                // validation, where both are still null.
                if (mailMsg != null)
                    mailMsg.Dispose();
                if (msg != null)
                    msg.Dispose();
            }
            return isSaved;
        }

        /// <summary>
        /// Retry Logic if Exception of  Type IO comes
        /// </summary>
        internal bool RetryIfIOError(string DestinationFilePath, TORTEZA.SysMessagingItems.Mail pGenericMsgItem, out string pPath)
        {
            bool flag = false;
            pPath = string.Empty;
            try
            {
                // The EML is loaded once and saved as loaded, so none of the SetProperties
                // overrides appear in a file written here.
                Aspose.Email.MailMessage mailMsg = Aspose.Email.MailMessage.Load(pGenericMsgItem.m_strEMLFilePath, new Aspose.Email.EmlLoadOptions());

                // Makes up to 10 immediate attempts with no pause between them. An IOException is
                // ignored and the next attempt follows; other exceptions are logged and also
                // retried.
                for (int i = 0; i < 10; i++)
                {
                    try
                    {
                        lock (_LockExport)
                        {
                            // The name is chosen again on every attempt, inside the lock together
                            // with the save.
                            DestinationFilePath = objMethods.GetNewFilePathIfFileAlreadyExists(DestinationFilePath);
                            mailMsg.Save(DestinationFilePath, Aspose.Email.SaveOptions.DefaultMsgUnicode);
                            pPath = DestinationFilePath;
                            flag = true;
                            break;
                        }
                    }
                    catch (IOException)
                    { }
                    catch (Exception exc)
                    {
                        MessageClass.ObjLogger.Error("MailToMSGConverter->RetryIfIOError :: ", exc);
                        MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
                    }

                }
                if (!flag)
                {
                    // Logged once after all ten attempts fail, with the last path tried.
                    MessageClass.ObjLogger.Error("*** Failed Export : Mail***** " + DestinationFilePath);
                }
                
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->RetryIfIOError :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
            return flag;
        }
        /// <summary>
        /// Set all the necessary properties to MAPI object
        /// </summary>
        /// <param name="mailMsg"></param>
        /// <param name="genericMessageItem"></param>
        /// <returns></returns>
        private Aspose.Email.Mapi.MapiMessage SetProperties(ref Aspose.Email.MailMessage mailMsg, GenericMessageItem genericMessageItem)
        {
            string[] seperatorSemicolon = { ";" };

            Aspose.Email.Mapi.MapiMessage msg = null;
            Aspose.Email.Mapi.MapiProperty mapiProperty = null;
            Aspose.Email.MailAddress mFrom = null;
            try
            {
                // To
                try
                {
                    // Recipients from the EML are replaced, not merged. The list is split on ';'
                    // with empty entries dropped, so "a;;b" yields two entries.
                    mailMsg.To.Clear();
                    if (!string.IsNullOrEmpty(((Mail)genericMessageItem).To))
                    {
                        string[] splitTo = ((Mail)genericMessageItem).To.Split(seperatorSemicolon, StringSplitOptions.RemoveEmptyEntries);

                        foreach (string toAdd in splitTo)
                        {
                            // If one entry cannot be parsed, the catch below ends this block,
                            // keeping the entries already added and skipping the rest.
                            mailMsg.To.Add(new Aspose.Email.MailAddress(toAdd, true));
                        }
                    }
                    else
                        mailMsg.To.Add(" ");
                }
                catch (Exception)
                { }
                //CC
                try
                {
                    mailMsg.CC.Clear();
                    if (!string.IsNullOrEmpty(((Mail)genericMessageItem).CC))
                    {
                        string[] splitCC = ((Mail)genericMessageItem).CC.Split(seperatorSemicolon, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string CCAdd in splitCC)
                        {
                            mailMsg.CC.Add(new Aspose.Email.MailAddress(CCAdd, true));
                        }
                    }
                    else
                        mailMsg.CC.Add(" ");
                }
                catch (Exception)
                { }
                //BCC
                try
                {
                    mailMsg.Bcc.Clear();
                    if (!string.IsNullOrEmpty(((Mail)genericMessageItem).BCC))
                    {
                        string[] splitBCC = ((Mail)genericMessageItem).BCC.Split(seperatorSemicolon, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string bccAdd in splitBCC)
                        {
                            mailMsg.Bcc.Add(new Aspose.Email.MailAddress(bccAdd, true));
                        }
                    }
                    else
                        mailMsg.Bcc.Add(" ");

                }
                catch (Exception)
                { }
                //Importance

                try
                {
                    int _MSGImportance = ((Mail)genericMessageItem).Importance;
                    // Importance values outside the three ImportanceType members leave the
                    // priority read from the EML.
                    switch (_MSGImportance)
                    {
                        case (int)ImportanceType.Low: mailMsg.Priority = Aspose.Email.MailPriority.Low; break;
                        case (int)ImportanceType.Normal: mailMsg.Priority = Aspose.Email.MailPriority.Normal; break;
                        case (int)ImportanceType.High: mailMsg.Priority = Aspose.Email.MailPriority.High; break;
                    }
                }
                catch (Exception exc)
                {
                    MessageClass.ObjLogger.Error("MailToMSGConverter->set Importance  :: ", exc);
                }

                //Sensitivity

                try
                {
                    int _mailSensitivity = ((Mail)genericMessageItem).Sensitivity;
                    // Values 0 to 3 are mapped, and any other value keeps the sensitivity read
                    // from the EML.
                    switch (_mailSensitivity)
                    {
                        case 0: mailMsg.Sensitivity = Aspose.Email.MailSensitivity.Normal; break;
                        case 1: mailMsg.Sensitivity = Aspose.Email.MailSensitivity.Personal; break;
                        case 2: mailMsg.Sensitivity = Aspose.Email.MailSensitivity.Private; break;
                        case 3: mailMsg.Sensitivity = Aspose.Email.MailSensitivity.CompanyConfidential; break;
                    }
                }
                catch (Exception exc)
                {
                    MessageClass.ObjLogger.Error("MailToMSGConverter->set Importance  :: ", exc);
                }
                //Sender: Name & Email address

                try
                {
                    // An address containing '@' is used as the address. SenderName becomes the
                    // display name whenever it is not the empty string.
                    if (!string.IsNullOrEmpty(((Mail)genericMessageItem).SenderEmailAddress) &&
                        ((Mail)genericMessageItem).SenderEmailAddress.Contains("@"))
                    {
                        if (((Mail)genericMessageItem).SenderName != "" && ((Mail)genericMessageItem).SenderEmailAddress != "")
                        {
                            mFrom =
                                new Aspose.Email.MailAddress(((Mail)genericMessageItem).SenderEmailAddress, ((Mail)genericMessageItem).SenderName);
                        }
                        else
                            mFrom = new Aspose.Email.MailAddress(((Mail)genericMessageItem).SenderEmailAddress);
                    }
                    else
                    {
                        // Without a usable address, the sender name itself is parsed as an
                        // address. If no From is built, the sender from the EML stays.
                        if (((Mail)genericMessageItem).SenderName != null)
                        {
                            mFrom = new Aspose.Email.MailAddress(((Mail)genericMessageItem).SenderName, true);
                        }
                    }
                    if (mFrom != null)
                    {
                        mailMsg.From = mFrom;
                    }
                }
                catch (Exception exc)
                {
                    MessageClass.ObjLogger.Error((exc == null ? null : exc.ToString()) + "Problem while setting FROM in Messaging Helper");
                }
                // Body
                try
                {
                    // HTML wins over plain text, and the HTML text is also put in Body. If both
                    // are empty, the bodies loaded from the EML are kept.
                    if (!string.IsNullOrEmpty(((Mail)genericMessageItem).HTMLBody))
                    {
                        mailMsg.Body = string.Empty;
                        mailMsg.HtmlBody = string.Empty;
                        mailMsg.IsBodyHtml = true;
                        mailMsg.HtmlBody = ((Mail)genericMessageItem).HTMLBody;
                        mailMsg.Body = ((Mail)genericMessageItem).HTMLBody;
                    }
                    else if (!string.IsNullOrEmpty(((Mail)genericMessageItem).Body))
                    {
                        mailMsg.Body = string.Empty;
                        mailMsg.HtmlBody = string.Empty;
                        mailMsg.IsBodyHtml = false;
                        mailMsg.Body = ((Mail)genericMessageItem).Body;
                    }
                }
                catch (Exception exc)
                {
                    MessageClass.ObjLogger.Error("MailToMSGConverter-> SetProperties  :: ", exc);
                    MessageClass.ObjLogger.Error("Stack Strace :: " + exc.StackTrace);
                }
                //Subject
                if (!string.IsNullOrEmpty(((Mail)genericMessageItem).Subject) && string.IsNullOrEmpty(mailMsg.Subject))
                {
                    mailMsg.Subject = ((Mail)genericMessageItem).Subject;

                }

                //Reply-To
                try
                {
                    string strset = "\r\n";
                    string ReplyTo = "Reply-To:";
                    string InreplyTo = "In-Reply-To:";
                    char[] sep = strset.ToCharArray();

                    if (!string.IsNullOrEmpty(((Mail)genericMessageItem).TransportMessageHeader))
                    {
                        // Header lines are split on CR and LF alike with empty entries dropped, so
                        // CRLF endings give no blank lines. Folded continuation lines become
                        // separate entries.
                        string[] splitInternetHeader = ((Mail)genericMessageItem).TransportMessageHeader.Split(sep, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < splitInternetHeader.Length; i++)
                            if (!string.IsNullOrEmpty(splitInternetHeader[i]))
                            {
                                // Matching ignores case, and In-Reply-To lines are excluded
                                // because they also contain "reply-to:". Every match clears the
                                // list first, so the last Reply-To line wins. For example,
                                // "Reply-To: team" gives index 0, and the text after the
                                // 9-character label, trimmed, is "team".
                                if (splitInternetHeader[i].ToLower().Contains(ReplyTo.ToLower()) && !splitInternetHeader[i].ToLower().Contains(InreplyTo.ToLower()))
                                {
                                    mailMsg.ReplyToList.Clear();
                                    int replyToIndex = splitInternetHeader[i].ToLower().IndexOf(ReplyTo.ToLower());
                                    mailMsg.ReplyToList.Add(splitInternetHeader[i].Substring(replyToIndex + ReplyTo.Length).Trim());
                                }
                            }
                    }
                }
                catch (Exception ex) { }
                //Attachments
                if (((Mail)genericMessageItem).Attachments != null && ((Mail)genericMessageItem).Attachments.Count > 0)
                {
                    for (int j = 0; j < ((Mail)genericMessageItem).Attachments.Count; j++)
                    {
                        try
                        {
                            Standard.Attachment objAtchmnt = (Standard.Attachment)(((Mail)genericMessageItem).Attachments[j]);
                            // For a hidden, non-embedded attachment, finds the first linked
                            // resource whose content-type name equals the file name. It then
                            // replaces the attachment's ContentID in the HTML body with that
                            // resource's ContentId. A failure on one attachment is ignored and the
                            // loop continues.
                            if (objAtchmnt.Hidden == true && objAtchmnt.IsEmbeded == false)
                            {
                                for (int i = 0; i < mailMsg.LinkedResources.Count; i++)
                                {
                                    Aspose.Email.LinkedResource objres = mailMsg.LinkedResources[i];
                                    if (objAtchmnt.FileName.Equals(objres.ContentType.Name))
                                    {
                                        mailMsg.LinkedResources[i].ContentId = objres.ContentId;
                                        mailMsg.HtmlBody = mailMsg.HtmlBody.Replace(objAtchmnt.ContentID, mailMsg.LinkedResources[i].ContentId);
                                        break;
                                    }
                                }
                            }
                        }
                        catch (Exception ex) { }
                    }
                }

                // Chooses MAPI Unicode format when the EML's preferred text encoding name contains
                // "unicode" in any case, otherwise ASCII format.
                string enc = mailMsg.PreferredTextEncoding.EncodingName;
                if (enc.ToLower().Contains("unicode"))
                    msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(mailMsg, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                else
                    msg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(mailMsg, Aspose.Email.Mapi.MapiConversionOptions.ASCIIFormat);
                //Transport message headers
                if (!string.IsNullOrEmpty(((Mail)genericMessageItem).TransportMessageHeader))
                {
                    // Written after conversion, as UTF-16 bytes of the whole header text.
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_TRANSPORT_MESSAGE_HEADERS, Encoding.Unicode.GetBytes(((Mail)genericMessageItem).TransportMessageHeader));
                    msg.SetProperty(mapiProperty); mapiProperty = null;
                }
                //Send_On_Behalf_Of
                if (!string.IsNullOrEmpty(((Mail)genericMessageItem).SentOnBehalfOfEmailAddress))
                {
                    msg.SentRepresentingEmailAddress = ((Mail)genericMessageItem).SentOnBehalfOfEmailAddress;
                }
                if (!string.IsNullOrEmpty(((Mail)genericMessageItem).SentOnBehalfOfName))
                {
                    msg.SentRepresentingName = ((Mail)genericMessageItem).SentOnBehalfOfName;
                }
                //Creation Date

                if (((Mail)genericMessageItem).CreationTime != DateTime.MinValue && ((Mail)genericMessageItem).CreationTime != DateTime.MaxValue)
                {
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_CREATION_TIME, convertDateTime(((Mail)genericMessageItem).CreationTime));
                    msg.SetProperty(mapiProperty); mapiProperty = null;
                }
                //Last Modified
                if (((Mail)genericMessageItem).LastModificationTime != DateTime.MinValue && ((Mail)genericMessageItem).LastModificationTime != DateTime.MaxValue)
                {
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_LAST_MODIFICATION_TIME, convertDateTime(((Mail)genericMessageItem).LastModificationTime));
                    msg.SetProperty(mapiProperty); mapiProperty = null;

                }
                //Categories
                if (!string.IsNullOrEmpty(((Mail)genericMessageItem).Categories))
                {
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_KEYWORD, Encoding.Unicode.GetBytes(((Mail)genericMessageItem).Categories));
                    msg.SetProperty(mapiProperty); mapiProperty = null;
                }

                //Categories |Keywords
                if (!string.IsNullOrEmpty(((Mail)genericMessageItem).Categories))
                {
                    //Proper Named Props
                    Aspose.Email.Mapi.MapiNamedPropertyMappingStorage namedPropsMap = msg.NamedPropertyMapping;
                    Guid propertySetGuid = new Guid("00020329-0000-0000-C000-000000000046");
                    long nextAvailableMapId = namedPropsMap.GetNextAvailablePropertyId(Aspose.Email.Mapi.MapiPropertyType.PT_MV_UNICODE);
                    // Split on ';' without dropping empties, so "Red;;Blue" gives three values,
                    // one of them empty. The string array is passed as the multi-valued list
                    // through array covariance.
                    string[] mailpropertyString = (((Mail)genericMessageItem).Categories.Split(';'));
                    Aspose.Email.Mapi.MapiProperty prop = new Aspose.Email.Mapi.MapiProperty(nextAvailableMapId, (IList<object>)mailpropertyString);
                    msg.SetProperty(prop);
                    // Maps the newly allocated property id to the named property "Keywords" in the
                    // given property set, so readers can find the categories by that name.
                    namedPropsMap.AddNamedPropertyMapping(prop, "Keywords", propertySetGuid);

                    prop = null;
                    namedPropsMap = null;

                    //PR_KEYWORD
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_KEYWORD, Encoding.Unicode.GetBytes(((Mail)genericMessageItem).Categories));
                    msg.SetProperty(mapiProperty);
                    mapiProperty = null;
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_KEYWORD, Encoding.Unicode.GetBytes(((Mail)genericMessageItem).Categories));
                    msg.SetProperty(mapiProperty);
                    mapiProperty = null;
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_KEYWORD, Encoding.Unicode.GetBytes(((Mail)genericMessageItem).Categories));
                    msg.SetProperty(mapiProperty);
                    mapiProperty = null;
                    //PR_KEYWORD_W
                    mapiProperty = new Aspose.Email.Mapi.MapiProperty(Aspose.Email.Mapi.MapiPropertyTag.PR_KEYWORD_W, Encoding.Unicode.GetBytes(((Mail)genericMessageItem).Categories));
                    msg.SetProperty(mapiProperty);
                    mapiProperty = null;

                }

                //Flagged
                if (((Mail)genericMessageItem).FlagRequest != null)
                {
                    // The start date stays at default(DateTime), which is DateTime.MinValue. Only
                    // the due date comes from the Mail item.
                    DateTime flagStartDate = new DateTime();
                    DateTime flagDueDate = new DateTime();

                    flagDueDate = ((Mail)genericMessageItem).FlagDueBy;

                    Aspose.Email.Mapi.FollowUpOptions fo = new Aspose.Email.Mapi.FollowUpOptions(((Mail)genericMessageItem).FlagRequest, flagStartDate, flagDueDate);
                    // The flag request text and dates are written onto the converted message.
                    Aspose.Email.Mapi.FollowUpManager.SetOptions(msg, fo);
                }

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter-> SetProperties  :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return msg;
        }

        /// <summary>
        /// Produces the 64-bit FILETIME value of a DateTime as 8 little-endian bytes, the form in
        /// which the creation and modification times are set above.
        /// </summary>
        private static byte[] convertDateTime(DateTime dateTime)
        {
            // ToFileTime converts a non-UTC value to UTC first and returns 100-nanosecond
            // intervals since 1601 UTC.
            long value = dateTime.ToFileTime();
            // Lowest byte first. For example, 0x0102030405060708 becomes 08 07 06 05 04 03 02 01.
            return new byte[]
            {
                (byte)(value & 0xFFL),
                (byte)((value & 0xFF00L) >> 8),
                (byte)((value & 0xFF0000L) >> 16),
                (byte)((value & 0xFF000000L) >> 24),
                (byte)((value & 0xFF00000000L) >> 32),
                (byte)((value & 0xFF0000000000L) >> 40),
                (byte)((value & 0xFF000000000000L) >> 48),
                (byte)((ulong)value >> 56)
            };
        }
        /// <summary>
        /// Save mail as MSG file
        /// </summary>
        /// <param name="ObjParams">Structure CreateParams contains input parameters</param>
        /// <param name="SavedFilePath">Out param -> holds saved path of .MSG file path</param>
        /// <param name="FileNameChanged">Out param -> holds data if saved file name is modified or not</param>
        /// <returns>TRUE -> If .MSG file is saved, FALSE-> If .MSG file is not saved</returns>
        internal bool SaveMail(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged, bool p_DiskFullInfo)
        {
            bool isSaved = false;
            SavedFilePath = null;
            FileNameChanged = false;
            // Stored in the instance field that convertMailToMSG reads, so the value lasts until
            // the next SaveMail call.
            m_diskFullInfo = p_DiskFullInfo;
            try
            {
                isSaved = convertMailToMSG(ObjParams, out SavedFilePath, out FileNameChanged);
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter->SaveMail :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
            finally
            {
                ObjParams = null;
            }
            return isSaved;
        }

        /// <summary>
        /// Reads an already written MSG through MailBee and sets the Received header to the mail's
        /// ReceivedDateTime as text and DateSent to SentOn. It then deletes the file and writes it
        /// again at the same path. Failures are logged and not reported to the caller.
        /// </summary>
        private void ModifyMSGProperties(string SavedFilePath, CreateParams ObjParams)
        {
            MailBee.Mime.MailMessage mailMsg = new MailBee.Mime.MailMessage();
            TORTEZA.SysMessagingItems.Mail mail = null;
            MsgConvert objMSG = new MsgConvert();

            try
            {
                mail = (TORTEZA.SysMessagingItems.Mail)ObjParams.objGenericMsgItem;

                mailMsg = objMSG.MsgToMailMessage(SavedFilePath);

                // Convert.ToString formats the date with the current culture for this header text.
                mailMsg.Headers["Received"] = Convert.ToString(mail.ReceivedDateTime);
                mailMsg.DateSent = mail.SentOn;
                if (File.Exists(SavedFilePath))
                    File.Delete(SavedFilePath);
                objMSG.MailMessageToMsg(mailMsg, SavedFilePath);
            }
            catch (Exception exc)
            {
                MessageClass.ObjLogger.Error("MailToMSGConverter-> == ModifyMSGProperties  :: ", exc);
                MessageClass.ObjLogger.Error(" StackTrace:: " + exc.StackTrace);
            }
        }

		/// <summary>
		/// Converts the mail's EML file to a .MSG file at the destination path.
		/// </summary>
		/// <param name="ObjParams"></param>
		/// <returns>TRUE -> If .MSG file is saved</returns>
        private bool convertMailToMSG(CreateParams ObjParams, out string SavedFilePath, out bool FileNameChanged)
        {
            bool isSaved = false;
            string DestinationFilePath = null;
            SavedFilePath = null;
            bool p_Ischanged = false;
            FileNameChanged = false;
            try
            {
                bool isValidParams = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);

                //Check if validation parameters valid or not
                if (!isValidParams)
                {
                    return isSaved;
                }

                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                if (ObjParams.demoLimitationDetails != null)
                {
                    MessageClass.DEMO_HTML_TEXT = ObjParams.demoLimitationDetails.HTMLDEMOTEXT;
                    MessageClass.IsDemoVersion = ObjParams.demoLimitationDetails.IS_DEMO_VERSION;
                }
                //4. Final MSG file path
                DestinationFilePath = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);

                //5. If the file path is more than 256 characters, then need to handle 
                DestinationFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, DestinationFilePath, false, out p_Ischanged);
                FileNameChanged = p_Ischanged;

                //Embedded image check
                isSaved = objMethods.CheckEmbededAttachment(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ObjParams.TempStorageFolderPath, DestinationFilePath, m_diskFullInfo);

                if (!isSaved)
                    isSaved = objMethods.ConvertEmlToMSG(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ref DestinationFilePath, m_diskFullInfo);

                // If both attempts failed and the path is still long, the path is shortened again
                // with the flag set to true and both conversions are tried once more. Without a
                // ShortFolderPath, no second attempt is made.
                if (!isSaved && objMethods.IsLongFilePath(DestinationFilePath))
                {
                    if (!String.IsNullOrEmpty(ObjParams.ShortFolderPath))
                    {
                        DestinationFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, DestinationFilePath, true, out p_Ischanged);
                        // p_Ischanged from this second shortening replaces the first value and
                        // decides whether the rename event is raised.
                        FileNameChanged = p_Ischanged;

                        //Embedded image check
                        isSaved = objMethods.CheckEmbededAttachment(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ObjParams.TempStorageFolderPath, DestinationFilePath, m_diskFullInfo);

                        if (!isSaved)
                            isSaved = objMethods.ConvertEmlToMSG(((Mail)ObjParams.objGenericMsgItem).m_strEMLFilePath, ref DestinationFilePath, m_diskFullInfo);
                    }
                }
                
                if (p_Ischanged && isSaved)
                {
                    //To Implement File Rename Event of Writer
                    ExportFileInfo objInfo = new ExportFileInfo();
                    objInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                    objInfo.ChangedFileName = DestinationFilePath;
                    if (eOnLongPathToExport != null)
                    {
                        eOnLongPathToExport(objInfo);
                    }
                }

                // Set even when isSaved is false, so a caller must check the return value before
                // using the path.
                SavedFilePath = DestinationFilePath;
            }
            catch (Exception exc)
            {

                MessageClass.ObjLogger.Error("MailToMSGConverter->convertMailToMSG :: ", exc);
                MessageClass.ObjLogger.Error("Stack Strace :: " + exc.StackTrace);
 
            }
            finally
            {
                ObjParams = null;
                DestinationFilePath = null;
            }
            return isSaved;
        }
		#endregion
	}
}
