// Class of the reader (Office365MailReader.Fetch.cs: UserProStore.NickName is
// handed to the Fetch* methods as the id of the user who runs the export).
using System;

namespace TORTEZA.Utility
{
    public static class UserProStore
    {
        /// <summary>
        /// Starts as the account name the process runs under; a caller may assign another id before
        /// the export.
        /// </summary>
        private static string m_strNickName = Environment.UserName;

        public static string NickName
        {
            get { return m_strNickName; }
            set { m_strNickName = value; }
        }
    }
}
