/*
 * Plain serializable data holders with no logic. Item-kind switches, attachment and date filters,
 * demo item limits and the cloud scan settings make up the scan parameters, a chain of creation
 * classes carries what the Office 365 reader is built from, and ClsFolderCompletion carries a
 * folder's id and item count. Every field is public, and an unset field keeps its type's default:
 * false, 0, null or DateTime.MinValue.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TORTEZA.MailExaminerCommon
{
    #region Scan parameter parts (serialized with ScanParams by BinaryFormatter)

    /// <summary>Which item kinds the reader fetches.</summary>
    [Serializable]
    public partial class CheckItemType
    {
        public bool bCkhMail;
        public bool bCkhCalendar;
        public bool bCkhTask;
        public bool bCkhContact;
        public bool bCkhDistList;
    }

    [Serializable]
    public partial class AttachFilterOptions
    {
        public bool ExcludeAll;
    }

    /// <summary>Date filters chosen on the filter screen.</summary>
    [Serializable]
    public partial class FilterOption
    {
        public bool bIsEmailFilter;
        public bool bIsCalFilter;
        /// <summary>
        /// Each date pair sits beside its own flag as separate fields, so a pair stays at
        /// DateTime.MinValue unless the code that sets the flag also sets the dates.
        /// </summary>
        public DateTime ObjDateCalFrom;
        public DateTime ObjDateCalTo;
        public bool bIsTaskFilter;
        public DateTime ObjDateTaskFrom;
        public DateTime ObjDateTaskTo;
        public bool bIsArchiveFilter;
        public DateTime ObjArchiveFrom;
        public DateTime ObjArchiveTo;
    }

    [Serializable]
    public partial class GetParams
    {
        public AttachFilterOptions AttachFilter;
        /// <summary>
        /// Both parts are null until assigned, so a GetParams made with new carries no filters.
        /// </summary>
        public FilterOption ObjectFilter;
    }

    /// <summary>Demo-version item limits.</summary>
    [Serializable]
    public partial class ItemDownloadlimit
    {
        public int Maildemolimit;
        public int Calendardemolimit;
        public int Taskdemolimit;
        public int Contactdemolimit;
    }

    /// <summary>Scan parameters of the cloud readers.</summary>
    [Serializable]
    public partial class DownloadParams : ScanParams
    {
        /// <summary>
        /// The filter dates are held as strings rather than DateTime, so their format is whatever
        /// the code that fills them writes.
        /// </summary>
        public string FromFilterDate;
        public string ToFilterDate;
        public bool IsIncludeFolders;
        public ArrayList IncludeFoldrList;

        public DownloadParams()
            : base()
        {
        }
    }

    #endregion

    #region Reader creation parameters

    [Serializable]
    public partial class CreateParam
    {
        public string m_strDeSerialiseFilePath;
    }

    [Serializable]
    public partial class CreateCloudParams : CreateParam
    {
    }

    /// <summary>Creation parameters of the Office 365 reader (AppManager.InitializeReader).</summary>
    [Serializable]
    public partial class O365CreateParams : CreateCloudParams
    {
        /// <summary>
        /// O365CreateParams also inherits m_strDeSerialiseFilePath from CreateParam through
        /// CreateCloudParams.
        /// </summary>
        public string o365AdminID;
        public string O365AdminPassword;
        public List<string> o365UserList;
        public bool userImpersonation;
        public string m_strDestinationPath;
        public bool m_IsDemoVersion;
    }

    #endregion

    #region Reader event parameters

    /// <summary>Raised by the reader when all items of a folder are read.</summary>
    [Serializable]
    public partial class ClsFolderCompletion
    {
        /// <summary>
        /// FolderID is itself [Serializable], and so is the MailboxID it holds, so the whole id
        /// graph is serialized along with this object.
        /// </summary>
        public TORTEZA.SysMessagingItems.FolderID m_objFolderID;
        public uint m_uiFolderItemsCnt;
    }

    #endregion
}
