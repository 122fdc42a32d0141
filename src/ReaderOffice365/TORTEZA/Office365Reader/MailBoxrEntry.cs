/*
 * Serializable record joining a mailbox with its folder entries, keyed by string.
 */
using System;
using System.Collections.Generic;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Office365Reader
{
    [Serializable]
    public class MailBoxrEntry
    {
        public Mailbox mailbox;
        public Dictionary<String, FolderEntry> FolderList;
        public MailBoxrEntry()
        {
            // Only the empty dictionary is created here; mailbox stays null until assigned.
            FolderList = new Dictionary<string, FolderEntry>();
        }
    }
}
