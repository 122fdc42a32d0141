// Stand-in for MailBee.NET's MailBee.Outlook.MsgConvert (EML <-> Outlook .msg), not served by any registry here.
// The conversion is handed on to MsgKit's Converter; the MIME side to MimeKit.
using System;
using System.IO;
using MimeKit;

namespace MailBee.Outlook
{
    public class MsgConvert
    {
        /// <summary>The licence key the caller sets; the stand-in keeps it and grants nothing by it.</summary>
        public static string LicenseKey;

        private bool m_blMsgAsUnicode = true;

        public MsgConvert()
        {
        }

        public bool MsgAsUnicode
        {
            get { return m_blMsgAsUnicode; }
            set { m_blMsgAsUnicode = value; }
        }

        /// <summary>Converts the .eml file into an Outlook .msg file.</summary>
        public void EmlToMsg(string emlFilename, string msgFilename)
        {
            if (!File.Exists(emlFilename))
                throw new FileNotFoundException("EML file not found", emlFilename);
            using (FileStream objEml = File.OpenRead(emlFilename))
            {
                WriteMsg(objEml, msgFilename);
            }
        }

        /// <summary>Saves the message as an Outlook .msg file.</summary>
        public void MailMessageToMsg(MailBee.Mime.MailMessage msg, string msgFilename)
        {
            if (msg == null)
                throw new ArgumentNullException("msg");
            using (MemoryStream objEml = new MemoryStream())
            {
                msg.ToMimeMessage().WriteTo(objEml);
                objEml.Position = 0;
                WriteMsg(objEml, msgFilename);
            }
        }

        /// <summary>Reads an Outlook .msg file into a message.</summary>
        public MailBee.Mime.MailMessage MsgToMailMessage(string msgFilename)
        {
            using (FileStream objMsg = File.OpenRead(msgFilename))
            using (MemoryStream objEml = new MemoryStream())
            {
                MsgKit.Converter.ConvertMsgToEml(objMsg, objEml);
                objEml.Position = 0;
                return MailBee.Mime.MailMessage.FromMimeMessage(MimeMessage.Load(objEml));
            }
        }

        private static void WriteMsg(Stream p_objEml, string p_strMsgFilename)
        {
            // written to memory first, so a failed conversion leaves no half file behind
            using (MemoryStream objMsg = new MemoryStream())
            {
                MsgKit.Converter.ConvertEmlToMsg(p_objEml, objMsg);
                File.WriteAllBytes(p_strMsgFilename, objMsg.ToArray());
            }
        }
    }
}
