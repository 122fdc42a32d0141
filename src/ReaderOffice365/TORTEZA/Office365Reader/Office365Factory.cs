/*
 * Creates the Office365 mail reader for the reader framework. Both CreateInstance overloads, one
 * taking cloud parameters and one taking generic parameters, pass them with the key straight to an
 * Office365MailReader constructor. If that constructor throws, the exception and its stack trace
 * are logged under the name held in m_ClassName, and null is returned, so callers must check the
 * result.
 */
using System;
using System.Collections.Generic;


using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.Reader;
using TORTEZA.Reader.Reader2;

namespace TORTEZA.Office365Reader
{
    public class Office365Factory : ICloudReaderFactory
    {
        string m_ClassName;

        public override ICloudReader CreateInstance(CreateCloudParams p_objCreateInstanceParams, string p_strkey)
        {
            Office365MailReader objReader = null;
            try
            {
                objReader = new Office365MailReader(p_objCreateInstanceParams, p_strkey);
            }
            catch (Exception ex)
            {
                ExceptionLogger.logError("Class-> " + m_ClassName + "->" + "CreateInstance()", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
            return objReader;
        }

        public override IReader2 CreateInstance(CreateParam p_objCreateInstanceParams, string p_strkey)
        {
            Office365MailReader objReader = null;
            try
            {
                objReader = new Office365MailReader(p_objCreateInstanceParams, p_strkey);
            }
            catch (Exception ex)
            {
                // The trailing "2" in the log text tells this overload's failures apart from those
                // of the other overload.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->" + "CreateInstance() 2", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);

            }
            return objReader;
        }

        public Office365Factory()
        {
            m_ClassName = "Office365Factory";

        }
    }
}
