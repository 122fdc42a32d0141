/*
 * SkipItemParams carries one item identifier, initialised to an empty string rather than null.
 */
using System;
using MailBee.Mime;
using Microsoft.Exchange.WebServices.Data;
using TORTEZA.MailExaminerCommon;

namespace TORTEZA.MailExaminerCommon
{
    public class SkipItemParams
    {
        public String ItemID;

        public SkipItemParams()
        {
            ItemID = "";
        }
    }
}
