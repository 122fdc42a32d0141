// Stand-in for the EWS Managed API (Microsoft.Exchange.WebServices) over the local mailbox store: this file reads
// the store named by the environment variable O365_STUB_STORE (accounts, mailboxes, folders and item files) in
// place of the Office 365 server.
//
// Store layout (all plain files a person can write by hand):
//   <store>/accounts.txt                 one account a line: address | password | admin or user ('#' starts a comment)
//   <store>/<address>/                   the mailbox's "Top of Information Store" (WellKnownFolderName.MsgFolderRoot)
//   <store>/<address>/<Folder>/...       mail folders and their sub-folders; a folder's class follows its well-known
//                                        name (Inbox, Sent Items, Calendar, Contacts, Tasks, Notes, Journal, ...),
//                                        a marker file ".folderclass" holding e.g. "IPF.Contact", or its parent
//   <store>/<address>/_Archive/...       the optional archive root (WellKnownFolderName.ArchiveMsgFolderRoot)
//   *.eml                                mails (MIME, parsed with MimeKit)
//   *.txt                                other items: "Name: value" lines, a blank line, then the body text
//   <folder>/.attachments/               files that text items name in "Attachment:" lines
// Names starting with '.' or '_' are never shown as folders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>One account of the store's accounts file.</summary>
    internal sealed class StoreAccount
    {
        internal string Address;
        internal string Password;
        internal bool IsAdmin;
    }

    /// <summary>The local mailbox store that stands in for the Office 365 server.</summary>
    internal static class MailboxStore
    {
        internal const string STORE_VARIABLE = "O365_STUB_STORE";
        internal const string ACCOUNTS_FILE = "accounts.txt";
        internal const string ARCHIVE_DIR = "_Archive";
        internal const string CLASS_MARKER = ".folderclass";
        internal const string ATTACHMENTS_DIR = ".attachments";
        internal const string ROOT_PATH = "#root";

        private static readonly Dictionary<string, string> s_objWellKnownClasses = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Inbox", "IPF.Note" }, { "Sent Items", "IPF.Note" }, { "Drafts", "IPF.Note" }, { "Deleted Items", "IPF.Note" },
            { "Junk Email", "IPF.Note" }, { "Outbox", "IPF.Note" }, { "Archive", "IPF.Note" }, { "Conversation History", "IPF.Note" },
            { "Calendar", "IPF.Appointment" }, { "Contacts", "IPF.Contact" }, { "Tasks", "IPF.Task" },
            { "Notes", "IPF.StickyNote" }, { "Journal", "IPF.Journal" },
        };

        internal static string StorePath
        {
            get
            {
                string l_strPath = Environment.GetEnvironmentVariable(STORE_VARIABLE);
                if (string.IsNullOrEmpty(l_strPath))
                    throw new ServiceRequestException("The request failed. The mailbox store is not set (environment variable " + STORE_VARIABLE + ").");
                l_strPath = Path.GetFullPath(l_strPath);
                if (!Directory.Exists(l_strPath))
                    throw new ServiceRequestException("The request failed. The mailbox store " + l_strPath + " does not exist.");
                return l_strPath;
            }
        }

        internal static List<StoreAccount> ReadAccounts()
        {
            List<StoreAccount> l_objAccounts = new List<StoreAccount>();
            string l_strFile = Path.Combine(StorePath, ACCOUNTS_FILE);
            if (!File.Exists(l_strFile))
                return l_objAccounts;
            foreach (string l_strRaw in File.ReadAllLines(l_strFile))
            {
                string l_strLine = l_strRaw.Trim();
                if (l_strLine.Length == 0 || l_strLine.StartsWith("#"))
                    continue;
                string[] l_arrParts = l_strLine.Split('|');
                if (l_arrParts.Length < 2)
                    continue;
                StoreAccount l_objAccount = new StoreAccount();
                l_objAccount.Address = l_arrParts[0].Trim();
                l_objAccount.Password = l_arrParts[1].Trim();
                l_objAccount.IsAdmin = l_arrParts.Length > 2 && l_arrParts[2].Trim().Equals("admin", StringComparison.OrdinalIgnoreCase);
                l_objAccounts.Add(l_objAccount);
            }
            return l_objAccounts;
        }

        internal static StoreAccount FindAccount(string p_strAddress)
        {
            if (string.IsNullOrEmpty(p_strAddress))
                return null;
            return ReadAccounts().FirstOrDefault(a => a.Address.Equals(p_strAddress.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The mailbox folder of an address, or null when the store has none.</summary>
        internal static string MailboxPath(string p_strAddress)
        {
            StoreAccount l_objAccount = FindAccount(p_strAddress);
            if (l_objAccount == null)
                return null;
            string l_strPath = Path.Combine(StorePath, l_objAccount.Address);
            if (!Directory.Exists(l_strPath))
            {
                // folder names may differ in case from the accounts file
                l_strPath = Directory.GetDirectories(StorePath).FirstOrDefault(d => Path.GetFileName(d).Equals(l_objAccount.Address, StringComparison.OrdinalIgnoreCase));
            }
            return l_strPath;
        }

        #region Ids

        internal static string MakeId(string p_strKind, string p_strMailbox, string p_strRelPath)
        {
            string l_strRaw = p_strKind + "\n" + p_strMailbox.ToLowerInvariant() + "\n" + p_strRelPath.Replace('\\', '/');
            // Ids here are the Base64 of the kind, the lower-cased mailbox and the slash-separated
            // relative path behind a fixed "AAMk" prefix, so renaming or moving a file or folder
            // in the store changes its id, unlike Exchange, whose item and folder ids are opaque
            // values the server issues.
            return "AAMk" + Convert.ToBase64String(Encoding.UTF8.GetBytes(l_strRaw));
        }

        internal static bool ParseId(string p_strId, out string p_strKind, out string p_strMailbox, out string p_strRelPath)
        {
            p_strKind = p_strMailbox = p_strRelPath = null;
            try
            {
                if (string.IsNullOrEmpty(p_strId) || !p_strId.StartsWith("AAMk"))
                    return false;
                string[] l_arrParts = Encoding.UTF8.GetString(Convert.FromBase64String(p_strId.Substring(4))).Split('\n');
                if (l_arrParts.Length != 3)
                    return false;
                p_strKind = l_arrParts[0];
                p_strMailbox = l_arrParts[1];
                p_strRelPath = l_arrParts[2];
                return true;
            }
            catch (FormatException)
            {
                return false;
            }
        }

        #endregion

        #region Folders

        internal static bool IsVisibleFolder(string p_strDir)
        {
            string l_strName = Path.GetFileName(p_strDir);
            return !(l_strName.StartsWith(".") || l_strName.StartsWith("_"));
        }

        /// <summary>Full path of a folder given by its path relative to the mailbox folder ("" = top, "#root" = root).</summary>
        internal static string FolderFullPath(string p_strMailboxPath, string p_strRelPath)
        {
            if (p_strRelPath == ROOT_PATH || p_strRelPath.Length == 0)
                return p_strMailboxPath;
            return Path.Combine(p_strMailboxPath, p_strRelPath.Replace('/', Path.DirectorySeparatorChar));
        }

        internal static string FolderClassOf(string p_strMailboxPath, string p_strRelPath)
        {
            if (p_strRelPath == ROOT_PATH || p_strRelPath.Length == 0 || p_strRelPath == ARCHIVE_DIR)
                return null;
            string l_strDir = FolderFullPath(p_strMailboxPath, p_strRelPath);
            string l_strMarker = Path.Combine(l_strDir, CLASS_MARKER);
            if (File.Exists(l_strMarker))
            {
                string l_strClass = File.ReadAllText(l_strMarker).Trim();
                if (l_strClass.Length > 0)
                    return l_strClass;
            }
            string[] l_arrParts = p_strRelPath.Split('/');
            bool l_blArchive = l_arrParts[0] == ARCHIVE_DIR;
            if (l_arrParts.Length == 1 || (l_blArchive && l_arrParts.Length == 2))
            {
                string l_strClass;
                if (s_objWellKnownClasses.TryGetValue(l_arrParts[l_arrParts.Length - 1], out l_strClass))
                    return l_strClass;
                return "IPF.Note";
            }
            return FolderClassOf(p_strMailboxPath, string.Join("/", l_arrParts, 0, l_arrParts.Length - 1));
        }

        /// <summary>The item files of a folder: *.eml and *.txt (not the marker, not hidden files).</summary>
        internal static List<string> ItemFiles(string p_strDir)
        {
            List<string> l_objFiles = new List<string>();
            if (!Directory.Exists(p_strDir))
                return l_objFiles;
            foreach (string l_strFile in Directory.GetFiles(p_strDir))
            {
                string l_strName = Path.GetFileName(l_strFile);
                if (l_strName.StartsWith("."))
                    continue;
                string l_strExt = Path.GetExtension(l_strName).ToLowerInvariant();
                if (l_strExt == ".eml" || l_strExt == ".txt")
                    l_objFiles.Add(l_strFile);
            }
            l_objFiles.Sort(StringComparer.Ordinal);
            return l_objFiles;
        }

        /// <summary>Whether an item file is marked unread ("X-Store-Read: no" in a mail's headers, "IsRead: no" in a text item).</summary>
        internal static bool IsUnread(string p_strFile)
        {
            string l_strKey = p_strFile.EndsWith(".eml", StringComparison.OrdinalIgnoreCase) ? "X-Store-Read:" : "IsRead:";
            foreach (string l_strLine in File.ReadLines(p_strFile))
            {
                if (l_strLine.Length == 0)
                    break;
                if (l_strLine.StartsWith(l_strKey, StringComparison.OrdinalIgnoreCase))
                {
                    string l_strValue = l_strLine.Substring(l_strKey.Length).Trim().ToLowerInvariant();
                    return l_strValue == "no" || l_strValue == "false" || l_strValue == "0";
                }
            }
            return false;
        }

        #endregion

        #region Text items

        /// <summary>Reads a "Name: value" item file: header lines up to the first blank line, then the body.</summary>
        internal static TextItemFile ReadTextItem(string p_strFile)
        {
            TextItemFile l_objItem = new TextItemFile();
            string[] l_arrLines = File.ReadAllLines(p_strFile);
            int l_iLine = 0;
            string l_strLastKey = null;
            for (; l_iLine < l_arrLines.Length; l_iLine++)
            {
                string l_strLine = l_arrLines[l_iLine];
                if (l_strLine.Trim().Length == 0)
                {
                    l_iLine++;
                    break;
                }
                if (l_strLine.TrimStart().StartsWith("#"))
                    continue;
                if ((l_strLine.StartsWith(" ") || l_strLine.StartsWith("\t")) && l_strLastKey != null)
                {
                    // a folded line continues the last value
                    List<string> l_objValues = l_objItem.Values[l_strLastKey];
                    l_objValues[l_objValues.Count - 1] += " " + l_strLine.Trim();
                    continue;
                }
                int l_iColon = l_strLine.IndexOf(':');
                if (l_iColon <= 0)
                    continue;
                string l_strKey = l_strLine.Substring(0, l_iColon).Trim();
                string l_strValue = l_strLine.Substring(l_iColon + 1).Trim();
                if (!l_objItem.Values.ContainsKey(l_strKey))
                    l_objItem.Values[l_strKey] = new List<string>();
                l_objItem.Values[l_strKey].Add(l_strValue);
                l_strLastKey = l_strKey;
            }
            StringBuilder l_objBody = new StringBuilder();
            for (; l_iLine < l_arrLines.Length; l_iLine++)
            {
                if (l_objBody.Length > 0)
                    l_objBody.Append("\r\n");
                l_objBody.Append(l_arrLines[l_iLine]);
            }
            l_objItem.Body = l_objBody.ToString().TrimEnd();
            return l_objItem;
        }

        internal static DateTime? ParseDate(string p_strValue)
        {
            if (string.IsNullOrEmpty(p_strValue))
                return null;
            DateTime l_objDate;
            string[] l_arrFormats = { "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm", "yyyy-MM-ddTHH:mm:ssK", "yyyy-MM-dd HH:mmK", "yyyy-MM-dd HH:mm:ssK" };
            if (DateTime.TryParseExact(p_strValue.Trim(), l_arrFormats, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out l_objDate))
                return l_objDate;
            if (DateTime.TryParse(p_strValue, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out l_objDate))
                return l_objDate;
            return null;
        }

        #endregion
    }

    /// <summary>The parsed contents of a text item file.</summary>
    internal sealed class TextItemFile
    {
        internal readonly Dictionary<string, List<string>> Values = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        internal string Body = "";

        internal string Get(string p_strKey)
        {
            List<string> l_objValues;
            if (Values.TryGetValue(p_strKey, out l_objValues) && l_objValues.Count > 0)
                return l_objValues[0];
            return null;
        }

        internal List<string> GetAll(string p_strKey)
        {
            List<string> l_objValues;
            if (Values.TryGetValue(p_strKey, out l_objValues))
                return l_objValues;
            return new List<string>();
        }

        internal DateTime? GetDate(string p_strKey)
        {
            return MailboxStore.ParseDate(Get(p_strKey));
        }

        internal int? GetInt(string p_strKey)
        {
            int l_iValue;
            string l_strValue = Get(p_strKey);
            if (l_strValue != null && int.TryParse(l_strValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out l_iValue))
                return l_iValue;
            return null;
        }

        internal double? GetDouble(string p_strKey)
        {
            double l_dValue;
            string l_strValue = Get(p_strKey);
            if (l_strValue != null && double.TryParse(l_strValue.TrimEnd('%'), NumberStyles.Float, CultureInfo.InvariantCulture, out l_dValue))
                return l_dValue;
            return null;
        }

        internal bool GetBool(string p_strKey, bool p_blDefault)
        {
            string l_strValue = Get(p_strKey);
            if (string.IsNullOrEmpty(l_strValue))
                return p_blDefault;
            l_strValue = l_strValue.ToLowerInvariant();
            return l_strValue == "yes" || l_strValue == "true" || l_strValue == "1";
        }

        /// <summary>Comma-separated values of a key, over all its lines.</summary>
        internal List<string> GetList(string p_strKey)
        {
            List<string> l_objResult = new List<string>();
            foreach (string l_strLine in GetAll(p_strKey))
                foreach (string l_strPart in l_strLine.Split(','))
                    if (l_strPart.Trim().Length > 0)
                        l_objResult.Add(l_strPart.Trim());
            return l_objResult;
        }

        internal bool Has(string p_strKey)
        {
            return Values.ContainsKey(p_strKey);
        }
    }
}
