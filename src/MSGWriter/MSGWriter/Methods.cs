/*
 * Helper routines for turning mail and contact items into MSG files. They build destination paths
 * that are unique and short enough, convert a temporary EML file to MSG with MailBee, and build
 * temporary EML files with Chilkat or MailBee. They also render item properties as HTML table
 * rows. ConvertMailToMSG and ConvertContactToMSG drive an export: they validate, derive a path
 * through GetShortFilePathIfExceedsLongPath, convert, and retry once with the file forced into the
 * issue folder. Paths over 254 characters are trimmed or moved, which overwrites the static
 * MessageClass.IssueFilePath. Most methods log failures through MessageClass.ObjLogger and return
 * null or false instead of rethrowing, and disk-full conditions raise eDriveFullInfo.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;
using MailBee.Mime;
using MailBee.Outlook;
using System.Xml;
using System.Threading;
using Chilkat;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Itenso.Rtf;
using Itenso.Rtf.Support;
using Itenso.Rtf.Converter.Html;
using MessagingHelper = TORTEZA.MessagingHelper;
using MessagingItems = TORTEZA.SysMessagingItems;
using MailExaminer = TORTEZA.MailExaminerCommon;
using MailWriter = TORTEZA.Writer;
using DateTimeExtensions = TORTEZA.MailExaminerCommon.DateTimeExtensions;
namespace MSGWriter
{
    /// <summary>
    /// One instance carries the shared state these helpers use: m_Lock guards name probing in
    /// GetNewFileName, and m_objAutoReset is the wait handle used by the low-space branch of
    /// ConvertEmlToMSG. Handlers of both events run on the thread doing the export, except in that
    /// low-space branch, which raises eDriveFullInfo from a newly started thread.
    /// </summary>
    internal class Methods
    {
        #region Events

        /// <summary>
        /// Delegate to hadle the export drive full info.
        /// </summary>
        public delegate void ExportDriveFullInfo();

        /// <summary>
        /// Event raised whenever the destination drive runs out of space.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Raised only by ConvertMailToMSG, after a file was created under a path that
        /// GetShortFilePathIfExceedsLongPath shortened or relocated. The ExportFileInfo argument
        /// carries the requested path and the path actually used. ConvertContactToMSG never raises
        /// it.
        /// </summary>
        public event MailWriter.ExportFileNameChanged eOnLongPathToExport;
        #endregion
        #region data members
        /// <summary>
        /// Instance lock taken by GetNewFileName. It serialises name probing only among calls made
        /// through the same Methods object.
        /// </summary>
        object m_Lock;
        /// <summary>
        /// Created unsignalled in the constructor. ConvertEmlToMSG blocks on it after starting the
        /// drive-full notification thread, so some outside code must call Set on this public field
        /// before that export can continue. Being auto-reset, one Set releases a single waiter.
        /// </summary>
        public System.Threading.AutoResetEvent m_objAutoReset;
        public static object m_objLock = new object();
        #endregion
        #region constructor
        /// <summary>
        /// Every construction re-runs log4net XML configuration from the application configuration
        /// file. Each new instance therefore reapplies the logging setup before any method here
        /// logs through MessageClass.ObjLogger.
        /// </summary>
        public Methods()
        {
            m_Lock = new Object();
            
            //Configure the logger from the application configuration.
            log4net.Config.XmlConfigurator.Configure();

            //To create a synchronise event.
            m_objAutoReset = new AutoResetEvent(false);
        }
        #endregion

        /// <summary>
        /// This Method is used to create a file.
        /// </summary>
        /// <param name="FilePath"> file path to save the file.</param>
        /// <param name="Contents"> contents to be written to the file.</param>
        /// <param name="OverwriteFileIfExists"></param>
        internal void CreateFile(string FilePath, string Contents, bool OverwriteFileIfExists)
        {
            // Errors such as a missing folder or denied access are only logged here. The caller
            // gets no return value or exception, so it has to check File.Exists itself if it needs
            // to know whether the file was written.
            try
            {
                // With overwriting off, an existing file is left untouched and the call silently
                // does nothing. File.WriteAllText writes the text as UTF-8 without a byte order
                // mark and replaces any previous content.
                if (!OverwriteFileIfExists)
                {
                    if (!File.Exists(FilePath))
                    {
                        File.WriteAllText(FilePath, Contents);
                    }
                }
                else
                {
                    File.WriteAllText(FilePath, Contents);
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFile :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            finally
            {
                FilePath = null;
                Contents = null;
            }
        }

        /// <summary>
        /// This method is used id file already exist.
        /// </summary>
        /// <param name="DestinationFilePath">file path to do the operation.</param>
        /// <returns>If yes then first update the destination file path.</returns>
        public string GetNewFilePathIfFileAlreadyExists(string DestinationFilePath)
        {
            // Stays null if any step below throws. For example, a path without a directory
            // separator makes GetNewFileName return null, and the following Substring then
            // receives -1 and throws.
            string _returnFilePath = null;
            try
            {
                string _destFilePath = DestinationFilePath;
                // GetNewFileName returns only a file name such as 'a(2).msg', never a folder. The
                // folder part of the input is therefore cut off at the last separator and joined
                // back in front of the new name.
                string _newFileNameIfExists = GetNewFileName(_destFilePath);
                
                _returnFilePath = _destFilePath.Substring(0, _destFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                _returnFilePath = _returnFilePath + Path.DirectorySeparatorChar + _newFileNameIfExists;
                
                // Appending a '(n)' counter makes the path longer, so a path that was within the
                // 254-character limit tested by IsLongFilePath can exceed it once the counter is
                // added.
                bool _longFilePathFound = IsLongFilePath(_returnFilePath);
                
                if (_longFilePathFound)
                {
                    // The name is cut by exactly the number of characters the path grew, taken
                    // from the end of the base name while the extension is kept. The folder is
                    // then joined back.
                    _newFileNameIfExists = TrimNCharsInFileName(_newFileNameIfExists,_returnFilePath.Length - _destFilePath.Length);
                    _returnFilePath = _destFilePath.Substring(0, _destFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                    _returnFilePath = _returnFilePath + Path.DirectorySeparatorChar + _newFileNameIfExists;
                    // Probing again is needed because the shortened name can itself match an
                    // existing file. The second result is again combined with the original folder.
                    _newFileNameIfExists = GetNewFileName(_returnFilePath);
                    _returnFilePath = _destFilePath.Substring(0, _destFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                    _returnFilePath = _returnFilePath + Path.DirectorySeparatorChar + _newFileNameIfExists;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("PDFManagerClass -> GetNewFilePathIfFileAlreadyExists :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            return _returnFilePath;
        }

        /// <summary>
        /// This Method is used to create the folder for files whose path had to be changed.
        /// </summary>
        /// <param name="ShortFolderPath">Path where to create the folder.</param>
        /// <param name="DestinationFilePath">Destination file path, whose folder is used if no short folder path is given.</param>
        /// <returns>Path of the folder.</returns>
        internal string CreateIssueFileFolder(string ShortFolderPath, string DestinationFilePath)
        {
            // Null is returned when directory creation fails. A disk-full IOException additionally
            // raises eDriveFullInfo, while other IOExceptions are dropped without a log entry;
            // other exception types are logged below.
            string _returnValue = null;
            try
            {
                // Without a short folder, the file's own folder is used and no issue folder is
                // created. For 'C:\out\a.msg' the result is 'C:\out'.
                if (string.IsNullOrEmpty(ShortFolderPath))
                {
                    ShortFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                }
                else
                {
                    //Code to check if folder named as FileWithOtherNameFolder is already available or not
                    //If not then create a new folder
                    if (!Directory.Exists(ShortFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + MessageClass.IssueFileFolderName))
                    {
                        // Trailing separators are trimmed before the folder name is appended. This
                        // way 'D:\short\' and 'D:\short' both lead to the same subfolder named by
                        // MessageClass.IssueFileFolderName.
                        Directory.CreateDirectory(ShortFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + MessageClass.IssueFileFolderName);
                        ShortFolderPath = Path.Combine(ShortFolderPath, MessageClass.IssueFileFolderName);
                    }
                    else
                    {
                        //If FileWithOtherNameFolder is already available.
                        ShortFolderPath = Path.Combine(ShortFolderPath, MessageClass.IssueFileFolderName);
                    }

                }
                _returnValue = ShortFolderPath;
            }
            catch (IOException ioEx)
            {
                // A disk-full condition is recognised only by this exact message text. An
                // IOException with any other message text leaves the event unraised and the result
                // null.
                if (ioEx.Message.Contains("There is not enough space on the disk"))
                {
                    raiseEvent();
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateIssueFileFolder :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return _returnValue;

        }

        /// <summary>
        /// Thios method moves the file path exceeding long path limit to other folder leaving a short name behind.
        /// </summary>
        /// <param name="ShortFolderPath">Short folder path to move the file exceeding the limit.</param>
        /// <param name="FilePath">File path that is to be moved.</param>
        /// <param name="Extension">Extension of the file changed.</param>
        /// <returns></returns>
        private string ProcessLongPath(string ShortFolderPath, string FilePath, string Extension)
        {
            // Starts as the incoming path, so if any later step throws, the caller gets the
            // unchanged input back rather than null.
            string _origFilePath = FilePath;
            try
            {                
                
                //Keep the original and the changed file name.
                MailWriter.ExportFileInfo objFileInfo = new MailWriter.ExportFileInfo();
                objFileInfo.OriginalFileName = _origFilePath;                

                //checking for folder .
                ShortFolderPath = CreateIssueFileFolder(ShortFolderPath, _origFilePath);

                //Get file name.
                string msgFileName = FilePath.Substring(FilePath.LastIndexOf(Path.DirectorySeparatorChar) + 1).Trim();
                //Combining ShortFolderName with message file name that is to be saved.
                MessageClass.IssueFilePath = ShortFolderPath + Path.DirectorySeparatorChar + msgFileName;

                // Picks an unused name in the target folder, e.g. 'a(1).msg' when 'a.msg' is
                // already there. The static path is then updated to that unique name.
                String newMsgFileName = GetNewFileName(MessageClass.IssueFilePath);

                MessageClass.IssueFilePath = ShortFolderPath + Path.DirectorySeparatorChar + newMsgFileName;
                String msgFileName_wthout_ext = GetFileNameWithoutExtension(newMsgFileName);

                // The unique base name is joined with the caller's extension (the dot included).
                // If the result still exceeds 254 characters, GetShortFilePath trims the base
                // name.
                _origFilePath = GetShortFilePath(ShortFolderPath, msgFileName_wthout_ext, Extension);
                objFileInfo.ChangedFileName = _origFilePath;
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            return _origFilePath;
        }

        /// <summary>
        /// this method gets the file name without extension from a given file path.
        /// </summary>
        /// <param name="FilePath">File path from which the file name should be extracted.</param>
        /// <returns></returns>
        internal string GetFileNameWithoutExtension(string FilePath)
        {
            // Null or empty input returns null without logging.
            string _fileName = null;
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    // Only the last path segment is examined, so a dot in a folder name is
                    // ignored: 'C:\a.b\file' gives 'file'. Only the last extension is dropped, so
                    // 'C:\x\b.c.msg' gives 'b.c'.
                    _fileName = FilePath.Substring(FilePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                    if (_fileName.Contains("."))
                    {
                        _fileName = _fileName.Substring(0, _fileName.LastIndexOf('.'));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetFileNameWithoutExtension :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return _fileName;
        }

        /// <summary>
        /// This Method is used to get the file path of the file that is at long path.
        /// </summary>
        /// <param name="ShortFolderPath">Folder where the file is to be saved.</param>
        /// <param name="FileNameWithoutExtension">Name of the file without extension.</param>
        /// <param name="FileExtension">Extension of the file.</param>
        /// <returns>Shortened file path.</returns>
        internal string GetShortFilePath(string ShortFolderPath,string FileNameWithoutExtension, string FileExtension)
        {
            // Returns folder, base name and extension joined, trimming the base name only when the
            // full path is over 254 characters. If Path.Combine throws on invalid input, the error
            // is logged and null is returned.
            string _shortFilePath = null;
            try
            {
                // The full candidate path, extension included, decides whether any trimming
                // happens. The loop below measures the path without the extension.
                String _tempFilePath = Path.Combine(ShortFolderPath, FileNameWithoutExtension + FileExtension);
                _shortFilePath = Path.Combine(ShortFolderPath, FileNameWithoutExtension);

                int _nameLength = FileNameWithoutExtension.Length;
                
                //EMLE file is considered at very long Short file path if it exceeds length more than 254
                if (_tempFilePath.Length > 254)
                {
                    //shrink the file name until the short file path is no longer than 242.
                    while (_shortFilePath.Length > 242)
                    {
                        // At least one name character is always kept. If the folder alone is too
                        // long, the loop stops here and the result can still exceed 254;
                        // GetShortFilePathIfExceedsLongPath re-checks it with IsLongFilePath.
                        if (_nameLength == 1)
                        {
                            break;
                        }
                        // Each pass cuts the original base name at the running _nameLength,
                        // instead of trimming the previous result.
                        _shortFilePath = Path.Combine(ShortFolderPath, FileNameWithoutExtension.Substring(0,(_nameLength-1)));
                        _nameLength = _nameLength - 1;
                    }
                }
                else
                {
                    // Paths within the limit return early with folder, name and extension joined
                    // and no trimming.
                    return _shortFilePath+FileExtension;
                }
                _shortFilePath = _shortFilePath + FileExtension;
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePath :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            finally
            {
                ShortFolderPath = null;
                FileNameWithoutExtension = null;
                FileExtension = null;
            }
            return _shortFilePath;

        }

        /// <summary>
        /// this method returns the short file path for the file requested to save which exceeds the max long file path.
        /// </summary>
        /// <param name="ShortFolderPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <param name="SaveFileDirectlyInShortFolderPath"></param>
        /// <param name="LongPath"></param>
        internal string GetShortFilePathIfExceedsLongPath(string ShortFolderPath, string DestinationFilePath, bool SaveFileDirectlyInShortFolderPath, out bool LongPath)
        {
            // LongPath is set true whenever the returned path was shortened or relocated.
            // ConvertMailToMSG uses it to decide whether to raise eOnLongPathToExport. A path that
            // only had folder names sanitised still reports false.
            LongPath = false;
            string _origDestFilePath = DestinationFilePath;
            string _fileName = null;
            string _extension = null;
            string _origFolderPath = null;

            try
            {              
                //checking file path should not be null
                if (!string.IsNullOrEmpty(_origDestFilePath))
                {
                    //When CreateAttachmentFolder option is not checked.
                    //That is Attachment are to be stored in one folder.
                    if (!SaveFileDirectlyInShortFolderPath)
                    {
                        //if complete folder hierarchy is valid.
                        if (CheckIfFolderIsPresent(ref DestinationFilePath))
                        {
                            // The path is split into folder, base name and extension with its dot,
                            // so that GetShortFilePath can trim only the base name.
                            _origFolderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf(Path.DirectorySeparatorChar));

                            _fileName = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);
                            _fileName = _fileName.Substring(0, _fileName.LastIndexOf('.'));

                            _extension = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                            //Check for the long file path
                            LongPath = IsLongFilePath(DestinationFilePath);

                            if (LongPath)
                            {
                                // First attempt keeps the file in its own folder with a trimmed
                                // base name.
                                string _tempname = GetShortFilePath(_origFolderPath, _fileName, _extension);
                                //Check for long path
                                if (IsLongFilePath(_tempname))
                                {
                                    if (!string.IsNullOrEmpty(ShortFolderPath))
                                    {
                                        DestinationFilePath = ProcessLongPath(ShortFolderPath, DestinationFilePath, _extension);
                                    }
                                    else
                                    {
                                        DestinationFilePath = _tempname;
                                    }

                                }
                                else
                                {
                                    DestinationFilePath = _tempname;
                                }
                            }
                        }
                        else
                        {
                            // The folder could neither be found nor created, since creation is
                            // only attempted for paths under 254 characters. The file is treated
                            // as long and relocated.
                            LongPath = true;
                            //Below Code is for createFolderHierarchy Option Checked and folder is not present.
                            //So we store this format file in a particular format
                            //Take on demand, store in folder
                            string _extenstion = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                            DestinationFilePath = ProcessLongPath(ShortFolderPath, DestinationFilePath, _extenstion);
                        }
                    }
                    else
                    {
                        LongPath = true;
                        string _extenstion = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('.'));
                        DestinationFilePath = ProcessLongPath(ShortFolderPath, DestinationFilePath, _extenstion);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetShortFilePathIfExceedsLongPath :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            return DestinationFilePath;
        }

        /// <summary>
        /// Thios method checks if the folder hierarchy is present or not.
        /// </summary>
        /// <param name="DestinationFilePath">The destination file path.</param>
        /// <returns></returns>
        private bool CheckIfFolderIsPresent(ref string DestinationFilePath)
        {
            // False is returned when the input is empty, when the folder is missing and the path
            // is too long to create it, or when creation throws.
            bool _returnValue = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    //if file name path does somewhow contains '\' at last postion.
                    string _folderpath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf(Path.DirectorySeparatorChar));
                    // Example split: 'C:\in:box\a.msg' gives the pieces 'C:', 'in:box' and
                    // 'a.msg'.
                    string[] folders = DestinationFilePath.Split(Path.DirectorySeparatorChar);
                    int index = 0;
                    string FullPathFolder = "";
                    foreach (string s in folders)
                    {
                        // The last piece is the file name. It is never added to the folder path
                        // and is not sanitised here; every middle piece goes through
                        // RemoveInvalidCharsFromFileName.
                        if (index + 1 == folders.Length)
                            break;
                        else if (index++ != 0)
                            FullPathFolder = FullPathFolder + Path.DirectorySeparatorChar + RemoveInvalidCharsFromFileName(s);
                        else
                            FullPathFolder = s;
                    }
                    // The rebuilt path replaces the caller's value, giving 'C:\in_box\a.msg' in
                    // the example. The first piece is kept untouched, so a drive colon survives.
                    if (!string.IsNullOrEmpty(FullPathFolder))
                    {
                        DestinationFilePath = FullPathFolder + Path.DirectorySeparatorChar + folders[folders.Length - 1];
                    }
                    //if folder present
                    if (Directory.Exists(FullPathFolder))//check for present folder
                    {
                        _returnValue = true;

                    }
                    else if (DestinationFilePath.Length < 254)
                    {
                        // A missing folder is created only while the whole rebuilt file path is
                        // under 254 characters. Deeper paths return false, and
                        // GetShortFilePathIfExceedsLongPath relocates them instead.
                        Directory.CreateDirectory(FullPathFolder);
                        _returnValue = true;

                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            return _returnValue;
        }

         /// <summary>
        /// this is common methods for those functions, which uses the same parameters.
        /// </summary>
        /// <param name="DestinationFolderPath"></param>
        /// <param name="DestinationFileName"></param>
        /// <param name="objGenericMsgItem"></param>
        /// <returns></returns>
        internal bool ValidateParameters(string DestinationFolderPath, string DestinationFileName, MessagingItems.GenericMessageItem objGenericMsgItem)
        
        {
            // Both checks always run, so each problem is logged separately. DestinationFileName is
            // not examined, so an empty file name still passes.
            bool _returnValue = true;
            
            try
            {
                if (string.IsNullOrEmpty(DestinationFolderPath))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_DestinationFolderPath_Is_Null);
                    _returnValue = false;
                }
                if (objGenericMsgItem == null)
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                    _returnValue = false;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->ValidateParameters :: ", Ex);
                MessageClass.ObjLogger.Error("Stack Trace :: " + Ex.StackTrace);
            }
            finally
            {
                DestinationFolderPath = null;
                DestinationFileName = null;
                objGenericMsgItem = null;
            }
            return _returnValue;
        }        

        /// <summary>
        /// Removes invalid chars from Destination path
        /// </summary>
        /// <param name="p_strFilePath"></param>
        /// <returns></returns>
        public static string RemoveInvalidCharsFromFilePath(string p_strFilePath)
        {
            string _returnString = p_strFilePath;
            // The root is everything before the first backslash and is left untouched, so a drive
            // colon like 'C:' survives the ':' replacement applied to the rest.
            string _rootPath = null;
            string _folderPath = null;
            try
            {
                //Split the root from the folderpath
                _rootPath = p_strFilePath.Substring(0, p_strFilePath.IndexOf("\\", 0));
                // The folder part keeps its leading backslash. Backslashes themselves are never
                // replaced, so the folder structure stays intact.
                _folderPath = p_strFilePath.Substring(p_strFilePath.IndexOf("\\", 0));

                //Remove invalid chars
                foreach (char invalidFileChar in Path.GetInvalidPathChars())
                {
                    _folderPath = _folderPath.Replace(invalidFileChar, '_');
                }
                // The explicit replacements below come after the platform list of invalid path
                // characters, so these characters become '_' as well, e.g. 'C:\a:b\c?.msg' becomes
                // 'C:\a_b\c_.msg'.
                _folderPath = _folderPath.Replace("*", "_");
                _folderPath = _folderPath.Replace("\"", "_");
                _folderPath = _folderPath.Replace("?", "_");
                _folderPath = _folderPath.Replace("/", "_");
                _folderPath = _folderPath.Replace(">", "_");
                _folderPath = _folderPath.Replace("<", "_");
                _folderPath = _folderPath.Replace(":", "_");
                
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->RemoveInvalidCharsFromFilePath :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace ::" + ex.StackTrace);
            }
            // When the path contains no backslash, Substring throws, both parts stay null, and
            // their concatenation returns an empty string.
            return _rootPath + _folderPath;
        }
        /// <summary>
        /// this method returns the valid path name.
        /// </summary>
        /// <param name="p_strActualDestPath"></param>
        /// <param name="DestinationFilePath"></param>
        /// <returns></returns>
        internal string GetValidPathName(string p_strActualDestPath, string DestinationFilePath)
        {
            // Returns a sanitised path that does not name an existing file. Over-long paths are
            // moved into the issue folder under p_strActualDestPath, and HTML output gets a folder
            // of its own.
            string _fileExt = string.Empty;
            string _fileNameOnly = string.Empty;
            String _filenamechange = string.Empty;
            string _destPath = string.Empty;
            string _folderPath = string.Empty;
            string _tempFolderPath = null;
            int count = 0;
            try
            {
                //First remove the invalid chars from file name
                DestinationFilePath = RemoveInvalidCharsFromFilePath(DestinationFilePath);

                // The extension is taken from the last dot in the whole path and keeps the dot,
                // e.g. '.html'.
                _fileExt = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf("."));

                //Extract the file Name only.
                _fileNameOnly = DestinationFilePath.Substring(DestinationFilePath.LastIndexOf('\\') + 1);

                //Extract the folder Path only.
                _folderPath = DestinationFilePath.Substring(0, DestinationFilePath.LastIndexOf("\\"));

                // Base name used for the HTML output folder: spaces and leading or trailing dots
                // are trimmed, then it is sanitised as a file name.
                _filenamechange = _fileNameOnly.Substring(0, _fileNameOnly.LastIndexOf('.')).Trim();

                //Remove the unnecessary dots (.) if any at the end of the name
                _filenamechange = _filenamechange.Trim('.');

                _filenamechange = RemoveInvalidCharsFromFileName(_filenamechange);

                string _tempFileNameOnly = _fileNameOnly;
                string _tempFileNameOnlyCopy = _fileNameOnly;

                // A '.html' file, compared in any case, goes into a subfolder named after itself:
                // 'C:\out\Mail 1.html' becomes 'C:\out\Mail 1\Mail 1.html'.
                if (_fileExt.ToLower() == ".html")
                {
                    _destPath = _folderPath + "\\" + _filenamechange + "\\" + _fileNameOnly;
                }
                else
                {
                    _destPath = _folderPath + "\\" + _fileNameOnly;
                }
                #region Attachment path check
                // Over 255 characters, the file moves into the issue folder under
                // p_strActualDestPath. That folder is created if needed and stored in the static
                // MessageClass.IssueFilePath.
                if (_destPath.Length > 255)
                {
                    MessageClass.IssueFilePath = p_strActualDestPath + "\\" + MessageClass.IssueFileFolderName;

                    if (!Directory.Exists(MessageClass.IssueFilePath))
                        Directory.CreateDirectory(MessageClass.IssueFilePath);//To create the FileWithOtherNameFolder folder

                    _fileNameOnly = _destPath.Substring(_destPath.LastIndexOf("\\") + 1).Trim();
                    _destPath = MessageClass.IssueFilePath + "\\" + _fileNameOnly;
                    // If the path is still too long, it is cut to its first 248 characters,
                    // trailing dots are removed, and the extension is appended again, so the
                    // result is at most 248 characters plus the extension.
                    if (_destPath.Length > 255)
                    {
                        _destPath = _destPath.Substring(0, 248).Trim();
                        _destPath = _destPath.Trim('.');
                        _destPath += _fileExt;
                    }
                    _folderPath = _destPath.Substring(0, _destPath.LastIndexOf("\\")).Trim();
                    _fileNameOnly = _destPath.Substring(_destPath.LastIndexOf("\\") + 1).Trim();
                }
                #endregion
                // Only the exact lower-case '.html' and '.htm' reach this folder logic. A file
                // already placed in the issue folder keeps that folder.
                if (_fileExt.Equals(".html") || _fileExt.Equals(".htm"))
                {
                    _folderPath = _destPath.Substring(0, _destPath.LastIndexOf("\\")).Trim();
                    _folderPath = _folderPath.Trim('.');
                    
                    if (!_folderPath.Equals(MessageClass.IssueFilePath))
                    {
                        _tempFolderPath = _folderPath;
                        // An existing folder gets a counter suffix, 'C:\out\Mail 1' then
                        // 'C:\out\Mail 1(1)', 'C:\out\Mail 1(2)' and so on, until a free name is
                        // found.
                        while (Directory.Exists(_folderPath))
                        {
                            count++;
                            _folderPath = _tempFolderPath + "(" + count.ToString() + ")";
                        }
                        try
                        {
                            Directory.CreateDirectory(_folderPath);
                            // The file path is moved into the new folder only if creation
                            // succeeded. On disk full, the event is raised and the previous path
                            // is kept.
                            _destPath = _folderPath + "\\" + _fileNameOnly;
                        }
                        catch (IOException ioEx)
                        {
                            if (ioEx.Message.Contains("There is not enough space on the disk"))
                            {
                                raiseEvent();
                            }
                        }
                    }
                }
                // The counter used for folder numbering is reset so file numbering starts at 1.
                count = 0;
                while (true)
                {
                    try
                    {
                        _filenamechange = _fileNameOnly.Substring(0, _fileNameOnly.LastIndexOf("."));

                        // An existing file gets '_n' before the extension, always built from the
                        // same base: 'a.msg', then 'a_1.msg', 'a_2.msg', until a name is free.
                        if (File.Exists(_destPath))
                        {
                            count++;                            
                            _tempFileNameOnlyCopy = _filenamechange + "_" + count.ToString();
                            _destPath = _destPath.Substring(0, _destPath.LastIndexOf("\\")) + "\\" + _tempFileNameOnlyCopy + _fileExt;
                        }
                        else
                        {
                            break;
                        }
                    }
                    catch (Exception Ex)
                    {
                        MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() [while loop for file name]:: " + Ex.Message);
                        MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("MailToPDFConvertor Class -> GetValidPathName() :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            return _destPath;
        }

        /// <summary>
        /// Export msg from eml if attachment present as eml type.
        /// </summary>
        /// <param name="p_strEmlFilePath"></param>
        /// <param name="p_strTempFilePath"></param>
        /// <param name="p_strDestinationPath"></param>
        /// <param name="p_DiskFullInfo"></param>
        internal bool CheckEmbededAttachment(string p_strEmlFilePath, string p_strTempFilePath, string p_strDestinationPath, bool p_DiskFullInfo)
        {
            // Rebuilds the EML as an MSG after every attachment named '.eml' or '.msg' has been
            // saved to a file and re-attached from it. Returns true only if that MSG was written.
            // False when no attachment matched, so ConvertMailToMSG falls back to ConvertEmlToMSG.
            MailBee.Mime.MailMessage _objMsg = null;
            MailBee.Outlook.MsgConvert _objMsgConverter = null;
            ArrayList _lstAttachment = null;
            ArrayList _emlPath = null;
            bool _blFilecreated = false;

            // The MailBee licence key is static and is set before any MsgConvert object is created
            // here.
            MailBee.Outlook.MsgConvert.LicenseKey = MessageClass.RegKey;
            try
            {
                _lstAttachment = new ArrayList();
                _emlPath = new ArrayList();
                _objMsg = new MailBee.Mime.MailMessage();
                _objMsg.LoadMessage(p_strEmlFilePath);
                if (_objMsg != null && _objMsg.Attachments != null)
                {
                    for (int i = 0; i < _objMsg.Attachments.Count; i++)
                    {
                        try
                        {
                            MailBee.Mime.Attachment _objAttach = _objMsg.Attachments[i];
                            // The name test is case-sensitive, so an attachment named 'Note.EML'
                            // stays an ordinary attachment.
                            if (_objAttach != null && _objAttach.Filename != null && (_objAttach.Filename.EndsWith(".eml") || _objAttach.Filename.EndsWith(".msg")))
                            {
                                //get the content of the attched item
                                byte[] _byteAttachment = _objAttach.GetData();
                                if (_byteAttachment != null)//if attached item is not null
                                {
                                    //create path to store that content 
                                    string _tempFilePath = p_strTempFilePath;
                                    // A GUID name keeps temporary files from different attachments
                                    // apart inside p_strTempFilePath.
                                    Guid uniqueID = Guid.NewGuid();
                                    if (_objAttach.Filename.EndsWith(".eml"))
                                    {
                                        _tempFilePath = _tempFilePath + Path.DirectorySeparatorChar + uniqueID.ToString() + ".eml";
                                    }
                                    else
                                    {
                                        _tempFilePath = _tempFilePath + Path.DirectorySeparatorChar + uniqueID.ToString() + ".msg";
                                        if (!File.Exists(_tempFilePath))
                                            File.WriteAllBytes(_tempFilePath, _byteAttachment);
                                    }
                                    //make a msg path of the content read
                                    string _outPutPath = _tempFilePath;
                                    // Removes the GUID file name to keep only the temp folder. The
                                    // output file can then be named after the attachment itself.
                                    _outPutPath = _outPutPath.Remove(_outPutPath.LastIndexOf(Path.DirectorySeparatorChar));//Remove previous file name
                                    //if attach name is with the destination path of EMlE file.
                                    if (!string.IsNullOrEmpty(_objAttach.Filename))
                                    {
                                        _outPutPath = _outPutPath + Path.DirectorySeparatorChar + RemoveInvalidCharsFromFileName(_objAttach.Filename);
                                    }

                                    if (!string.IsNullOrEmpty(_outPutPath))
                                    {
                                        if (_outPutPath.EndsWith(".eml"))
                                        {
                                            if (!File.Exists(_outPutPath))
                                                File.WriteAllBytes(_outPutPath, _byteAttachment);
                                        }
                                        else if (_outPutPath.EndsWith(".msg"))
                                        {
                                            _objMsgConverter = new MsgConvert();
                                            _objMsgConverter.EmlToMsg(_tempFilePath, _outPutPath);
                                        }
                                    }
                                    //Add content 
                                    _lstAttachment.Add(i);
                                    // Index and output path are recorded as parallel lists, so
                                    // each attachment can be swapped for its saved file after the
                                    // loop.
                                    _emlPath.Add(_outPutPath);

                                    //Delete the temp file
                                    if (File.Exists(_tempFilePath))
                                        File.Delete(_tempFilePath);

                                    _byteAttachment = null;
                                    _outPutPath = null;
                                    _objMsgConverter = null;
                                    _tempFilePath = null;
                                }

                            }
                        }
                        catch(Exception ex)
                        {
                            MessageClass.ObjLogger.Error("In attachment loop 1st");
                            MessageClass.ObjLogger.Error(ex.Message);
                            MessageClass.ObjLogger.Error(ex.StackTrace);
                        }
                    }
                    // When nothing matched, no MSG is written here and the method returns false.
                    if (_lstAttachment.Count > 0)
                    {
                        int count = _objMsg.Attachments.Count;
                        // Removal runs from the highest index down so the indices still to be
                        // removed stay valid. Removing a lower index first would shift every later
                        // one.
                        for (int i = count - 1; i >= 0; i--)
                        {
                            try
                            {
                                if (_lstAttachment.Contains(i))
                                {
                                    _objMsg.Attachments.RemoveAt(i);
                                }
                            }
                            catch(Exception ex)
                            {
                                MessageClass.ObjLogger.Error("In attachment loop 2nd");
                                MessageClass.ObjLogger.Error(ex.Message);
                                MessageClass.ObjLogger.Error(ex.StackTrace);
                            }
                        }

                        for (int i = 0; i < _emlPath.Count; i++)
                        {
                            try
                            {
                                String _path = (String)_emlPath[i];

                                // Each saved file is attached from disk and deleted immediately
                                // afterwards. A failure on one file is logged and the loop
                                // continues.
                                _objMsg.Attachments.Add(_path);
                                if (File.Exists(_path))
                                    File.Delete(_path);
                                _path = null;
                            }
                            catch(Exception ex)
                            {
                                MessageClass.ObjLogger.Error("In attachment loop 3rd");
                                MessageClass.ObjLogger.Error(ex.Message);
                                MessageClass.ObjLogger.Error(ex.StackTrace);
                            }
                        }
                        _objMsgConverter = new MsgConvert();

                        // With p_DiskFullInfo false, both save loops skip their body and the
                        // result stays false. Each loop runs at most once because both success and
                        // failure break out.
                        if (!File.Exists(p_strDestinationPath))
                        {
                            while (p_DiskFullInfo)
                            {
                                try
                                {
                                    _objMsgConverter.MailMessageToMsg(_objMsg, p_strDestinationPath);
                                    _blFilecreated = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message.Contains("There is not enough space on the disk"))
                                    {
                                        raiseEvent();
                                        _blFilecreated = false;
                                    }
                                    break;
                                }
                            }
                        }
                        else
                        {
                            string _tempPath = p_strDestinationPath;
                            // A taken destination gets a free '(j)' name: with 'a.msg' and
                            // 'a(1).msg' present, j ends at 2 and the MSG goes to 'a(2).msg'. The
                            // returned flag does not report which name was used.
                            _tempPath = _tempPath.Remove(_tempPath.IndexOf(".msg"), 4); //remove .msg extension

                            int j = 0;
                            while (File.Exists(_tempPath + "(" + (++j) + ").msg"))
                            {
                            }
                            _tempPath = _tempPath + "(" + j + ").msg";

                            while (p_DiskFullInfo)
                            {
                                try
                                {
                                    _objMsgConverter.MailMessageToMsg(_objMsg, _tempPath);
                                    _blFilecreated = true;
                                    break;
                                }
                                catch (Exception ex)
                                {
                                    if (ex.Message.Contains("There is not enough space on the disk"))
                                    {
                                        raiseEvent();
                                        _blFilecreated = false;
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure outside the per-attachment loops, including an EML that cannot be
                // loaded, yields false. A disk-full message additionally raises eDriveFullInfo.
                if (ex.Message.Contains("There is not enough space on the disk"))
                {
                    raiseEvent();
                    _blFilecreated = false;
                }
                _blFilecreated = false;
                MessageClass.ObjLogger.Error(ex.Message);
                MessageClass.ObjLogger.Error(ex.StackTrace);
            }
            finally
            {
                _objMsg = null;
                _objMsgConverter = null;
                _lstAttachment = null;
                _emlPath = null;
            }
            return _blFilecreated;
        }

        /// <summary>
        /// This method requires a valid eml file.
        /// It coverts a given eml/s file to a msg/s file 
        /// </summary>
        /// <param name="EMLFilePath">Eml file path to be passed</param>
        /// <param name="MSGFilePath">Path where msg file needs to be saved</param>
        public bool ConvertEmlToMSG(string EMLFilePath, ref string MSGFilePath, bool p_DiskFullInfo)
         {
            // Converts with MailBee into a free name next to MSGFilePath. On success only, that
            // name is written back through the ref parameter. A missing EML file returns false
            // before anything is created.
            MailBee.Outlook.MsgConvert objMsgConverter = null;
            string _tempMsgFilename = null;
            bool _status = false;
            try
            {
                if (!File.Exists(EMLFilePath))
                    return false;
                objMsgConverter = new MsgConvert();
                //msg file typr as unicode
                objMsgConverter.MsgAsUnicode = true;
                try
                {
                    // Picks an unused name, e.g. 'a(1).msg' when 'a.msg' exists, and keeps it
                    // within the length limit.
                    _tempMsgFilename = GetNewFilePathIfFileAlreadyExists(MSGFilePath);
                    // Runs at most once. With p_DiskFullInfo false, nothing is converted and false
                    // is returned.
                    while (p_DiskFullInfo)
                    {
                        try
                        {
                            objMsgConverter.EmlToMsg(EMLFilePath, _tempMsgFilename);
                            _status = true;
                            //create Msg file
                            MSGFilePath = _tempMsgFilename;
                            break;
                        }
                        catch (Exception ex)
                        {
                            // Any conversion failure ends the attempt with false. Only the
                            // disk-full message also raises eDriveFullInfo.
                            if (ex.Message.Contains("There is not enough space on the disk"))
                            {
                                raiseEvent();
                                _status = false;
                            }
                            break;
                        }
                    }
                }
                catch (IOException ioEx)
                {
                    if (ioEx.Message.Contains("There is not enough space on the disk"))
                    {
                        raiseEvent();
                        _status = false;
                    }
                    // Free space on the target drive root is measured in whole megabytes, bytes
                    // divided by 1048576.
                    DriveInfo drv = new DriveInfo(Path.GetPathRoot(_tempMsgFilename));
                    float AvailableSpace = drv.AvailableFreeSpace / 1048576;
                    if (AvailableSpace < 10)
                    {
                        // Below 10 MB, the event is raised on a new thread while this thread
                        // blocks on m_objAutoReset until other code calls Set. It then converts
                        // once more into a freshly chosen name. Nothing in this class calls Set.
                        Thread thrd = new Thread(new ThreadStart(raiseEvent));
                        thrd.Start();
                        m_objAutoReset.WaitOne();
                        m_objAutoReset.Reset();
                        _tempMsgFilename = GetNewFilePathIfFileAlreadyExists(MSGFilePath);

                        objMsgConverter.EmlToMsg(EMLFilePath, _tempMsgFilename);
                     }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("MSGConvertor Class -> ConvertEMLToMSG :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
                _status = false;
            }
            finally
            {
                objMsgConverter = null;
            }
            return _status;
        }

        /// <summary>
        /// This method trimms n number of chars from the given FileName.
        /// The Given FileName parameter should be a file name with its extension.
        /// </summary>
        /// <param name="FileName">File name to do the Operation of Triming.</param>
        /// <param name="NumOfCharsToTrim">Number of chars to trim.</param>
        /// <returns>A new file name with # number of chars removed.</returns>
        private string TrimNCharsInFileName(string FileName, int NumOfCharsToTrim)
        {
            // Removes NumOfCharsToTrim characters from the end of the base name and keeps the
            // extension: ('report_final.msg', 6) gives 'report.msg'. Null or empty input gives
            // null.
            string _returnNewFileName = null;
            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    string _fileExtension = FileName.Substring(FileName.LastIndexOf('.'));
                    string fileNameWithoutExtension = null;
                    if (FileName.Contains("."))
                    {
                        fileNameWithoutExtension = FileName.Substring(0, FileName.LastIndexOf('.'));
                        //So the number of chars to trim should be less then this length to get a valid file name.
                        if (fileNameWithoutExtension.Length > NumOfCharsToTrim)
                        {
                            // The base name must stay non-empty. When NumOfCharsToTrim equals or
                            // exceeds its length, the name is returned unchanged.
                            _returnNewFileName = fileNameWithoutExtension.Substring(0, fileNameWithoutExtension.Length - NumOfCharsToTrim) + _fileExtension;
                        }
                        else
                            return FileName;
                    }
                    else
                        _returnNewFileName = FileName;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods -> TrimNCharsInFileName :: Error due to  " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return _returnNewFileName;
        }

        /// <summary>
        /// This method trimms n number of chars from the given FileName.
        /// The Given FileName parameter should be a file path with its extension.
        /// </summary>
        /// <param name="FileName">File path to do the Operation of Triming.</param>
        /// <param name="NumOfCharsToTrim">Number of chars to trim.</param>
        /// <returns>A new file name with # number of chars removed.</returns>
        private string TrimNCharsInFileName_old(string FileName, int NumOfCharsToTrim)
        {
            string _returnNewFileName = null;
            try
            {
                if (!string.IsNullOrEmpty(FileName))
                {
                    //Get extension of the file with "."
                    string extension = FileName.Substring(FileName.LastIndexOf('.'));

                    //TO get the directory path of the file.
                    string directory = FileName.Substring(0, FileName.LastIndexOf('\\'));

                    _returnNewFileName = _returnNewFileName.Substring(0, _returnNewFileName.Length - NumOfCharsToTrim);
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods -> TrimNCharsInFileName :: Error due to  " + ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            return _returnNewFileName;
        }

        /// <summary>
        /// Method used to replace the file name in the given path with a unique temporary eml file name
        /// </summary>
        /// <param name="f_strEmlFilePathWithAddDemoLimitation">Eml file path whose file name is replaced</param>
        private void GetTempEmlFileName(ref string f_strEmlFilePathWithAddDemoLimitation)
        {
            // Keeps the directory and replaces the file name with a new GUID plus '.eml'. For
            // 'C:\t\x.eml' the result is 'C:\t\' followed by a GUID and '.eml'.
            string _emlFileName = "";
            try
            {
                _emlFileName = Path.GetDirectoryName(f_strEmlFilePathWithAddDemoLimitation); //to get the file path
                f_strEmlFilePathWithAddDemoLimitation = _emlFileName + "\\" + Guid.NewGuid().ToString() + ".eml";
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetTempEmlFileName :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// this method to replace the Body of the email with the DEMO html text.
        /// </summary>
        /// <param name="f_objChilKatMailobj"></param>
        private void ParserForBodyReplacer(ref Email f_objChilKatMailobj)
        {
            // Puts MessageClass.DEMO_HTML_TEXT into the Chilkat email's HTML body twice, once
            // right after an opening tag and once before the matching closing tag. The result is
            // then written back with SetHtmlBody.
            int _indexPosition = 0;
            string _mailBody = null;
            try
            {
                _mailBody = f_objChilKatMailobj.GetHtmlBody();

                if (!string.IsNullOrEmpty(_mailBody))
                {
                    //if body tag is present in the mail body tag
                    if (_mailBody.Contains("<body>"))
                    {
                        // Tag matching is exact and case-sensitive, so '<BODY>' or '<body
                        // class=x>' do not match and fall through to the head or plain branch. The
                        // +6 skips the six characters of '<body>'.
                        _indexPosition = _mailBody.IndexOf("<body>");

                        //check whether demo html text is present or not
                        if (!string.IsNullOrEmpty(MessageClass.DEMO_HTML_TEXT))
                            _mailBody = _mailBody.Insert(_indexPosition + 6, MessageClass.DEMO_HTML_TEXT);

                        //mail body end tag  is present for insrting next time.
                        _indexPosition = _mailBody.LastIndexOf("</body>");
                        // The closing tag position is searched after the first insertion because
                        // that insertion shifted every later index. LastIndexOf picks the final
                        // closing tag.
                        _mailBody = _mailBody.Insert(_indexPosition, MessageClass.DEMO_HTML_TEXT);
                    }
                    //if head tag is present in the mail body tag,that means is no body tag found
                    else if (_mailBody.Contains("<head>"))
                    {
                        // Same placement inside the head element when the body has no bare
                        // '<body>' tag.
                        _indexPosition = _mailBody.IndexOf("<head>");
                        //check whether demo html text is present or not
                        if (!string.IsNullOrEmpty(MessageClass.DEMO_HTML_TEXT))
                            _mailBody = _mailBody.Insert(_indexPosition + 6, MessageClass.DEMO_HTML_TEXT);

                        //mail body end tag  is present for insertion next time.
                        _indexPosition = _mailBody.LastIndexOf("</head>");
                        _mailBody = _mailBody.Insert(_indexPosition, MessageClass.DEMO_HTML_TEXT);
                    }
                    //if no tag is present then there are insertion of the body.
                    else
                    {
                        // Without either tag, the text is simply placed before and after the whole
                        // body.
                        _mailBody = MessageClass.DEMO_HTML_TEXT + _mailBody + MessageClass.DEMO_HTML_TEXT;
                    }
                }
                else
                {
                    // An empty or missing HTML body is replaced by a minimal document holding the
                    // text once.
                    _mailBody = "<html><body>" + MessageClass.DEMO_HTML_TEXT + "</html></body>";
                }
                f_objChilKatMailobj.SetHtmlBody(_mailBody);

            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->ParserForBodyReplacer :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// this method returns the given creation status unchanged.
        /// </summary>
        /// <param name="EMLFilePath"></param>
        /// <param name="MSGFilePath"></param>
        /// <param name="f_SuccessToCreate"></param>
        /// <returns></returns>
        private static bool ConvertEmlToMSGWithAspose(string EMLFilePath,String MSGFilePath, bool f_SuccessToCreate)
        {
            return f_SuccessToCreate;
        }

        /// <summary>
        /// Method used to raise the event stating the requested drive is full
        /// </summary>
        private void raiseEvent()
        {
            // Handlers run synchronously on the calling thread, or on the thread started in
            // ConvertEmlToMSG. An exception thrown by a handler is logged and does not reach the
            // caller.
            try
            {
                if (eDriveFullInfo != null)
                {
                    eDriveFullInfo();
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->raiseEvent :: " + Ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// this method check weather minimum space is available at destination.
        /// </summary>
        /// <param name="DestinationFolderPath"></param>
        /// <param name="f_SizeOfOBJ"></param>
        public void checkIfMinimumSpaceAvailableAtDestination(string DestinationFolderPath, int f_SizeOfOBJ)
        {
            // Compares the drive's free bytes with f_SizeOfOBJ, read as a byte count. When less is
            // free, it raises eDriveFullInfo and sets the static
            // MailToMSGConverter.m_ExportFaildDueToDriveFullError flag, which nothing here resets.
            try
            {
                int _availableSpaceOfDestinationDrive = f_SizeOfOBJ;
                string _DestinationFolderDrive = null;
                DriveInfo driveinfo = null;

                if (!string.IsNullOrEmpty(DestinationFolderPath))
                {
                    // Only the root is used, e.g. 'D:\' for 'D:\out\mail'. An empty path leaves it
                    // null, the DriveInfo constructor throws, and the failure is only logged.
                    _DestinationFolderDrive = Path.GetPathRoot(DestinationFolderPath);
                }
                driveinfo = new DriveInfo(_DestinationFolderDrive);
                if (Convert.ToInt64(driveinfo.AvailableFreeSpace) < _availableSpaceOfDestinationDrive)
                {
                    raiseEvent(); // call event that destination folder has run out of space.
                    MailToMSGConverter.m_ExportFaildDueToDriveFullError = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->checkIfMinimumSpaceAvailableAtDestination :: ", ex);
                MessageClass.ObjLogger.Error("Stack Trace :: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// this method is used to remove the invalid char from file name.
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            // Every character the platform forbids in file names becomes '_', including both
            // separators and ':', so 'a/b:c' gives 'a_b_c'. Null input throws inside the loop, is
            // logged, and null is returned.
            string returnedfilename = filename;
            try
            {
                foreach (char invalidFileChar in Path.GetInvalidFileNameChars())
                {
                    returnedfilename = returnedfilename.Replace(invalidFileChar, '_');
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->RemoveInvalidCharsFromFileName :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return returnedfilename;
        }

        /// <summary>
        /// Thsi Method checks if the File Path is exceeding Long File Path windows Supported.
        /// </summary>
        /// <param name="DestinationFilePath">The File Path to be checked.</param>
        /// <returns>If exceedes then True else False.</returns>
        internal bool IsLongFilePath(string DestinationFilePath)
        {
            // True only above 254 characters: 254 gives false, 255 gives true. Null or empty gives
            // false.
            bool _isLongFilePath = false;
            try
            {
                if (!string.IsNullOrEmpty(DestinationFilePath))
                {
                    if (DestinationFilePath.Length > 254)
                    {
                        _isLongFilePath = true;
                    }
                }

            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->IsLongFilePath :: ", Ex);
            }
            finally
            {
                DestinationFilePath = null;
            }
            return _isLongFilePath;

        }

        /// <summary>
        /// This method checks the file name and the give file path in that format
        /// If any file with the same name is present there then it gives another new
        /// name to the file with count in it.
        /// </summary>
        /// <param name="FilePath">Files path to work upon.</param>
        /// <returns>New name for the file.</returns>
        internal string GetNewFileName(string FilePath)
        {
            // Returns a file name, not a path. If 'C:\o\a.msg' and 'C:\o\a(1).msg' exist, the
            // result is 'a(2).msg'; if 'a.msg' is free, it is 'a.msg'.
            string _returnValue = null;
            int count = 0;
            string _folderPath = null;
            try
            {
                // The lock covers only the existence probe within this instance. The chosen name
                // is not reserved on disk until the caller writes the file.
                lock (m_Lock)
                {
                    // Null input, or a path without a directory separator, returns null.
                    if (!string.IsNullOrEmpty(FilePath) && FilePath.Contains(Path.DirectorySeparatorChar.ToString()))
                    {
                        _folderPath = FilePath.Substring(0, FilePath.LastIndexOf(Path.DirectorySeparatorChar));
                        _folderPath = _folderPath.TrimEnd(new char[] { Path.DirectorySeparatorChar });

                        string _fileNameWithoutExtension = Path.GetFileNameWithoutExtension(FilePath);
                        string _fileExtension = Path.GetExtension(FilePath);

                        if (!string.IsNullOrEmpty(_fileExtension))
                        {
                            if (!_fileExtension.Contains("."))
                            {
                                _fileExtension = "." + _fileExtension;
                            }
                        }

                        string _tempFilename = _fileNameWithoutExtension;
                        _returnValue = _fileNameWithoutExtension;
                        // Counter names are always built from the original base name, so suffixes
                        // never stack like 'a(1)(2)'.
                        while (File.Exists(_folderPath.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + Path.DirectorySeparatorChar + _tempFilename + _fileExtension))
                        {
                            count++;

                            _tempFilename = _fileNameWithoutExtension + "(" + count.ToString() + ")";
                        }
                        _returnValue = _tempFilename + _fileExtension;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetNewFileName :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: ", ex);
            }
            return _returnValue;
        }

        /// <summary>
        /// This method call appropiriate method to convert mail to MSG.
        /// </summary>
        /// <param name="ObjParams">CreateParam type</param>
        /// <param name="SavedFilePath">Saves the file path of the saved file.</param>
        /// <param name="EmlFilePath">Temporary eml file path</param>
        /// <returns>Sucessfull operation or not</returns>
        internal bool ConvertMailToMSG(MailWriter.CreateParams ObjParams, out String SavedFilePath, string EmlFilePath, bool p_TakDiaskFull)
        {
            // Returns false with SavedFilePath left null when validation fails. Otherwise,
            // conversion attempts run in order until one creates the MSG, and the event below
            // reports a changed name.
            bool _fileCreated = false;
            string _tempMSGFilePath = null;
            SavedFilePath = null;
            bool _longPath = false;

            try
            {
                //Validate the function parameters.
                bool _paramValid = ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension,
                                    ObjParams.objGenericMsgItem);

                if (!_paramValid)
                {
                    return _fileCreated;
                }
                // The base name is sanitised before the path is built, so 'Re: plan?' becomes 'Re_
                // plan_'.
                ObjParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                  //if Create folder hierarchy option was false else method call.
                _longPath = false;
                // The first attempt passes false, so the file stays in its requested folder where
                // the length allows. _longPath reports whether the path was trimmed or relocated.
                _tempMSGFilePath = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar +
                                        ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out _longPath);

                // CheckEmbededAttachment writes the MSG only when the EML carries attached .eml or
                // .msg messages. Otherwise it returns false and the plain conversion below runs on
                // the same EML.
                _fileCreated = CheckEmbededAttachment(EmlFilePath, ObjParams.TempStorageFolderPath, _tempMSGFilePath, p_TakDiaskFull);

                if (!_fileCreated)
                {
                    // On success, ConvertEmlToMSG replaces _tempMSGFilePath through ref with the
                    // unused name it actually wrote.
                    _fileCreated = ConvertEmlToMSG(EmlFilePath, ref _tempMSGFilePath, p_TakDiaskFull);
                }

                if (!_fileCreated)
                {
                    // The retry forces relocation into the short folder and runs only when a short
                    // folder is configured. It repeats the same two conversion steps on the same
                    // EML.
                    if (!string.IsNullOrEmpty(ObjParams.ShortFolderPath))
                    {
                        _longPath = false;
                        _tempMSGFilePath = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar +
                                                ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, true, out _longPath);

                        _fileCreated = CheckEmbededAttachment(EmlFilePath, ObjParams.TempStorageFolderPath, _tempMSGFilePath, p_TakDiaskFull);
                        
                        if (!_fileCreated)
                        {
                           
                            _fileCreated = ConvertEmlToMSG(EmlFilePath, ref _tempMSGFilePath, p_TakDiaskFull);
                            
                        }
                    }
                }

                // SavedFilePath receives the last path tried even when no file was created.
                SavedFilePath = _tempMSGFilePath;
                
                //If a file exceeds /at the long file path the long file path functionality then fire an event making a note of it in Text file.
                if ((_longPath)  & (_fileCreated))
                {
                    //Fire an event stating file name is changed.
                    MailWriter.ExportFileInfo objFileInfo = new MailWriter.ExportFileInfo();
                    // OriginalFileName is the requested path before any shortening, and
                    // ChangedFileName is the path actually used, so a handler can record the
                    // rename.
                    objFileInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                    objFileInfo.ChangedFileName = _tempMSGFilePath;
                    if (eOnLongPathToExport != null)
                    {
                        eOnLongPathToExport(objFileInfo);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->convertMailToMSG :: ",Ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                _tempMSGFilePath = null;
            }
            return _fileCreated;
        }

        /// <summary>
        /// this method call appropiriate method to convert contact to MSG.
        /// </summary>
        /// <param name="ObjParams">CreateParam type</param>
        /// <param name="SavedFilePath">Saves the file path of the saved file.</param>
        /// <param name="EmlFilePath">Temporary eml file path</param>
        /// <returns>Sucessfull operation or not</returns>
        internal bool ConvertContactToMSG(MailWriter.CreateParams ObjParams, out String SavedFilePath, string EmlFilePath,bool p_DIskFullInfo)
        {
            // Unlike ConvertMailToMSG, this skips the embedded-attachment step and does not
            // sanitise the base name. The forced-relocation retry runs even with an empty
            // ShortFolderPath; the file then keeps its own folder under a unique, shortened name.
            bool _fileCreated = false;
            bool _DiskFullinfo = p_DIskFullInfo ;
            string _tempMSGFilePath = null;
            SavedFilePath = null;
            bool _longPath = false;
            try
            {
                //Validate the function parameters.
                bool _paramValid = ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension,
                                    ObjParams.objGenericMsgItem);
                if (!_paramValid)
                {
                    return _fileCreated;
                }
                _longPath = false;
                _tempMSGFilePath = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar +
                                        ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out _longPath);

                _fileCreated = ConvertEmlToMSG(EmlFilePath, ref _tempMSGFilePath,_DiskFullinfo);
                if (!_fileCreated)
                {
                    _longPath = false;
                    _tempMSGFilePath = GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar +
                                            ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, true, out _longPath);

                    _fileCreated = ConvertEmlToMSG(EmlFilePath, ref _tempMSGFilePath, _DiskFullinfo);
                }

                SavedFilePath = _tempMSGFilePath;
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->convertMailToMSG :: ", Ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                _tempMSGFilePath = null;
            }
            return _fileCreated;
        }

        /// <summary>
        /// this is a helper method to Create the Critical folder
        /// </summary>
        /// <param name="TempStoragePath">Path where to create the Temp folder</param>
        /// <param name="FolderCreated">Bool variable is true is folder is succesfully created</param>
        /// <returns>The folder path</returns>
        internal string CreateFolderForTempStoringEmlFiles(string TempStoragePath, out bool FolderCreated)
        {
            // Creates or reuses TempStoragePath combined with MessageClass.TempEmlFolderName.
            // FolderCreated is true in both cases; when creation fails it is false and null is
            // returned.
            string returnValue = null;
            FolderCreated = false;
            try
            {
                returnValue = CreateFolder(TempStoragePath, MessageClass.TempEmlFolderName, out FolderCreated);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFolderForTempStoringEmlFiles :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                TempStoragePath = null;
            }

            return returnValue;
        }

        /// <summary>
        /// Method used to save a temporary EML file with HTML body
        /// </summary>
        /// <param name="HtmlString"></param>
        /// <param name="Attachments"></param>
        /// <param name="TempStorageFolderPath"></param>
        /// <param name="TemporaryEmlStorageFolderPath"></param>
        /// <param name="FileNameWithoutExtension"></param>
        /// <param name="FileCreated"></param>
        /// <returns></returns>
        internal string CreateTemporaryEmlFileWithHtmlBody(String HtmlString, ArrayList Attachments, String TempStorageFolderPath,
                                                                String TemporaryEmlStorageFolderPath, String FileNameWithoutExtension, out bool FileCreated)
        {
            // Builds a Chilkat email whose body is the given HTML as an alternative part and adds
            // the attachments through the Chilkat overload of AddAttachments. The result is saved
            // as a new GUID-named .eml file in TemporaryEmlStorageFolderPath.
            string _returnEmlFilePath = null;
            Chilkat.Email _objEmail = null;
            FileCreated = false;
            try
            {
                _objEmail = new Chilkat.Email();
                _objEmail.AddHtmlAlternativeBody(HtmlString);//Add body to the message
                

                AddAttachments(ref _objEmail, Attachments, TempStorageFolderPath);

                _returnEmlFilePath = Path.Combine(TemporaryEmlStorageFolderPath, Guid.NewGuid().ToString() + ".eml");
                _objEmail.SaveEml(_returnEmlFilePath);
                // FileCreated is set only after SaveEml returns without throwing. The returned
                // path is assigned before saving, so callers should test FileCreated rather than a
                // non-null path.
                FileCreated = true;
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateTemporaryEmlFileWithHtmlBody :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                if (_objEmail != null)
                {
                    _objEmail = null;
                }

                HtmlString = null;
                TemporaryEmlStorageFolderPath = null;
                FileNameWithoutExtension = null;
                Attachments = null;
            }
            return _returnEmlFilePath;
        }

        /// <summary>
        /// This is a helper method to add attachments to email.
        /// </summary>
        /// <param name="objEmail">Email type</param>
        /// <param name="Attachments">ArraList of attachments that needs to be added</param>
        internal void AddAttachments(ref MailMessage objEmail, ArrayList Attachments, string TempStorageFolderPath)
        {
            // Adds every non-null item of Attachments, each cast to MessagingItems.Attachment, to
            // a MailBee message. Embedded items go through AddEmbededAttachment; others are added
            // as byte data with their file name and content ID. A failure on one item is logged
            // and the rest continue.
            try
            {
                if (Attachments != null && Attachments.Count > 0)
                {
                    for (int i = 0; i < Attachments.Count; i++)
                    {
                        try
                        {
                            if (Attachments[i] != null)
                            {
                                MessagingItems.Attachment _objAttachment = (MessagingItems.Attachment)Attachments[i];
                                string _attachmentName = _objAttachment.FileName;
                                if (_objAttachment != null && _objAttachment.IsEmbeded)
                                {
                                    //rename the file name of Embedded File attachment.
                                    string extension = Path.GetExtension(_attachmentName);
                                    if (string.IsNullOrEmpty(extension))
                                      _attachmentName = _attachmentName + ".msg";//since discovery eml is in msg only.
                                    AddEmbededAttachment(ref objEmail, _objAttachment, TempStorageFolderPath);
                                    extension = null;
                                }
                                else
                                    objEmail.Attachments.Add(GetAttachmentBytes(_objAttachment, TempStorageFolderPath), _attachmentName, _objAttachment.ContentID);
                                _attachmentName = null;
                                _objAttachment = null;
                            }
                        }
                        catch (Exception Ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->AddAttachments :: while adding attachement to chilkat", Ex);
                            MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddAttachments :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                Attachments = null;
                TempStorageFolderPath = null;
            }
        }

        /// <summary>
        /// This method adds an embeded atttachment to message
        /// </summary>
        /// <param name="objEmail">Mail Message to add the attachment to.</param>
        /// <param name="objAttachment">Attachment to add</param>
        private void AddEmbededAttachment(ref MailMessage objEmail, MessagingItems.Attachment objAttachment, string TempStorageFolderPath)
        {
            // Handles only embedded items whose object is a MessagingItems.Mail. It obtains an EML
            // for that mail, converts it to a subject-named MSG in TempStorageFolderPath, attaches
            // the file to objEmail, and deletes it. Missing or other embedded objects add nothing.
            byte[] _returnByteArray = new byte[255];
            object _objEmbededMessage = null;
            MessagingItems.Mail _objMail = null;
            MessagingHelper.MailManipulator _objMailManipulator = null;
            MailBee.Outlook.MsgConvert.LicenseKey = MessageClass.RegKey;
            MailBee.Outlook.MsgConvert _objMsgConverter = null;
            try
            {
                _objEmbededMessage = objAttachment.EmbeddedMessage;
                _objMsgConverter = new MailBee.Outlook.MsgConvert();
                if (_objEmbededMessage != null)
                {
                    string _emlFilePath = null;
                    bool _emlCreated = false;

                    // The check compares the lower-cased full runtime type name, so a subclass of
                    // the mail type is rejected as well.
                    if (_objEmbededMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                        _objMail = (MessagingItems.Mail)_objEmbededMessage;
                    else
                    {
                        MessageClass.ObjLogger.Error("Attachment type different");
                        return;
                    }
                    _objMailManipulator = new MessagingHelper.MailManipulator();
                    if (string.IsNullOrEmpty(_objMail.m_strEMLFilePath))
                    {
                        string uniqueName = Guid.NewGuid().ToString();
                        _emlFilePath = Path.Combine(TempStorageFolderPath, uniqueName + ".eml");
                        // A new GUID-named temp EML is written only when the mail has no EML path
                        // of its own. Otherwise convertEmailItemToEml is given that existing path.
                        _emlCreated = _objMailManipulator.convertEmailItemToEml(ref _objMail, _emlFilePath, TempStorageFolderPath);
                    }
                    else
                        _emlCreated = _objMailManipulator.convertEmailItemToEml(ref _objMail, _objMail.m_strEMLFilePath, TempStorageFolderPath);

                    if (_emlCreated)
                    {
                        string _finalEmlFilePath = null;
                        if (string.IsNullOrEmpty(_objMail.m_strEMLFilePath))
                        {
                            _returnByteArray = File.ReadAllBytes(_emlFilePath);
                            _finalEmlFilePath = _emlFilePath;
                        }
                        else
                        {
                            _returnByteArray = File.ReadAllBytes(_objMail.m_strEMLFilePath);
                            _finalEmlFilePath = _objMail.m_strEMLFilePath;
                        }

                        string msgName = null;
                        // The subject, or 'No Subject' when empty, is sanitised and becomes the
                        // MSG name. Two embedded mails with the same subject use the same temp
                        // name, which is deleted after each attach.
                        if (string.IsNullOrEmpty(_objMail.Subject))
                            msgName = "No Subject";
                        else
                            msgName = _objMail.Subject;
                        msgName = RemoveInvalidCharsFromFileName(msgName);
                        string msgFile = Path.Combine(TempStorageFolderPath, msgName + ".msg");
                        // MailBee converts the chosen EML into the MSG file that is attached next.
                        // The file is attached by path and deleted right afterwards, with any
                        // delete failure ignored.
                        _objMsgConverter.EmlToMsg(_finalEmlFilePath, msgFile);

                        objEmail.Attachments.Add(msgFile);
                        try
                        {
                            if (!string.IsNullOrEmpty(msgFile))
                                if (File.Exists(msgFile))
                                    File.Delete(msgFile);
                        }
                        catch { }
                        _finalEmlFilePath = null;
                        msgFile = null;
                    }
                    try
                    {
                        // Only the temp EML created above is deleted. An EML at the mail's own
                        // m_strEMLFilePath is left in place.
                        if (!string.IsNullOrEmpty(_emlFilePath))
                            if (File.Exists(_emlFilePath))
                                File.Delete(_emlFilePath);
                    }
                    catch { }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddEmbededAttachment :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                _objEmbededMessage = null;
                _objMail = null;
                _objMailManipulator = null;
            }
        }

        /// <summary>
        /// Method used to save a temporary EML file with HTML body
        /// </summary>
        /// <param name="HtmlString"></param>
        /// <param name="Attachments"></param>
        /// <param name="TempStorageFolderPath"></param>
        /// <param name="TemporaryEmlStorageFolderPath"></param>
        /// <param name="FileNameWithoutExtension"></param>
        /// <param name="FileCreated"></param>
        /// <param name="p_blUsingChilkat">bool value which indicates whether eml is to be created using Chilkat or Mailbee</param>
        /// <returns></returns>
        internal string CreateTemporaryEmlFileWithHtmlBody(String HtmlString, ArrayList Attachments, String TempStorageFolderPath,
                                                                String TemporaryEmlStorageFolderPath, String FileNameWithoutExtension, out bool FileCreated, bool p_blUsingChilkat)
        {

            // A true p_blUsingChilkat hands everything to the Chilkat overload. False builds the
            // same kind of file with MailBee, setting the HTML body text directly.
            if (p_blUsingChilkat)
                return CreateTemporaryEmlFileWithHtmlBody(HtmlString, Attachments, TempStorageFolderPath,
                                                               TemporaryEmlStorageFolderPath, FileNameWithoutExtension, out FileCreated);

            string _returnEmlFilePath = null;
            FileCreated = false;
            MailBee.Mime.MailMessage _objEmail = null;
            try
            {
                _objEmail = new MailMessage();
                _objEmail.BodyHtmlText = HtmlString;
                AddAttachments(ref _objEmail, Attachments, TempStorageFolderPath);
                
                _returnEmlFilePath = Path.Combine(TemporaryEmlStorageFolderPath, Guid.NewGuid().ToString() + ".eml");
                // As in the Chilkat version, the path is assigned before saving, so after a save
                // failure it is still returned, with FileCreated false.
                _objEmail.SaveMessage(_returnEmlFilePath);
                FileCreated = true;
                if (_objEmail != null)
                {
                    _objEmail = null;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateTemporaryEmlFileWithHtmlBody :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                HtmlString = null;
                TemporaryEmlStorageFolderPath = null;
                FileNameWithoutExtension = null;
                Attachments = null;
            }
            return _returnEmlFilePath;
        }

        /// <summary>
        /// This is a helper method to add attachments to email.
        /// </summary>
        /// <param name="objEmail">Email type</param>
        /// <param name="Attachments">ArraList of attachments that needs to be added</param>
        internal void AddAttachments(ref Chilkat.Email objEmail, ArrayList Attachments, string TempStorageFolderPath)
        {
            // Chilkat counterpart of the MailBee overload. Non-embedded data is added with
            // AddDataAttachment under the attachment's file name, without a content ID; embedded
            // items go to the Chilkat AddEmbededAttachment.
            try
            {
                if (Attachments != null && Attachments.Count > 0)
                {
                    for (int i = 0; i < Attachments.Count; i++)
                    {
                        try
                        {
                            if (Attachments[i] != null)
                            {
                                MessagingItems.Attachment _objAttachment = (MessagingItems.Attachment)Attachments[i];
                                string _attachmentName = _objAttachment.FileName;
                                if (_objAttachment != null && _objAttachment.IsEmbeded)
                                {
                                    //rename the file name of Embedded File attachment.
                                    string extension = Path.GetExtension(_attachmentName);
                                    if (string.IsNullOrEmpty(extension))
                                        _attachmentName = _attachmentName + ".msg";//since discovery eml is in msg only.
                                    AddEmbededAttachment(ref objEmail, _objAttachment, TempStorageFolderPath);
                                    extension = null;
                                }
                                else
                                    objEmail.AddDataAttachment(_attachmentName,GetAttachmentBytes(_objAttachment, TempStorageFolderPath));
                                _attachmentName = null;
                                _objAttachment = null;
                            }
                        }
                        catch (Exception Ex)
                        {
                            MessageClass.ObjLogger.Error("Methods->AddAttachments :: while adding attachement to chilkat", Ex);
                            MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddAttachments :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                Attachments = null;
                TempStorageFolderPath = null;
            }
        }

        /// <summary>
        /// This method adds an embeded atttachment to message
        /// </summary>
        /// <param name="objEmail">Mail Message to add the attachment to.</param>
        /// <param name="objAttachment">Attachment to add</param>
        private void AddEmbededAttachment(ref Email objEmail, MessagingItems.Attachment objAttachment, string TempStorageFolderPath)
        {
            // Same EML-to-MSG path as the MailBee version. It also handles an embedded attachment
            // without an EmbeddedMessage by writing its content to a temp file and attaching that
            // file.
            byte[] _returnByteArray = new byte[255];
            object _objEmbededMessage = null;
            MessagingItems.Mail _objMail = null;
            MessagingHelper.MailManipulator _objMailManipulator = null;
            MailBee.Outlook.MsgConvert.LicenseKey = MessageClass.RegKey;
            MailBee.Outlook.MsgConvert _objMsgConverter = null;
            try
            {
                _objEmbededMessage = objAttachment.EmbeddedMessage;
                _objMsgConverter = new MailBee.Outlook.MsgConvert();
                if (_objEmbededMessage != null)
                {
                    string _emlFilePath = null;
                    bool _emlCreated = false;

                    if (_objEmbededMessage.GetType().ToString().ToLower().Equals("torteza.sysmessagingitems.mail"))
                        _objMail = (MessagingItems.Mail)_objEmbededMessage;
                    else
                    {
                        MessageClass.ObjLogger.Error("Attachment type different");
                        return;
                    }
                    _objMailManipulator = new MessagingHelper.MailManipulator();
                    if (string.IsNullOrEmpty(_objMail.m_strEMLFilePath))
                    {
                        _emlFilePath = Path.Combine(TempStorageFolderPath, Guid.NewGuid().ToString() + ".eml");
                        _emlCreated = _objMailManipulator.convertEmailItemToEml(ref _objMail, _emlFilePath, TempStorageFolderPath);
                    }
                    else
                        _emlCreated = _objMailManipulator.convertEmailItemToEml(ref _objMail, _objMail.m_strEMLFilePath, TempStorageFolderPath);

                    if (_emlCreated)
                    {
                        // Prefers the mail's own EML path when it has one, else the temp file
                        // written just above.
                        string _sourceEmlFilePath = string.IsNullOrEmpty(_objMail.m_strEMLFilePath) ? _emlFilePath : _objMail.m_strEMLFilePath;
                        _returnByteArray = File.ReadAllBytes(_sourceEmlFilePath);

                        string msgName = string.IsNullOrEmpty(_objMail.Subject) ? "No Subject" : _objMail.Subject;
                        msgName = RemoveInvalidCharsFromFileName(msgName);

                        //convert the embedded mail to msg and attach it
                        string msgFile = Path.Combine(TempStorageFolderPath, msgName + ".msg");
                        _objMsgConverter.EmlToMsg(_sourceEmlFilePath, msgFile);
                        objEmail.AddFileAttachment(msgFile);
                        try
                        {
                            if (!string.IsNullOrEmpty(msgFile) && File.Exists(msgFile))
                                File.Delete(msgFile);
                        }
                        catch { }
                        _sourceEmlFilePath = null;
                        msgFile = null;
                    }
                    try
                    {
                        if (!string.IsNullOrEmpty(_emlFilePath) && File.Exists(_emlFilePath))
                            File.Delete(_emlFilePath);
                    }
                    catch { }
                }
                else
                {
                    //no embedded message, so attach the raw content as a file
                    string _extension = RemoveInvalidCharsFromFileName(objAttachment.Extension);
                    // The temp file name is the sanitised base name plus the sanitised Extension:
                    // FileName 'scan.pdf' with Extension '.pdf' gives 'scan.pdf'.
                    string _fileName = RemoveInvalidCharsFromFileName(GetFileNameWithoutExtension(objAttachment.FileName));
                    string _attachmentFile = Path.Combine(TempStorageFolderPath, _fileName + _extension);
                    // In-memory bytes are used when present; otherwise the file at Attachment_Path
                    // is copied. File.Copy throws if the temp name already exists, and the outer
                    // handler logs it.
                    if (objAttachment.AsArray != null)
                        File.WriteAllBytes(_attachmentFile, objAttachment.AsArray);
                    else
                        File.Copy(objAttachment.Attachment_Path, _attachmentFile);
                    objEmail.AddFileAttachment(_attachmentFile);
                    try
                    {
                        if (!string.IsNullOrEmpty(_attachmentFile) && File.Exists(_attachmentFile))
                            File.Delete(_attachmentFile);
                    }
                    catch { }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddEmbededAttachment :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                _objEmbededMessage = null;
                _objMail = null;
                _objMailManipulator = null;
            }

        }

        /// <summary>
        /// This is a helper method to Give the byte representation of the attachment given
        /// </summary>
        /// <param name="objAttachment">Attachment to get byte representation</param>
        /// <returns>Byte representation of Attachment</returns>
        internal byte[] GetAttachmentBytes(MessagingItems.Attachment objAttachment, string TempStorageFolderPath)
        {
            // Non-embedded attachments return AsArray as is. Embedded ones are serialised to EML
            // through MailManipulator and that file's bytes are returned, with any temp EML
            // created here deleted afterwards.
            byte[] _returnByteArray = new byte[255];
            object _objEmbededMessage = null;
            MessagingItems.Mail _objMail = null;
            MessagingHelper.MailManipulator _objMailManipulator = null;
            try
            {
                if (!objAttachment.IsEmbeded)
                {
                    _returnByteArray = objAttachment.AsArray;
                }
                else
                {
                    _objEmbededMessage = objAttachment.EmbeddedMessage;
                    if (_objEmbededMessage != null)
                    {
                        string _emlFilePath = null;
                        bool _emlCreated = false;

                        _objMail = (MessagingItems.Mail)_objEmbededMessage;
                        _objMailManipulator = new MessagingHelper.MailManipulator();
                        if (string.IsNullOrEmpty(_objMail.m_strEMLFilePath))
                        {
                            string uniqueName = Guid.NewGuid().ToString();
                            _emlFilePath = Path.Combine(TempStorageFolderPath, uniqueName + ".eml");
                            _emlCreated = _objMailManipulator.convertEmailItemToEml(ref _objMail, _emlFilePath, TempStorageFolderPath);
                        }
                        else
                            _emlCreated = _objMailManipulator.convertEmailItemToEml(ref _objMail, _objMail.m_strEMLFilePath, TempStorageFolderPath);

                        if (_emlCreated)
                        {
                            if (string.IsNullOrEmpty(_objMail.m_strEMLFilePath))
                                _returnByteArray = File.ReadAllBytes(_emlFilePath);
                            else
                                _returnByteArray = File.ReadAllBytes(_objMail.m_strEMLFilePath);
                        }
                        try
                        {
                            if (!string.IsNullOrEmpty(_emlFilePath))
                                if (File.Exists(_emlFilePath))
                                    File.Delete(_emlFilePath);
                        }
                        catch { }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetAttachmentBytes :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                _objEmbededMessage = null;
                _objMail = null;
                _objMailManipulator = null;
            }
            return _returnByteArray;
        }

        /// <summary>
        /// This method returns a string containing the required options for the conversion
        /// </summary>
        /// <param name="ShowSender">bool value which depends upon user choice</param>
        /// <param name="ShowReceiver">bool value which depends upon user choice</param>
        /// <param name="ShowCC">bool value which depends upon user choice</param>
        /// <param name="ShowSubject">bool value which depends upon user choice</param>
        /// <param name="ShowDate">bool value which depends upon user choice</param>
        /// <param name="ShowAttach">bool value which depends upon user choice</param>
        /// <param name="ShowImages">bool value which depends upon user choice</param> 
        internal string GetOptionString(string ConversionFormat, bool ShowSender, bool ShowReceiver, bool ShowCC, bool ShowSubject, bool ShowDate, bool ShowAttach, bool ShowImages, bool ShowRfcHeaders, bool CreateSeperateFolderForAttachment)
        {
            // Builds a space-separated switch list in a fixed order: format, sender, rcpt, cc,
            // date, attach, optional sattach, subject, images, msg, optional rfcheaders. All on
            // with a separate folder gives '<format> -sender -rcpt -cc -date -attach -sattach
            // -subject -images -msg -rfcheaders'.
            string _returnString = null;
            string _tempStr1 = null, _tempStr2 = null, _tempStr3 = null, _tempStr4 = null, _tempStr5 = null, _tempStr6 = null;
            string _tempStr7 = null, _tempStr8 = null,_tempStr9 = null;

            try
            {
                //creating the option string and setting it to true or false
                //depending upon the user choice
                if (!ShowSender)
                {
                    _tempStr1 = "-sender:off";
                }
                else
                {
                    _tempStr1 = "-sender";
                }
                if (!ShowReceiver)
                {
                    _tempStr2 = "-rcpt:off";
                }
                else
                {
                    _tempStr2 = "-rcpt";
                }

                if (!ShowCC)
                {
                    _tempStr3 = "-cc:off";
                }
                else
                {
                    _tempStr3 = "-cc";
                }
                if (!ShowDate)
                {
                    _tempStr4 = "-date:off";
                }
                else
                {
                    _tempStr4 = "-date";
                }
                if (!ShowAttach)
                {
                    _tempStr5 = "-attach:off";
                }
                else
                {
                    _tempStr5 = "-attach";
                }
                // The separate-attachment switch carries its own leading space and is joined
                // directly after the attach switch.
                if(CreateSeperateFolderForAttachment)
                {
                    _tempStr9 = " -sattach";
                }
                else
                {
                    _tempStr9 = "";
                }
                if (!ShowSubject)
                {
                    _tempStr6 = "-subject:off";
                }
                else
                {
                    _tempStr6 = "-subject";
                }
                if (!ShowImages)
                {
                    _tempStr7 = "-images:off";
                }
                else
                {
                    _tempStr7 = "-images";
                }
                if (!ShowRfcHeaders)
                {
                    // RFC headers have no ':off' form. When disabled, the switch is left out,
                    // which leaves a trailing space after '-msg'.
                    _tempStr8 = "";
                }
                else
                {
                    _tempStr8 = "-rfcheaders";
                }
                _returnString = (ConversionFormat + " " +  _tempStr1 + " " + _tempStr2 + " " + _tempStr3 + " " + _tempStr4 + " "
                                         + _tempStr5 + _tempStr9 + " " + _tempStr6 + " " + _tempStr7 + " " + "-msg " + _tempStr8);
                _returnString.Trim();
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetOptionString :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                _tempStr1 = null;
                _tempStr2 = null;
                _tempStr3 = null;
                _tempStr4 = null;
                _tempStr5 = null;
                _tempStr6 = null;
                _tempStr7 = null;
                _tempStr8 = null;
            }
            return _returnString;
        }

        /// <summary>
        /// This method gives a name to the appoinment type. i.e 1 is appoinment, 2 is Reminder
        /// 3 is Anniversary, 4 is All Day event, 5 is Meeting
        /// </summary>
        /// <param name="objAppointment">AppoinmemtType enum</param>
        /// <returns>Name of the appoinment</returns>
        internal string GetAppointmentString(MessagingItems.AppoinmentType objAppointment)
        {
            // Any value outside the five listed cases leaves the result null.
            string _returnString = null;
            try
            {
                switch (objAppointment)
                {
                    case (MessagingItems.AppoinmentType.Appointment):
                        _returnString = "Appoinment";
                        break;
                    case (MessagingItems.AppoinmentType.Reminder):
                        _returnString = "Reminder";
                        break;
                    case (MessagingItems.AppoinmentType.Anniversary):
                        _returnString = "Anniversary";
                        break;
                    case (MessagingItems.AppoinmentType.Event):
                        _returnString = "All day event";
                        break;
                    case (MessagingItems.AppoinmentType.Meeting):
                        _returnString = "Meeting";
                        break;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetAppointmentString :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            return _returnString;
        }

        /// <summary>
        /// This method adds the attachmemt names to a string
        /// </summary>
        /// <param name="Attachments">Attachments to get names of</param>
        internal string GetAttachmentNames(ArrayList Attachments)
        {
            string _returnString = null;
            try
            {
                if (Attachments != null && Attachments.Count > 0)
                {
                    foreach (MessagingItems.Attachment objAttachment in Attachments)
                    {
                        if (objAttachment != null && !string.IsNullOrEmpty(objAttachment.FileName))
                        {
                            foreach (Char invalidFileChar in Path.GetInvalidFileNameChars())
                            {
                                objAttachment.FileName = objAttachment.FileName.Replace(invalidFileChar, '_');
                            }

                            if (Path.GetExtension(objAttachment.FileName) != null && Path.GetExtension(objAttachment.FileName) != "")//for embeded email type
                                _returnString = _returnString + ", " + objAttachment.FileName;
                            else if (objAttachment.Extension != null)
                                _returnString = _returnString + ", " + objAttachment.FileName + objAttachment.Extension;
                            else
                                _returnString = _returnString + ", " + objAttachment.FileName;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(_returnString))
                {
                    _returnString = _returnString.Trim();
                    _returnString = _returnString.Trim(new char[] { ',' });
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetAttachments :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                Attachments = null;
            }
            return _returnString;
        }

        /// <summary>
        /// This method converts the status of busy status of an appoinment to string
        /// </summary>
        /// <param name="Busy">Busy or Free</param>
        /// <returns>a string representation of the above value</returns>
        internal string GetBusyString(int Busy)
        {
            //to get busy value in enumuration  
            switch (Busy.ToString())
            {
                // Only 1, 2 and 3 have their own names. Zero, negative or larger values all fall
                // through to 'Free'.
                case "1":
                    return "Tentative";
                case "2":
                    return "Busy";
                case "3":
                    return "Out of Office";
                default:
                    return "Free";
            }
        }

        /// <summary>
        /// This method converts the importance of the email to string
        /// </summary>
        /// <param name="p_Importance">Importance level of the email</param>
        /// <returns>a string representation of the Importance level</returns>
        internal string GetImportanceString(int p_Importance)
        {
            // Only 0, 1 and 2 map to a name. Any other importance value returns null.
            string _returnString = null;
            try
            {
                switch (p_Importance.ToString())
                {
                    case "0":
                        _returnString = "Low";
                        break;
                    case "1":
                        _returnString = "Normal";
                        break;
                    case "2":
                        _returnString = "High";
                        break;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetImportanceString :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            return _returnString;
        }

        /// <summary>
        /// This method converts the ipm class to a string representation
        /// </summary>
        /// <param name="Type">The ipm type/class of an outlook item</param>
        /// <returns>A string representation of the ipm class</returns>
        internal string GetIPMClassString(String Type)
        {
            // Type must be the lower-cased full type name of a messaging item, such as
            // GetType().ToString().ToLower() produces. Any other string, including one in mixed
            // case, returns null.
            switch (Type)
            {
                case ("torteza.sysmessagingitems.appointmentitem"):
                    return "AppointmentItem";
                case ("torteza.sysmessagingitems.contactitem"):
                    return "ContactItem";
                case ("torteza.sysmessagingitems.journalitem"):
                    return "JournalItem";
                case ("torteza.sysmessagingitems.mail"):
                    return "MailItem";
                case ("torteza.sysmessagingitems.noteitem"):
                    return "StickyNoteItem";
                case ("torteza.sysmessagingitems.taskitem"):
                    return "TaskItem";
                default:
                    //null means unknown item
                    return null;
            }
        }

        /// <summary>
        /// Appends HTML rows for every recurrence pattern set on rec, looking each row label up in
        /// dict_PropertyDetails by a fixed key. Several patterns can be set at once; each appends
        /// its own rows, RepeatDates included, so that row can appear more than once.
        /// </summary>
        internal void AppendRecurrenceProperties(MessagingItems.Recurrence rec, ref StringBuilder sb, Dictionary<string, PropertyDetails> dict_PropertyDetails)
        {
            MessagingItems.Custom _custom = null;
            MessagingItems.Daily _daily = null;
            MessagingItems.Monthly _monthly = null;
            MessagingItems.Weekly _weekly = null;
            MessagingItems.Yearly _yearly = null;
            try
            {
                //below is for getting the different recurrance properties and appending it to the string builder
                // sb is the string builder which caintains the basic properties
                if (rec != null)
                {
                    //if recurrence type is custom
                    if (rec.CustomRecurrence != null)
                    {
                        _custom = rec.CustomRecurrence;

                        // A key missing from dict_PropertyDetails throws KeyNotFoundException. The
                        // outer catch logs it and skips every later row, while rows already
                        // appended stay in sb.
                        AppendPropertyNameAndValue(dict_PropertyDetails["Duration"].DisplayName, _custom.Duration, ref sb);                        
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatEndDates"].DisplayName, _custom.RepeatEndDates, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatStartDates"].DisplayName, _custom.RepeatStartDates, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                    //if recurrence type is daily
                    if (rec.DailyRecurrence != null)
                    {
                        _daily = rec.DailyRecurrence;
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, _daily.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, _daily.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, _daily.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, _daily.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                    //If recurrence type is monthly
                    if (rec.MonthlyRecurrence != null)
                    {
                        _monthly = rec.MonthlyRecurrence;
                        AppendPropertyNameAndValue(dict_PropertyDetails["DayOfMonth"].DisplayName, _monthly.DayOfMonth, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, _monthly.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, _monthly.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, _monthly.Occurrence, ref sb);
                        // Enum-typed values are passed as their ToString() names, so the rows show
                        // member names rather than numbers.
                        AppendPropertyNameAndValue(dict_PropertyDetails["RecSubType"].DisplayName, _monthly.RecSubType.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, _monthly.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Week_Day"].DisplayName, _monthly.Week_Day, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }

                    //if recuerrence type is move
                    if (rec.MoveRecurrence != null)
                    {
                        MessagingItems.MoveRecurrence _Move = rec.MoveRecurrence;
                        // The move pattern is written as a single row holding its ToString() text.
                        AppendPropertyNameAndValue(dict_PropertyDetails["MoveRecurrence"].DisplayName, _Move.ToString(), ref sb);
                    }
                    //if recurrence type is weekly
                    if (rec.WeeklyRecurrence != null)
                    {
                        _weekly = rec.WeeklyRecurrence;
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, _weekly.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, _weekly.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, _weekly.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, _weekly.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["WeekDays"].DisplayName, _weekly.WeekDays, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }

                    //if recurrence type is yearly
                    if (rec.YearlyRecurrence != null)
                    {
                        _yearly = rec.YearlyRecurrence;
                        AppendPropertyNameAndValue(dict_PropertyDetails["DayOfMonth"].DisplayName, _yearly.DayOfMonth, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Interval"].DisplayName, _yearly.Interval, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["MonthOfYearEnum"].DisplayName, _yearly.MonthOfYearEnum.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["NoEndDate"].DisplayName, _yearly.NoEndDate, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["Occurrence"].DisplayName, _yearly.Occurrence, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RecSubType"].DisplayName, _yearly.RecSubType.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatforUnit"].DisplayName, _yearly.RepeatforUnit, ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["WeekDaysEnum"].DisplayName, _yearly.WeekDaysEnum.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["WeekEnum"].DisplayName, _yearly.WeekEnum.ToString(), ref sb);
                        AppendPropertyNameAndValue(dict_PropertyDetails["RepeatDates"].DisplayName, rec.RepeatDates, ref sb);
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AppendRecurrenceProperties :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                rec = null;
                _custom = null;
                _daily = null;
                _monthly = null;
                _weekly = null;
                _yearly = null;
                dict_PropertyDetails = null;
            }
        }

        /// <summary>
        /// This method converts the Recurrence Type to string
        /// </summary>
        /// <param name="RecurrenceType">The type of recurrence</param>
        /// <returns>String representation of the recurrence type</returns>
        internal string GetRecurrenceTypeString(int RecurrenceType)
        {
            try
            {
                // Values 0 to 4 map to the five pattern names. Any other number returns null after
                // the switch.
                switch (RecurrenceType.ToString())
                {
                    case "0":
                        return "Daily";
                    case "1":
                        return "Weekly";
                    case "2":
                        return "Monthly";
                    case "3":
                        return "Yearly";
                    case "4":
                        return "Custom";
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetRecurrenceTypeString :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// This is a helper method that adds the HTML header details and some formatting
        /// depending upon the incoming css file path
        /// </summary>
        /// <param name="CSSFilePath">Css file path</param>
        internal void AddHtmlHeaderDetails(string CSSFilePath, ref StringBuilder sb)
        {
            // Writes '<html><head>', an optional stylesheet link, and '</head>'. No body or table
            // is opened here, while AddHtmlFooterDetails closes a table, so the caller writes the
            // table and its rows between the two calls.
            try
            {
                sb.Append("<html>");//open html tag
                sb.Append("<head>");//open head tag
                if (!string.IsNullOrEmpty(CSSFilePath))
                {
                    // The link is added only when the CSS file exists at the time the HTML is
                    // built. The path is placed in href exactly as given.
                    if (File.Exists(CSSFilePath))
                    {
                        //add css file path to link
                        sb.Append("<link rel='stylesheet' type='text/css' href='" + CSSFilePath + "'>");
                    }
                }
                sb.Append("</head>");//close head tag
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddHtmlHeaderDetails :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// This method is used to close tags i.e. to detect the end of file
        /// </summary>
        internal void AddHtmlFooterDetails(ref StringBuilder sb)
        {
            try
            {
                // Pairs with AddHtmlHeaderDetails. Rows appended by AppendPropertyNameAndValue
                // belong to the table closed here.
                sb.Append("</table>");
                sb.Append("</html>");
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AddHtmlFooterDetails :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
        }

        /// <summary>
        /// This method appends the property name and its value to the string builder object
        /// If the value is empty then the method returns without making any changes
        /// </summary>
        /// <param name="PropertyName">The name of the property</param>
        /// <param name="PropertyValue">The value of the property</param>
        /// <param name="objStringBuilder">The string builder to append the details to</param>
        internal void AppendPropertyNameAndValue(string PropertyName, object objPropertyValue, ref StringBuilder objStringBuilder)
        {
            try
            {
                // Null values, and values whose ToString text is empty, add no row.
                if (objPropertyValue != null && !string.IsNullOrEmpty(Convert.ToString(objPropertyValue.ToString())))
                {
                    string _PropertyValue = null;
                    if (objPropertyValue != null)
                    {
                        // DateTime values go through GetDateTimeValue, so DateTime.MinValue
                        // becomes null and its row is dropped. Other values use ToString, e.g.
                        // false gives 'False'.
                        if (objPropertyValue.GetType().Name.Equals("DateTime"))
                        {
                            objPropertyValue = GetDateTimeValue((DateTime)objPropertyValue);
                        }
                    }
                    if (objPropertyValue != null && !string.IsNullOrEmpty(Convert.ToString(objPropertyValue.ToString())))
                    {
                        _PropertyValue = Convert.ToString(objPropertyValue.ToString());
                    }
                    if (!string.IsNullOrEmpty(_PropertyValue))
                    {
                        objStringBuilder.Append("<tr>");
                        // Example row for ('Subject', 'Hello'): '<tr><td
                        // nowrap><B>Subject</B></td><td>Hello</td></tr>'.
                        _PropertyValue = "<td nowrap><B>" + PropertyName + "</B></td><td>" + _PropertyValue + "</td>";
                        objStringBuilder.Append(_PropertyValue);
                        objStringBuilder.Append("</tr>");
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AppendPropertyNameAndValue :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                PropertyName = null;
                objPropertyValue = null;
            }
        }

        /// <summary>
        /// This is a helper method which converts a date time object to string expected,and if the
        /// incoming values is a date time min value then the method returns null
        /// </summary>
        /// <param name="objDateTime">A DateTime object</param>
        /// <returns>A string representation</returns>
        internal string GetDateTimeValue(DateTime objDateTime)
        {
            string _returnValue = null;
            try
            {
                // DateTime.MinValue stands for an unset date and yields null, which makes
                // AppendPropertyNameAndValue skip the row.
                if (objDateTime == DateTime.MinValue)
                {
                    _returnValue = null;
                }
                else
                {
                    // Formatting uses the current culture's default date and time pattern.
                    _returnValue = Convert.ToString(objDateTime);
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetDateTimeValue :: " + Ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            return _returnValue;
        }

        /// <summary>
        /// This method returns the value of the property of an object if the object
        /// contains the required property
        /// </summary>
        /// <param name="objectToCheck">The object to check</param>
        /// <param name="PropertyName">The name of the required property</param>
        /// <returns>Value of that property</returns>
        internal object GetFieldValue(object objectToCheck, string PropertyName)
        {
            object _returnValue = null;
            try
            {
                // A null object throws here, the error is logged, and null is returned. Only a
                // public property found by GetProperty is read; a missing property also returns
                // null.
                Type type = objectToCheck.GetType();
                //Getting properties from the object.
                if (type.GetProperty(PropertyName) != null)
                {
                    //Get properties value
                    _returnValue = type.GetProperty(PropertyName).GetValue(objectToCheck, null);

                    // Duration is read as whole minutes and returned as a TimeSpan, so 90 becomes
                    // 01:30:00. A non-integer value makes int.Parse throw, and the raw value
                    // already fetched is returned instead.
                    if (PropertyName == "Duration" && _returnValue != null)
                    {
                        int _minute = int.Parse(_returnValue.ToString());
                        TimeSpan timespan = TimeSpan.FromMinutes(_minute);
                        _returnValue = timespan;
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetFieldValue :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace ::" + Ex.StackTrace);
            }
            return _returnValue;
        }

        /// <summary>
        /// This method converts a rtf sting into a plain text as rtf text can not be displayed in a
        /// web browser
        /// </summary>
        /// <param name="RtfScript">Rtf Script to convert</param>
        /// <returns>Plain text rtf script text</returns>
        internal string GetPlainTextFromRtfScript(string RtfScript)
        {
            string _returnText = RtfScript;
            RichTextBox _objRtfTextBox = null;
            try
            {
                // A WinForms RichTextBox parses the RTF and its Text property yields plain text.
                // RTF it rejects throws, the error is logged, and the input is returned unchanged.
                _objRtfTextBox = new RichTextBox();
                _objRtfTextBox.Rtf = RtfScript;
                _returnText = _objRtfTextBox.Text;
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetPlainTextFromRtfScript :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace ::" + Ex.StackTrace);
            }
            finally
            {
                _objRtfTextBox = null;
            }
            return _returnText;
        }

        /// <summary>
        /// This method appends the custom proerties to the string builder object
        /// </summary>
        /// <param name="CustomProperties">Hashtable of custom porperties</param>
        /// <param name="sb">String builder object to append values to</param>
        internal void AppendCustomProperties(Hashtable CustomProperties, ref StringBuilder sb)
        {
            string[] _keyArray = null;
            object _objPropertyValue = null;
            try
            {
                if (CustomProperties != null && CustomProperties.Count > 0)
                {
                    // Keys are copied into a string array first, so every key must be a string.
                    // Rows follow the hashtable's internal ordering, not insertion order.
                    _keyArray = new string[CustomProperties.Count];
                    CustomProperties.Keys.CopyTo(_keyArray, 0);
                    for (int i = 0; i < _keyArray.Length; i++)
                    {
                        try
                        {
                            _objPropertyValue = CustomProperties[_keyArray[i]];
                            if (_objPropertyValue != null)
                            {
                                AppendPropertyNameAndValue(_keyArray[i], _objPropertyValue, ref sb);
                            }
                        }
                        catch (Exception Ex)
                        {
                            // A failing property is logged and the loop moves on to the next key.
                            MessageClass.ObjLogger.Error("Methods->AppendCustomProperties :: while appending custom property", Ex);
                        }
                    }
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->AppendCustomProperties :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                CustomProperties = null;
                _keyArray = null;
                _objPropertyValue = null;
            }
        }

        /// <summary>
        /// This method converts a RTF script to HTMl script, which can be viewed in a web browser
        /// </summary>
        /// <param name="RtfScript">The script to convert</param>
        /// <returns>A html form of the incoming script</returns>
        internal string ConvertRtfToHtml(string RtfScript)
        {
            IRtfDocument _objRtfDoc = null;
            RtfHtmlConvertSettings _objRtfHtmlConvertSettings = null;
            RtfHtmlConverter _objRtfHtmlConverter = null;
            string _convertedHtmlString = null;
            try
            {
                if (!string.IsNullOrEmpty(RtfScript))
                {
                    // NUL characters are removed before the Itenso RTF interpreter builds the
                    // document. Null or empty input skips conversion and returns null.
                    RtfScript = RtfScript.Replace("\0", "");
                    _objRtfDoc = RtfInterpreterTool.BuildDoc(RtfScript);
                    _objRtfHtmlConvertSettings = new RtfHtmlConvertSettings();
                    _objRtfHtmlConvertSettings.ConvertScope = RtfHtmlConvertScope.All;
                    _objRtfHtmlConverter = new RtfHtmlConverter(_objRtfDoc, _objRtfHtmlConvertSettings);
                    _convertedHtmlString = _objRtfHtmlConverter.Convert();
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->ConvertRtfToHtml :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                _objRtfDoc = null;
                _objRtfHtmlConvertSettings = null;
                _objRtfHtmlConverter = null;
                RtfScript = null;
            }
            return _convertedHtmlString;
        }

        /// <summary>
        /// This method returns a dictionary of string,propertydetails from an XML file
        /// </summary>
        /// <param name="XmlFilePath">The xml file path</param>
        /// <returns>Dictionary of PropertyDetails</returns>
        internal Dictionary<string, PropertyDetails> GetPropertyDetailsFromXMLFile(string XmlFilePath)
        {
            XmlDocument _objXmlDoc = null;
            // The dictionary is returned even on failure, so callers get an empty dictionary
            // rather than null when the file is missing or cannot be read.
            Dictionary<string, PropertyDetails> _dictPropertyDetails = new Dictionary<string, PropertyDetails>();
            bool _showInMSG = true;//Default True.
            try
            {
                string _xmlFilePath = XmlFilePath;
                if (File.Exists(_xmlFilePath))
                {
                    MailExaminer.FileProtection _Encrypt_decrypt_obj = new MailExaminer.FileProtection();
                    // The file on disk is protected. FileProtection.DecryptXMLFile returns its XML
                    // text, and an empty result leaves the dictionary empty.
                    string xmlString = _Encrypt_decrypt_obj.DecryptXMLFile(XmlFilePath);

                    if (!string.IsNullOrEmpty(xmlString))
                    {
                        _objXmlDoc = new XmlDocument();
                        _objXmlDoc.LoadXml(xmlString);
                        XmlNodeList _xmlNodeList = _objXmlDoc.GetElementsByTagName("Property");
                        if (_xmlNodeList != null && _xmlNodeList.Count > 0)
                        {
                            foreach (XmlNode _node in _xmlNodeList)
                            {
                                try
                                {
                                    // A Property element needs all three attributes named by
                                    // MessageClass constants. Elements lacking any of them are
                                    // skipped silently.
                                    if (_node.Attributes[MessageClass.Attribute_Name] != null && _node.Attributes[MessageClass.Attribute_DisplayName] != null
                                        && _node.Attributes[MessageClass.Attribute_ShowInPDF] != null)
                                    {
                                        PropertyDetails _propDetail = new PropertyDetails();
                                        _propDetail.Name = _node.Attributes[MessageClass.Attribute_Name].Value;
                                        _propDetail.DisplayName = _node.Attributes[MessageClass.Attribute_DisplayName].Value;
                                        
                                        // The ShowInPDF attribute fills ShowInMSG. bool.TryParse
                                        // accepts 'true' or 'false' in any case and outputs false
                                        // when parsing fails, so an unreadable value hides the
                                        // property despite the true default above.
                                        bool.TryParse(_node.Attributes[MessageClass.Attribute_ShowInPDF].Value, out _showInMSG);
                                        _propDetail.ShowInMSG = _showInMSG;
                                        // With duplicate names, the first definition is kept.
                                        if (!_dictPropertyDetails.ContainsKey(_node.Attributes[MessageClass.Attribute_Name].Value))
                                        {
                                            _dictPropertyDetails.Add(_node.Attributes[MessageClass.Attribute_Name].Value, _propDetail);
                                        }
                                        _propDetail = null;
                                    }
                                }
                                catch (Exception)
                                {
                                    MessageClass.ObjLogger.Error("Methods->GetPropertyDetailsFromXMLFile :: while reading property from xml file");
                                }
                            }
                        }
                    }
                }
                else
                {
                    MessageClass.ObjLogger.Error("Methods->GetPropertyDetailsFromXMLFile :: "+MessageClass.ErrMsg_UnableToFindXMLFile+" at location "+_xmlFilePath);
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->GetPropertyDetailsFromXMLFile :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }

            return _dictPropertyDetails;
        }

        /// <summary>
        /// This is a common validation method for certain functions
        /// </summary>
        /// <param name="DestinationFolderPath">Destination folder path</param>
        /// <param name="DestinationFileName">Dstination File Name</param>
        /// <param name="objGenericMsgItem">Outlook item</param>
        /// <param name="TempStoragePath">A test storage path</param>
        /// <returns>False if not valid</returns>
        internal bool ValidateParameters(string DestinationFolderPath, string DestinationFileName, MessagingItems.GenericMessageItem objGenericMsgItem, string TempStoragePath)
        {
            // Same checks as the three-argument overload, plus a required TempStoragePath. A
            // missing item is logged with the appointment-specific message.
            bool _returnValue = true;
            try
            {
                if (string.IsNullOrEmpty(DestinationFolderPath))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_DestinationFolderPath_Is_Null);
                    _returnValue = false;
                }
                if (objGenericMsgItem == null)
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_AppointmentObj_Is_Null);
                    _returnValue = false;
                }
                if (string.IsNullOrEmpty(TempStoragePath))
                {
                    MessageClass.ObjLogger.Error("Methods->ValidateParameters :: " + MessageClass.ErrMsg_TempStoragePath_Is_Null);
                    _returnValue = false;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->ValidateParameters :: ", Ex);
                MessageClass.ObjLogger.Error("Stack Trace :: " + Ex.StackTrace);
            }
            finally
            {
                DestinationFolderPath = null;
                DestinationFileName = null;
                objGenericMsgItem = null;
                TempStoragePath = null;
            }
            return _returnValue;
        }

        /// <summary>
        /// This is a helper method to Create the Critical folder
        /// </summary>
        /// <param name="PathToCreateFolderIn">Path where to create the folder</param>
        /// <param name="FolderName">Name of the folder to create</param>
        /// <param name="FolderCreated">True/False if folder creation is succesfull</param>
        /// <returns>Folder path</returns>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            string returnvalue = null;
            FolderCreated = false;
            try
            {
                // Path.Combine returns FolderName alone when it is an absolute path, so an
                // absolute FolderName ignores PathToCreateFolderIn.
                string FolderPath = Path.Combine(PathToCreateFolderIn, FolderName);
                // An already existing folder counts as success and returns its path.
                if (!Directory.Exists(FolderPath))
                {
                    try
                    {
                        Directory.CreateDirectory(FolderPath);
                        returnvalue = FolderPath;
                        FolderCreated = true;
                    }
                    catch (IOException ioEx)
                    {
                        // A disk-full IOException raises eDriveFullInfo. Any other IOException
                        // leaves null and false without a log entry, while other exception types
                        // are logged by the outer catch.
                        if (ioEx.Message.Contains("There is not enough space on the disk"))
                        {
                            raiseEvent();
                        }
                    }
                }
                else
                {
                    returnvalue = FolderPath;
                    FolderCreated = true;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->CreateFolder :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + Ex.StackTrace);
            }
            finally
            {
                PathToCreateFolderIn = null;
                FolderName = null;

            }
            return returnvalue;
        }

        /// <summary>
        /// This is a helper method to Get the location where the application is installed
        /// </summary>
        /// <returns>Location where the application is installed</returns>
        internal string getApplicationPath()
        {
            // If the lookup below throws, this placeholder text, the method's own name, is
            // returned instead of a folder path.
            string strAssemblyLocation = "getApplicationPath";
            try
            {
                // The folder of the assembly that contains this class, which can differ from the
                // process's current directory.
                strAssemblyLocation = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->getApplicationPath :: " + Ex.Message);
                MessageClass.ObjLogger.Error("Stack Strace :: " + Ex.StackTrace);
            }
            return strAssemblyLocation;
        }

        /// <summary>
        /// This is a helper method to delete a file
        /// </summary>
        /// <param name="FilePath">The file path to delete from</param>
        /// <returns>True after successfull deletion and vice versa</returns>
        internal bool DeleteFile(string FilePath)
        {
            // Returns true when the file was deleted, did not exist, or the path was empty. False
            // comes back only when deletion throws, for example on a locked or read-only file.
            bool _returnValue = false;
            try
            {
                if (!string.IsNullOrEmpty(FilePath))
                {
                    if (File.Exists(FilePath))
                    {
                        File.Delete(FilePath);
                        _returnValue = true;
                    }
                    else
                    {
                        _returnValue = true;
                    }
                }
                else
                {
                    _returnValue = true;
                }
            }
            catch (Exception Ex)
            {
                MessageClass.ObjLogger.Error("Methods->DeleteFile :: ", Ex);
                MessageClass.ObjLogger.Error("StackTrace ::" + Ex.StackTrace);
            }
            finally
            {
                FilePath = null;
            }
            return _returnValue;
        }
    }
}
