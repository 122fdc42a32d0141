// The MSG writer: the destination an item gets when the caller hands it without one.
// AppManager gives mails <destination>\<folder path>\<name>; tasks and journal items come with no destination,
// folder name or temporary folder, which every converter refuses. They get the folder AddFolder made for them.
using System;
using System.IO;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MSGWriter
{
    internal static class DestinationDefaults
    {
        /// <summary>
        /// Fills what the caller left empty: DestinationFolderPath (root + the folder's path parts, as AddFolder
        /// creates them), DestinationFileNameWithoutExtension (the subject, else "No Subject") and
        /// TempStorageFolderPath (the system's temporary folder).
        /// </summary>
        internal static void Fill(string p_strRootPath, Folder p_objFolder, CreateParams p_objParams, Methods p_objMethods)
        {
            try
            {
                // Nothing can be filled without the parameters and their item, so both are
                // returned unchanged.
                if (p_objParams == null || p_objParams.objGenericMsgItem == null)
                    return;
                // The folder is filled only when the caller gave none and both a root and a folder
                // path exist. Otherwise it stays empty and the converter's validation refuses the
                // item.
                if (string.IsNullOrEmpty(p_objParams.DestinationFolderPath) && !string.IsNullOrEmpty(p_strRootPath)
                    && p_objFolder != null && !string.IsNullOrEmpty(p_objFolder.m_folderPath))
                {
                    string strPath = p_strRootPath;
                    // Empty entries are dropped, so leading or doubled backslashes add no segment,
                    // and each part is cleaned on its own. Example: root "C:\Out" and
                    // "\Inbox\\Sub" give "C:\Out\Inbox\Sub".
                    foreach (string strPart in p_objFolder.m_folderPath.Split(new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries))
                        strPath = Path.Combine(strPath, p_objMethods.RemoveInvalidCharsFromFileName(strPart));
                    p_objParams.DestinationFolderPath = strPath;
                }
                if (string.IsNullOrEmpty(p_objParams.DestinationFileNameWithoutExtension))
                {
                    string strSubject = p_objParams.objGenericMsgItem.Subject;
                    // The subject is not cleaned here; the journal converter strips invalid
                    // characters before using the name.
                    p_objParams.DestinationFileNameWithoutExtension = string.IsNullOrEmpty(strSubject) ? "No Subject" : strSubject;
                }
                if (string.IsNullOrEmpty(p_objParams.TempStorageFolderPath))
                    p_objParams.TempStorageFolderPath = Path.GetTempPath();
            }
            catch (Exception ex)
            {
                // On failure the parameters keep whatever was filled before the exception.
                MessageClass.ObjLogger.Error("DestinationDefaults->Fill :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
    }
}
