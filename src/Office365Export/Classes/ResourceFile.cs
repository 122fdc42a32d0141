/*
 * Returns every string the program shows by looking it up by key in its embedded resources each
 * time one is read. Each property passes its own name as the key to GetString, which creates the
 * resource manager on first use if none was assigned and reads in the culture held in
 * m_strLanguage. Nothing is cached, so changing m_strLanguage or ResourceStrManager affects every
 * later read. A failed lookup is logged and gives an empty string, never an exception.
 */
using System;
using System.Reflection;
using log4net;

namespace Office365Export.Classes
{
    /// <summary>
    /// The program's strings. Each is read, when it is asked for, through ClassResourceManager from the
    /// program's embedded string resource (Office365Export.Office365Export.resources; the key is the member's name).
    /// </summary>
    public static class ResourceFile
    {
        #region Data Members

        /// <summary>
        /// This is only the prefix of the log messages; the logger itself is the static field
        /// below.
        /// </summary>
        private static string CLASS_NAME = "ResourceFile";
        public static ILog m_objLogFile = LogManager.GetLogger("ResourceFile");

        /// <summary>Base name of the embedded string resource.</summary>
        public const string RESOURCE_BASE_NAME = "Office365Export.Office365Export";

        /// <summary>Culture the strings are read in.</summary>
        public static string m_strLanguage = "en-US";

        /// <summary>The resource manager the strings are read through (set by MainForm at start).</summary>
        public static PelneFen.ClassResourceManager ResourceStrManager;

        #endregion

        #region Read

        /// <summary>
        /// Reads one string; builds the resource manager over this assembly if none was set yet.
        /// </summary>
        public static string GetString(string p_strKey)
        {
            try
            {
                // If MainForm has not assigned a manager yet, one is built over this assembly with
                // the fixed base name, so the properties also work before the form has started.
                if (ResourceStrManager == null)
                    ResourceStrManager = new PelneFen.ClassResourceManager(RESOURCE_BASE_NAME, Assembly.GetExecutingAssembly());
                // m_strLanguage is read on every call, so assigning another culture name changes
                // every string read after that.
                return ResourceStrManager.GetString(p_strKey, m_strLanguage);
            }
            catch (Exception ex)
            {
                // The key is logged with the error, and the empty result means a missing string
                // shows as blank text and does not stop the caller.
                m_objLogFile.Error(CLASS_NAME + "->GetString(" + p_strKey + "): " + ex.Message);
                return "";
            }
        }

        #endregion

        #region Product

        /// <summary>
        /// Each property looks its string up again on every read, so a value stored in a field
        /// keeps the culture that was current when it was read.
        /// </summary>
        public static string PRODUCT_NAME { get { return GetString("PRODUCT_NAME"); } }
        public static string PRODUCT_TITLE { get { return GetString("PRODUCT_TITLE"); } }
        public static string PRODUCT_VERSION { get { return GetString("PRODUCT_VERSION"); } }
        public static string YEAR { get { return GetString("YEAR"); } }

        #endregion

        #region Popups

        public static string CLOSE_APPLICATION_WARNING { get { return GetString("CLOSE_APPLICATION_WARNING"); } }
        public static string DEMO_VERSION_LIMITATION { get { return GetString("DEMO_VERSION_LIMITATION"); } }
        public static string EXPORT_COMPLETED { get { return GetString("EXPORT_COMPLETED"); } }
        public static string EXPORT_REPORT_SAVED_SUCCESSFULLY { get { return GetString("EXPORT_REPORT_SAVED_SUCCESSFULLY"); } }
        public static string DISK_FULL_ERROR { get { return GetString("DISK_FULL_ERROR"); } }
        public static string LOGIN_FAILED_MESSAGE { get { return GetString("LOGIN_FAILED_MESSAGE"); } }
        public static string ENTER_CREDENTIALS { get { return GetString("ENTER_CREDENTIALS"); } }
        public static string SELECT_ATLEAST_ONE_FOLDER { get { return GetString("SELECT_ATLEAST_ONE_FOLDER"); } }
        public static string SELECT_ATLEAST_ONE_USER { get { return GetString("SELECT_ATLEAST_ONE_USER"); } }
        public static string INVALID_DATE_RANGE { get { return GetString("INVALID_DATE_RANGE"); } }

        #endregion

        #region Status

        public static string COMPLETED { get { return GetString("COMPLETED"); } }
        public static string INPROGRESS { get { return GetString("INPROGRESS"); } }
        public static string STOPPED { get { return GetString("STOPPED"); } }
        public static string NETWORK_NOT_AVAILABLE { get { return GetString("NETWORK_NOT_AVAILABLE"); } }
        public static string DRIVE_FULL { get { return GetString("DRIVE_FULL"); } }
        public static string LOGIN_FAILED { get { return GetString("LOGIN_FAILED"); } }

        #endregion

        #region Validation

        public static string SELECT_ATLEAST_ONE_CATEGORY { get { return GetString("SELECT_ATLEAST_ONE_CATEGORY"); } }
        public static string SELECT_VALID_DATE_FILTER { get { return GetString("SELECT_VALID_DATE_FILTER"); } }
        public static string SELECT_DESTINATION_FOLDER { get { return GetString("SELECT_DESTINATION_FOLDER"); } }
        public static string SELECT_VALID_DESTINATION_FOLDER { get { return GetString("SELECT_VALID_DESTINATION_FOLDER"); } }
        public static string ACCESS_DENIED { get { return GetString("ACCESS_DENIED"); } }
        public static string ENTER_SPLIT_VALUE { get { return GetString("ENTER_SPLIT_VALUE"); } }
        public static string SELECT_NAMING_CONVENTIONS { get { return GetString("SELECT_NAMING_CONVENTIONS"); } }

        #endregion

        #region Reader / writer lists and folders

        /// <summary>
        /// The names of the reader and writer lists and their XML tags also come from the resource
        /// data, so changing those entries changes what is looked up on disk.
        /// </summary>
        public static string READER_XML_NAME { get { return GetString("READER_XML_NAME"); } }
        public static string READER_XML_TAG_NAME { get { return GetString("READER_XML_TAG_NAME"); } }
        public static string WRITER_XML_NAME { get { return GetString("WRITER_XML_NAME"); } }
        public static string WRITER_XML_TAG_NAME { get { return GetString("WRITER_XML_TAG_NAME"); } }
        public static string TEMP_FOLDER_NAME { get { return GetString("TEMP_FOLDER_NAME"); } }
        /// <summary>
        /// Folder names come from the resources as well, so they follow the strings of the current
        /// resource data.
        /// </summary>
        public static string EXPORTREPORT_FOLDER_NAME { get { return GetString("EXPORTREPORT_FOLDER_NAME"); } }

        #endregion
    }
}
