/*
 * Builds one iCalendar event from an AppointmentItem as CRLF-ended property lines and writes it to
 * the given folder, under the file name taken at construction, as UTF-8 without a byte order mark.
 * The constructor only stores its two values; CreateICSText does all the work. CreateICSText
 * reports failure by logging and returning an empty string instead of throwing. Dates pass through
 * ToUtc and free text through Escape before they are appended.
 */
using System;
using System.IO;
using System.Text;
using log4net;
using TORTEZA.SysMessagingItems;

namespace TORTEZA.ICSWriter
{
    /// <summary>
    /// Writes one appointment as an iCalendar (.ics) file (AppManager.addCalendarItem, MSG/EML exports).
    /// </summary>
    public class ConvertToICS
    {
        private static ILog m_objLogFile = LogManager.GetLogger("ConvertToICS");
        private readonly AppointmentItem m_objAppointment;
        private readonly string m_strFileName;

        public ConvertToICS(AppointmentItem p_objAppointment, string p_strFileName)
        {
            m_objAppointment = p_objAppointment;
            m_strFileName = p_strFileName;
        }

        /// <summary>Writes the file into the folder (created if needed); returns its path, or "" on failure.</summary>
        public string CreateICSText(string p_strFolderPath)
        {
            try
            {
                Directory.CreateDirectory(p_strFolderPath);
                string strPath = Path.Combine(p_strFolderPath, m_strFileName);
                StringBuilder sb = new StringBuilder();
                sb.Append("BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//PrinoVex//Office 365 Export//EN\r\nBEGIN:VEVENT\r\n");
                // Without a GlobalAppointmentID a fresh GUID is used, so writing the same
                // appointment twice gives two different UIDs.
                sb.Append("UID:").Append(Escape(String.IsNullOrEmpty(m_objAppointment.GlobalAppointmentID) ? Guid.NewGuid().ToString() : m_objAppointment.GlobalAppointmentID)).Append("\r\n");
                sb.Append("DTSTAMP:").Append(ToUtc(DateTime.Now)).Append("\r\n");
                sb.Append("DTSTART:").Append(ToUtc(m_objAppointment.Start)).Append("\r\n");
                // An End earlier than Start is replaced by Start, so the event never has a
                // negative length.
                sb.Append("DTEND:").Append(ToUtc(m_objAppointment.End < m_objAppointment.Start ? m_objAppointment.Start : m_objAppointment.End)).Append("\r\n");
                sb.Append("SUMMARY:").Append(Escape(m_objAppointment.Subject)).Append("\r\n");
                if (!String.IsNullOrEmpty(m_objAppointment.Location))
                    sb.Append("LOCATION:").Append(Escape(m_objAppointment.Location)).Append("\r\n");
                if (!String.IsNullOrEmpty(m_objAppointment.Body))
                    sb.Append("DESCRIPTION:").Append(Escape(m_objAppointment.Body)).Append("\r\n");
                sb.Append("END:VEVENT\r\nEND:VCALENDAR\r\n");
                // A file already at this path is overwritten.
                File.WriteAllText(strPath, sb.ToString(), new UTF8Encoding(false));
                return strPath;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("ConvertToICS->CreateICSText: " + ex.Message, ex);
                return "";
            }
        }

        /// <summary>
        /// Local and unspecified times are treated as local and shifted to UTC, so on a machine at
        /// UTC+2, 09:30 local is written as T073000Z.
        /// </summary>
        private static string ToUtc(DateTime p_dtValue)
        {
            return p_dtValue.ToUniversalTime().ToString("yyyyMMdd'T'HHmmss'Z'");
        }

        /// <summary>
        /// Backslash is doubled first so the escapes added after it are not doubled again. CRLF is
        /// replaced before a lone LF, so it becomes one \n. For example, "a;b,c" becomes "a\;b\,c".
        /// </summary>
        private static string Escape(string p_strValue)
        {
            if (p_strValue == null)
                return "";
            return p_strValue.Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }
    }
}
