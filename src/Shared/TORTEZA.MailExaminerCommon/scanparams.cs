/*
 * Defines scan options and the ScanParams object that carries them to a scan. ScanParams gathers
 * the scan depth, thread-pool size, read mode, item selection, extra get settings, date-filter
 * choices, file-type include and exclude lists, and a demo download limit. All three constructors
 * first apply the same defaults: ObjectAndEmlFile mode, no date filter, folder hierarchy kept, no
 * archive reading and null lists. The two parameterised constructors then overwrite the scan type,
 * thread count, mode and item selection, and only the five-argument form also sets GetParams.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;


namespace TORTEZA.MailExaminerCommon
{
    public enum ScanType
    {
        QuickScan, AdvanceScan, DeepScan, Get
    }

    public enum Mode
    {
        Object, ObjectAndEmlFile,
        /// <summary>
        /// These five names are aliases, all equal to ObjectAndEmlFile (1), so a comparison against
        /// any of them matches every one; converting the value back to a name cannot tell which
        /// alias was used.
        /// </summary>
        Normal = ObjectAndEmlFile, NormalMode = ObjectAndEmlFile, downloadAttachments = ObjectAndEmlFile, ExportMode = ObjectAndEmlFile, downloadMessages = ObjectAndEmlFile
    }

    public enum DateFilterType
    {
        CreationDateTime, ModificationDateTime, None
    }

    public enum DateTimeFilterMode
    {
        DATETIME,DATE,NONE
    };

    // To describe the ExchangeServer version
    public enum ExchangeVersion
    {
       /// <summary>
       /// Each member carries its release year as a DescriptionAttribute, which reflection can read
       /// to get a short display string.
       /// </summary>
       [System.ComponentModel.Description("2000")]
        EXCHANGE2000,
       [System.ComponentModel.Description("2003")]
       EXCHANGE2003,
       [System.ComponentModel.Description("2007")]
       EXCHANGE2007,
       [System.ComponentModel.Description("2010")]
       EXCHANGE2010,
       [System.ComponentModel.Description("2013")]
       EXCHANGE2013,
       [System.ComponentModel.Description("2016")]
       EXCHANGE2016
    };


    [Serializable]
    public class ScanParams
    {
        public ScanType m_objScanType;
        public int m_iNumOfThreadsInPool;
        public Mode m_objMode;
        public CheckItemType m_ObjScanObjectList;
        public GetParams m_objGetParams;
        public bool m_bSkipSystemFolders;
        public bool m_IsOutlookProfile;
        public bool m_blIsDemoVersion;
        public DateFilterType m_objDateFilterType;
        public bool m_blReadArchive;
        public System.Collections.Generic.List<string> IncludeFileTypes;
        public System.Collections.Generic.List<string> ExcludeFileTypes;
        public bool m_bMaintainFolderHiearchy;
        public ItemDownloadlimit demolimit;
        /// <summary>
        /// The field shares its type's name; C# resolves DateTimeFilterMode.NONE to the enum
        /// member, so the filter starts at NONE.
        /// </summary>
        public DateTimeFilterMode DateTimeFilterMode = DateTimeFilterMode.NONE;
        /// <summary>
        /// m_objScanType starts at QuickScan, m_iNumOfThreadsInPool at 0 and m_bSkipSystemFolders
        /// at false, since none is assigned here.
        /// </summary>
        public ScanParams()
        {
            m_objMode = Mode.ObjectAndEmlFile;
            m_objGetParams = null;
            m_IsOutlookProfile = false;
            m_blIsDemoVersion=false;
            m_objDateFilterType = DateFilterType.None;
            m_blReadArchive = false;
            IncludeFileTypes = null;
            ExcludeFileTypes = null;
            m_bMaintainFolderHiearchy = true;
            demolimit = null;
        }

        /// <summary>
        /// The defaults are written first so the later assignments win; m_objMode and
        /// m_objGetParams are set twice, ending with the arguments.
        /// </summary>
        public ScanParams(ScanType p_objScanType, int p_iNumOfThreadsInPool, Mode p_objMode, CheckItemType p_ObjScanObjectList,
            GetParams p_objGetParams)
        {
            this.m_objMode = Mode.ObjectAndEmlFile;
            this.m_objGetParams = null;
            this.m_IsOutlookProfile = false;
            this.m_blIsDemoVersion = false;
            this.m_objDateFilterType = DateFilterType.None;
            this.m_blReadArchive = false;
            IncludeFileTypes = null;
            ExcludeFileTypes = null;
            this.m_bMaintainFolderHiearchy = true;
            this.demolimit = null;

            this.m_iNumOfThreadsInPool = p_iNumOfThreadsInPool;
            this.m_objScanType = p_objScanType;
            this.m_objMode = p_objMode;
            this.m_ObjScanObjectList = p_ObjScanObjectList;
            this.m_objGetParams = p_objGetParams;

        }

        /// <summary>
        /// Same as the five-argument form except m_objGetParams stays null.
        /// </summary>
        public ScanParams(ScanType p_objScanType, int p_iNumOfThreadsInPool, Mode p_objMode, CheckItemType p_ObjScanObjectList)
        {
            this.m_objMode = Mode.ObjectAndEmlFile;
            this.m_objGetParams = null;
            this.m_IsOutlookProfile = false;
            this.m_blIsDemoVersion = false;
            this.m_objDateFilterType = DateFilterType.None;
            this.m_blReadArchive = false;
            IncludeFileTypes = null;
            ExcludeFileTypes = null;
            this.m_bMaintainFolderHiearchy = true;
            this.demolimit = null;

            this.m_iNumOfThreadsInPool = p_iNumOfThreadsInPool;
            this.m_objScanType = p_objScanType;
            this.m_objMode = p_objMode;
            this.m_ObjScanObjectList = p_ObjScanObjectList;
        }
    }
}
