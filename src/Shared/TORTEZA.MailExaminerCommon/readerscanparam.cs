/*
 * Holds the settings for scanning one source and the results of one export. ReaderScanParam keeps
 * a file path, a deserialisation file path, a reader type string and an ArrayList of extra paths
 * behind plain get/set properties that store and return the value unchanged. WriterExportInfo is a
 * bag of public fields recording export counts, status, paths, the item's identity and hash, and
 * keyword-export details for an export.
 */
using System;
using System.Collections.Generic;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.MailExaminerCommon
{
    public class ReaderScanParam
    {
        private string m_strFilePath;
        private string m_strDeSerializeFilePath;
        private string m_strReaderType;
        /// <summary>
        /// The constructor does not create this list, so EXTRA_FILE_PATH returns null until a list
        /// is assigned.
        /// </summary>
        private System.Collections.ArrayList m_ExtraPath;
        public System.Collections.ArrayList EXTRA_FILE_PATH
        {
            get
            {
                return m_ExtraPath;
            }
            set
            {
                m_ExtraPath = value;
            }
        }
        public String FILE_PATH
        {
            get
            {
                return m_strFilePath;
            }
            set
            {
                m_strFilePath = value;
            }
        }
        public String DESERIALIZE_FILE_PATH
        {
            get
            {
                return m_strDeSerializeFilePath;
            }
            set
            {
                m_strDeSerializeFilePath = value;
            }
        }
        public String READER_TYPE
        {
            get
            {
                return m_strReaderType;
            }
            set
            {
                m_strReaderType = value;
            }
        }
        /// <summary>
        /// Sets both path fields to null explicitly; the reader type and extra-path list are also
        /// null by default.
        /// </summary>
        public ReaderScanParam()
        {
            m_strFilePath = null;
            m_strDeSerializeFilePath = null;
        }
    }

    public class WriterExportInfo
    {
        /// <summary>
        /// Unsigned counters starting at 0; each is a separate field, so the caller updates total,
        /// failed and succeeded counts independently.
        /// </summary>
        public uint TotalExportCnt;
        public uint FailedExpCnt;
        public uint SuccessExpCnt;
        public string Status;
        public string Subject;
        public string ReaderID;
        public string SourceFileName;
        public string ChangedFilePath;
        public string EmlPath;
        public string ExportType;
        public string DestinationFolderPath;
        public bool ExportStatus;
        public string FolderPath;
        public ObjectItemType ObjItemType;
        public string MailUniqueId;
        public string ItemMD5;
        /// <summary>
        /// Typed as object so any kind of identifier can be stored; starts null.
        /// </summary>
        public object ID;
        public List<string> KeywordList;
        public bool IsKeywordExport;
        public string ExportedKeyword;
        public int MarkAsPrivilageCount;

        /// <summary>
        /// Each value set here equals the field's default anyway; KeywordList stays null, so a list
        /// must be assigned before keywords can be added.
        /// </summary>
        public WriterExportInfo()
        {
            this.ID = null;
            this.KeywordList = null;
            this.IsKeywordExport = false;
            this.ExportedKeyword = null;
            this.MarkAsPrivilageCount = 0;
        }


    }
}
