/*
 * Shared static helpers for the export tool: cleaning file names, building output paths, running
 * two helper executables, showing modal alerts and checking the network. The path helpers share
 * m_strDestFolderPath, which must hold the destination root before a long folder path can be moved
 * beneath it. Each helper executable runs from the application's startup folder, hidden and with
 * redirected streams. One answers on standard output; the other leaves a CSV file next to the
 * assembly, which is read after it exits. Most methods catch and log their failures through the
 * shared log4net logger, then return a default or partial result.
 */
using TORTEZA.MailExaminerDetails;
using log4net;
using System;
using System.Diagnostics;
using System.Net;
using System.Collections.Generic;
using Office365Export.View;
using TORTEZA.MailExaminer.Common;
using System.Windows.Forms;
using TORTEZA.MailExaminer.Model;
using System.IO;

namespace Office365Export.Classes
{
    /// <summary>
    /// This class containes some common methods and fields which are used at many places throghout the product
    /// </summary>
    public class Common
    {
        /// <summary>
        /// Prefix used in most of this class's error log messages.
        /// </summary>
        private static string CLASS_NAME = "WizardWriterManager";

        /// <summary>
        /// m_objLogFile object is used for logging
        /// </summary>
        public static ILog m_objLogFile = LogManager.GetLogger("WizardWriterManager");

        /// <summary>
        /// Destination root under which GetShortFilePathIfExceedsLongPath moves over-long folders.
        /// With the empty default, the moved folder becomes relative to the current directory, so
        /// set this before exporting.
        /// </summary>
        public static string m_strDestFolderPath = "";
        /// <summary>
        /// Name of the subfolder created under m_strDestFolderPath to hold moved folders.
        /// </summary>
        public static string LONGFOLDERPATH = "CDTPL";

        public static string ProductTitle = "PrinoVex Office 365 Export";
        public static string ProductVersion = "3.0.0.0";

