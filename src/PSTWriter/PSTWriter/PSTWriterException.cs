/*
 * Declares an enum of format codes and an exception for the PST writer that carries its own
 * message text and a numeric error code. One constructor stores a free-text message and leaves the
 * code at zero; the other maps a PSTErrorCode to a text from CommonMessageLiterals and stores the
 * enum's integer as the code.
 */
using System;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    public enum PSTFormatsType
    {
        olMSG = 3,
        olTNEF = 1025,
        olRFC822 = 1024,
        olRFC822_Redemption = 1031,
        olRFC822_Outlook = 1030
    }
}

namespace TORTEZA.PSTWriter
{
    internal enum PSTErrorCode
    {
        SessionNull = 1,
        DatabaseNull = 2,
        DocumentNull = 3,
        VersionNull = 4,
        PathNull = 5,
        ObjectNull = 6
    };

    internal class PSTWriterException : Exception
    {
        #region attributes

        private string f_Message;
        private int f_ErrorCode;

        #endregion

        #region constructor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal PSTWriterException(string p_Message)
        {
            Bootstrap.RuntimeTrigger.TriggerInit();
            f_Message = p_Message;
        }
        #endregion

        #region properties
        /// <summary>
        /// The base Exception constructor receives no message, so callers must read this property
        /// to get the text, not Exception.Message.
        /// </summary>
        public string WriterMessage { get { return f_Message; } }
        /// <summary>
        /// Stays 0 when the exception was built from a plain message string.
        /// </summary>
        public int ErrorCode { get { return f_ErrorCode; } }
        #endregion

        #region constructor
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        internal PSTWriterException(PSTErrorCode p_objErrorCode)
        {
            Bootstrap.RuntimeTrigger.TriggerInit();
            // DocumentNull and VersionNull have no case here, so they leave the message null and
            // the code 0.
            switch (p_objErrorCode)
            {
                case PSTErrorCode.SessionNull:
                    f_Message = CommonMessageLiterals.SessionNull;
                    f_ErrorCode = (int)PSTErrorCode.SessionNull;
                    break;
                case PSTErrorCode.DatabaseNull:
                    f_Message = CommonMessageLiterals.DBNull;
                    f_ErrorCode = (int)PSTErrorCode.DatabaseNull;
                    break;
                case PSTErrorCode.PathNull:
                    f_Message = CommonMessageLiterals.PathNull;
                    f_ErrorCode = (int)PSTErrorCode.PathNull;
                    break;
                case PSTErrorCode.ObjectNull:
                    f_Message = CommonMessageLiterals.ObjectNull;
                    f_ErrorCode = (int)PSTErrorCode.ObjectNull;
                    break;
            }
        }
        #endregion
    }
}
