// Stand-in for Chilkat .NET's Chilkat.Email (not served by any registry here). Only the members the product
// calls; the message is built with MimeKit. Like Chilkat, the methods report failure by their return value.
using System;
using System.IO;
using MimeKit;

namespace Chilkat
{
    public class Email
    {
        private string m_strHtmlBody;
        private string m_strLastErrorText = "";
        private readonly MimeKit.AttachmentCollection m_objAttachments = new MimeKit.AttachmentCollection();

        public Email()
        {
        }

        public string LastErrorText
        {
            get { return m_strLastErrorText; }
        }

        /// <summary>Adds (or replaces) the text/html alternative body.</summary>
        public bool AddHtmlAlternativeBody(string body)
        {
            m_strHtmlBody = body;
            return true;
        }

        public string GetHtmlBody()
        {
            return m_strHtmlBody;
        }

        public void SetHtmlBody(string html)
        {
            m_strHtmlBody = html;
        }

        /// <summary>Attaches the bytes under the file name.</summary>
        public bool AddDataAttachment(string fileName, byte[] content)
        {
            try
            {
                m_objAttachments.Add(fileName, content ?? new byte[0]);
                return true;
            }
            catch (Exception ex)
            {
                m_strLastErrorText = ex.Message;
                return false;
            }
        }

        /// <summary>Attaches the file; returns its content type, or null on failure.</summary>
        public string AddFileAttachment(string path)
        {
            try
            {
                MimeEntity objEntity = m_objAttachments.Add(path);
                return objEntity.ContentType.MimeType;
            }
            catch (Exception ex)
            {
                m_strLastErrorText = ex.Message;
                return null;
            }
        }

        /// <summary>Writes the e-mail as MIME (.eml) to the file.</summary>
        public bool SaveEml(string path)
        {
            try
            {
                BodyBuilder objBuilder = new BodyBuilder();
                objBuilder.HtmlBody = m_strHtmlBody;
                foreach (MimeEntity objEntity in m_objAttachments)
                    objBuilder.Attachments.Add(objEntity);
                MimeMessage objMessage = new MimeMessage();
                objMessage.Date = DateTimeOffset.Now;
                objMessage.Body = objBuilder.ToMessageBody();
                objMessage.WriteTo(path);
                return true;
            }
            catch (Exception ex)
            {
                m_strLastErrorText = ex.Message;
                return false;
            }
        }
    }
}
