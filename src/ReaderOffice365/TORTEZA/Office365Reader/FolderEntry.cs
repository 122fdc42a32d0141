/*
 * Serializable record for one folder, holding its path, a string id, a FolderID and a
 * download-completed flag, all starting null or false.
 */
using System;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.Office365Reader
{
    [Serializable]
    public class FolderEntry
    {
        public String     FolderPath;
        public String     Folder_id;
        public Boolean    IsFolderDownloadCompleted;
        public FolderID   Folder_ID;
        public FolderEntry()
        {
            FolderPath=null;
            Folder_id=null;
            IsFolderDownloadCompleted=false;
            Folder_ID=null;
        }
    }
}