        /// <summary>
        /// Attribute name constants; each value equals its field's name.
        /// </summary>
        internal static class RdrWriXMlAttributes
        {
            internal static string Name = "Name";
            internal static string Extensions = "Extensions";
            internal static string Dll = "Dll";
            internal static string ClassName = "ClassName";
            internal static string Version = "Version";
            internal static string Visibility = "Visibility";
            internal static string Description = "Description";
        }
        /// <summary>
        /// This function removes invalid window character from file name
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public static string RemoveInvalidCharsFromFileName(string filename)
        {
            // Starting from the input means a failure returns whatever was replaced so far. A null
            // filename makes the first Replace throw; that is logged and null is returned.
            string result = filename;
            try
            {
                // Every character the platform forbids in a file name becomes an underscore, so
                // a:b?.eml gives a_b_.eml. On Windows the directory separators are in that set
                // too, so pass only a name, not a full path.
                foreach (char c in System.IO.Path.GetInvalidFileNameChars())
                {
                    result = result.Replace(c, '_');
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error("Common->RemoveInvalidCharsFromFileName :: ", ex);
                m_objLogFile.Error("StackTrace :: " + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns a destination path that is short enough and not yet taken. For paths of 254
        /// characters or more, a folder of 246 or more characters is replaced by a folder with the
        /// same last name under m_strDestFolderPath and LONGFOLDERPATH. The file name is then cut
        /// until the path is shorter. In both branches an existing file gets a numbered suffix.
        /// Null or empty input comes back unchanged, and an exception returns the path as built so
        /// far.
        /// </summary>
        internal static string GetShortFilePathIfExceedsLongPath(string DestinationFilePath)
        {
            bool IsLongPath = false;
            string EMLFilePath = DestinationFilePath;
            string filenamewithoutext = null;
            string filenameextension = null;
            string folderpath = null;
            try
            {
                if (!string.IsNullOrEmpty(EMLFilePath))
                {
                    filenamewithoutext = Path.GetFileNameWithoutExtension(DestinationFilePath);
                    filenameextension = Path.GetExtension(DestinationFilePath);
                    folderpath = Path.GetDirectoryName(DestinationFilePath);

                    // Only the full path length decides whether shortening happens; a shorter path
                    // goes straight to the collision check.
                    if (DestinationFilePath.Length >= 254)
                    {
                        IsLongPath = true;
                    }

                    if (IsLongPath)
                    {
                        if (folderpath.Length >= 246)
                        {
                            // For example, a 250-character folder ending in Inbox becomes
                            // m_strDestFolderPath\LONGFOLDERPATH\Inbox, so long folders with the
                            // same last name share one folder. The folder is created so later
                            // writes and File.Exists checks run against a real directory.
                            folderpath = Path.Combine(m_strDestFolderPath, Common.LONGFOLDERPATH, Path.GetFileName(folderpath));
                            if (!Directory.Exists(folderpath)) Directory.CreateDirectory(folderpath);
                        }

                        EMLFilePath = Path.Combine(folderpath, filenamewithoutext + filenameextension);

                        if (EMLFilePath.Length >= 254)
                        {
                            //Now we need to crop the file name
                            int length = filenamewithoutext.Length;
                            // Each pass rebuilds from the original name with one more character
                            // dropped. A 30-character name that must lose 5 characters ends after
                            // five passes with its first 25 characters. The loop also stops once
                            // one character is left, so a long enough folder can still leave the
                            // path at 254 or more.
                            while (EMLFilePath.Length >= 254)
                            {
                                if (length == 1)
                                {
                                    break;
                                }

                                EMLFilePath = Path.Combine(folderpath, filenamewithoutext.Substring(0, length - 1) + filenameextension);
                                length -= 1;
                            }
                        }

                        int count = 1;
                        // Re-reading the name makes the numbering append to the cropped name
                        // rather than the original.
                        filenamewithoutext = Path.GetFileNameWithoutExtension(EMLFilePath);
                        // Suffixes are tried in order: if Report.eml is taken, Report(1).eml is
                        // tried, then Report(2).eml, until a free name is found. Each try rebuilds
                        // from the base name, so suffixes never stack.
                        while (File.Exists(EMLFilePath))
                        {
                            EMLFilePath = Path.Combine(folderpath, filenamewithoutext + "(" + count.ToString() + ")" + filenameextension);
                            count += 1;
                        }
                    }
                    else
                    {
                        EMLFilePath = DestinationFilePath;
                        int count = 1;
                        // Same numbering for paths that need no shortening; the caller's own
                        // folder is kept.
                        while (File.Exists(EMLFilePath))
                        {
                            EMLFilePath = Path.Combine(folderpath, filenamewithoutext + "(" + count.ToString() + ")" + filenameextension);
                            count += 1;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetShortFilePathIfExceedsLongPath: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return EMLFilePath;//Final Path
        }

        /// <summary>
        /// Returns the first nine characters of the name followed by the extension, so
        /// Quarterly-report and .eml give Quarterly.eml. A null or empty argument gives an empty
        /// string. A name under nine characters makes Substring throw, which is logged and also
        /// gives an empty string.
        /// </summary>
        private static string GetShortFileName(string p_strFileName, string p_strExtension)
        {
            string retFilename = "";
            try
            {
                if (!string.IsNullOrEmpty(p_strFileName) && !
                    string.IsNullOrEmpty(p_strExtension))
                {
                    retFilename = p_strFileName.Substring(0, 9);
                    retFilename += p_strExtension;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetShortFileName: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return retFilename;
        }

        /*Function that checks, through the prerequisite helper, whether the installed 
         * Outlook is 64 bit and returns its version in f_strOutlookVersion
         */
        public static bool IsOutlook64Bit(ref string f_strOutlookVersion)
        {
            bool f_blnResult = false;
            try
            {
                string strApplicationPath = System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "SysCheckPrerequisite.exe";
                System.Diagnostics.Process oProcess = new System.Diagnostics.Process();
                oProcess.StartInfo.CreateNoWindow = true;
                oProcess.StartInfo.UseShellExecute = false;
                oProcess.StartInfo.RedirectStandardOutput = true;
                oProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                oProcess.StartInfo.FileName = strApplicationPath;
                oProcess.StartInfo.Arguments = "IsOutlook64Bit";
                // When the helper is missing, Start throws and the empty catch returns false with
                // the version untouched.
                oProcess.Start();
                if (System.IO.File.Exists(strApplicationPath))
                {
                    // Output is read to the end before WaitForExit, because waiting first could
                    // block for good once the helper fills the redirected output buffer.
                    string strRetVal = oProcess.StandardOutput.ReadToEnd();
                    oProcess.WaitForExit();
                    // The first output line is compared case-insensitively with true, and the
                    // second is taken as the version; both lose the carriage return left by
                    // Windows line endings. With only one line, indexing the second element
                    // throws. The catch then returns the flag already set from the first line,
                    // with the version unchanged.
                    string[] arrRetVal = strRetVal.Split('\n');
                    if (arrRetVal != null && arrRetVal.Length > 0)
                    {
                        if (arrRetVal[0].ToLower().Trim(new char[] { '\r' }) == "true")
                            f_blnResult = true;
                        else
                            f_blnResult = false;
                        f_strOutlookVersion = arrRetVal[1].ToLower().Trim(new char[] { '\r' });
                    }
                }
            }
            catch (Exception)
            {
            }
            return f_blnResult;
        }

        /// <summary>
        /// Typrs of choice to be set in MessageBox
        /// </summary>
        public enum Choice
        {
            YESNO, OK, NO, YES
        }

        /// <summary>
        /// Export format
        /// </summary>
        public enum ExportAs
        {
            PST, MSG, EML
        }

        /// <summary>
        /// Type of icon to be set in MessageBox
        /// </summary>
        public enum IconType
        {
            ERROR, WARNING, INFORMATION, QUESTION
        }

        /// <summary>
        /// Source Type for conversion
        /// </summary>
        public enum Reader
        {
            MSG, NSF, OFFICE365
        }

        /// <summary>
        /// Destination Type for conversion
        /// </summary>
        public enum Writer
        {
            PST, NSF, MSG, EML, MBOX,OFFICE365, VCard
        }

        /// <summary>
        /// Returns the distinct, non-empty lines of the CSV written by the helper, in file order. A
        /// failure in any step gives an empty or partial list instead of an exception.
        /// </summary>
        public static List<string> GetOffice365UserList(string p_strOffice365ID,string p_strPassword)
        {
            List<string> m_listOffice365UserList = new List<string>();
            string m_strUserListFilePath = "";
            string m_strRecord="";
            try
            {
                m_strUserListFilePath = Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Office365UserList.csv");
                try
                {
                    // A list from an earlier run is removed first, so a helper that writes nothing
                    // cannot make an old list look current. A failed delete is ignored.
                    if (File.Exists(m_strUserListFilePath))
                        File.Delete(m_strUserListFilePath);
                }
                catch (Exception ex)
                { }


                string strApplicationPath = System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "SysGetOffice365UserList.exe";
                System.Diagnostics.Process oProcess = new System.Diagnostics.Process();

                oProcess.StartInfo.CreateNoWindow = true;

                oProcess.StartInfo.UseShellExecute = false;
                oProcess.StartInfo.RedirectStandardOutput = true;
                oProcess.StartInfo.RedirectStandardInput = true;
                oProcess.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                oProcess.StartInfo.FileName = strApplicationPath;
                // The account ID is quoted so that spaces or quotes in it reach the helper as one
                // argument.
                oProcess.StartInfo.Arguments = "GetOffice365UserList" + " " + QuoteArgument(p_strOffice365ID);
                oProcess.Start();
                // the password goes through the standard input, so that other processes do not see it in the command line
                oProcess.StandardInput.WriteLine(p_strPassword);
                oProcess.StandardInput.Close();

                if (System.IO.File.Exists(strApplicationPath))
                {
                    // Waiting for exit means the CSV is complete before it is read. There is no
                    // timeout, so a helper that never exits blocks the caller.
                    oProcess.WaitForExit();
                    if (File.Exists(m_strUserListFilePath))
                    {
                        using (StreamReader objStreamReaderr = new StreamReader(m_strUserListFilePath))
                        {
                            while (!objStreamReaderr.EndOfStream)
                            {
                                // Each whole line is one entry, trimmed of spaces only, with no
                                // splitting on commas. Duplicates are dropped by case-sensitive
                                // comparison, so User and user both stay.
                                m_strRecord = objStreamReaderr.ReadLine().Trim(new char[] { ' ' });
                                if (!string.IsNullOrEmpty(m_strRecord) && !m_listOffice365UserList.Contains(m_strRecord))
                                {
                                    m_listOffice365UserList.Add(m_strRecord);
                                }
                            }
                        }
                    }

                }


            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetOffice365UserList: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return m_listOffice365UserList;

        }

        /// <summary>
        /// Quotes a value so that it is passed to a process as one single argument
        /// </summary>
        /// <param name="p_strValue"></param>
        /// <returns></returns>
        private static string QuoteArgument(string p_strValue)
        {
            if (p_strValue == null)
                p_strValue = "";
            System.Text.StringBuilder m_objBuilder = new System.Text.StringBuilder("\"");
            // Backslashes are held back and counted, because how many to write depends on the
            // character that follows them.
            int m_intBackslashes = 0;
            foreach (char c in p_strValue)
            {
                if (c == '\\')
                {
                    m_intBackslashes++;
                    continue;
                }
                // Before a quote, each pending backslash is doubled and one more escapes the
                // quote, so x\"y becomes "x\\\"y".
                if (c == '"')
                    m_objBuilder.Append('\\', m_intBackslashes * 2 + 1);
                else
                    m_objBuilder.Append('\\', m_intBackslashes);
                m_objBuilder.Append(c);
                m_intBackslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote stays unescaped: C:\dir\
            // becomes "C:\dir\\".
            m_objBuilder.Append('\\', m_intBackslashes * 2);
            m_objBuilder.Append('"');
            return m_objBuilder.ToString();
        }

        #region To Show Custom AlertMessage
        /// <summary>
        /// Message to be set in MessageBox
        /// </summary>
        /// <param name="p_strCaption"></param>
        /// <param name="p_strMessage"></param>
        /// <param name="p_objChoice"></param>
        /// <param name="p_objIconType"></param>
        /// <returns>Dialog result</returns>
        public static DialogResult ShowAlert(string p_strCaption, string p_strMessage, Common.Choice p_objChoice, Common.IconType p_objIconType)
        {
            // Shows the alert modally and returns the button the user chose; the caption serves as
            // both the window title and the dialog's product name.
            AlertMessage objAlertMessage = null;
            AlertParams objAlertParams = null;
            try
            {
                objAlertParams = new AlertParams();
                objAlertParams.ProductName = p_strCaption;
                objAlertParams.Message = p_strMessage;
                objAlertParams.ChoiceBtn = p_objChoice;
                objAlertParams.ObjIconType = p_objIconType;

                objAlertMessage = new AlertMessage();
                objAlertMessage.SetFields(objAlertParams);
                objAlertMessage.Text = p_strCaption;
                objAlertMessage.ShowDialog();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ShowAlert: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return objAlertMessage.DialogResult;
        }


        /// <summary>
        /// Same as the other overload, but also hands p_strLinkValue to the dialog through
        /// AlertParams.LinkValue.
        /// </summary>
        public static DialogResult ShowAlert(string p_strCaption, string p_strMessage, Common.Choice p_objChoice, Common.IconType p_objIconType, string p_strLinkValue)
        {
            AlertMessage objAlertMessage = null;
            AlertParams objAlertParams = null;
            try
            {
                objAlertParams = new AlertParams();
                objAlertParams.ProductName = p_strCaption;
                objAlertParams.Message = p_strMessage;
                objAlertParams.ChoiceBtn = p_objChoice;
                objAlertParams.ObjIconType = p_objIconType;
                objAlertParams.LinkValue = p_strLinkValue;

                objAlertMessage = new AlertMessage();
                objAlertMessage.SetFields(objAlertParams);
                objAlertMessage.Text = p_strCaption;
                objAlertMessage.ShowDialog();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ShowAlert: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return objAlertMessage.DialogResult;

        }

        #endregion

        #region Email Conversion

        internal static bool CheckInternetConnection()
        {
            // Wraps the lookup so callers get a plain true or false; the inner method already logs
            // failures and returns false.
            bool internetStatus = false;
            try
            {
                if (internetConnection())
                    internetStatus = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->CheckInternetConnection: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            return internetStatus;
        }

        private static bool internetConnection()
        {
            try
            {
                // A successful DNS lookup of a public host name counts as being online. Any lookup
                // failure, such as no network or no DNS server, is logged and reported as false.
                IPHostEntry i = Dns.GetHostEntry("www.google.com");
                return true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->InternetConnection: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
                return false;
            }
        }
        #endregion
    }
}
