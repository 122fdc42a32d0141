using System;
using log4net;

namespace TORTEZA.MessagingHelper
{
    /// <summary>
    /// Logger of the messaging helpers: the static logError is used by the reader as
    /// MessagingHelper.ExceptionLogger.logError; the instance members by HashCodeCalculator
    /// (a type in its own namespace wins over its "using Logger;").
    /// </summary>
    public partial class ExceptionLogger
    {
        #region Variables
        /// <summary>
        /// Static, so logError needs no instance. Instances given an empty name share this same
        /// "MessagingHelper" logger.
        /// </summary>
        private static ILog m_objStaticLog = LogManager.GetLogger("MessagingHelper");
        private ILog m_objLog;
        #endregion

        #region Constructor
        public ExceptionLogger(string p_strName)
        {
            // A null or empty name reuses the static logger instead of asking log4net for an
            // unnamed one.
            m_objLog = string.IsNullOrEmpty(p_strName) ? m_objStaticLog : LogManager.GetLogger(p_strName);
        }
        #endregion

        #region Methods
        /// <summary>
        /// The exception goes to log4net whole, so its stack trace is logged beside the message.
        /// </summary>
        public static void logError(string p_strMessage, Exception p_objEx)
        {
            m_objStaticLog.Error(p_strMessage, p_objEx);
        }

        public void LogError(string p_strClassName, string p_strMethodName, Exception p_objEx)
        {
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName, p_objEx);
        }

        public void LogError(string p_strClassName, string p_strMethodName, string p_strMessage)
        {
            m_objLog.Error(p_strClassName + " -> " + p_strMethodName + " : " + p_strMessage);
        }
        #endregion
    }
}
