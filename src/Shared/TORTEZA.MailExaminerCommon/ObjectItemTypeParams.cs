/*
 * exportType lists eleven exportable item categories, including All; ObjectItemType separates a
 * mail from an attachment.
 */
using System.Data.SqlClient;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    public enum exportType
    {
        Mail, Contact, Calender, Task, StikyNote, Journal, All, Document, Chat, Call, SMS
    }

    public enum ObjectItemType
    {
        Mail, Attachment
    }
}
