// MSGManager: the members the abstract MSGWriter declares and MSGManager.cs lacks
// (Release, AddFolderItems over GenericMessageItem[]), written from what the callers need.
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MSGWriter
{
    partial class MSGManager
    {
        #region Release
        /// <summary>
        /// Releases the converters; WriterManager.ReleaseWriter calls it once the export is over.
        /// </summary>
        public override void Release()
        {
            // Release only drops the references; nothing is closed or disposed here. After it
            // runs, the converter fields are null.
            try
            {
                m_objMethods = null;
                m_objMailToMSGConverter = null;
                m_objCalendarToMSGConverter = null;
                m_ContactToMSGConverter = null;
                m_JournalToMSGConverter = null;
                m_TaskToMSGConverter = null;
                m_StickyNoteToMSGConverter = null;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManager->Release :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        #endregion

        #region AddFolderItems
        /// <summary>Writes the items of a folder the way AddFolderItems(Folder, CreateParams[]) does.</summary>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            // Items without CreateParams go through the shared routine, which receives
            // "MSGManager" alongside the folder and items.
            return AddGenericFolderItems(p_objFolder, p_objItems, "MSGManager");
        }
        #endregion
    }
}
