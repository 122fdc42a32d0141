// Stand-in for Redemption (Outlook's COM library, Windows only; a real PST file is out of reach here).
// Only the members the PST writer and SysCheckPrerequisite call.
//
// THE STORE FILE FORMAT (plain UTF-8 text, one store per file; it grows as folders and items are saved):
//
//   REDEMPTION STAND-IN STORE                 first line (the file is made at once by RDOSession.LogonPstStore)
//   # ...                                     comment lines
//   STORE <display name> | format <n>         once per logon (n as passed: 1 default/ANSI, 2 Unicode)
//   FOLDER \Inbox\Sub | IPF.Note              a folder made (path below the IPM root "Top of Personal Folders", class;
//                                             '%', '\' and '|' in a name are written %25, %5C, %7C)
//   ITEM <n> IPM.Note in \Inbox\Sub           an item saved (number in the store, message class, folder path) ...
//     <Property>: <value>                     ... each property set, in the order first set
//     Field <tag>: <value>                    ... each MAPI property set through Fields[...] / set_Fields
//     UserProperty <name> (<type>): <value>   ... each user property
//     Recurrence: <type> every <n> ...        ... the recurrence pattern, when one was asked for
//     Recipient <i>: <type> <name> <address>  ... each recipient (1-based)
//     Attachment <i>: <file name> | <display name> | <n> bytes | <type> | position <p> [| hidden]
//       Data: <base64, 76 characters a line, each line after the first starting with "| ">
//       or, for an attached message (a file saved with SaveAs(..., olMSG)):
//       ITEM - <class> ... END ITEM           the embedded message's own block, indented
//   END ITEM <n>
//
// Values: dates "yyyy-MM-dd HH:mm:ss", enums by name, byte arrays as "base64:...", lists joined with "; ",
// text with '\' -> "\\", new line -> "\n", CR -> "\r", tab -> "\t". Unset dates (MinValue, MaxValue, year 4500)
// are not written. An item saved again is written again with the same number; the last block counts.
// SaveAs(path, olMSG) writes "REDEMPTION STAND-IN MESSAGE" and the item's block to the path.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace Redemption
{
    /// <summary>A session: logs on to one store file at a time.</summary>
    public class RDOSession
    {
        private RDOPstStore m_objStore;
        private bool m_blnLoggedOn;

        public bool LoggedOn { get { return m_blnLoggedOn; } }

        /// <summary>Creates the store file at the given path at once (or opens it when it exists).</summary>
        public RDOPstStore LogonPstStore(string Path, object Format = null, object DisplayName = null, object Password = null, object Encryption = null)
        {
            if (string.IsNullOrEmpty(Path))
                throw new ArgumentException("MAPI_E_INVALID_PARAMETER: no store path");
            string strName = DisplayName as string;
            if (string.IsNullOrEmpty(strName))
                strName = System.IO.Path.GetFileNameWithoutExtension(Path);
            int iFormat = Format == null ? 1 : Convert.ToInt32(Format);
            // Password and Encryption are ignored in this stub. Redemption uses them to protect
            // and encrypt the PST file it creates.
            m_objStore = new RDOPstStore(Path, strName, iFormat);
            m_blnLoggedOn = true;
            return m_objStore;
        }

        public void Logoff()
        {
            m_blnLoggedOn = false;
        }

        public RDOAddressBook AddressBook { get { return new RDOAddressBook(); } }

        /// <summary>The folder at a path below the IPM root ("Inbox\Sub"), or with the store name first ("\\Store\Inbox").</summary>
        public RDOFolder GetFolderFromPath(string FolderPath)
        {
            if (m_objStore == null)
                throw new InvalidOperationException("MAPI_E_NOT_INITIALIZED: not logged on");
            string strPath = (FolderPath ?? "").TrimStart('\\');
            string strStorePrefix = m_objStore.DisplayName + "\\";
            if (FolderPath != null && FolderPath.StartsWith("\\\\") && strPath.StartsWith(strStorePrefix, StringComparison.OrdinalIgnoreCase))
                strPath = strPath.Substring(strStorePrefix.Length);
            RDOFolder objFolder = m_objStore.IPMRootFolder;
            foreach (string strPart in strPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
            {
                objFolder = objFolder.FindSubFolder(strPart);
                if (objFolder == null)
                    throw new System.Runtime.InteropServices.COMException("MAPI_E_NOT_FOUND: folder " + FolderPath + " not found", unchecked((int)0x8004010F));
            }
            return objFolder;
        }

        /// <summary>The Outlook profiles of the current user (read from the registry, as MAPI does).</summary>
        public RDOProfiles Profiles { get { return new RDOProfiles(); } }
    }

    /// <summary>The mail profiles found in the user's registry (Outlook 2013+ and the older MAPI key).</summary>
    public class RDOProfiles
    {
        private readonly List<string> m_lstNames = new List<string>();

        internal RDOProfiles()
        {
            List<string> lstKeys = new List<string>();
            lstKeys.Add(@"Software\Microsoft\Windows NT\CurrentVersion\Windows Messaging Subsystem\Profiles");
            foreach (string strVersion in new string[] { "15.0", "16.0" })
                lstKeys.Add(@"Software\Microsoft\Office\" + strVersion + @"\Outlook\Profiles");
            foreach (string strKey in lstKeys)
            {
                try
                {
                    using (RegistryKey objKey = Registry.CurrentUser.OpenSubKey(strKey))
                    {
                        if (objKey == null)
                            continue;
                        foreach (string strName in objKey.GetSubKeyNames())
                            if (!m_lstNames.Contains(strName))
                                m_lstNames.Add(strName);
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        public int Count { get { return m_lstNames.Count; } }
    }

    /// <summary>A store file; the folders and items saved into it are appended to the file as they are saved.</summary>
    public class RDOPstStore
    {
        internal const string STORE_HEADER = "REDEMPTION STAND-IN STORE";
        private readonly string m_strPath;
        private readonly RDOFolder m_objRoot;
        private int m_iLastItemNo;

        internal RDOPstStore(string p_strPath, string p_strDisplayName, int p_iFormat)
        {
            m_strPath = Path.GetFullPath(p_strPath);
            DisplayName = p_strDisplayName;
            m_objRoot = new RDOFolder(this, null, "Top of Personal Folders", "IPF.Note");
            bool blnExists = File.Exists(m_strPath);
            if (blnExists)
                Reopen();
            else
                Append(STORE_HEADER + "\n# Written by the Redemption stand-in (not a real PST); format described at the top of stubs/Redemption/RDOSession.cs\n");
            Append("STORE " + RDOMail.Escape(p_strDisplayName) + " | format " + p_iFormat + "\n");
        }

        public string DisplayName { get; private set; }

        public RDOFolder IPMRootFolder { get { return m_objRoot; } }

        /// <summary>Makes the default folders of a new store when they are missing.</summary>
        public void ValidateIPMTree()
        {
            string[,] arrDefaults = { { "Deleted Items", "IPF.Note" }, { "Inbox", "IPF.Note" }, { "Outbox", "IPF.Note" },
                { "Sent Items", "IPF.Note" }, { "Drafts", "IPF.Note" }, { "Calendar", "IPF.Appointment" }, { "Contacts", "IPF.Contact" },
                { "Journal", "IPF.Journal" }, { "Notes", "IPF.StickyNote" }, { "Tasks", "IPF.Task" } };
            for (int i = 0; i < arrDefaults.GetLength(0); i++)
                if (m_objRoot.FindSubFolder(arrDefaults[i, 0]) == null)
                    m_objRoot.AddSubFolder(arrDefaults[i, 0], arrDefaults[i, 1]);
        }

        /// <summary>Everything is written as it is saved; this only checks that the file is still there.</summary>
        public void Save()
        {
            if (!File.Exists(m_strPath))
                throw new IOException("MAPI_E_NOT_FOUND: store file " + m_strPath + " is gone");
        }

        internal int NextItemNo() { lock (m_objLock) return ++m_iLastItemNo; }

        // a COM store is called one caller at a time; the exporter adds folders and saves items from two threads
        private readonly object m_objLock = new object();

        internal void Append(string p_strText)
        {
            try
            {
                lock (m_objLock)
                    File.AppendAllText(m_strPath, p_strText, new UTF8Encoding(false));
            }
            catch (IOException ex)
            {
                // ERROR_DISK_FULL / ERROR_HANDLE_DISK_FULL on Windows, ENOSPC under Mono
                int iCode = ex.HResult & 0xFFFF;
                if (iCode == 0x70 || iCode == 0x27 || ex.Message.IndexOf("space", StringComparison.OrdinalIgnoreCase) >= 0 || ex.Message.IndexOf("disk full", StringComparison.OrdinalIgnoreCase) >= 0)
                    throw new IOException("MAPI_E_NOT_ENOUGH_DISK: " + ex.Message, ex);
                throw;
            }
        }

        /// <summary>Opening an existing store: its folders are read back, and item numbers go on from the last one.</summary>
        private void Reopen()
        {
            string[] arrLines = File.ReadAllLines(m_strPath, Encoding.UTF8);
            if (arrLines.Length == 0 || arrLines[0] != STORE_HEADER)
                throw new IOException("MAPI_E_CORRUPT_STORE: " + m_strPath + " is not a store file");
            foreach (string strLine in arrLines)
            {
                if (strLine.StartsWith("FOLDER "))
                {
                    int iBar = strLine.LastIndexOf(" | ");
                    string strPath = strLine.Substring(7, iBar - 7);
                    string strClass = strLine.Substring(iBar + 3);
                    RDOFolder objFolder = m_objRoot;
                    string[] arrParts = strPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i < arrParts.Length; i++)
                    {
                        string strName = arrParts[i].Replace("%7C", "|").Replace("%5C", "\\").Replace("%25", "%");
                        RDOFolder objSub = objFolder.FindSubFolder(strName);
                        if (objSub == null)
                            objSub = objFolder.AddSubFolder(strName, strClass, false);
                        objFolder = objSub;
                    }
                }
                else if (strLine.StartsWith("ITEM "))
                {
                    int iNo;
                    string[] arrParts = strLine.Split(' ');
                    if (arrParts.Length > 1 && int.TryParse(arrParts[1], out iNo) && iNo > m_iLastItemNo)
                        m_iLastItemNo = iNo;
                }
            }
        }
    }

    /// <summary>The address book: one-off entry IDs in the MAPI one-off layout.</summary>
    public class RDOAddressBook
    {
        private static readonly byte[] ONE_OFF_UID = { 0x81, 0x2B, 0x1F, 0xA4, 0xBE, 0xA3, 0x10, 0x19, 0x9D, 0x6E, 0x00, 0xDD, 0x01, 0x0F, 0x54, 0x02 };

        /// <summary>flags(4) + one-off provider UID(16) + version(2) + flags(2) + name, type, address (zero-ended); as hex.</summary>
        public string CreateOneOffEntryID(string Name, string AddressType, string Address, bool SendRichInfo, bool Unicode)
        {
            List<byte> lstBytes = new List<byte>(new byte[4]);
            lstBytes.AddRange(ONE_OFF_UID);
            lstBytes.AddRange(new byte[2]);
            int iFlags = (Unicode ? 0x8000 : 0) | (SendRichInfo ? 0 : 0x0001);
            lstBytes.Add((byte)(iFlags & 0xFF));
            lstBytes.Add((byte)(iFlags >> 8));
            Encoding objEnc = Unicode ? Encoding.Unicode : Encoding.Default;
            foreach (string strPart in new string[] { Name, AddressType, Address })
                lstBytes.AddRange(objEnc.GetBytes((strPart ?? "") + "\0"));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in lstBytes)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
        }

        public RDOAddressEntry GetAddressEntryFromID(string EntryID)
        {
            if (string.IsNullOrEmpty(EntryID) || EntryID.Length < 48 || EntryID.Length % 2 != 0)
                throw new ArgumentException("MAPI_E_INVALID_ENTRYID");
            byte[] arrBytes = new byte[EntryID.Length / 2];
            for (int i = 0; i < arrBytes.Length; i++)
                arrBytes[i] = Convert.ToByte(EntryID.Substring(i * 2, 2), 16);
            // Only one-off entry IDs are decoded in this stub, and any other ID throws
            // MAPI_E_UNKNOWN_ENTRYID. Redemption also opens ordinary address book entries from
            // their entry IDs.
            for (int i = 0; i < 16; i++)
                if (arrBytes[4 + i] != ONE_OFF_UID[i])
                    throw new ArgumentException("MAPI_E_UNKNOWN_ENTRYID: not a one-off entry ID");
            bool blnUnicode = (arrBytes[23] & 0x80) != 0;
            Encoding objEnc = blnUnicode ? Encoding.Unicode : Encoding.Default;
            string[] arrParts = objEnc.GetString(arrBytes, 24, arrBytes.Length - 24).Split('\0');
            if (arrParts.Length < 3)
                throw new ArgumentException("MAPI_E_INVALID_ENTRYID");
            return new RDOAddressEntry(arrParts[0], arrParts[1], arrParts[2], EntryID);
        }
    }

    /// <summary>An address entry: carries name, type and address into a message's sender properties.</summary>
    public class RDOAddressEntry
    {
        internal RDOAddressEntry(string p_strName, string p_strType, string p_strAddress, string p_strEntryID)
        {
            Name = p_strName; Type = p_strType; Address = p_strAddress; EntryID = p_strEntryID;
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public string Address { get; private set; }
        public string EntryID { get; private set; }
    }
}
