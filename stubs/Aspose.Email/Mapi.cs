// Stand-in for Aspose.Email.Mapi (Aspose.Email is paid and not used here). Only the members the MSG writer's MailToMSGConverter.cs and
// MSGManagerForAspose.cs call: a message, a contact and a distribution list saved as Outlook .msg files.
// The .msg files are written by MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using MimeKit;
using MsgKit.Enums;

namespace Aspose.Email.Mapi
{
    /// <summary>
    /// Imitates Aspose's MapiMessage. It keeps the MIME message built from a MailMessage, plus a
    /// list of properties set on it. At Save it fills a MsgKit Email from the addresses, bodies,
    /// date, importance and attachments, and from a few of those properties, then writes the
    /// result's bytes to the file.
    /// </summary>
    public enum MapiConversionOptions { ASCIIFormat = 0, UnicodeFormat = 1 }

    public enum MapiPropertyType { PT_UNICODE = 0x001F, PT_STRING8 = 0x001E, PT_SYSTIME = 0x0040, PT_BINARY = 0x0102, PT_MV_UNICODE = 0x101F, PT_MV_STRING8 = 0x101E }

    /// <summary>The property tags the callers use (MAPI values: id in the high word, type in the low word).</summary>
    public static class MapiPropertyTag
    {
        public const long PR_TRANSPORT_MESSAGE_HEADERS = 0x007D001F;
        public const long PR_CREATION_TIME = 0x30070040;
        public const long PR_LAST_MODIFICATION_TIME = 0x30080040;
        public const long PR_KEYWORD = 0x3A0A001E;
        public const long PR_KEYWORD_W = 0x3A0A001F;
    }

    /// <summary>A MAPI property: a tag and its value (raw bytes, or a list for multi-valued ones).</summary>
    public class MapiProperty
    {
        public MapiProperty(long tag, byte[] data)
        {
            Tag = tag;
            Data = data;
        }

        public MapiProperty(long tag, IList<object> values)
        {
            Tag = tag;
            Values = values;
        }

        public long Tag { get; private set; }
        public byte[] Data { get; private set; }
        public IList<object> Values { get; private set; }
    }

    /// <summary>Named property mappings of a message (name and property set of each named property id).</summary>
    public class MapiNamedPropertyMappingStorage
    {
        private long m_lngNextId = 0x8000;
        internal readonly Dictionary<long, string> Names = new Dictionary<long, string>();

        public long GetNextAvailablePropertyId(MapiPropertyType type)
        {
            return ((m_lngNextId++) << 16) | (long)type;
        }

        /// <summary>
        /// The propertySet argument is ignored here and only the name is kept per tag, whereas in
        /// MAPI a named property is identified by its property set together with its name.
        /// </summary>
        public void AddNamedPropertyMapping(MapiProperty property, string name, Guid propertySet)
        {
            Names[property.Tag] = name;
        }
    }

    public class FollowUpOptions
    {
        public FollowUpOptions(string flagRequest, DateTime startDate, DateTime dueDate)
        {
            FlagRequest = flagRequest;
            StartDate = startDate;
            DueDate = dueDate;
        }

        public string FlagRequest { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }
    }

    /// <summary>Keeps the follow-up flag with the message (MsgKit writes no flag properties, so it is not saved).</summary>
    public static class FollowUpManager
    {
        public static void SetOptions(MapiMessage message, FollowUpOptions options)
        {
            message.FollowUp = options;
        }
    }

    /// <summary>A message in MAPI form, made from a MailMessage and saved as .msg by MsgKit.</summary>
    public class MapiMessage : IDisposable
    {
        private readonly MimeMessage m_objMime;
        private readonly List<MapiProperty> m_lstProperties = new List<MapiProperty>();

        private MapiMessage(MimeMessage p_objMime)
        {
            m_objMime = p_objMime;
            NamedPropertyMapping = new MapiNamedPropertyMappingStorage();
        }

        /// <summary>
        /// The options argument is not used, so ASCII and Unicode requests build the same message
        /// here, unlike Aspose, where it selects the string format.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            if (message == null)
                throw new ArgumentNullException("message");
            return new MapiMessage(message.ToMimeMessage());
        }

        public string SentRepresentingEmailAddress { get; set; }
        public string SentRepresentingName { get; set; }
        public MapiNamedPropertyMappingStorage NamedPropertyMapping { get; private set; }
        internal FollowUpOptions FollowUp { get; set; }

        public void SetProperty(MapiProperty property)
        {
            m_lstProperties.RemoveAll(p => p.Tag == property.Tag);
            m_lstProperties.Add(property);
        }

