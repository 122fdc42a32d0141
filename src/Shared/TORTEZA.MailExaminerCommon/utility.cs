/*
 * Utility keeps one static exception logger and lists the names of the printers installed on the
 * machine, logging and swallowing any failure.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Logger;

namespace TORTEZA.MailExaminerCommon
{
    public class Utility
    {
        /// <summary>
        /// Static, so one logger built with an empty string argument is shared by every Utility
        /// instance.
        /// </summary>
        public static ExceptionLogger m_objLogFile = new ExceptionLogger("");
        /// <summary>
        /// Never returns null: if listing fails, the error is logged and the names gathered so far
        /// are returned, possibly an empty list.
        /// </summary>
        public System.Collections.Generic.List<string> GetPrinterList()
        {
            List<string> m_log = new List<string>();
            try
            {
                System.Drawing.Printing.PrintDocument pd = new System.Drawing.Printing.PrintDocument();
                string defaultPrinter = pd.PrinterSettings.PrinterName;
                foreach (string printer in System.Drawing.Printing.PrinterSettings.InstalledPrinters) 
                {
                    m_log.Add(printer);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError("Utility", "GetPrinterList", ex);
            }
            return m_log;            
        } 
    }
}
