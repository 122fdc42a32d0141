/*
 * Wraps one log4net logger, looked up once by name in the constructor, behind error, information,
 * debug and pipe-joined info calls. Each LogError overload builds a "Class -> Method" prefix, adds
 * " : " and the text when a message or details string is given, and passes any exception to
 * log4net alongside the message.
 */
using System;
using log4net;

namespace Logger
{
    /// <summary>
    /// log4net wrapper named after the component that logs (used by ADExchangeManager, TORTEZA.MailExaminerCommon, TORTEZA.MessagingHelper and the PST writer).
    /// </summary>
    public partial class ExceptionLogger
    {
        #region Variables
        private ILog m_objLog;
        private string m_strName;
        #endregion

        #region Constructor
        public ExceptionLogger(string p_strName)
        {
            // A null or empty name falls back to "ExceptionLogger", so log4net is never asked for
            // an unnamed logger; new ExceptionLogger("") logs under "ExceptionLogger".
            m_strName = string.IsNullOrEmpty(p_strName) ? "ExceptionLogger" : p_strName;
            m_objLog = LogManager.GetLogger(m_strName);
        }
        #endregion

        #region Public Methods
        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objEx)
        {
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName, p_objEx);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName + " : " + p_strMessage);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strDetails, Exception p_objEx)
        {
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName + " : " + p_strDetails, p_objEx);
        }

        public void LogInformation(string p_strMessage)
        {
            m_objLog.Info(p_strMessage);
        }

        public void LogDebug(string p_strMessage)
        {
            m_objLog.Debug(p_strMessage);
        }

        public void LogInfo(string p_strClassName, string p_strMethodName, string p_strItemType, string p_strSubject, string p_strPropertyName, string p_strValue)
        {
            // The six fields are joined with " | ", and string.Join writes a null element as
            // empty; ("A", "B", null, "S", "P", "V") gives "A | B |  | S | P | V".
            m_objLog.Info(string.Join(" | ", new string[] { p_strClassName, p_strMethodName, p_strItemType, p_strSubject, p_strPropertyName, p_strValue }));
        }
        #endregion
    }
}
