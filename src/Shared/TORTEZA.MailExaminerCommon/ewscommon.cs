/*
 * Holds one static ExchangeService reference shared process-wide, null until some caller assigns
 * it.
 */
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    public static class EWSCommon
    {
        public static ExchangeService ObjEWSService;
    }
}
