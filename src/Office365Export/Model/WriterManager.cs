using TORTEZA.MailExaminerCommon;
using log4net;
using Office365Adapter;
using Office365Export.Classes;
using Office365Export.Model;
using Office365Export.View;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using TORTEZA.MailExaminerDetails;
using DotNetBarInternalWorker;
using MailExaminer.ViewSetting;
using MailExaminer.Model;
using System.Windows.Forms;
using System.Reflection;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.WriterManager;

namespace Office365Export.Model
{
    /// <summary>
    /// This class is used to get the appropriate writer according to user selection.
    /// The writer assembly named in the writer XML file is loaded and the methods 
    /// defined in the interface IWriter become available for writing mails.
    /// </summary>
    class WriterManager
    {
        string CLASS_NAME = "WriterManager";

        public static ILog m_objLogFile = LogManager.GetLogger("WriterManager");
        public IWriter m_WriterObj = null;
        public IWriter m_vCardWriterObj = null;
        public string m_strDestFolderPath = "";

        /// <summary>
        /// This delegate is fired when drive is full and user is exporting mails 
        /// to some other drive. On getting this event, you should take some 
        /// suitable action like stop
        /// the operation and inform user that
        /// export operation was not successful 
        /// </summary>
        public delegate void ExportDriveFull();


       /// <summary>
        /// This delegate is fired when export operation is not successful. There may 
        /// be multiple reason for a failure for example, data file (to which you are 
        /// exporting) may be full etc.
        /// </summary>
        /// <param name="p_objItemInfo"></param>
        public delegate void ExportFailure(ItemInfo p_objItemInfo);

        /// <summary>
        /// Occurs when export operation is not successful
        /// </summary>
        public event ExportFailure eveExportFailure;


        /// <summary>
        /// Occurs when export destination drive is full
        /// </summary>
        public event ExportDriveFull eveExportDriveFull;

        /// <summary>
        /// Initializes a new instance of WriterManager class
        /// </summary>
        public WriterManager()
        {
        }


        #region IMethods
        /// <summary>
        /// This is a generic method to get a writer. The specific WriterManager should implement
        /// this as per their requirement.
        /// </summary>
        /// <param name="p_objParams">contains the writer parameters say ProgressInfo</param>
        /// <param name="p_TargetType">Type of the system to which you want to make mail archive</param>
        /// <param name="p_Version">Version of the system to which you want to make mail archive</param>
        /// <returns></returns>
        public bool GetWriter(object[] p_objParams, string p_TargetType, string p_Version)
        {
            string FUNCTION_NAME = "GetWriter";
            string m_strFactoryClass = null;
            string m_strDllName = null;
            string m_strDllPath = null;
            bool m_blnResult = false;
            try
            {
                GetClassNameFromWriterXMLFile(p_TargetType, out m_strFactoryClass, out m_strDllName, p_Version);
                // The writer DLL is resolved beside the executing assembly, not against the
                // working directory. With no matching XML entry the DLL name is empty, so the path
                // is that directory itself.
                m_strDllPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), m_strDllName);
                // m_WriterObj is overwritten here. ReleaseWriter releases only the object held at
                // the time it runs.
                m_WriterObj = CreateWriter(m_strFactoryClass, m_strDllPath, p_objParams);

                if (m_WriterObj != null)
                {
                    m_blnResult = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return m_blnResult;
        }

        /// <summary>
        /// Same lookup and creation as GetWriter, but the result goes to m_vCardWriterObj. A mail
        /// writer and a vCard writer can therefore be held together, and both forward their events
        /// through this manager.
        /// </summary>
        public bool GetVCardWriter(object[] p_objParams, string p_TargetType, string p_Version)
        {
            string FUNCTION_NAME = "GetWriter";
            string m_strFactoryClass = null;
            string m_strDllName = null;
            string m_strDllPath = null;
            bool m_blnResult = false;
            try
            {
                GetClassNameFromWriterXMLFile(p_TargetType, out m_strFactoryClass, out m_strDllName, p_Version);
                m_strDllPath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), m_strDllName);
                m_vCardWriterObj = CreateWriter(m_strFactoryClass, m_strDllPath, p_objParams);

                if (m_vCardWriterObj != null)
                {
                    m_blnResult = true;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return m_blnResult;
        }

