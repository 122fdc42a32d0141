/*
 * Defines the abstract base for MSG writers that implement IWriter. Subclasses supply folder and
 * item export through the abstract Add methods, plus Release and GetWriterID, and call the public
 * Raise methods to tell subscribers about a success, a failure, a full drive or a changed file
 * name. Each Raise method invokes its event only when at least one handler is attached, so raising
 * an event with no subscribers does nothing. The disk-full-continue setting is kept in one field,
 * reachable both directly and through DiskFullContinue.
 */
using System;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;

namespace MSGWriter
{
    public abstract partial class MSGWriter : IWriter
    {
        public event ExportSuccess OnExportSuccess;
        public event ExportFailure OnExportFailure;
        public event ExportDriveFull OnExportDriveFull;
        public event ExportFileNameChanged onExportFileNameChanged;

        /// <summary>
        /// This field is public and is also wrapped by DiskFullContinue, so a write through either
        /// one changes the same value.
        /// </summary>
        public bool m_blDiskFullContinue;

        /// <summary>
        /// constructor
        /// </summary>
        protected MSGWriter()
        {
        }
        /// <summary>
        /// Release all resources
        /// </summary>

        public abstract void Release();

        /// <summary>
        /// Interface methods
        /// </summary>
        public abstract bool AddFolder(Folder p_objFolder);

        public abstract bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems);

        public abstract bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams);

        public abstract bool AddItem(Folder p_objFolder, CreateParams p_objParams);

        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
            {
                OnExportSuccess(p_Info);
            }
        }

        /// <summary>
        /// Method for raising event.
        /// </summary>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
            {
                OnExportFailure(p_Info);
            }
        }

        public void RaiseOnExportDriveFull()
        {
            if (OnExportDriveFull != null)
            {
                OnExportDriveFull();
            }
        }

        /// <summary>
        /// Method for raising event.
        /// </summary>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
            {
                onExportFileNameChanged(p_objEptFileInfo);
            }
        }

        public bool DiskFullContinue
        {
            get { return m_blDiskFullContinue; }
            set { m_blDiskFullContinue = value; }
        }

        /// <summary>
        /// Each concrete writer returns its own identifier here.
        /// </summary>
        public abstract Guid GetWriterID();
    }
}
