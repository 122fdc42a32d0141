/*
 * Turns a contact item into a .msg file by rendering the contact's properties as an HTML page,
 * writing that page and the item's attachments into a temporary .eml file, and passing that file
 * to the shared Methods helper for the final conversion. The constructor loads the list of
 * properties to show from an XML file once, so every contact saved by one instance uses the same
 * property list and order. SaveContact checks destination space first; convertContactToMSG then
 * validates inputs, builds the HTML through GetPropertiesInHtmlFormat and
 * AppendPropertyNameAndValueInHtmlFormat, converts, and deletes the temporary file. Drive-full
 * notices from Methods are passed on through eDriveFullInfo, and a shortened output path is
 * reported through eOnLongPathToExport.
 */
using System;
using System.Text;
using System.IO;
using TORTEZA.SysMessagingItems;
using System.Collections.Generic;
using TORTEZA.Writer;

namespace MSGWriter
{
    /// <summary>
    /// <para>Name       :ContactToMSGConverter</para>
    /// <para>Function   :To convert SMTP Contact Item in .msg format </para>
    /// </summary> 
    /// 
    internal class ContactToMSGConverter
    {
        #region EVENT DELEGATES

        /// <summary>
        /// <para>Summary:ExportDriveFullInfo</para>
        /// Updates on global count of Contact/file exported due to drive full condition
        /// </summary>
        public delegate void ExportDriveFullInfo();

        /// <summary>
        /// <para>Summary:ExportDriveFullInfo</para>
        /// Updates on global count of Contact/file exported due to drive full condition
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;

        /// <summary>
        /// <para>Summary:eOnLongPathToExport Event</para>
        /// Event is raised if file name is changed in the export
        /// </summary>
        /// <param name="objFileInfo">Object to the calss FileInfo containing OriginalFileName And Changed File Name</param>
        public event ExportFileNameChanged eOnLongPathToExport;

        #endregion EVENT DELEGATES


        #region Class Level Declartion

        /// <summary>
        /// Overwritten from SaveContact's argument on every call and passed to the Methods
        /// conversion calls, so it only ever holds the value for the contact currently being saved.
        /// </summary>
        private bool m_DiskFullInfo;
        /// <summary>
        /// Created in the constructor; it stays null if the log4net setup there throws first, since
        /// the catch only logs.
        /// </summary>
        Methods objMethods;
        /// <summary>
        /// Property descriptions read from the XML file; the dictionary's enumeration order decides
        /// the order of rows in the HTML table, and a null or empty dictionary gives a page with no
        /// property rows.
        /// </summary>
        private Dictionary<String, PropertyDetails> m_dictPropertyDetails;

        #endregion Class Level Declartion

