/*
 * Encryption kinds OpenPGP, SMIME, None and SMIME_Encoded, numbered 0 to 3 in that order.
 */
using MailBee.Mime;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    public enum EncryptionMethods
    {
        OpenPGP, SMIME,None,SMIME_Encoded
    }
}
