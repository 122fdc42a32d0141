using System;

namespace TORTEZA.SysMessagingItems
{
    /// <summary>A mailbox found by a reader.</summary>
    [Serializable]
    public partial class Mailbox
    {
        public MailboxID m_objMailboxID;
        /// <summary>The reader keys its user list by this name (the user id it passes here).</summary>
        public string m_strMailboxName;

        public Mailbox()
        {
        }

        public Mailbox(MailboxID p_objMailboxID, string p_strMailboxName)
        {
            m_objMailboxID = p_objMailboxID;
            m_strMailboxName = p_strMailboxName;
        }
    }

    /// <summary>A folder found by a reader and created by the writers.</summary>
    [Serializable]
    public partial class Folder
    {
        public FolderID m_objFolderID;
        public string m_parentFolderID;
        public string m_strFolderName;
        public string m_strMailboxName;
        public string m_folderPath;
        public FolderType m_FolderType;

        public Folder()
        {
        }

        public Folder(FolderID p_objFolderID, string p_strOwner, string p_strParentFolderID, string p_strFolderName)
        {
            m_objFolderID = p_objFolderID;
            m_strMailboxName = p_strOwner;
            m_parentFolderID = p_strParentFolderID;
            m_strFolderName = p_strFolderName;
            m_FolderType = FolderType.Custom;
        }
    }
}
