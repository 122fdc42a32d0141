/*
 * Turns a journal item into a saved message file. It renders selected journal properties as an
 * HTML page, writes that page and the item's attachments to a temporary eml file, and has the
 * shared Methods helper convert that file at the destination. The constructor loads the list of
 * properties to show, with their display names, from an XML file. GetPropertiesInHtmlFormat walks
 * that list and hands each entry to AppendPropertyNameAndValueInHtmlFormat. SaveJournal is the
 * entry point: it runs a space check and converts only while the static drive-full flag on
 * MailToMSGConverter is clear, then resets that flag. Drive-full notices from Methods are passed
 * on through eDriveFullInfo, and a shortened destination path is reported through
 * eOnLongPathToExport.
 */
using System;
using TORTEZA;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Resources;


namespace MSGWriter
{
    internal class JournalToMSGConverter
    {
        /// <summary>
        /// Takes no arguments; raised only when the Methods helper reports that the drive is full.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// Set from the caller on every SaveJournal call and passed to CheckEmbededAttachment and
        /// ConvertMailToMSG, so each conversion uses the value of the latest call.
        /// </summary>
        bool m_diskFullInfo;
        /// <summary>
        /// Stays null if the constructor fails before creating it; SaveJournal then skips the space
        /// check, and convertJournalToMSG throws on first use, logs the exception and returns
        /// false.
        /// </summary>
        Methods objMethods;
        /// <summary>
        /// Raised after a successful conversion whose destination path had to be shortened,
        /// carrying both the intended and the actual file name.
        /// </summary>
        public event ExportFileNameChanged eOnLongPathToExport;

        /// <summary>
        /// Keyed by string; each value's ShowInMSG, Name and DisplayName decide whether a journal
        /// property appears in the HTML and under which label.
        /// </summary>
        Dictionary<string, PropertyDetails> m_dictPropertyDetails;

