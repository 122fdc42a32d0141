// Stand-in for Aspose.Email's mail classes (Aspose.Email is paid and not used here). Only the members the MSG writer's
// MailToMSGConverter.cs calls: a MIME message loaded, changed and saved; the MIME work is handed on to MimeKit and the
// .msg output (through MapiMessage) to MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
    /// <summary>
    /// Imitates Aspose.Email's MailMessage over a MimeKit MimeMessage. Load reads an .eml file into
    /// editable properties, and ToMimeMessage rebuilds a MIME message from their current values.
    /// Save writes that message as .eml, or hands it to MapiMessage to produce .msg.
    /// </summary>
    public enum MailPriority { Normal = 0, Low = 1, High = 2 }

    public enum MailSensitivity { None = 0, Normal = 1, Personal = 2, Private = 3, CompanyConfidential = 4 }

    public class EmlLoadOptions
    {
    }

    /// <summary>How a message is saved; only the MSG formats are used by the callers.</summary>
    public class SaveOptions
    {
        internal readonly bool Msg;
        internal readonly bool Unicode;

        private SaveOptions(bool p_blMsg, bool p_blUnicode)
        {
            Msg = p_blMsg;
            Unicode = p_blUnicode;
        }

        public static SaveOptions DefaultMsg { get { return new SaveOptions(true, false); } }
        public static SaveOptions DefaultMsgUnicode { get { return new SaveOptions(true, true); } }
    }

    /// <summary>An e-mail address with an optional display name.</summary>
    public class MailAddress
    {
        public MailAddress(string address)
            : this(address, (string)null)
        {
        }

        public MailAddress(string address, bool ignoreSmtpCheck)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            MailboxAddress objParsed;
            if (MailboxAddress.TryParse(address, out objParsed) && objParsed.Address.Contains("@"))
            {
                Address = objParsed.Address;
                DisplayName = objParsed.Name ?? "";
            }
            else if (ignoreSmtpCheck)
            {
                Address = address.Trim();
                DisplayName = "";
            }
            else
                throw new FormatException("The address is not valid: " + address);
        }

        public MailAddress(string address, string displayName)
        {
            if (address == null)
                throw new ArgumentNullException("address");
            MailboxAddress objParsed;
            if (!MailboxAddress.TryParse(address, out objParsed) || !objParsed.Address.Contains("@"))
                throw new FormatException("The address is not valid: " + address);
            Address = objParsed.Address;
            DisplayName = displayName ?? objParsed.Name ?? "";
        }

        public string Address { get; private set; }
        public string DisplayName { get; set; }

        internal MailboxAddress ToMailbox()
        {
            return new MailboxAddress(DisplayName ?? "", Address);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(DisplayName) ? Address : DisplayName + " <" + Address + ">";
        }
    }

    public class MailAddressCollection : List<MailAddress>
    {
        /// <summary>Adds the address(es) of a comma or semicolon separated list.</summary>
        public void Add(string addressList)
        {
            if (string.IsNullOrWhiteSpace(addressList))
                throw new FormatException("The address list is empty.");
            foreach (string strAddress in addressList.Split(new char[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                Add(new MailAddress(strAddress.Trim()));
        }
    }

    public class ContentType
    {
        public string MediaType { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A body part referenced from the HTML body by its content id.</summary>
    public class LinkedResource
    {
        internal MimeEntity Entity;

        internal LinkedResource(MimeEntity p_objEntity)
        {
            Entity = p_objEntity;
            ContentType = new ContentType { MediaType = p_objEntity.ContentType.MimeType, Name = p_objEntity.ContentType.Name ?? (p_objEntity is MimePart ? ((MimePart)p_objEntity).FileName : null) };
        }

        public ContentType ContentType { get; private set; }

        public string ContentId
        {
            get { return Entity.ContentId; }
            set { Entity.ContentId = value; }
        }
    }

    public class LinkedResourceCollection : List<LinkedResource>
    {
    }

    /// <summary>An e-mail message (stand-in over MimeKit's MimeMessage).</summary>
    public class MailMessage : IDisposable
    {
        private readonly MimeMessage m_objSource;

        public MailMessage()
            : this(new MimeMessage())
        {
        }

        private MailMessage(MimeMessage p_objSource)
        {
            m_objSource = p_objSource;
            To = new MailAddressCollection();
            CC = new MailAddressCollection();
            Bcc = new MailAddressCollection();
            ReplyToList = new MailAddressCollection();
            LinkedResources = new LinkedResourceCollection();
            Attachments = new List<MimeEntity>();
            Subject = p_objSource.Subject;
            Body = p_objSource.TextBody;
            HtmlBody = p_objSource.HtmlBody;
            IsBodyHtml = p_objSource.HtmlBody != null;
            Date = p_objSource.Date == DateTimeOffset.MinValue ? (DateTime?)null : p_objSource.Date.LocalDateTime;
            Headers = p_objSource.Headers;
            if (p_objSource.From.Mailboxes.GetEnumerator().MoveNext())
            {
                foreach (MailboxAddress objBox in p_objSource.From.Mailboxes) { From = new MailAddress(objBox.Address, true) { DisplayName = objBox.Name ?? "" }; break; }
            }
            Fill(To, p_objSource.To);
            Fill(CC, p_objSource.Cc);
            Fill(Bcc, p_objSource.Bcc);
            Fill(ReplyToList, p_objSource.ReplyTo);
            foreach (MimeEntity objPart in p_objSource.BodyParts)
            {
                if (!objPart.IsAttachment && !string.IsNullOrEmpty(objPart.ContentId) && !(objPart is TextPart))
                    LinkedResources.Add(new LinkedResource(objPart));
            }
            foreach (MimeEntity objPart in p_objSource.Attachments)
                Attachments.Add(objPart);
            switch (p_objSource.Importance)
            {
                case MessageImportance.Low: Priority = MailPriority.Low; break;
                case MessageImportance.High: Priority = MailPriority.High; break;
                default: Priority = MailPriority.Normal; break;
            }
            Sensitivity = MailSensitivity.Normal;
        }

        private static void Fill(MailAddressCollection p_objTarget, InternetAddressList p_objSource)
        {
            foreach (MailboxAddress objBox in p_objSource.Mailboxes)
                p_objTarget.Add(new MailAddress(objBox.Address, true) { DisplayName = objBox.Name ?? "" });
        }

        /// <summary>Loads a message from an .eml file.</summary>
        public static MailMessage Load(string filePath, EmlLoadOptions options)
        {
            // The EmlLoadOptions argument is ignored in this stub, whereas Aspose applies the load
            // options it is given.
            return new MailMessage(MimeMessage.Load(filePath));
        }

        public MailAddressCollection To { get; private set; }
        public MailAddressCollection CC { get; private set; }
        public MailAddressCollection Bcc { get; private set; }
        public MailAddressCollection ReplyToList { get; private set; }
        public MailAddress From { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public string HtmlBody { get; set; }
        public bool IsBodyHtml { get; set; }
        public MailPriority Priority { get; set; }
        public MailSensitivity Sensitivity { get; set; }
        public DateTime? Date { get; set; }
        public LinkedResourceCollection LinkedResources { get; private set; }
        internal List<MimeEntity> Attachments { get; private set; }
        internal HeaderList Headers { get; private set; }

        /// <summary>The encoding the texts are written in (MIME parts are written as UTF-8 here).</summary>
        public Encoding PreferredTextEncoding
        {
            get { return Encoding.UTF8; }
        }

        /// <summary>Saves the message as .eml, or as .msg through MapiMessage.</summary>
        public void Save(string fileName, SaveOptions options)
        {
            if (options != null && options.Msg)
            {
                using (Aspose.Email.Mapi.MapiMessage objMsg = Aspose.Email.Mapi.MapiMessage.FromMailMessage(this, options.Unicode ? Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat : Aspose.Email.Mapi.MapiConversionOptions.ASCIIFormat))
                {
                    objMsg.Save(fileName, options);
                }
            }
            else
                ToMimeMessage().WriteTo(fileName);
        }

        /// <summary>The message as MIME, built from the current values.</summary>
        internal MimeMessage ToMimeMessage()
        {
            MimeMessage objMessage = new MimeMessage();
            foreach (Header objHeader in m_objSource.Headers)
            {
                switch (objHeader.Id)
                {
                    case HeaderId.From: case HeaderId.To: case HeaderId.Cc: case HeaderId.Bcc: case HeaderId.Subject:
                    case HeaderId.ReplyTo: case HeaderId.Importance: case HeaderId.Priority: case HeaderId.XPriority:
                    case HeaderId.Sensitivity: case HeaderId.ContentType: case HeaderId.ContentTransferEncoding: case HeaderId.MimeVersion:
                        break;
                    default:
                        objMessage.Headers.Add(objHeader.Clone());
                        break;
                }
            }
            if (From != null) objMessage.From.Add(From.ToMailbox());
            foreach (MailAddress objAddress in To) objMessage.To.Add(objAddress.ToMailbox());
            foreach (MailAddress objAddress in CC) objMessage.Cc.Add(objAddress.ToMailbox());
            foreach (MailAddress objAddress in Bcc) objMessage.Bcc.Add(objAddress.ToMailbox());
            foreach (MailAddress objAddress in ReplyToList) objMessage.ReplyTo.Add(objAddress.ToMailbox());
            objMessage.Subject = Subject ?? "";
            if (Date.HasValue) objMessage.Date = new DateTimeOffset(Date.Value);
            objMessage.Importance = Priority == MailPriority.High ? MessageImportance.High : (Priority == MailPriority.Low ? MessageImportance.Low : MessageImportance.Normal);
            switch (Sensitivity)
            {
                case MailSensitivity.Personal: objMessage.Headers[HeaderId.Sensitivity] = "Personal"; break;
                case MailSensitivity.Private: objMessage.Headers[HeaderId.Sensitivity] = "Private"; break;
                case MailSensitivity.CompanyConfidential: objMessage.Headers[HeaderId.Sensitivity] = "Company-Confidential"; break;
            }

            BodyBuilder objBuilder = new BodyBuilder();
            if (IsBodyHtml && !string.IsNullOrEmpty(HtmlBody))
            {
                objBuilder.HtmlBody = HtmlBody;
                if (!string.IsNullOrEmpty(m_objSource.TextBody) && Body != HtmlBody)
                    objBuilder.TextBody = m_objSource.TextBody;
            }
            else
                objBuilder.TextBody = Body ?? "";
            foreach (LinkedResource objResource in LinkedResources)
                objBuilder.LinkedResources.Add(objResource.Entity);
            foreach (MimeEntity objAttachment in Attachments)
                objBuilder.Attachments.Add(objAttachment);
            objMessage.Body = objBuilder.ToMessageBody();
            return objMessage;
        }

        /// <summary>
        /// Dispose does nothing in this stub, unlike Aspose's MailMessage, which releases the
        /// resources the message holds.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
