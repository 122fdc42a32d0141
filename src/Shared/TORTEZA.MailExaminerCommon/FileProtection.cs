using System;
using System.IO;
using Logger;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Reads the plug-in/property XML lists and answers the third-party licence checks.
    /// The XML lists ship as plain XML here, so DecryptXMLFile returns the file as it stands.
    /// No licence key is made here: the vendors' key checks are not available, so no licence passes.
    /// </summary>
    public partial class FileProtection
    {
        #region Variables
        private static ExceptionLogger m_objLogFile = new ExceptionLogger("FileProtection");
        private const string CLASS_NAME = "FileProtection";
        #endregion

        #region Public Methods
        /// <summary>Returns the text of the XML list at p_strFilePath (empty when it cannot be read).</summary>
        public string DecryptXMLFile(string p_strFilePath)
        {
            string strXml = string.Empty;
            try
            {
                strXml = File.ReadAllText(p_strFilePath);
            }
            catch (Exception ex)
            {
                m_objLogFile.LogError(CLASS_NAME, "DecryptXMLFile", p_strFilePath, ex);
            }
            return strXml;
        }

        /// <summary>MailBee licence check: no MailBee licence key exists here, so this always refuses.</summary>
        public bool IsValidMailBeeLicense(string p_strLicenseFilePath)
        {
            return IsValidLicense("MailBee", p_strLicenseFilePath);
        }

        /// <summary>Aspose licence check: no Aspose licence exists here, so this always refuses.</summary>
        public bool IsValidAsposeLicense(string p_strLicenseFilePath)
        {
            return IsValidLicense("Aspose", p_strLicenseFilePath);
        }
        #endregion

        #region Private Methods
        private bool IsValidLicense(string p_strVendor, string p_strLicenseFilePath)
        {
            if (string.IsNullOrEmpty(p_strLicenseFilePath) || !File.Exists(p_strLicenseFilePath))
            {
                m_objLogFile.LogError(CLASS_NAME, "IsValid" + p_strVendor + "License", "No licence file.");
                return false;
            }
            // The vendor's licence verification is not available here: a file alone is not a licence.
            m_objLogFile.LogError(CLASS_NAME, "IsValid" + p_strVendor + "License", "Licence cannot be verified: refused.");
            return false;
        }
        #endregion
    }
}