        /// <summary>
        /// Get the writer object for the specified Class, Dll path and params
        /// </summary>
        /// <param name="p_FactoryClass"></param>
        /// <param name="p_DllPath"></param>
        /// <param name="p_WriterParams"></param>
        /// <returns></returns>
        private IWriter CreateWriter(string p_FactoryClass, string p_DllPath, object[] p_WriterParams)
        {
            string FUNCTION_NAME = "CreateWriter";
            IWriter m_WriterObj = null;
            TORTEZA.WriterManager.WriterManager m_objWriterManager = null;
            try
            {
                m_objWriterManager = new TORTEZA.WriterManager.WriterManager();
                // If the factory's object does not implement IWriter, the cast throws; the error
                // is logged and null is returned.
                m_WriterObj =(IWriter) m_objWriterManager.GetWriter(p_DllPath, p_FactoryClass, p_WriterParams);
                if (m_WriterObj != null)
                {
                    // Detaching before attaching leaves at most one copy of each handler on the
                    // writer. If the factory hands back an instance that is already wired, a
                    // drive-full or failure is then forwarded once, not twice.
                    m_WriterObj.OnExportDriveFull -= new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);
                    m_WriterObj.OnExportDriveFull += new TORTEZA.Writer.ExportDriveFull(f_objWriter_OnExportDriveFull);

                    m_WriterObj.OnExportFailure -= new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                    m_WriterObj.OnExportFailure += new TORTEZA.Writer.ExportFailure(f_objWriter_OnExportFailure);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            return m_WriterObj;
        }

        /// <summary>
        /// OnExportFailure event handler
        /// </summary>
        /// <param name="p_objItemInfo"></param>
        private void f_objWriter_OnExportFailure(ItemInfo p_objItemInfo)
        {
            string FUNCTION_NAME = "f_objWriter_OnExportFailure";
            try
            {
                // Subscriber exceptions are caught and logged here, so they never propagate back
                // into the writer that raised the event.
                if (eveExportFailure != null)
                    eveExportFailure(p_objItemInfo);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// OnExportDriveFull event handler
        /// </summary>
        private void f_objWriter_OnExportDriveFull()
        {
            string FUNCTION_NAME = "f_objWriter_OnExportDriveFull";
            try
            {
                if (eveExportDriveFull != null)
                    eveExportDriveFull();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        #endregion

        #region IHelper methods
        /// <summary>
        /// Name-only lookup; the first entry whose name matches case-insensitively wins. Both
        /// outputs stay "" if the file is missing, decrypts to nothing, has no match, or fails to
        /// parse.
        /// </summary>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName)
        {
            p_FactoryClassName = "";
            p_DllName = "";
            FileProtection m_objFileProtection = null;
            XmlDocument m_objXmlDocument = null;
            XmlNodeList m_objNodeList = null;
            try
            {
                // The writer list lives in the "XML" subfolder beside the assembly and is read
                // encrypted. It is decrypted in memory before parsing.
                string m_strXMLFilepath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "XML", ResourceFile.WRITER_XML_NAME);
                if (File.Exists(m_strXMLFilepath))
                {
                    m_objFileProtection = new FileProtection();
                    string m_strDecryptedFileInnerTxt = m_objFileProtection.DecryptXMLFile(m_strXMLFilepath);
                    if (!string.IsNullOrEmpty(m_strDecryptedFileInnerTxt))
                    {
                        m_objXmlDocument = new XmlDocument();
                        m_objXmlDocument.LoadXml(m_strDecryptedFileInnerTxt);
                        m_objNodeList = m_objXmlDocument.GetElementsByTagName(ResourceFile.WRITER_XML_TAG_NAME);
                        foreach (XmlNode node in m_objNodeList)
                        {
                            // Entries missing the name, DLL or class attribute are skipped
                            // silently rather than treated as errors.
                            if (node != null && node.Name.ToLower() == ResourceFile.WRITER_XML_TAG_NAME.ToLower() && node.Attributes[Common.RdrWriXMlAttributes.Name] != null && node.Attributes[Common.RdrWriXMlAttributes.Dll] != null && node.Attributes[Common.RdrWriXMlAttributes.ClassName] != null)
                            {
                                if (node.Attributes[Common.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                                {
                                    p_FactoryClassName = node.Attributes[Common.RdrWriXMlAttributes.ClassName].Value; ;
                                    p_DllName = node.Attributes[Common.RdrWriXMlAttributes.Dll].Value;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", ex);
            }
        }

        /// <summary>
        /// Same lookup as the overload above, with a version filter. A null or empty p_Version
        /// falls back to matching on name alone.
        /// </summary>
        public void GetClassNameFromWriterXMLFile(string p_WriterName, out string p_FactoryClassName, out string p_DllName, string p_Version)
        {
            p_FactoryClassName = "";
            p_DllName = "";
            FileProtection m_objFileProtection = null;
            XmlDocument m_objXmlDocument = null;
            XmlNodeList m_objNodeList = null;
            try
            {
                string m_strXMLFilepath = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "XML", ResourceFile.WRITER_XML_NAME);
                if (File.Exists(m_strXMLFilepath))
                {
                    m_objFileProtection = new FileProtection();
                    string m_strDecryptedFileInnerTxt = m_objFileProtection.DecryptXMLFile(m_strXMLFilepath);
                    if (!string.IsNullOrEmpty(m_strDecryptedFileInnerTxt))
                    {
                        m_objXmlDocument = new XmlDocument();
                        m_objXmlDocument.LoadXml(m_strDecryptedFileInnerTxt);
                        m_objNodeList = m_objXmlDocument.GetElementsByTagName(ResourceFile.WRITER_XML_TAG_NAME);
                        foreach (XmlNode node in m_objNodeList)
                        {
                            if (node != null && node.Name.ToLower() == ResourceFile.WRITER_XML_TAG_NAME.ToLower() && node.Attributes[Common.RdrWriXMlAttributes.Name] != null && node.Attributes[Common.RdrWriXMlAttributes.Dll] != null && node.Attributes[Common.RdrWriXMlAttributes.ClassName] != null)
                            {
                                if (!string.IsNullOrEmpty(p_Version)) // take version only if version is avail
                                {
                                    // Name and version must both match, case-insensitively. The
                                    // first such entry is used.
                                    if (node.Attributes[Common.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower() && node.Attributes[Common.RdrWriXMlAttributes.Version].Value.ToLower() == p_Version.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[Common.RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[Common.RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                                else // take name only
                                {
                                    if (node.Attributes[Common.RdrWriXMlAttributes.Name].Value.ToLower() == p_WriterName.ToLower())
                                    {
                                        p_FactoryClassName = node.Attributes[Common.RdrWriXMlAttributes.ClassName].Value;
                                        p_DllName = node.Attributes[Common.RdrWriXMlAttributes.Dll].Value;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->GetClassNameFromWriterXMLFile: ", ex);
            }
        }

        #endregion

        /// <summary>
        /// Releases the writer assembly resources. 
        /// </summary>
        public void ReleaseWriter()
        {
            string FUNCTION_NAME = "Release";
            try
            {
                // Only the mail writer is released here. Setting the field to null makes a second
                // call do nothing.
                if (m_WriterObj != null)
                {
                    m_WriterObj.Release();
                    m_WriterObj = null;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
        }
        /// <summary>
        /// This function is used to create folders under the destination folder in which mails are to 
        /// be saved
        /// It maintains the same folder structure that was present in the mailbox 
        /// by splitting the folder path of the folder object and creating each 
        /// sub folder under destination folder
        /// </summary>
        /// <param name="p_strDestFolderPath">Destination folder path</param>
        /// <param name="p_objFolder">Source folder</param>
        /// <returns></returns>
        public bool AddFolder(string p_strDestFolderPath, Folder p_objFolder)
        {
            string FUNCTION_NAME = "CreateFolder";
            bool m_FolderCreated = false;
            string[] m_strDirList = null;
            string p_FolderList = "";
            char[] m_delimitersInFolder;
            string m_strFolderName = "";
            try
            {
                // A null folder returns false without logging.
                if (p_objFolder == null)
                    return m_FolderCreated;

                // A null or empty folder path creates nothing and returns false.
                if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                {
                    //If long path
                    if ((p_strDestFolderPath + p_objFolder.m_folderPath).Length > 248)
                    {
                        CreateFolder(p_strDestFolderPath, Common.LONGFOLDERPATH, out m_FolderCreated);
                        return m_FolderCreated;
                    }
                    else
                    {
                        m_delimitersInFolder = new char[] { '\\' };
                        // Outer backslashes are trimmed and empty entries are dropped, so
                        // "\Inbox\\Sub\" splits into "Inbox" and "Sub" with no empty folder names.
                        p_FolderList = p_objFolder.m_folderPath.Trim(new Char[] { '\\' });
                        m_strDirList = p_FolderList.Split(m_delimitersInFolder, StringSplitOptions.RemoveEmptyEntries);

                        // The destination is normalised to exactly one trailing separator, whether
                        // or not the caller supplied one.
                        p_strDestFolderPath = p_strDestFolderPath.TrimEnd(new Char[] { '\\' }) + Path.DirectorySeparatorChar;

                        for (int i = 0; i < m_strDirList.Length; i++)
                        {
                            // Cleaning is done per segment. Two source names that differ only in
                            // removed characters therefore map to the same destination folder.
                            m_strFolderName = Common.RemoveInvalidCharsFromFileName(m_strDirList[i]);
                            // Each returned path becomes the parent of the next segment, so the
                            // mailbox hierarchy is rebuilt one level at a time. Example:
                            // "D:\Export\" with "Inbox\Sub" gives "D:\Export\Inbox\Sub".
                            // m_FolderCreated ends up holding the outcome of the last level only.
                            p_strDestFolderPath = CreateFolder(p_strDestFolderPath, m_strFolderName, out m_FolderCreated);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            finally
            {
                m_strDirList = null;
                m_strFolderName = null;
                p_FolderList = null;
            }
            return m_FolderCreated;
        }
        /// <summary>
        /// For internal use only. To create folder with a specified name
        /// at a specified path
        /// </summary>
        /// <param name="p_strPathToCreateFolderIn">Path of the folder, 
        /// in which you want to create new folder</param>
        /// <param name="p_strFolderName">Name of the folder, you want to create</param>
        /// <param name="p_FolderCreated">(OUT)Tells if the folder was 
        /// actually created, If you are tring to create a folder with same 
        /// name, same parent path, 
        /// the already created physical location will be returned</param>
        /// <returns>Path of the newly created folder</returns>
        private string CreateFolder(string p_strPathToCreateFolderIn, 
            string p_strFolderName, out bool p_FolderCreated)
        {
            string FUNCTION_NAME = "CreateFolder";
            string m_strFolderPath = "";
            p_FolderCreated = false;
            try
            {
                m_strFolderPath =System.IO.Path.Combine(p_strPathToCreateFolderIn, p_strFolderName);
                if (!Directory.Exists(m_strFolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(m_strFolderPath);
                        p_FolderCreated = true;
                    }
                    catch (Exception ex)
                    {
                        // Drive-full is recognised only by this message text. Any other creation
                        // failure is just logged, and p_FolderCreated stays false.
                        if (ex.Message.Contains("There is not enough space on the disk"))
                        {
                            RaiseDriveFullException();
                        }
                        m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                        m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
                    }
                }
                else
                    p_FolderCreated = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            // The combined path is returned even when creation failed. AddFolder therefore keeps
            // building the next levels under it.
            return m_strFolderPath;
        }

        /// <summary>
        /// For internal use only. To raise event on Export Drive full
        /// </summary>
        private void RaiseDriveFullException()
        {
            // Subscriber exceptions are swallowed, so a drive-full notification cannot abort
            // folder creation.
            try
            {
                if (eveExportDriveFull != null)
                    eveExportDriveFull();
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// This function moves the EML file of a mail into the destination folder
        /// </summary>
        /// <param name="p_objMail">Mail object which holds the path of its EML file</param>
        /// <param name="p_strDestFolderPath"></param>
        /// <param name="p_strFileNameWithoutExt"></param>
        /// <returns></returns>
        public bool ConvertMailToEML(Mail p_objMail, string p_strDestFolderPath, string p_strFileNameWithoutExt)
        {
            string FUNCTION_NAME = "ConvertMailToEML";
            bool eml_created = false;
            string m_fileToMove = "";
            try
            {
                p_strFileNameWithoutExt = Common.RemoveInvalidCharsFromFileName(p_strFileNameWithoutExt);
                m_fileToMove = Path.Combine(p_strDestFolderPath, p_strFileNameWithoutExt + ".eml");
                // FOR LONG FILE PATH
                m_fileToMove = Common.GetShortFilePathIfExceedsLongPath(m_fileToMove);
                // The EML is moved, not copied, so after success it is no longer at
                // m_strEMLFilePath. File.Move throws when the target file already exists, so a
                // repeated name in one folder returns false.
                File.Move(p_objMail.m_strEMLFilePath, m_fileToMove);
                eml_created = true;
            }
            catch (Exception ex)
            {
                // Drive-full is reported to subscribers as well as being logged. Every other
                // failure is only logged and shows up as a false return.
                if (ex.Message.Contains("There is not enough space on the disk"))
                {
                    if (eveExportDriveFull != null)
                    {
                        eveExportDriveFull();
                    }
                }
                m_objLogFile.Error(CLASS_NAME + "->" + FUNCTION_NAME + ": " + ex.Message);
                m_objLogFile.Error("Stack Trace : " + ex.StackTrace);
            }
            finally
            {
                m_fileToMove = null;
            }
            return eml_created;
        }
    }
}
