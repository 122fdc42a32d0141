/*
 * Wraps one static log4net logger behind two helpers that write a message and an exception as
 * separate entries, at error or debug level. Either part is skipped when it is empty or null, so
 * passing both as null writes nothing.
 */
using System;
using log4net;
using System.Runtime.CompilerServices;

namespace TORTEZA.Office365Reader
{
    class ExceptionLogger
    {
        public static ILog m_objLogFile;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static void logError(string message, Exception ex)
        {
            if (!string.IsNullOrEmpty(message))
                m_objLogFile.Error(message);

            if (ex != null)
                m_objLogFile.Error("", ex);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal static void logDebug(string message, Exception ex)
        {
            if (!string.IsNullOrEmpty(message))
                m_objLogFile.Debug(message);

            if (ex != null)
                m_objLogFile.Debug("", ex);
        }
        
        static ExceptionLogger()
        {
            m_objLogFile = LogManager.GetLogger("");
        }
    }
}
