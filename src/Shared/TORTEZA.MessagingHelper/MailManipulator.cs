/*
 * Converts a Mail of the item model to an .eml by building a MimeKit MimeMessage and writing it
 * with CRLF line ends. The message carries senders, recipient lists, subject, date, message id,
 * importance, the text and HTML bodies, attachments and nested mails. For .msg output, MsgKit
 * converts an .eml: the mail's own EML file when it exists, or else a temporary one that is
 * deleted afterwards. GetMD5Value picks a HashCodeCalculator method by the item's runtime type.
 * The public methods catch and log exceptions and report failure as false or an empty string.
 */
using System;
using System.Collections;
using System.IO;
using MimeKit;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Turns a Mail of the item model into an .eml (MimeKit) or an .msg (MsgKit, from that .eml),
    /// and gives the de-duplication hash of an item (HashCodeCalculator).
    /// </summary>
    public partial class MailManipulator
    {
        #region Variables
        private const string CLASS_NAME = "MailManipulator";
        /// <summary>
        /// Static, so every instance writes to the one logger named "MailManipulator".
        /// </summary>
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("MailManipulator");
        #endregion

        #region Constructor
        public MailManipulator()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Writes the mail as an .eml at p_strEmlPath. When the path is the mail's own EML file and it
        /// exists already, that file is kept as it is.
        /// </summary>
        public bool convertEmailItemToEml(ref Mail p_objMail, string p_strEmlPath, string p_strTempFolderPath)
        {
            bool bRetVal = false;
            try
            {
                // A null mail or an empty path returns false without logging anything.
                if (p_objMail == null || string.IsNullOrEmpty(p_strEmlPath))
                    return false;

                // The comparison is ordinal, so this shortcut fires only when the target is
                // character for character the mail's own EML path and the file exists. Any other
                // spelling of that path falls through and the file is built again from the item's
                // fields.
                if (string.Equals(p_strEmlPath, p_objMail.m_strEMLFilePath, StringComparison.Ordinal) && File.Exists(p_strEmlPath))
                    return true;

                // GetDirectoryName gives an empty string for a bare file name, so no folder is
                // created and the file lands in the current directory.
                string strFolder = Path.GetDirectoryName(p_strEmlPath);
                if (!string.IsNullOrEmpty(strFolder) && !Directory.Exists(strFolder))
                    Directory.CreateDirectory(strFolder);

                MimeMessage objMessage = CreateMimeMessage(p_objMail);
                // File.Create truncates any file already at the path.
                using (FileStream objStream = File.Create(p_strEmlPath))
                {
                    // .eml files keep the CRLF line ends of the MIME standard on every platform
                    FormatOptions objOptions = FormatOptions.Default.Clone();
                    objOptions.NewLineFormat = NewLineFormat.Dos;
                    objMessage.WriteTo(objOptions, objStream);
                }
                // Set only after the write has finished; an exception thrown anywhere above leaves
                // false.
                bRetVal = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "convertEmailItemToEml", ex);
            }
            return bRetVal;
        }

        /// <summary>Writes the mail as an .msg at p_strMsgPath (through its .eml and MsgKit).</summary>
        public bool convertEmailItemToMsg(ref Mail p_objMail, string p_strMsgPath, string p_strTempFolderPath)
        {
            bool bRetVal = false;
            // Declared outside the try so the finally can delete the temporary .eml whichever way
            // the method exits.
            string strTempEml = null;
            try
            {
                if (p_objMail == null || string.IsNullOrEmpty(p_strMsgPath))
                    return false;

                string strEmlPath = p_objMail.m_strEMLFilePath;
                // When the mail has no EML file on disk, one is built from its fields. It goes in
                // the caller's temp folder, or the system temp path when none is given, under a
                // fresh GUID name so parallel conversions never share a file.
                if (string.IsNullOrEmpty(strEmlPath) || !File.Exists(strEmlPath))
                {
                    string strTempFolder = string.IsNullOrEmpty(p_strTempFolderPath) ? Path.GetTempPath() : p_strTempFolderPath;
                    strTempEml = Path.Combine(strTempFolder, Guid.NewGuid().ToString() + ".eml");
                    // convertEmailItemToEml creates the temp folder if it is missing, because that
                    // folder is the directory of strTempEml.
                    if (!convertEmailItemToEml(ref p_objMail, strTempEml, strTempFolder))
                        return false;
                    strEmlPath = strTempEml;
                }

                string strFolder = Path.GetDirectoryName(p_strMsgPath);
                if (!string.IsNullOrEmpty(strFolder) && !Directory.Exists(strFolder))
                    Directory.CreateDirectory(strFolder);

                MsgKit.Converter.ConvertEmlToMsg(strEmlPath, p_strMsgPath);
                // Success is judged by the .msg existing after MsgKit returns, not by the call
                // merely returning.
                bRetVal = File.Exists(p_strMsgPath);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "convertEmailItemToMsg", ex);
            }
            finally
            {
                // Has its own catch, so a failed delete is logged and cannot escape the finally or
                // change the result already held in bRetVal.
                try
                {
                    if (strTempEml != null && File.Exists(strTempEml))
                        File.Delete(strTempEml);
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "convertEmailItemToMsg", ex);
                }
            }
            return bRetVal;
        }

        /// <summary>The MD5 de-duplication hash of an item (HashCodeCalculator); empty when it has none.</summary>
        public string GetMD5Value(object p_objItem)
        {
            string strRetVal = string.Empty;
            try
            {
                HashCodeCalculator objHash = new HashCodeCalculator();
                // Mails, appointments and documents get a finished hash from their own method.
                // Contacts, tasks, journals and notes give a string that is then passed through
                // createMD5Hash. A null item or any other type matches no branch and returns the
                // empty string.
                if (p_objItem is Mail)
                    strRetVal = objHash.getMailHashCode((Mail)p_objItem);
                else if (p_objItem is AppointmentItem)
                    strRetVal = objHash.GetAppointmentHashCode((AppointmentItem)p_objItem);
                else if (p_objItem is ContactItem)
                    strRetVal = objHash.createMD5Hash(objHash.getContactHashCode((ContactItem)p_objItem));
                else if (p_objItem is TaskItem)
                    strRetVal = objHash.createMD5Hash(objHash.getTaskHashCode((TaskItem)p_objItem));
                else if (p_objItem is JournalItem)
                    strRetVal = objHash.createMD5Hash(objHash.getJournalHashCode((JournalItem)p_objItem));
                else if (p_objItem is NoteItem)
                    strRetVal = objHash.createMD5Hash(objHash.getNoteHashCode((NoteItem)p_objItem));
                else if (p_objItem is MetaDataProperties)
                    strRetVal = objHash.GetDocumentHashCode((MetaDataProperties)p_objItem);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "GetMD5Value", ex);
            }
            return strRetVal;
        }
        #endregion

        #region Private Methods
        private MimeMessage CreateMimeMessage(Mail p_objMail)
        {
            MimeMessage objMessage = new MimeMessage();

            // From is added when either the sender name or the address is present; the missing
            // part becomes an empty string.
            if (!string.IsNullOrEmpty(p_objMail.SenderEmailAddress) || !string.IsNullOrEmpty(p_objMail.SenderName))
                objMessage.From.Add(new MailboxAddress(p_objMail.SenderName ?? string.Empty, p_objMail.SenderEmailAddress ?? string.Empty));
            if (!string.IsNullOrEmpty(p_objMail.SentOnBehalfOfEmailAddress)
                && !string.Equals(p_objMail.SentOnBehalfOfEmailAddress, p_objMail.SenderEmailAddress, StringComparison.OrdinalIgnoreCase))
                objMessage.Sender = new MailboxAddress(p_objMail.SentOnBehalfOfName ?? string.Empty, p_objMail.SentOnBehalfOfEmailAddress);

            AddAddresses(objMessage.To, p_objMail.To);
            AddAddresses(objMessage.Cc, p_objMail.CC);
            AddAddresses(objMessage.Bcc, p_objMail.BCC);
            AddAddresses(objMessage.ReplyTo, p_objMail.ReplyTo);

            objMessage.Subject = p_objMail.Subject ?? string.Empty;
            // The sent time is preferred, then the received time. DateTime.MinValue marks a time
            // as unset, and with both unset the Date keeps whatever the new MimeMessage had. new
            // DateTimeOffset treats an Unspecified-kind DateTime as local time.
            if (p_objMail.SentOn != DateTime.MinValue)
                objMessage.Date = new DateTimeOffset(p_objMail.SentOn);
            else if (p_objMail.ReceivedDateTime != DateTime.MinValue)
                objMessage.Date = new DateTimeOffset(p_objMail.ReceivedDateTime);
            // Surrounding spaces and angle brackets are stripped; " <abc@host> " becomes
            // "abc@host".
            if (!string.IsNullOrEmpty(p_objMail.InternetMessageID))
                objMessage.MessageId = p_objMail.InternetMessageID.Trim().Trim('<', '>');

            // Outlook importance: 0 low, 1 normal, 2 high
            if (p_objMail.Importance == 0)
                objMessage.Importance = MessageImportance.Low;
            else if (p_objMail.Importance == 2)
                objMessage.Importance = MessageImportance.High;

            BodyBuilder objBuilder = new BodyBuilder();
            objBuilder.TextBody = p_objMail.Body;
            // An empty HTML body becomes null, so BodyBuilder produces a text-only body rather
            // than an empty HTML alternative.
            objBuilder.HtmlBody = string.IsNullOrEmpty(p_objMail.HTMLBody) ? null : p_objMail.HTMLBody;
            // Must run after HtmlBody is set: AddAttachments searches the HTML for cid: references
            // to decide between inline and attached.
            AddAttachments(objBuilder, p_objMail.Attachments);
            objMessage.Body = objBuilder.ToMessageBody();
            return objMessage;
        }

        /// <summary>Adds the addresses of a "a@x; Name &lt;b@y&gt;" line (';' or ',' separated).</summary>
        private void AddAddresses(InternetAddressList p_objList, string p_strAddresses)
        {
            if (string.IsNullOrEmpty(p_strAddresses))
                return;
            foreach (string strPart in SplitAddresses(p_strAddresses))
            {
                string strAddress = strPart.Trim();
                if (strAddress.Length == 0)
                    continue;
                // LastIndexOf takes the final '<', so a display name that contains '<' still
                // yields the trailing address.
                int nOpen = strAddress.LastIndexOf('<');
                // A part still holds a comma here only when the comma came before any '@', as in
                // "Doe, John <j@x>". Such a part is split by hand into name and address, because
                // that comma could otherwise make the part read as two addresses. nOpen > 0
                // requires some name text before the '<'.
                if (strAddress.IndexOf(',') >= 0 && nOpen > 0 && strAddress.EndsWith(">"))
                {
                    // The Substring length of Length - nOpen - 2 drops both the '<' and the final
                    // '>'; "Doe, John <j@x>" gives the name "Doe, John" and the address "j@x".
                    p_objList.Add(new MailboxAddress(strAddress.Substring(0, nOpen).Trim().Trim('"'), strAddress.Substring(nOpen + 1, strAddress.Length - nOpen - 2).Trim()));
                    continue;
                }
                InternetAddress objAddress;
                // An unparsable part that holds a comma is run again with the commas turned into
                // ';', so it splits into separate parts. Only one level of recursion can occur,
                // since no comma is left. Any other unparsable text is kept as both name and
                // address, so the recipient is not dropped.
                if (InternetAddress.TryParse(strAddress, out objAddress))
                    p_objList.Add(objAddress);
                else if (strAddress.IndexOf(',') >= 0)
                    AddAddresses(p_objList, strAddress.Replace(',', ';'));
                else
                    p_objList.Add(new MailboxAddress(strAddress, strAddress));
            }
        }

        /// <summary>Splits on ';' always, and on ',' only once the current part holds an address ('@').</summary>
        private ArrayList SplitAddresses(string p_strAddresses)
        {
            ArrayList arrParts = new ArrayList();
            int nStart = 0;
            // The loop runs to Length inclusive, so the last part is flushed at the end even
            // though no separator follows it.
            for (int i = 0; i <= p_strAddresses.Length; i++)
            {
                // A ',' separates only when the text since nStart already contains an '@'. "Doe,
                // John <j@x>, b@y" therefore splits only at the second comma, giving "Doe, John
                // <j@x>" and " b@y"; the leading space is trimmed by the caller.
                if (i < p_strAddresses.Length && p_strAddresses[i] != ';'
                    && (p_strAddresses[i] != ',' || p_strAddresses.IndexOf('@', nStart, i - nStart) < 0))
                    continue;
                // Empty parts, such as from ";;" or a leading separator, are skipped.
                if (i > nStart)
                    arrParts.Add(p_strAddresses.Substring(nStart, i - nStart));
                nStart = i + 1;
            }
            return arrParts;
        }

        private void AddAttachments(BodyBuilder p_objBuilder, ArrayList p_arrAttachments)
        {
            if (p_arrAttachments == null)
                return;
            foreach (object objItem in p_arrAttachments)
            {
                Attachment objAttachment = objItem as Attachment;
                if (objAttachment == null)
                    continue;
                // Each attachment has its own try, so one failing attachment is logged and the
                // rest are still added.
                try
                {
                    string strFileName = GetFileName(objAttachment);
                    // An embedded Mail becomes a message part built recursively by
                    // CreateMimeMessage, so a nested mail keeps its own headers, bodies and
                    // attachments.
                    Mail objEmbedded = objAttachment.EmbeddedMessage as Mail;
                    if (objEmbedded != null)
                    {
                        MessagePart objPart = new MessagePart { Message = CreateMimeMessage(objEmbedded) };
                        objPart.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment) { FileName = strFileName };
                        p_objBuilder.Attachments.Add(objPart);
                        continue;
                    }

                    // In-memory bytes are used first, then the file at PathName, then the one at
                    // Attachment_Path. An attachment with none of these is skipped without
                    // logging.
                    byte[] arrData = objAttachment.AsArray;
                    if (arrData == null)
                    {
                        string strPath = !string.IsNullOrEmpty(objAttachment.PathName) ? objAttachment.PathName : objAttachment.Attachment_Path;
                        if (string.IsNullOrEmpty(strPath) || !File.Exists(strPath))
                            continue;
                        arrData = File.ReadAllBytes(strPath);
                    }

                    MimeEntity objEntity;
                    // The attachment goes to LinkedResources only when the HTML body mentions
                    // "cid:" plus its ContentID, ignoring case, so inline images stay tied to the
                    // HTML. Everything else becomes an ordinary attachment.
                    if (!string.IsNullOrEmpty(objAttachment.ContentID) && p_objBuilder.HtmlBody != null
                        && p_objBuilder.HtmlBody.IndexOf("cid:" + objAttachment.ContentID, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        objEntity = p_objBuilder.LinkedResources.Add(strFileName, arrData);
                        objEntity.ContentId = objAttachment.ContentID;
                    }
                    else
                    {
                        objEntity = p_objBuilder.Attachments.Add(strFileName, arrData);
                    }
                }
                catch (Exception ex)
                {
                    m_objLogFile.LogError(CLASS_NAME, "AddAttachments", ex);
                }
            }
        }

        private string GetFileName(Attachment p_objAttachment)
        {
            // The name comes from FileName, else DisplayName, else the literal "attachment".
            string strName = !string.IsNullOrEmpty(p_objAttachment.FileName) ? p_objAttachment.FileName : p_objAttachment.DisplayName;
            if (string.IsNullOrEmpty(strName))
                strName = "attachment";
            // The Extension is appended only when the name has none, with a dot added if the
            // Extension lacks one; "report" with Extension "pdf" gives "report.pdf".
            if (string.IsNullOrEmpty(Path.GetExtension(strName)) && !string.IsNullOrEmpty(p_objAttachment.Extension))
                strName += p_objAttachment.Extension.StartsWith(".") ? p_objAttachment.Extension : "." + p_objAttachment.Extension;
            // An embedded mail whose name still has no extension gets ".eml"; "Minutes" becomes
            // "Minutes.eml".
            if (p_objAttachment.EmbeddedMessage is Mail && string.IsNullOrEmpty(Path.GetExtension(strName)))
                strName += ".eml";
            return strName;
        }
        #endregion
    }
}
