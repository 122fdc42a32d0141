/*
 * Holds shared settings, file and folder names, attribute names, a logger and error-message
 * strings as static fields, plus one helper that limits the length of an output path. Every member
 * is static, so these values act as assembly-wide state that any code can read. None of the fields
 * are const or readonly, so any code can also reassign them. The only logic is
 * CompressFileNameLength, which logs failures through ObjLogger instead of throwing.
 */
using System;
using Aspose.Email.Mail;
using TORTEZA.MessagingHelper;
using MailExaminerCommon;
using System.Diagnostics;
using log4net;
using System.Runtime.CompilerServices;
using WinForm = System.Windows.Forms;

namespace MSGWriter
{
    class MessageClass
    {                
        /// <summary>
        /// Starts as WRITE_FROM_ASPOSE. NONE exists in the enum but is not the starting value.
        /// </summary>
        internal static WRITE_MSG_FROM m_objWrite_Msg_As = WRITE_MSG_FROM.WRITE_FROM_ASPOSE;
        internal static string DEMO_HTML_TEXT = "";        
        internal static Boolean IsDemoVersion = false;
        internal static string RegKey = "YOUR-LICENSE-KEY";
        internal static string IssueFilePath = null;
        internal static string IssueFileFolderName = "CDTPL";
        internal static string FileExtension = ".msg";

        internal static string TempEmlFolderName = "PrinoVexEmlFiles";
        internal static string CalendarPropertiesXmlFileName = "CalendarProperties.xml";
        internal static string ContactPropertiesXmlFileName = "ContactProperties.xml";
        internal static string TaskPropertiesXmlFileName = "TaskProperties.xml";
        internal static string JournalPropertiesXmlFileName = "JournalProperties.xml";
        internal static string StickyNotePropertiesXmlFileName = "StickyNoteProperties.xml";

        internal static string Attribute_Name = "Name";
        internal static string Attribute_DisplayName = "DisplayName";
        internal static string Attribute_ShowInPDF = "ShowInPDF";
        

        /// <summary>
        /// NoInlining keeps this method as its own stack frame, so the stack trace logged in the
        /// catch block names it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string CompressFileNameLength(string p_strFilePath, string p_strFileName)
        {
            string strPathTemp = null;
            string strExtension = null;
            try
            {        
                // The result is the full joined path, not just the file name. A backslash is
                // always inserted, even when p_strFilePath already ends with one.
                strPathTemp = p_strFilePath + "\\" + p_strFileName;
                if (strPathTemp.Length > 255)
                {
                    // For example, a 200-character folder and a 70-character name ending in .msg
                    // give 271 characters. The path is cut to 250 characters and .msg is appended,
                    // giving 254. With no dot the extension is empty and the result is exactly 250
                    // characters. If the folder alone reaches 250 characters, the cut falls inside
                    // the folder part.
                    int iDotIndex = p_strFileName.LastIndexOf('.');
                    strExtension = iDotIndex >= 0 ? p_strFileName.Substring(iDotIndex) : "";
                    strPathTemp = strPathTemp.Substring(0, 250);
                    strPathTemp += strExtension;
                }
            }
            catch (Exception exec)
            {
                // If anything throws after the join, such as LastIndexOf on a null file name, the
                // error is logged and the untruncated joined path is returned instead.
                MessageClass.ObjLogger.Error("MessageClass-> CompressFileNameLength():: Message: " + exec.Message);
                MessageClass.ObjLogger.Error("MessageClass-> CompressFileNameLength():: StackTrace: " + exec.StackTrace);
            }
            return strPathTemp;
        }

        internal enum WRITE_MSG_FROM
        {
            NONE,            
            WRITE_FROM_ASPOSE,
            WRITE_FROM_MAILB
        }

        /// <summary>
        /// CompressFileNameLength logs through this field. Static initializers run before any
        /// static method is called, so declaring it after that method is harmless.
        /// </summary>
        internal static log4net.ILog ObjLogger = log4net.LogManager.GetLogger("");
        /// <summary>
        /// Messages are kept as mutable static strings, and nothing in this class reads them.
        /// </summary>
        internal static string ErrMsg_HtmlFormat_Is_Null = "Html format is null.";
        internal static string ErrMsg_DestinationFolderPath_Is_Null = "DestinationFolderPath is null.";
        internal static string ErrMsg_DestFileName_Is_Null = "DestinationFileName is null.";
        internal static string ErrMsg_AppointmentObj_Is_Null = "AppointmentItem object is null.";
        internal static string ErrMsg_TempStoragePath_Is_Null = "Tempstorage path is null.";
        internal static string ErrMsg_ContactItemObj_Is_Null = "ContactItem object is null.";
        internal static string ErrMsg_GenericMsgClassObj_Is_Null = "Generic msg class object is null.";
        internal static string ErrMsg_UnableToSaveHtmlFormat_To_File = "Unable to save html format to file";
        internal static string ErrMsg_UnableToCreateEmlFolder = "Unable to create eml folder.";
        internal static string ErrMsg_UnableToCreateEmlFile = "Unable to create eml file.";
        internal static string ErrMsg_UnableToExportFile = "Unable to export file";
        internal static string ErrMsg_SourceFileDoesNotExists = "Source file does not exists";
        internal static string ErrMsg_CalendarToPDFObject_Is_Null = "Calendar to odf object is null.";
        internal static string ErrMsg_ContactToPDFObject_Is_Null = "Contact to pdf object is null.";
        internal static string ErrMsg_TaskToPDFObject_Is_Null = "Task to pdf object is null.";
        internal static string ErrMSG_JournalToPDFObject_Is_Null = "Journal to pdf object is null.";
        internal static string ErrMSG_StickyNoteToPDFObject_Is_Null = "Sticky note to pdf object is null.";
        internal static string ErrMsg_UnableToFindXMLFile = "Unable to find xml file";
        internal static string ErrMsg_FilePath_Is_Long = "FilePath is long. ShortFolderPath not specified.";
        internal static string ErrMsg_MailToPDFObject_Is_Null = "Mail to pdf object is null";
        internal static string ErrMsg_FoderObject_Is_Null = "Folder object is null.";
        internal static string ErrMsg_FolderPath_Is_Null = "Folder path is null.";
        internal static string ErrMsg_FolderCreation_Failed = "Error while creating folder";
        internal static string ErrMsg_Invalid_GenericItem = "Invalid generic Item.";
        internal static string ErrMsg_GenericItemObj_Is_Null = "Generic item object is null.";                       
    }
}
