// The abstract MSGWriter: the one way both writers (MSGManager, MSGManagerForAspose) take
// AddFolderItems over GenericMessageItem[]: each item goes the way AddFolderItems(Folder, CreateParams[]) takes it.
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MSGWriter
{
    public abstract partial class MSGWriter
    {
        #region AddFolderItems
        /// <summary>
        /// Wraps each item in a CreateParams and hands them to AddFolderItems(Folder, CreateParams[]);
        /// p_strClassName names the writer in the log.
        /// </summary>
        protected bool AddGenericFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems, string p_strClassName)
        {
            bool retVal = false;
            try
            {
                // A null array is logged and reported as failure without calling the CreateParams
                // overload.
                if (p_objItems == null)
                {
                    MessageClass.ObjLogger.Error(p_strClassName + "->AddFolderItems :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                    return retVal;
                }
                // One CreateParams per item, in the same order. An empty array is passed on as an
                // empty CreateParams array.
                CreateParams[] objParams = new CreateParams[p_objItems.Length];
                for (int i = 0; i < p_objItems.Length; i++)
                {
                    // Only objGenericMsgItem is filled in; every other CreateParams field keeps
                    // its default.
                    objParams[i] = new CreateParams();
                    objParams[i].objGenericMsgItem = p_objItems[i];
                }
                retVal = AddFolderItems(p_objFolder, objParams);
            }
            catch (Exception ex)
            {
                // Any exception from the overload is logged under the caller's class name, and
                // false is returned.
                MessageClass.ObjLogger.Error(p_strClassName + "->AddFolderItems :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return retVal;
        }
        #endregion
    }
}
