/*
 * Carries the export options from the filter screen to the export thread as plain public fields:
 * output format and split, categories, per-category date ranges each with its own flag,
 * destination and naming, and the source login or file. The initializers make the defaults PST
 * output with no split, no date filter, no naming pattern and no source.
 */
using System;

namespace Office365Export.Classes
{
    /// <summary>
    /// What the export thread gets from the filter options screen.
    /// </summary>
    public class ExportThreadParams
    {
        #region Format
        public Common.Writer ExportAS = Common.Writer.PST;
        public bool ISSplitPST = false;
        public string SplitType = string.Empty;
        public int Splitlimit = 0;
        #endregion

        #region Categories
        public ItemType m_SelectedCategories = new ItemType();
        public bool blReadArchive = false;
        #endregion

        #region Date filters
        public bool IsMailFilter = false;
        public bool IsArchiveFilter = false;
        public bool IsCalFilter = false;
        public bool IsTaskFilter = false;
        /// <summary>
        /// The date fields stay DateTime.MinValue until a screen assigns them, so they are read
        /// together with the matching Is...Filter flag.
        /// </summary>
        public DateTime MailFromDate;
        public DateTime MailToDate;
        public DateTime ArchiveFromDate;
        public DateTime ArchiveToDate;
        public DateTime CalFromDate;
        public DateTime CalToDate;
        public DateTime TaskFromDate;
        public DateTime TaskToDate;
        #endregion

        #region Destination and naming
        public string m_strDestFoldPath = string.Empty;
        public string NamingConventionPattern = string.Empty;
        public bool IsNamingConvetion = false;
        #endregion

        #region Source
        public Office365Credentials m_objOffice365Credentials = null;
        public string SourceFilePath = string.Empty;
        #endregion
    }
}
