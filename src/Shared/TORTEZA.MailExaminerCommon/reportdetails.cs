/*
 * ReportDetails describes one report to produce: its output path, the source and destination it
 * covers, its CSV or PDF format, and its kind.
 */
using System;
using System.Data.SqlClient;


namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Describes the Report Type of the data to Generate A Report
    /// </summary>
    public enum ReportType
    {
        MigrationReport, FailureReport,NameChangeReport
    };

    public enum m_ReportFormat
    {
        CSV,PDF
    }
   
    public class ReportDetails
    {
        public string m_reportPath;
        public string m_Source;
        public string m_Destination;
        public m_ReportFormat m_format;
        public ReportType m_ReportType;

        /// <summary>
        /// m_ReportType is not set, so it starts at MigrationReport, the first ReportType value.
        /// </summary>
        public ReportDetails()
        {
            this.m_reportPath = string.Empty;
            this.m_Source = string.Empty;
            this.m_Destination = string.Empty;
            this.m_format = m_ReportFormat.CSV;
        }
    }
}
