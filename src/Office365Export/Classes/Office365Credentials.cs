using System.Collections.Generic;

namespace Office365Export.Classes
{
    /// <summary>
    /// The Office 365 login the user gave and what was chosen with it (mailboxes or folders).
    /// </summary>
    public class Office365Credentials
    {
        public bool IsAdminCredential = false;
        public string Office365AdminID = string.Empty;
        public string Office365Password = string.Empty;
        public List<string> Office365UserList = new List<string>();
        public string Office365UserID = string.Empty;

        /// <summary>Folders chosen in the folder tree (upper-case \\MAILBOX\...\ paths).</summary>
        public List<string> m_ListOfSelectedFold = new List<string>();

        /// <summary>true when only the chosen folders are exported.</summary>
        public bool IsIncludeFolders = false;
    }
}
