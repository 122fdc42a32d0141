/*
 * Collects one row of counts per mail folder while an export runs and writes them out as a CSV
 * file at the end. AddRow creates a folder's row once, UpdateCount adds to it, GetItemCount reads
 * its exported count, and SaveFolderReport writes every row in the order the folders were added.
 * One lock guards all of the shared row state, so the methods can be called from different
 * threads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using log4net;

namespace Office365Export.Classes
{
    /// <summary>
    /// Per-folder export report of one mailbox: a row per folder found (path, items in the folder,
    /// exported, failed), saved as CSV when the export ends.
    /// </summary>
    public class FoldExportReport
    {
        #region Data Members

        private string CLASS_NAME = "FoldExportReport";
        /// <summary>
        /// The logger is static, so every report instance writes to the same "FoldExportReport"
        /// logger.
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("FoldExportReport");

        /// <summary>
        /// The counts are longs so that repeated additions of int values from UpdateCount can go
        /// past int's range.
        /// </summary>
        private class FolderRow
        {
            public string m_strFolderPath;
            public long m_lngTotal;
            public long m_lngExported;
            public long m_lngFailed;
        }

        private readonly string m_strReportPath;
        private readonly object m_objLock = new object();
        /// <summary>
        /// The dictionary finds a row by folder id, and the list keeps the ids in insertion order
        /// because the dictionary's enumeration order is not the order the CSV needs.
        /// </summary>
        private readonly Dictionary<string, FolderRow> m_dictRows = new Dictionary<string, FolderRow>();
        private readonly List<string> m_lstOrder = new List<string>();

        #endregion

        public FoldExportReport(string p_strReportPath)
        {
            m_strReportPath = p_strReportPath;
        }

        #region Methods

        /// <summary>Adds the row of a folder (once per folder id).</summary>
        public void AddRow(string p_strFolderID, string p_strFolderPath, int p_iTotal, int p_iExported, int p_iFailed)
        {
            try
            {
                lock (m_objLock)
                {
                    // A null id or an id that already has a row is ignored, so the first call for
                    // a folder fixes its path and starting counts.
                    if (p_strFolderID == null || m_dictRows.ContainsKey(p_strFolderID))
                        return;
                    FolderRow l_objRow = new FolderRow();
                    l_objRow.m_strFolderPath = p_strFolderPath ?? "";
                    l_objRow.m_lngTotal = p_iTotal;
                    l_objRow.m_lngExported = p_iExported;
                    l_objRow.m_lngFailed = p_iFailed;
                    m_dictRows.Add(p_strFolderID, l_objRow);
                    // The id goes into the list only after the dictionary add succeeds, so both
                    // collections always hold the same ids.
                    m_lstOrder.Add(p_strFolderID);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->AddRow: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>Adds the given counts to the folder's row (the items of the folder, exported, failed).</summary>
        public void UpdateCount(string p_strFolderID, long p_lngTotal, int p_iExported, int p_iFailed)
        {
            try
            {
                lock (m_objLock)
                {
                    FolderRow l_objRow;
                    // Counts for an unknown or null folder id are dropped without any error, so
                    // AddRow must run before the first UpdateCount for that folder.
                    if (p_strFolderID == null || !m_dictRows.TryGetValue(p_strFolderID, out l_objRow))
                        return;
                    // The counts add up across calls: rows started at 10/0/0 and updated with (5,
                    // 3, 1) end at 15 total, 3 exported and 1 failed.
                    l_objRow.m_lngTotal += p_lngTotal;
                    l_objRow.m_lngExported += p_iExported;
                    l_objRow.m_lngFailed += p_iFailed;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->UpdateCount: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>Number of items exported so far from the folder.</summary>
        public long GetItemCount(string p_strFolderID)
        {
            // Unlike the other methods it has no catch, and an unknown or null id reads as 0.
            lock (m_objLock)
            {
                FolderRow l_objRow;
                if (p_strFolderID != null && m_dictRows.TryGetValue(p_strFolderID, out l_objRow))
                    return l_objRow.m_lngExported;
                return 0;
            }
        }

        /// <summary>Writes the report as CSV: Folder Path, Total Items, Exported Items, Failed Items.</summary>
        public void SaveFolderReport()
        {
            try
            {
                lock (m_objLock)
                {
                    // Append is false, so each save replaces the whole file with the current rows.
                    using (StreamWriter l_objWriter = new StreamWriter(m_strReportPath, false))
                    {
                        l_objWriter.WriteLine("Folder Path,Total Items,Exported Items,Failed Items");
                        foreach (string l_strID in m_lstOrder)
                        {
                            FolderRow l_objRow = m_dictRows[l_strID];
                            // Trailing backslashes are removed and commas are replaced so that the
                            // path stays one CSV field; for example, \INBOX\Work, Q1\ becomes
                            // \INBOX\Work_ Q1.
                            string l_strPath = l_objRow.m_strFolderPath.TrimEnd('\\').Replace(",", "_");
                            l_objWriter.WriteLine(l_strPath + "," + l_objRow.m_lngTotal + "," + l_objRow.m_lngExported + "," + l_objRow.m_lngFailed);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SaveFolderReport: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #endregion
    }
}
