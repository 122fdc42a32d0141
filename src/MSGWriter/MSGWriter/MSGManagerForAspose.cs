// New code for 011's MSGManagerForAspose: the members the abstract MSGWriter declares and the file lacks
// (Release, AddFolderItems over GenericMessageItem[]), written from what the callers need.
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MSGWriter
{
    partial class MSGManagerForAspose
    {
        #region Release
        /// <summary>Releases the converters; WriterManager.ReleaseWriter calls it once the export is over.</summary>
        public override void Release()
        {
            try
            {
                m_objMethods = null;
                m_objMailToMSGConverter = null;
                m_objCalendarToMSGConverter = null;
                m_ContactToMSGConverter = null;
                m_JournalToMSGConverter = null;
                m_TaskToMSGConverter = null;
                m_StickyNoteToMSGConverter = null;
                m_objDistList = null;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->Release :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        #endregion

        #region AddFolderItems
        /// <summary>Writes the items of a folder the way AddFolderItems(Folder, CreateParams[]) does.</summary>
        public override bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            bool fSuccess = false;
            try
            {
                if (p_objItems == null)
                {
                    MessageClass.ObjLogger.Error("MSGManagerForAspose->AddFolderItems :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                    return fSuccess;
                }
                CreateParams[] objParams = new CreateParams[p_objItems.Length];
                for (int i = 0; i < p_objItems.Length; i++)
                {
                    objParams[i] = new CreateParams();
                    objParams[i].objGenericMsgItem = p_objItems[i];
                }
                fSuccess = AddFolderItems(p_objFolder, objParams);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->AddFolderItems :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return fSuccess;
        }
        #endregion
    }
}
