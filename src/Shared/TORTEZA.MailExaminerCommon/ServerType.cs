using System;
using MailBee.Mime;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Server Type
    /// Whether the user Account is an IMAP , POP account
    /// </summary>
    public enum ServerType
    {
        /// <summary>
        /// GmailIMAP is zero, so an unset field of this type reads as GmailIMAP.
        /// </summary>
        GmailIMAP,GmailPOP3,YahooIMAP,YahooPOP3
    }
}