        /// <summary>Writes the message as an Outlook .msg file.</summary>
        public void Save(string fileName, SaveOptions options)
        {
            MailboxAddress objFrom = null;
            foreach (MailboxAddress objBox in m_objMime.From.Mailboxes) { objFrom = objBox; break; }
            MsgKit.Sender objSender = new MsgKit.Sender(objFrom != null ? objFrom.Address : "", objFrom != null ? (objFrom.Name ?? "") : "", AddressType.Smtp, MessageFormat.TextAndHtml, false, false);
            MsgKit.Representing objRepresenting = null;
            if (!string.IsNullOrEmpty(SentRepresentingEmailAddress) || !string.IsNullOrEmpty(SentRepresentingName))
                objRepresenting = new MsgKit.Representing(SentRepresentingEmailAddress ?? "", SentRepresentingName ?? "", AddressType.Smtp);

            List<Stream> lstStreams = new List<Stream>();
            using (MsgKit.Email objEmail = objRepresenting != null
                ? new MsgKit.Email(objSender, objRepresenting, m_objMime.Subject ?? "", false, false, false)
                : new MsgKit.Email(objSender, m_objMime.Subject ?? "", false, false, false))
            {
                foreach (MailboxAddress objBox in m_objMime.To.Mailboxes)
                    objEmail.Recipients.AddTo(objBox.Address, objBox.Name ?? "", AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                foreach (MailboxAddress objBox in m_objMime.Cc.Mailboxes)
                    objEmail.Recipients.AddCc(objBox.Address, objBox.Name ?? "", AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                foreach (MailboxAddress objBox in m_objMime.Bcc.Mailboxes)
                    objEmail.Recipients.AddBcc(objBox.Address, objBox.Name ?? "", AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                foreach (MailboxAddress objBox in m_objMime.ReplyTo.Mailboxes)
                    objEmail.ReplyToRecipients.AddTo(objBox.Address, objBox.Name ?? "", AddressType.Smtp, MapiObjectType.MAPI_MAILUSER, RecipientRowDisplayType.MessagingUser);
                objEmail.BodyText = m_objMime.TextBody;
                objEmail.BodyHtml = m_objMime.HtmlBody;
                if (m_objMime.Date != DateTimeOffset.MinValue)
                    objEmail.SentOn = m_objMime.Date.UtcDateTime;
                objEmail.Importance = m_objMime.Importance == MimeKit.MessageImportance.High ? MsgKit.Enums.MessageImportance.IMPORTANCE_HIGH
                    : (m_objMime.Importance == MimeKit.MessageImportance.Low ? MsgKit.Enums.MessageImportance.IMPORTANCE_LOW : MsgKit.Enums.MessageImportance.IMPORTANCE_NORMAL);
                objEmail.InternetMessageId = m_objMime.MessageId;

                foreach (MimeEntity objPart in m_objMime.BodyParts)
                {
                    MimePart objMimePart = objPart as MimePart;
                    bool blInline = !objPart.IsAttachment && !string.IsNullOrEmpty(objPart.ContentId);
                    if (objPart is MessagePart || (objMimePart != null && (objPart.IsAttachment || blInline) && !(objPart is TextPart && !objPart.IsAttachment)))
                    {
                        MemoryStream objData = new MemoryStream();
                        string strName;
                        if (objPart is MessagePart)
                        {
                            ((MessagePart)objPart).Message.WriteTo(objData);
                            strName = (objPart.ContentDisposition != null ? objPart.ContentDisposition.FileName : null) ?? "message.eml";
                        }
                        else
                        {
                            objMimePart.Content.DecodeTo(objData);
                            strName = objMimePart.FileName ?? ("attachment" + lstStreams.Count);
                        }
                        objData.Position = 0;
                        lstStreams.Add(objData);
                        objEmail.Attachments.Add(objData, strName, -1, blInline, blInline ? objPart.ContentId : null);
                    }
                }

                foreach (MapiProperty objProperty in m_lstProperties)
                    ApplyProperty(objEmail, objProperty);

                using (MemoryStream objOut = new MemoryStream())
                {
                    objEmail.Save(objOut);
                    File.WriteAllBytes(fileName, objOut.ToArray());
                }
            }
            foreach (Stream objStream in lstStreams)
                objStream.Dispose();
        }

        /// <summary>
        /// Only a named property called Keywords and the three tags in the switch reach the file.
        /// Any other property set on the message is dropped, unlike Aspose, which writes each
        /// property the message holds.
        /// </summary>
        private void ApplyProperty(MsgKit.Email p_objEmail, MapiProperty p_objProperty)
        {
            string strName;
            if (NamedPropertyMapping.Names.TryGetValue(p_objProperty.Tag, out strName))
            {
                if (strName == "Keywords" && p_objProperty.Values != null)
                {
                    List<string> lstKeywords = new List<string>();
                    foreach (object objValue in p_objProperty.Values)
                        if (objValue != null) lstKeywords.Add(objValue.ToString().Trim());
                    p_objEmail.AddProperty(MsgKit.NamedPropertyTags.PidNameKeywords, lstKeywords.ToArray());
                }
                return;
            }
            switch (p_objProperty.Tag)
            {
                case MapiPropertyTag.PR_TRANSPORT_MESSAGE_HEADERS:
                    p_objEmail.TransportMessageHeadersText = Encoding.Unicode.GetString(p_objProperty.Data);
                    break;
                case MapiPropertyTag.PR_CREATION_TIME:
                    p_objEmail.AddProperty(MsgKit.PropertyTags.PR_CREATION_TIME, DateTime.FromFileTimeUtc(BitConverter.ToInt64(p_objProperty.Data, 0)), PropertyFlags.PROPATTR_READABLE);
                    break;
                case MapiPropertyTag.PR_LAST_MODIFICATION_TIME:
                    p_objEmail.AddProperty(MsgKit.PropertyTags.PR_LAST_MODIFICATION_TIME, DateTime.FromFileTimeUtc(BitConverter.ToInt64(p_objProperty.Data, 0)), PropertyFlags.PROPATTR_READABLE);
                    break;
            }
        }

        /// <summary>
        /// Dispose does nothing in this stub.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
