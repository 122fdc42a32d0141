/*
 * Three account states, numbered 0 to 2, with Active as the default.
 */
using MailBee.Mime;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    public enum UserStatus
    {
        Active, Inactive, NotRagistered
    }
}
