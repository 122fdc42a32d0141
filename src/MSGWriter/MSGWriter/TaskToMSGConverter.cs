/*
 * Converts a task item into an MSG file. The task's properties are rendered as an HTML page, that
 * page and the task's attachments are written into a temporary EML file, and the EML is handed to
 * the Methods helper for the final conversion. The constructor loads the property definitions
 * once. SaveTask gates the work on the shared static MailToMSGConverter drive-full flag and resets
 * that flag afterwards. convertTaskToMSG then validates the input, builds the HTML through
 * GetPropertiesInHtmlFormat (which calls AppendPropertyNameAndValueInHtmlFormat for each displayed
 * property), writes the EML, converts it and deletes it. Drive-full notices from Methods are
 * relayed through eDriveFullInfo, and a shortened output path is reported through
 * eOnLongPathToExport.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using log4net;

namespace MSGWriter
{
    internal class TaskToMSGConverter
    {
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised from objMethods_eDriveFullInfo whenever the Methods instance raises its own
        /// drive-full event.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Raised only when the destination path had to be shortened and the conversion succeeded.
        /// It carries both the intended and the actual file name.
        /// </summary>
        public event ExportFileNameChanged eOnLongPathToExport;

        /// <summary>
        /// Disk-full setting copied from the most recent SaveTask call and passed on to both
        /// CheckEmbededAttachment and ConvertMailToMSG.
        /// </summary>
        private bool m_DiskFullInfo;

        private Methods objMethods;

        /// <summary>
        /// Property definitions keyed by name, read from the task properties XML file. Only entries
        /// with ShowInMSG set become rows in the HTML page.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_dictPropertyDetails;

        #region Constructor

        /// <summary>
        /// Failures here are logged rather than thrown. objMethods may stay null, which makes
        /// SaveTask hit an exception inside its try and return false. If only the XML load fails,
        /// the property table is simply left empty.
        /// </summary>
        public TaskToMSGConverter()
        {
            m_DiskFullInfo = false;
            objMethods = null;
            m_dictPropertyDetails = null;

            try
            {
                log4net.Config.XmlConfigurator.Configure();

                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                // If the XML load on the next line throws, this empty dictionary remains, so pages
                // are built with a subject but no property rows.
                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(Path.Combine(objMethods.getApplicationPath(), "XML", MessageClass.TaskPropertiesXmlFileName));
            }
            catch (Exception objException)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->TaskToMSGConverter :: ", objException);
                MessageClass.ObjLogger.Error(" StackTrace:: " + objException.StackTrace);
            }
        }

        #endregion


        #region Methods

        /// <summary>
        /// Exceptions thrown by subscribers are logged and swallowed here, so they never propagate
        /// back into the Methods instance that raised the event.
        /// </summary>
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception objExp)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->objMethods_eDriveFullInfo :: " + objExp.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + objExp.StackTrace);
            }
        }

        #region Internal Methods

        /// <summary>
        /// Save Converted Task in MSG Format
        /// </summary>
        /// <param name="ObjParams"></param>
        /// <param name="SavedFilePath"></param>
        /// <returns></returns> 
        internal bool SaveTask(CreateParams ObjParams, out String SavedFilePath, bool p_DiskFullInfo)
        {
            // Defaults to false. Any exception below is logged and leaves this value unchanged, so
            // callers only see the boolean result.
            bool isTaskSaved= false;
            m_DiskFullInfo = p_DiskFullInfo;
            SavedFilePath = null;

            try
            {
                // Conversion runs only when the shared static drive-full flag is clear after this
                // space check. If the check returns normally, the flag is cleared on the following
                // line whether or not conversion ran, so the next item is attempted afresh.
                objMethods.checkIfMinimumSpaceAvailableAtDestination(ObjParams.DestinationFolderPath, ((TaskItem)ObjParams.objGenericMsgItem).Size);

                if (!(MailToMSGConverter.m_ExportFaildDueToDriveFullError))
                    isTaskSaved = convertTaskToMSG(ObjParams, out SavedFilePath);

                MailToMSGConverter.m_ExportFaildDueToDriveFullError = false;
            }
            catch (Exception objException)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->SaveTask :: ", objException);
                MessageClass.ObjLogger.Error(" StackTrace:: " + objException.StackTrace);
            }
            finally
            {
                // Assigning null here only clears this method's parameter; the caller's
                // CreateParams object is untouched.
                ObjParams = null;
            }
            return isTaskSaved;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Runs the whole pipeline: validate, sanitize the name, build HTML, create the temp
        /// folder, write the EML, convert, report a renamed path, and delete the EML. Each early
        /// return and any caught exception yields false.
        /// </summary>
        private bool convertTaskToMSG(CreateParams ObjParams, out String SavedFilePath)
        {
            bool isSucess = false;
            string strHtmlFormat = null;
            bool isEmlFolderCreated = false;
            string strEmlFolderPath = null;
            string strEmlFilePath = null;
            bool isEmlTempFileCreated = false;
            string strShortFilePath = null;
            bool bIsShortFilePathChanged = false;
            SavedFilePath = null;

            try
            {
                bool isValidParameters = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);

                if (!(isValidParameters))
                {
                    return isSucess;
                }

                // The sanitized name is written back onto ObjParams. The EML name, the destination
                // path, the long-path event and ConvertMailToMSG therefore all see the same
                // sanitized value.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                strHtmlFormat = GetPropertiesInHtmlFormat((TaskItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);

                // GetPropertiesInHtmlFormat returns null on any exception, so this check also
                // catches HTML build failures.
                if (string.IsNullOrEmpty(strHtmlFormat))
                {
                    MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return isSucess;
                }

                strEmlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out isEmlFolderCreated);

                if (!(isEmlFolderCreated))
                {
                    MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return isSucess;
                }

                try
                {
                    // The first attempt uses the method's default for its trailing parameter. If
                    // it throws, the catch retries once with false passed explicitly, but only
                    // while the out flag still reports no file.
                    strEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlFormat, ((GenericMessageItem)(TaskItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, strEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out isEmlTempFileCreated);
                }
                catch
                {
                    if (!(isEmlTempFileCreated))
                    {
                        // If this retry also throws, the outer catch logs the error and the method
                        // returns false.
                        strEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlFormat, ((GenericMessageItem)(TaskItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, strEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out isEmlTempFileCreated, false);
                    }
                }
                if (!(isEmlTempFileCreated))
                {
                    MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return isSucess;
                }

                bIsShortFilePathChanged = false;
                // Builds the full target path, trimming a trailing separator first so none is
                // doubled. For example, folder "C:\Out\" and name "Task1" give "C:\Out\Task1"
                // followed by MessageClass.FileExtension. The helper returns a path under
                // ShortFolderPath when needed and sets the flag when the path differs.
                strShortFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out bIsShortFilePathChanged);

                // The embedded-attachment route runs first, using the possibly shortened path.
                // ConvertMailToMSG is only tried when it returns false, so SavedFilePath is filled
                // only on that second route.
                isSucess = objMethods.CheckEmbededAttachment(strEmlFilePath, ObjParams.TempStorageFolderPath, strShortFilePath, m_DiskFullInfo);
                
                if (!isSucess)
                    isSucess = objMethods.ConvertMailToMSG(ObjParams, out SavedFilePath, strEmlFilePath, m_DiskFullInfo);

                // Both operands are plain locals, so the non-short-circuiting & behaves like &&
                // here.
                if (bIsShortFilePathChanged & isSucess)
                {
                    ExportFileInfo objExportFileInfo = new ExportFileInfo();
                    // The original name is rebuilt with Path.Combine from the sanitized parts,
                    // matching the path that was handed to the shortening helper.
                    objExportFileInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                    objExportFileInfo.ChangedFileName = strShortFilePath;
                    if (eOnLongPathToExport != null)
                    {
                        eOnLongPathToExport(objExportFileInfo);
                    }
                }

                // The temporary EML is removed on every path that gets this far, whether or not
                // conversion succeeded.
                objMethods.DeleteFile(strEmlFilePath);
            }
            catch (Exception objException)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->convertTaskToMSG :: ", objException);
                MessageClass.ObjLogger.Error("Stack Strace :: " + objException.StackTrace);
            }
            finally
            {
                ObjParams = null;
                strHtmlFormat = null;
                strEmlFolderPath = null;
                strEmlFilePath = null;
                strShortFilePath = null;
            }
            return isSucess;
        }

        /// <summary>
        /// Get All Task Properties In Html Format
        /// </summary>
        /// <param name="objTaskItem"></param>
        /// <returns></returns>
        private string GetPropertiesInHtmlFormat(TaskItem objTaskItem, string CSSFilePath)
        {
            // Builds the page in order: header, subject heading, table opening, property rows and
            // footer. On any exception it returns null.
            StringBuilder sb = new StringBuilder();
            StringReader s = null;
            StringWriter strWriter = null;
            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);

                sb.Append("<h1 align=center>" + objTaskItem.Subject + "</h1>");

                sb.Append("<table border=1 align=center>");

                // Rows follow the dictionary's enumeration. Entries with ShowInMSG false are
                // skipped entirely, including recurrence and custom-property entries.
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> objProp in m_dictPropertyDetails)
                    {
                        if (objProp.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objTaskItem, objProp.Value, ref sb);
                        }
                    }
                }
                objMethods.AddHtmlFooterDetails(ref sb);

                // ReadToEnd consumes the whole string at once, so the loop body runs exactly once
                // and appends a single "<br>" after the footer. For example, "<html>…</html>"
                // becomes "<html>…</html><br>". The text is never empty because the subject
                // heading is always appended.
                s = new StringReader(sb.ToString());

                strWriter = new StringWriter();
                while (s.Peek() > -1)
                {
                    string strLine = s.ReadToEnd();
                    strWriter.Write(strLine + "<br>");
                }

                // The value is computed before the finally block closes the reader and writer.
                return strWriter.GetStringBuilder().ToString();
            }
            catch (Exception objException)
            {
                MessageClass.ObjLogger.Error("TaskToMSGConverter->GetPropertiesInHtmlFormat :: ", objException);
                MessageClass.ObjLogger.Error("StackTrace :: " + objException.StackTrace);
            }
            finally
            {
                sb = null;
                objTaskItem = null;
                if (s != null)
                {
                    s.Close();
                    s = null;
                }
                if (strWriter != null)
                {
                    strWriter.Close();
                    strWriter = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Matches the configured property name case-insensitively by lowering it. Cases that set
        /// Isfound to true produce one row from strActualValue after the switch. Cases that write
        /// their own rows set it false so no second row is added.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(TaskItem objTaskItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string strActualValue = null;
            bool Isfound = false;
            object valFromReflection = null;
            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    case "actualwork":
                        Isfound = true;
                        strActualValue = objTaskItem.ActualWork.ToString();
                        break;
                    case "bodyformat":
                        Isfound = true;
                        strActualValue = objTaskItem.BodyFormat.ToString();
                        break;
                    case "delegationstate":
                        Isfound = true;
                        strActualValue = objTaskItem.DelegationState.ToString();
                        break;
                    case "flagicon":
                        Isfound = true;
                        strActualValue = objTaskItem.FlagIcon.ToString();
                        break;
                    case "flags":
                        Isfound = true;
                        strActualValue = objTaskItem.Flags.ToString();
                        break;
                    case "flagstatus":
                        Isfound = true;
                        strActualValue = objTaskItem.FlagStatus.ToString();
                        break;
                    case "objectrecurrence":
                        Isfound = false;
                        // The recurrence helper writes its own rows into sb and receives the full
                        // property dictionary for its lookups.
                        objMethods.AppendRecurrenceProperties(objTaskItem.ObjectRecurrence, ref sb, m_dictPropertyDetails);
                        break;
                    case "ownership":
                        Isfound = true;
                        strActualValue = objTaskItem.Ownership.ToString();
                        break;
                    case "priority":
                        Isfound = true;
                        strActualValue = objTaskItem.Priority.ToString();
                        break;
                    case "sensitivity":
                        Isfound = true;
                        strActualValue = objTaskItem.Sensitivity.ToString();
                        break;
                    case "taskhistory":
                        Isfound = true;
                        strActualValue = objTaskItem.TaskHistory.ToString();
                        break;
                    case "taskmode":
                        Isfound = true;
                        strActualValue = objTaskItem.TaskMode.ToString();
                        break;
                    case "taskstate":
                        Isfound = true;
                        strActualValue = objTaskItem.TaskState.ToString();
                        break;
                    case "attachments":
                        Isfound = true;
                        strActualValue = objMethods.GetAttachmentNames(((GenericMessageItem)objTaskItem).Attachments);
                        break;
                    case "importance":
                        Isfound = true;
                        strActualValue = objMethods.GetImportanceString(objTaskItem.Importance);
                        break;
                    case "ipmclass":
                        Isfound = true;
                        strActualValue = objMethods.GetIPMClassString(((GenericMessageItem)objTaskItem).IPMClass);
                        break;
                    case "m_objcustompropertieshash":
                        Isfound = false;
                        // Custom properties are appended directly by the helper, so no row is
                        // added here after the switch.
                        objMethods.AppendCustomProperties(((GenericMessageItem)objTaskItem).m_objCustomPropertiesHash, ref sb);
                        break;
                    case "rtfbody":
                        Isfound = true;
                        // Tries an HTML rendering of the RTF body first. If that yields null or
                        // empty, the body falls back to plain text extracted from the same RTF.
                        strActualValue = objMethods.ConvertRtfToHtml(objTaskItem.RTFBody);
                        if (string.IsNullOrEmpty(strActualValue))
                        {
                            strActualValue = objMethods.GetPlainTextFromRtfScript(objTaskItem.RTFBody);
                        }
                        break;
                    case "rtfscript":
                        Isfound = true;
                        // Shows the raw RTF text unconverted, from the same RTFBody field used by
                        // the rtfbody case.
                        strActualValue = objTaskItem.RTFBody;
                        break;
                    default:
                        Isfound = false;
                        // Any name not handled above is looked up on the task object by that name.
                        // A null result produces no row at all.
                        valFromReflection = objMethods.GetFieldValue(objTaskItem, objPropDetails.Name);
                        if (valFromReflection != null)
                        {
                            objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, valFromReflection, ref sb);
                        }
                        break;
                }

                if (Isfound)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, strActualValue, ref sb);
                }
            }
            catch (Exception objException)
            {
                // A failure on one property is logged here and not rethrown, so the caller's loop
                // continues with the remaining properties.
                MessageClass.ObjLogger.Error("TaskToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", objException);
            }
            finally
            {
                objTaskItem = null;
                objPropDetails = null;
            }
        }

        #endregion
        #endregion
    }
}