        #region CONSTRUCTOR
        /// <summary>
        /// <para>FUNCTION    :ContactToMSGConverter()</para>
        /// <para>PURPOSE     :Constructor of ContactToMSGConverter</para>
        /// <para>PARAMETERS  :None </para>
        /// <para>RETURNS     :None</para>
        /// </summary>
        public ContactToMSGConverter()
        {
            // Members get known defaults before the try block, so a failure partway through setup
            // leaves them null rather than unset.
            m_DiskFullInfo = false;
            objMethods = null;
            m_dictPropertyDetails = null;
            try
            {
                // log4net is configured before anything else, so errors from the rest of the
                // constructor can be logged.
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();

                // The handler is attached before any conversion runs, so a drive-full condition
                // raised inside Methods reaches this class's own subscribers.
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                // The path is the application folder, then an "XML" subfolder, then the contacts
                // property file name from MessageClass.
                m_dictPropertyDetails = m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(Path.Combine(objMethods.getApplicationPath(), "XML", MessageClass.ContactPropertiesXmlFileName));
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the object is still constructed and
                // later calls work with whatever members were set.
                MessageClass.ObjLogger.Error("ContactToMSGConverter->ContactToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }//CATCH
        }
        #endregion
        #region EVENTS

        /// <summary>
        /// <para>Function    :objMethods_eDriveFullInfo</para>
        /// <para>Purpose     :Update the information about drive space full to the class Exporter via eDriveFullInfo event</para>
        /// </summary>        
        private void objMethods_eDriveFullInfo()
        {
            try
            {
                // There may be no subscriber, so the event is only raised when one is attached.
                if (eDriveFullInfo != null) eDriveFullInfo();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->objMethods_eDriveFullInfo :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
        }
        #endregion
        #region CREATE_MSG

        /// <summary>
        /// <para>Function    :SaveContact() </para>
        /// <para>Purpose     :To convert contact item in .MSG file</para>
        /// <para>Parameters  :ObjParams,SavedFilePath,p_DiskFullInfo</para>
        /// <para>Returns     :Returns true if message is successfully created else returns false</para>
        /// </summary>        
        internal bool SaveContact(CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool IsContactCreated = false;
            SavedFilePath = null;
            // Kept in a field so convertContactToMSG can pass it to the Methods conversion calls
            // without another parameter.
            m_DiskFullInfo = p_DiskFullInfo;
            try
            {

                if (objMethods != null)
                {
                    // The item is cast to ContactItem to read its Size for the space check; the
                    // null guard skips the check when the constructor failed.
                    objMethods.checkIfMinimumSpaceAvailableAtDestination(ObjParams.DestinationFolderPath, ((ContactItem)ObjParams.objGenericMsgItem).Size);
                }
                // The flag is a static on MailToMSGConverter shared with mail export; while it is
                // set, no conversion is attempted and false is returned.
                if (!MailToMSGConverter.m_ExportFaildDueToDriveFullError)
                    IsContactCreated = convertContactToMSG(ObjParams, out SavedFilePath);

                // Cleared after every call that does not throw, so a drive-full condition only
                // skips the current item and the next item starts with a clear flag.
                MailToMSGConverter.m_ExportFaildDueToDriveFullError = false;
                return IsContactCreated;
            }//TRY
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->SaveContact :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                return IsContactCreated;
            }//CATCH
            finally { ObjParams = null; }
        }
        /// <summary>
        /// <para>Function    :convertContactToMSG()</para>
        /// <para>Purpose     :To convert contact item in .MSG file</para>
        /// <para>Parameters  :ObjParams,SavedFilePath</para>
        /// <para>Returns     :Returns true if contact is successfully created else returns false</para>
        /// </summary>        
        private bool convertContactToMSG(CreateParams ObjParams, out string SavedFilePath)
        {
            bool IsContactCreated = false;
            string HtmlPropertyContent = null;
            string TempEmlFolderPath = null;
            string TempEmlFilePath = null;
            bool IsFolderExist = false;
            bool IsEmlFileCreated = false;
            bool IsFileNameChanged = false;
            SavedFilePath = null;
            string ChangedFilePath = null;
            try
            {
                // Destination folder, file name, item and temp folder are checked together; on
                // failure false is returned without further logging here.
                bool IsValid = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);
                if (!IsValid)
                {
                    return IsContactCreated;
                }
                // Cleaned once here so the temporary .eml name, the output path and the reported
                // original name all use the same cleaned file name.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);
                // The cast throws if the item is not a ContactItem; that exception is caught below
                // and the method returns false.
                HtmlPropertyContent = GetPropertiesInHtmlFormat((ContactItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath); //HTML Body content is created

                if (string.IsNullOrEmpty(HtmlPropertyContent))
                {
                    MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return IsContactCreated;
                }

                // IsFolderExist reports whether the temporary .eml folder now exists; the returned
                // path is only used when it is true.
                TempEmlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out IsFolderExist);

                if (!IsFolderExist)
                {
                    MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" +
                        ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "'");
                    return IsContactCreated;
                }
                try
                {
                    // A first attempt that throws is retried once with an extra false argument,
                    // but only if IsEmlFileCreated was not already set; an exception from the
                    // retry goes to the outer catch.
                    TempEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(HtmlPropertyContent, ((GenericMessageItem)(ContactItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, TempEmlFolderPath,
                                    ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated);
                }
                catch
                {
                    if (!IsEmlFileCreated)
                    {
                        TempEmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(HtmlPropertyContent, ((GenericMessageItem)(ContactItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, TempEmlFolderPath,
                            ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated, false);
                    }
                }
                if (!IsEmlFileCreated)
                {
                    MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd('\\') + "\\" + MessageClass.TempEmlFolderName + "\\" +
                    ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return IsContactCreated;
                }
                IsFileNameChanged = false;
                // The destination folder is trimmed of a trailing separator before one is added,
                // so "C:\Out\" and "C:\Out" both give "C:\Out\" + name + FileExtension;
                // IsFileNameChanged tells whether a shortened path was returned instead.
                ChangedFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out IsFileNameChanged);

                // The embedded-attachment route is tried first with the possibly shortened path;
                // only when it returns false is the general contact conversion used, and only that
                // route fills SavedFilePath.
                IsContactCreated = objMethods.CheckEmbededAttachment(TempEmlFilePath, ObjParams.TempStorageFolderPath, ChangedFilePath, m_DiskFullInfo);

                if (!IsContactCreated)
                    IsContactCreated = objMethods.ConvertContactToMSG(ObjParams, out SavedFilePath, TempEmlFilePath, m_DiskFullInfo);

                // Listeners hear about a renamed file only when the save succeeded; the original
                // name is rebuilt from the unshortened folder and cleaned file name.
                if (IsFileNameChanged && IsContactCreated)
                {
                    ExportFileInfo objFileInfo = new ExportFileInfo();
                    objFileInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                    objFileInfo.ChangedFileName = ChangedFilePath;
                    if (eOnLongPathToExport != null)
                    {
                        eOnLongPathToExport(objFileInfo);
                    }
                }
                // Reached after both a successful and a failed conversion, so the temporary .eml
                // is removed in either case.
                objMethods.DeleteFile(TempEmlFilePath);
                return IsContactCreated;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->convertContactToMSG :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
                return IsContactCreated;
            }
            finally { ObjParams = null; ChangedFilePath = null; }
        }

        #endregion

        #region  GET_HTML_FORMAT

        /// <summary>
        /// <para>Function    :GetPropertiesInHtmlFormat() </para>
        /// <para>Purpose     :Gets the HTML representation of properties of SMTP contact </para>
        /// <para>Parameters  :ObjContact</para>
        /// <para>Returns     :Returns HTML string else null</para>
        /// </summary>        
        private string GetPropertiesInHtmlFormat(ContactItem objContactItem, string CSSFilePath)
        {
            StringBuilder sb = new StringBuilder();
            StringReader sr = null;
            StringWriter sw = null;
            try
            {

                // Constructing HTML body
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);
                //code to get HTML content from properties
                sb.Append("<h1 align=center>" + objContactItem.Subject + "</h1>");
                sb.Append("<table border=1 align=center>");
                // With no property details loaded, the page holds only the header, the subject
                // heading, the table opening and the footer.
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {

                    foreach (KeyValuePair<String, PropertyDetails> entry in m_dictPropertyDetails)
                    {
                        // Only entries flagged ShowInMSG in the XML become rows; the others are
                        // skipped.
                        if (entry.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objContactItem, entry.Value, ref sb);
                        }
                    }
                }
                objMethods.AddHtmlFooterDetails(ref sb);

                // The whole page is read back through a StringReader; ReadToEnd consumes
                // everything on the first pass, so Peek then returns -1 and the loop runs once,
                // giving the built HTML followed by a single "<br>".
                sr = new StringReader(sb.ToString());
                sw = new StringWriter();
                while (sr.Peek() > -1)
                {
                    String PropertyValue = sr.ReadToEnd();
                    sw.Write(PropertyValue + "<br>");
                }
                return sw.GetStringBuilder().ToString();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("ContactToMSGConverter->GetPropertiesInHtmlFormat :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
                // A null result makes convertContactToMSG log an error and return false before any
                // temporary file is written.
                return null;
            }
            finally
            {
                sb = null;
                objContactItem = null;
                // Reader and writer are closed here so they are released on both the success and
                // the exception path.
                if (sr != null) { sr.Close(); sr = null; }
                if (sw != null) { sw.Close(); sw = null; }
            }
        }


        /// <summary>
        /// Appends Property Name And Value In Html Format String
        /// </summary>
        /// <param name="objContactItem"></param>
        /// <param name="objPropDetails"></param>
        /// <param name="sb"></param>
        private void AppendPropertyNameAndValueInHtmlFormat(ContactItem objContactItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string PropertyValue = null;
            bool AppendFlag = false; //used for only appending property name and value by default flag will be false  
            object PropertyFieldValue = null;
            try
            {
                // Names are compared in lower case, so the special cases below match whatever
                // capitalisation the XML uses.
                switch (objPropDetails.Name.ToLower())
                {
                    case "attachments":
                        // Attachments are shown as their names rather than their contents.
                        PropertyValue = objMethods.GetAttachmentNames(objContactItem.Attachments);
                        AppendFlag = true;
                        break;
                    case "importance":
                        PropertyValue = objMethods.GetImportanceString(objContactItem.Importance);
                        AppendFlag = true;
                        break;
                    case "ipmclass":
                        PropertyValue = objMethods.GetIPMClassString(objContactItem.IPMClass);
                        AppendFlag = true;
                        break;
                    // Custom properties are written straight into sb by the helper, so AppendFlag
                    // stays false to avoid adding a second row.
                    case "m_objcustompropertieshash":
                        AppendFlag = false;
                        objMethods.AppendCustomProperties(objContactItem.m_objCustomPropertiesHash, ref sb);
                        break;
                    case "rtfbody":
                        AppendFlag = true;
                        // When the RTF-to-HTML conversion gives null or empty text, the plain text
                        // extracted from the same RTF is used instead.
                        PropertyValue = objMethods.ConvertRtfToHtml(objContactItem.RTFBody);
                        if (string.IsNullOrEmpty(PropertyValue))
                        {
                            PropertyValue = objMethods.GetPlainTextFromRtfScript(objContactItem.RTFBody);
                        }
                        break;
                    case "rtfscript":
                        AppendFlag = true;
                        // Unlike "rtfbody", this case shows the raw RTF text without conversion.
                        PropertyValue = objContactItem.RTFBody;
                        break;
                    default:
                        AppendFlag = false;
                        // Any other name is read by name from the contact; a null value adds no
                        // row, whereas the special cases above add a row even when their value is
                        // null.
                        PropertyFieldValue = objMethods.GetFieldValue(objContactItem, objPropDetails.Name);
                        if (PropertyFieldValue != null)
                        {
                            objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, PropertyFieldValue, ref sb);
                        }
                        break;
                }
                // One shared append step serves every case that set AppendFlag, using the display
                // name from the XML.
                if (AppendFlag)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, PropertyValue, ref sb);
                }
            }

            catch (Exception ex)
            {
                // The error is logged and swallowed, so a failing property only loses its own row
                // and the remaining properties are still rendered.
                MessageClass.ObjLogger.Error("ContactToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", ex);
            }
            finally
            {
                objContactItem = null;
                objPropDetails = null;
            }
        }
        #endregion
    }//End ContactToMSGConverter
}
