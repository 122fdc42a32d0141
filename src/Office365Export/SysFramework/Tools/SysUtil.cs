/*
 * Checks what a product needs before it runs and shows the user a single warning that lists each
 * missing item. CheckPrerequisite handles the once-per-process flag and the message box, and
 * GetMissingPrerequisites builds the list from a write test in the temp folder and from the output
 * lines of a helper program next to the exe. Every failure inside the checks is logged and turned
 * into a missing item or a false result, never an exception.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using log4net;

namespace SysFramework.Tools
{
    /// <summary>
    /// Framework helpers: the prerequisite check run at a product's first start.
    /// </summary>
    public static class SysUtil
    {
        /// <summary>
        /// This is the prefix used in log messages; the logger itself is the static field below it.
        /// </summary>
        private static string CLASS_NAME = "SysUtil";
        public static ILog m_objLogFile = LogManager.GetLogger("SysUtil");

        /// <summary>Name of the helper program (beside the exe) that checks Redemption and the Outlook profile.</summary>
        public static string PREREQUISITE_HELPER = "SysCheckPrerequisite.exe";

        /// <summary>
        /// The flag is shared by every caller in the process and is never reset.
        /// </summary>
        private static bool m_blChecked = false;

        #region CheckPrerequisite

        /// <summary>
        /// Checks what the product needs and tells the user what is missing.
        /// With p_blCheckOnce the check runs only once in the process.
        /// </summary>
        /// <returns>true when nothing is missing</returns>
        public static bool CheckPrerequisite(Requisite p_objRequisite, bool p_blCheckOnce)
        {
            List<string> l_lstMissing = null;
            try
            {
                // A null requirement set counts as not met and shows no message.
                if (p_objRequisite == null)
                    return false;
                if (p_blCheckOnce && m_blChecked)
                    return true;
                // The flag is set before the check runs, so a later once-only call returns true
                // whether this check finds something missing, passes or throws.
                m_blChecked = true;

                l_lstMissing = GetMissingPrerequisites(p_objRequisite);
                if (l_lstMissing.Count > 0)
                {
                    // The items are joined one per line under a header, with the company and
                    // product names as the caption.
                    MessageBox.Show(p_objRequisite.ProductName + " needs the following to run:" + Environment.NewLine + Environment.NewLine
                        + string.Join(Environment.NewLine, l_lstMissing.ToArray()),
                        p_objRequisite.CompanyName + " " + p_objRequisite.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckPrerequisite: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
                // An exception during the check gives false, and because the message box comes
                // after the list is built, no message is shown in that case.
                return false;
            }
        }

        /// <summary>
        /// The list of prerequisites that are not met (empty when all are met).
        /// </summary>
        public static List<string> GetMissingPrerequisites(Requisite p_objRequisite)
        {
            List<string> l_lstMissing = new List<string>();
            try
            {
                // The write test runs in the user's temp folder, and that path is also named in
                // the message.
                if (p_objRequisite.AccessToFileSystem && !CanWriteTo(Path.GetTempPath()))
                    l_lstMissing.Add("- write access to the file system (" + Path.GetTempPath() + ")");

                if (p_objRequisite.Redemption)
                {
                    // A null result means the helper is missing or could not be run; then only the
                    // helper is reported, not the two items it would have checked.
                    string[] l_arrLines = RunHelper("");
                    if (l_arrLines == null)
                        l_lstMissing.Add("- the prerequisite helper " + PREREQUISITE_HELPER);
                    else
                    {
                        // The first output line must read True (case ignored) for the library
                        // check to pass, and output that is missing or shorter fails it.
                        if (l_arrLines.Length < 1 || !string.Equals(l_arrLines[0].Trim(), "True", StringComparison.OrdinalIgnoreCase))
                            l_lstMissing.Add("- Outlook Redemption (registered from " + p_objRequisite.COMLibPath + ")");
                        // The second line is checked the same way: output of True then False
                        // reports only the profile, and output of a single True reports the
                        // profile as missing.
                        if (l_arrLines.Length < 2 || !string.Equals(l_arrLines[1].Trim(), "True", StringComparison.OrdinalIgnoreCase))
                            l_lstMissing.Add("- a configured Outlook profile");
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetMissingPrerequisites: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            // If a check throws, the items found up to that point are still returned.
            return l_lstMissing;
        }

        #endregion

        #region Helpers

        private static bool CanWriteTo(string p_strFolder)
        {
            // A new GUID name keeps the test file from overwriting an existing file.
            string l_strFile = Path.Combine(p_strFolder, Guid.NewGuid().ToString() + ".tmp");
            try
            {
                // Writing the file and then deleting it tests both create and delete rights; any
                // failure counts as no access.
                File.WriteAllText(l_strFile, "");
                File.Delete(l_strFile);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Runs the helper program beside the exe and returns its output lines (null when it is missing or fails).
        /// </summary>
        private static string[] RunHelper(string p_strArgs)
        {
            try
            {
                // The helper is looked for only in the exe's startup folder, not on the PATH.
                string l_strHelper = Path.Combine(Application.StartupPath, PREREQUISITE_HELPER);
                if (!File.Exists(l_strHelper))
                    return null;
                ProcessStartInfo l_objInfo = new ProcessStartInfo(l_strHelper, p_strArgs);
                l_objInfo.UseShellExecute = false;
                l_objInfo.CreateNoWindow = true;
                // Redirecting output requires UseShellExecute to be false, as set above.
                l_objInfo.RedirectStandardOutput = true;
                using (Process l_objProcess = Process.Start(l_objInfo))
                {
                    // The output is read to the end before waiting for exit, so a full output pipe
                    // cannot block the helper while this thread waits.
                    string l_strOut = l_objProcess.StandardOutput.ReadToEnd();
                    l_objProcess.WaitForExit();
                    // Splitting on \n leaves the \r of Windows line ends in each line, which is
                    // why the checks trim; empty entries are dropped, so a blank first line would
                    // shift the later lines up.
                    return l_strOut.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->RunHelper: " + ex.Message);
                return null;
            }
        }

        #endregion
    }
}
