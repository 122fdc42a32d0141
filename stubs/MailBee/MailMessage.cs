// Stand-in for MailBee.NET's MailBee.Mime (MailMessage, Attachment, AttachmentCollection), not served by any
// registry here. Only the members the product calls; the MIME work is handed on to MimeKit.
using System;
using System.Collections.Generic;
using System.IO;
using MimeKit;

namespace MailBee.Mime
{
    /// <summary>An e-mail message (stand-in over MimeKit's MimeMessage).</summary>
    public class MailMessage
    {
        private MimeMessage m_objMessage;
        private string m_strBodyHtmlText;
        private AttachmentCollection m_objAttachments;

        public MailMessage()
        {
            m_objMessage = new MimeMessage();
            m_objAttachments = new AttachmentCollection();
        }

        /// <summary>Loads the message from an .eml file.</summary>
        public bool LoadMessage(string filename)
        {
            m_objMessage = MimeMessage.Load(filename);
            m_strBodyHtmlText = m_objMessage.HtmlBody;
            m_objAttachments = new AttachmentCollection();
            foreach (MimeEntity entity in m_objMessage.Attachments)
                m_objAttachments.AddEntity(entity);
            return true;
        }

        public AttachmentCollection Attachments
        {
            get { return m_objAttachments; }
        }

        public string BodyHtmlText
        {
            get { return m_strBodyHtmlText; }
            set { m_strBodyHtmlText = value; }
        }

        public HeaderCollection Headers
        {
            get { return new HeaderCollection(m_objMessage); }
        }

        public DateTime DateSent
        {
            get { return m_objMessage.Date.DateTime; }
            set { m_objMessage.Date = new DateTimeOffset(value); }
        }

        /// <summary>Writes the message as MIME (.eml) to the file.</summary>
        public bool SaveMessage(string filename)
        {
            ToMimeMessage().WriteTo(filename);
            return true;
        }

        /// <summary>The message as MimeKit builds it from the current body and attachments.</summary>
        internal MimeMessage ToMimeMessage()
        {
            BodyBuilder objBuilder = new BodyBuilder();
            objBuilder.TextBody = m_objMessage.TextBody;
            objBuilder.HtmlBody = m_strBodyHtmlText;
            foreach (MimeEntity part in m_objMessage.BodyParts)
            {
                if (!part.IsAttachment && !string.IsNullOrEmpty(part.ContentId) && !(part is TextPart))
                    objBuilder.LinkedResources.Add(part);
            }
            foreach (Attachment objAttach in m_objAttachments.Items)
                objBuilder.Attachments.Add(objAttach.Entity);

            MimeMessage objResult = new MimeMessage();
            objResult.Headers.Clear();   // a new MimeMessage has its own empty From/Subject and Date, Message-Id: the original's replace them
            foreach (Header objHeader in m_objMessage.Headers)
            {
                if (objHeader.Id != HeaderId.ContentType && objHeader.Id != HeaderId.ContentTransferEncoding && objHeader.Id != HeaderId.MimeVersion)
                    objResult.Headers.Add(objHeader.Clone());
            }
            objResult.Body = objBuilder.ToMessageBody();
            return objResult;
        }

        internal static MailMessage FromMimeMessage(MimeMessage p_objMessage)
        {
            MailMessage objMail = new MailMessage();
            objMail.m_objMessage = p_objMessage;
            objMail.m_strBodyHtmlText = p_objMessage.HtmlBody;
            foreach (MimeEntity entity in p_objMessage.Attachments)
                objMail.m_objAttachments.AddEntity(entity);
            return objMail;
        }
    }

    /// <summary>Header access by name (stand-in).</summary>
    public class HeaderCollection
    {
        private readonly MimeMessage m_objMessage;

        internal HeaderCollection(MimeMessage p_objMessage)
        {
            m_objMessage = p_objMessage;
        }

        public string this[string name]
        {
            get { return m_objMessage.Headers[name]; }
            set { m_objMessage.Headers[name] = value; }
        }
    }

    /// <summary>One attachment of a message (stand-in over a MimeKit entity).</summary>
    public class Attachment
    {
        internal MimeEntity Entity;

        internal Attachment(MimeEntity p_objEntity)
        {
            Entity = p_objEntity;
        }

        public string Filename
        {
            get
            {
                string strName = Entity.ContentDisposition != null ? Entity.ContentDisposition.FileName : null;
                if (string.IsNullOrEmpty(strName))
                    strName = Entity.ContentType.Name;
                if (string.IsNullOrEmpty(strName) && Entity is MessagePart)
                    strName = (((MessagePart)Entity).Message != null ? ((MessagePart)Entity).Message.Subject : "message") + ".eml";
                return strName;
            }
        }

        public string ContentID
        {
            get { return Entity.ContentId; }
        }

        /// <summary>The decoded content of the attachment.</summary>
        public byte[] GetData()
        {
            using (MemoryStream objStream = new MemoryStream())
            {
                if (Entity is MessagePart)
                    ((MessagePart)Entity).Message.WriteTo(objStream);
                else if (Entity is MimePart && ((MimePart)Entity).Content != null)
                    ((MimePart)Entity).Content.DecodeTo(objStream);
                return objStream.ToArray();
            }
        }
    }

    /// <summary>The attachments of a message (stand-in).</summary>
    public class AttachmentCollection
    {
        internal readonly List<Attachment> Items = new List<Attachment>();

        public int Count
        {
            get { return Items.Count; }
        }

        public Attachment this[int index]
        {
            get { return Items[index]; }
        }

        public void RemoveAt(int index)
        {
            Items.RemoveAt(index);
        }

        /// <summary>Attaches the file at the given path.</summary>
        public bool Add(string filename)
        {
            MimeKit.AttachmentCollection objBuilder = new MimeKit.AttachmentCollection();
            AddEntity(objBuilder.Add(filename));
            return true;
        }

        /// <summary>Attaches the data under the file name (and content id, when given).</summary>
        public bool Add(byte[] data, string targetFilename, string contentID)
        {
            MimeKit.AttachmentCollection objBuilder = new MimeKit.AttachmentCollection();
            MimeEntity objEntity = objBuilder.Add(targetFilename, data ?? new byte[0]);
            if (!string.IsNullOrEmpty(contentID))
                objEntity.ContentId = contentID;
            AddEntity(objEntity);
            return true;
        }

        internal void AddEntity(MimeEntity p_objEntity)
        {
            Items.Add(new Attachment(p_objEntity));
        }
    }
}
