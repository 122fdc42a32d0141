/*
 * A plain value struct holding three paths and a type string for one deserialisation step; each
 * field is null until assigned.
 */
using System.Data.SqlClient;
using Microsoft.Exchange.WebServices.Data;


namespace TORTEZA.MailExaminerCommon
{
    public struct DeSerialiseParams
    {
        public string m_strDeserialiseFilePath;
        public string m_strSourcePath;
        public string m_strDestinationPath;
        public string m_strType;
    }
}