        /// <summary>
        /// Logging is configured first so that a failure in the later steps can still be logged;
        /// any exception leaves the fields with whatever was assigned before it.
        /// </summary>
        public JournalToMSGConverter()
        {
            m_diskFullInfo = false;
            objMethods = null;
            m_dictPropertyDetails = null;
            try
            {
                log4net.Config.XmlConfigurator.Configure();

                objMethods = new Methods();
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                // If loading on the next line throws, this empty dictionary remains, and the HTML
                // gets a heading but no property rows.
                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                
                // Reads <application path>\XML\<JournalPropertiesXmlFileName>.
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(Path.Combine(objMethods.getApplicationPath(), "XML", MessageClass.JournalPropertiesXmlFileName));
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->JournalToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the helper's drive-full notice to this class's own subscribers; an exception
        /// thrown by a subscriber is logged here and does not reach the helper.
        /// </summary>
        void objMethods_eDriveFullInfo()
        {
            try
            {
                if (null != eDriveFullInfo)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->objMethods_eDriveFullInfo :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        #region --- Public Method ---

        /// <summary>
        /// Returns true only when the conversion chain reports success; SavedFilePath stays null
        /// unless ConvertMailToMSG sets it, and every exception is logged and turned into false.
        /// </summary>
        internal bool SaveJournal(CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool flg = false;
            m_diskFullInfo = p_DiskFullInfo;
            SavedFilePath = null;
            try
            {
                if (objMethods != null)
                {
                    // The item must be a JournalItem; any other type throws InvalidCastException
                    // here, which the catch below logs, giving false.
                    objMethods.checkIfMinimumSpaceAvailableAtDestination(ObjParams.DestinationFolderPath, ((JournalItem)ObjParams.objGenericMsgItem).Size);
                }
                // The flag is a static field shared with the mail converter, so a drive-full state
                // recorded there also stops this conversion.
                if (!MailToMSGConverter.m_ExportFaildDueToDriveFullError)
                    flg = convertJournalToMSG(ObjParams, out SavedFilePath);
                // Cleared after each attempt so the next item is tried again; an exception thrown
                // before this line leaves the flag set.
                MailToMSGConverter.m_ExportFaildDueToDriveFullError = false;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->SaveJournal :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                // Only clears the local parameter; the caller's reference is untouched.
                ObjParams = null;
            }
            return flg;
        }

        #endregion

        #region --- Private Methods ---

        /// <summary>
        /// Runs the numbered steps in order and returns false at the first step that fails.
        /// </summary>
        private bool convertJournalToMSG(CreateParams ObjParams, out string SavedFilePath)
        {
            bool boolResult = false;
            string sHtmlBody = null;
            bool boolEMLFilderCreated = false;
            string strEmlFolder = null;
            string emlFilePath = null;
            bool bIsEmlFileCreated = false;
            string fileNameWithPath = null;
            bool boolIsFilenameChanged = false;
            SavedFilePath = null;
            try
            {
                //1.validate parameters
                bool boolIsParamValid = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);
                if (!boolIsParamValid)
                    return boolResult;

                // Later steps, including the eml name, destination path and change notice, all use
                // this cleaned name because it is written back into ObjParams.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                //2.get message properties in the form of html
                sHtmlBody = GetPropertiesInHtmlFormat((JournalItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                // GetPropertiesInHtmlFormat returns null when it catches an exception, so that
                // case ends here too.
                if (string.IsNullOrEmpty(sHtmlBody))
                {
                    MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return boolResult;
                }

                //3.Create temporary folder for storing eml file
                strEmlFolder = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out boolEMLFilderCreated);
                if (!boolEMLFilderCreated)
                {
                    MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return boolResult;
                }

                //4.Create temporary eml file with html body
                try
                {
                    // If this call throws before the file exists, the catch retries once with an
                    // extra false argument; an exception from the retry reaches the outer catch.
                    emlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(sHtmlBody, ((GenericMessageItem)(JournalItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath,
                    strEmlFolder, ObjParams.DestinationFileNameWithoutExtension, out bIsEmlFileCreated);
                }
                catch
                {
                    if (!bIsEmlFileCreated)
                    {
                        emlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(sHtmlBody, ((GenericMessageItem)(JournalItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath,
                        strEmlFolder, ObjParams.DestinationFileNameWithoutExtension, out bIsEmlFileCreated, false);
                    }
                }

                if (!bIsEmlFileCreated)
                {
                    MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return boolResult;
                }

                //5.Check file path length & create short path if crossed maximum file path length
                boolIsFilenameChanged = false;
                // Builds folder + separator + name + extension after trimming a trailing
                // separator, e.g. "D:\Out\" and "Call" give "D:\Out\Call" plus the extension;
                // boolIsFilenameChanged reports whether a shortened path was returned instead.
                fileNameWithPath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out boolIsFilenameChanged);

                //6.Check are Attachments Embedded inside message body
                boolResult = objMethods.CheckEmbededAttachment(emlFilePath, ObjParams.TempStorageFolderPath, fileNameWithPath, m_diskFullInfo);
                
                //7.Convert eml file to msg
                if (!boolResult)
                    boolResult = objMethods.ConvertMailToMSG(ObjParams, out SavedFilePath, emlFilePath, m_diskFullInfo);

                //8.Raise delegate informing application that long destination path has been converted to short path               
                if (boolIsFilenameChanged && boolResult)
                {
                    // The notice is built only when the name was shortened and the conversion
                    // succeeded.
                    ExportFileInfo ObjExportFileInfo = new ExportFileInfo();
                    ObjExportFileInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                    ObjExportFileInfo.ChangedFileName = fileNameWithPath;

                    if (null != eOnLongPathToExport)
                    {
                        eOnLongPathToExport(ObjExportFileInfo);
                    }
                }

                //9.delete temporary eml file
                objMethods.DeleteFile(emlFilePath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->convertJournalToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                sHtmlBody = null;
                strEmlFolder = null;
                emlFilePath = null;
                fileNameWithPath = null;
            }
            return boolResult;
        }
        /// <summary>
        /// Convert journal properties in html format
        /// </summary>
        /// <param name="objJournalItem"></param>
        /// <param name="CSSFilePath"></param>
        /// <returns></returns>
        private string GetPropertiesInHtmlFormat(JournalItem objJournalItem, string CSSFilePath)
        {
            // The page is built in one buffer: header, centred subject heading, a bordered table
            // of rows, then footer.
            StringBuilder strBuilder = new StringBuilder();
            StringReader strReader = null;
            StringWriter stringWriter = null;
            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref strBuilder);
                
                // The subject is inserted into the markup as it is, with no escaping.
                strBuilder.Append("<h1 align=center>" + objJournalItem.Subject + "</h1>");
                strBuilder.Append("<table border=1 align=center>");

                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> kvp in m_dictPropertyDetails)
                    {
                        // Entries with ShowInMSG false are skipped, so the XML file alone controls
                        // which rows appear.
                        if (kvp.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objJournalItem, kvp.Value, ref strBuilder);
                        }
                    }
                }
                objMethods.AddHtmlFooterDetails(ref strBuilder);

                strReader = new StringReader(strBuilder.ToString());
                stringWriter = new StringWriter();

                // StringReader.ReadLine drops line terminators, so each source line ends in "<br>"
                // instead; e.g. "a\nb" becomes "a<br>b<br>".
                while (strReader.Peek() > -1)
                {
                    string newline = strReader.ReadLine();
                    stringWriter.Write(newline + "<br>");
                }
                return stringWriter.GetStringBuilder().ToString();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("JournalToMSGConverter->GetPropertiesInHtmlFormat :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                strBuilder = null;
                objJournalItem = null;

                if (strReader != null)
                { strReader.Close(); strReader = null; }

                if (stringWriter != null)
                { stringWriter.Close(); stringWriter = null; }
            }
            // Reached only after an exception; callers treat null as a failed render.
            return null;
        }
        /// <summary>
        /// appends property name and its value to stringbuilder 
        /// </summary>
        /// <param name="objJournalItem">iten whose properties needs to be parsed</param>
        /// <param name="objPropDetails"></param>
        /// <param name="sb">string builder</param>
        private void AppendPropertyNameAndValueInHtmlFormat(JournalItem objJournalItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            // sValue is used only for the cases that set boolAppendProperty; the other cases write
            // to sb themselves or write nothing.
            string sValue = null;
            bool boolAppendProperty = false;
            object objValue = null;
            try
            {
                //get property value and append it in stringbuilder according to the property type
                switch (objPropDetails.Name.ToLower())
                {
                    // The switch matches lower-cased names, so the XML may use any casing for
                    // these cases.
                    case "attachments":
                        boolAppendProperty = true;
                        sValue = objMethods.GetAttachmentNames(objJournalItem.Attachments);//for Attachments
                        break;
                    case "importance":
                        boolAppendProperty = true;
                        sValue = objMethods.GetImportanceString(objJournalItem.Importance);//for Importance
                        break;
                    case "priority":
                        boolAppendProperty = true;
                        sValue = objJournalItem.Priority.ToString();//for Priority
                        break;
                    case "bodyformat":
                        boolAppendProperty = true;
                        sValue = objJournalItem.BodyFormat.ToString();//For Bodyformat
                        break;
                    case "logflags":
                        boolAppendProperty = true;
                        sValue = objJournalItem.LogFlags.ToString();//For LogFlags
                        break;
                    case "taskmode":
                        boolAppendProperty = true;
                        sValue = objJournalItem.TaskMode.ToString();//For TaskMode
                        break;
                    // AppendCustomProperties writes its rows straight into sb, so the common
                    // append below is turned off.
                    case "m_objcustompropertieshash"://For CustomProperties
                        boolAppendProperty = false;
                        objMethods.AppendCustomProperties(objJournalItem.m_objCustomPropertiesHash, ref sb);
                        break;
                    case "rtfbody"://For Rtfbody property
                        boolAppendProperty = true;
                        // When RTF-to-HTML conversion yields null or empty text, the plain text
                        // from the same RTF is shown instead.
                        sValue = objMethods.ConvertRtfToHtml(objJournalItem.RTFBody);
                        if (string.IsNullOrEmpty(sValue))
                        {
                            sValue = objMethods.GetPlainTextFromRtfScript(objJournalItem.RTFBody);
                        }
                        break;
                    case "rtfscript"://For RTFscript property
                        boolAppendProperty = true;
                        // Shows the raw RTF markup, with no conversion.
                        sValue = objJournalItem.RTFBody;
                        break;

                    default:
                        boolAppendProperty = false;
                        // Any other name is looked up on the item by its exact name and written
                        // directly when it has a value.
                        objValue = objMethods.GetFieldValue(objJournalItem, objPropDetails.Name); //For all other properties
                        // Case-sensitive unlike the switch: End is recomputed as Start plus
                        // Duration minutes, e.g. Start 10:00 with Duration 45 gives 10:45,
                        // replacing any looked-up value.
                        if (objPropDetails.Name == "End")
                        {
                            objValue = objJournalItem.Start.Add(new TimeSpan(0, objJournalItem.Duration, 0));
                        }
                        // Null values are left out entirely, with no empty row.
                        if (objValue != null)
                        {
                            objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, objValue, ref sb);
                        }
                        break;
                }

                //append property name and value to stringbuilder
                if (boolAppendProperty)
                {
                    // Runs even when sValue is null or empty, so these cases always produce a row.
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, sValue, ref sb);
                }
            }
            catch (Exception ex)
            {
                // Only this property is lost; the calling loop goes on with the next entry, though
                // rows already written to sb by a helper stay in place.
                MessageClass.ObjLogger.Error("JournalToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", ex);
            }
            finally
            {
                objJournalItem = null;
                objPropDetails = null;
            }
        }
        #endregion
    }
}
