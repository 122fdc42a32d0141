/*
 * Converts a sticky-note item into an MSG file by way of a temporary eml. The constructor loads a
 * table of PropertyDetails, keyed by name, from an XML file and forwards the drive-full event of
 * its Methods helper to its own eDriveFullInfo. SaveStickyNotes runs a space check at the
 * destination. convertStickyNoteToMSG then checks the parameters, renders the table's visible
 * properties as an HTML page, writes that HTML with the note's attachments into a temporary eml,
 * and hands the eml to Methods to produce the MSG. A shortened output path is reported through
 * eOnLongPathToExport. Failures are logged and come back as a false result rather than as
 * exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TORTEZA.SysMessagingItems;
using log4net;
using log4net.Config;
using System.Collections;
using System.IO;
namespace MSGWriter
{
    internal class StickyNoteToMSGConverter
    {
        /// <summary>
        /// Raised when the Methods helper reports a full drive; this class only passes the report
        /// on.
        /// </summary>
        public delegate void ExportDriveFullInfo();
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Raised after a successful conversion whose output path was replaced by the shortened
        /// path.
        /// </summary>
        public event TORTEZA.Writer.ExportFileNameChanged eOnLongPathToExport;

        /// <summary>
        /// Holds the disk-full flag from the most recent SaveStickyNotes call, which is passed on
        /// to both MSG conversion calls.
        /// </summary>
        private bool m_DiskFullInfo;
        private Methods objMethods;
        /// <summary>
        /// Only entries with ShowInMSG set become rows of the HTML page, and rows appear in the
        /// dictionary's enumeration order.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_dictPropertyDetails;

        public StickyNoteToMSGConverter()
        {
            m_DiskFullInfo = false;
            objMethods = null;
            m_dictPropertyDetails = null;

            try
            {
                // Loads the log4net configuration from the application configuration before
                // anything is logged.
                XmlConfigurator.Configure();
                objMethods = new Methods();
                // Subscribing here lets drive-full reports raised during later conversions reach
                // this class's own subscribers.
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);

                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                // For example, with an application path of C:\App, the file read is C:\App\XML\
                // followed by MessageClass.StickyNotePropertiesXmlFileName. If loading throws, the
                // empty dictionary from the previous line remains, so pages get only the header,
                // the subject heading and the footer.
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(Path.Combine(objMethods.getApplicationPath(), "XML", MessageClass.StickyNotePropertiesXmlFileName));
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown. If Methods itself failed to construct,
                // objMethods stays null, and every later conversion throws inside its own catch
                // and returns false.
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->StickyNoteToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        private void objMethods_eDriveFullInfo()
        {
            try
            {
                // An exception from a handler is logged here, so it is not passed back to the code
                // that raised the event.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->objMethods_eDriveFullInfo :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        #region PublicMethods

        /// <summary>
        /// Handles one note and returns true only when an MSG was produced. p_DiskFullInfo is
        /// stored for the conversion calls, and SavedFilePath stays null unless the conversion call
        /// that sets it runs.
        /// </summary>
        internal bool SaveStickyNotes(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo)
        {
            bool Status = false;
            SavedFilePath = null;
            try
            {
                m_DiskFullInfo = p_DiskFullInfo;
                if (objMethods != null)
                {
                    // The cast requires the item to be a NoteItem; any other item type throws
                    // here, is logged and yields false. The space check is skipped when objMethods
                    // is null.
                    objMethods.checkIfMinimumSpaceAvailableAtDestination(ObjParams.DestinationFolderPath, ((NoteItem)(ObjParams.objGenericMsgItem)).Size);
                }

                //check for space availability
                if (!MailToMSGConverter.m_ExportFaildDueToDriveFullError)
                    Status = convertStickyNoteToMSG(ObjParams, out SavedFilePath);

                // The drive-full flag is static state reached through MailToMSGConverter. When it
                // is set, conversion of this note is skipped, and clearing it here means the next
                // call starts with the flag down unless something sets it again.
                MailToMSGConverter.m_ExportFaildDueToDriveFullError = false;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->SaveStickyNotes :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
            }

            return Status;
        }

        #endregion

        /// <summary>
        /// The steps run in a fixed order because each one uses the previous step's output: HTML
        /// text, temp folder, eml path, output path, then MSG. Every early exit logs and returns
        /// false, and an exception anywhere is logged and also gives false.
        /// </summary>
        private bool convertStickyNoteToMSG(TORTEZA.Writer.CreateParams ObjParams, out string SavedFilePath)
        {
            bool CreateMSGStatus = false;
            string StickyNotePropertiesInHtmlFormat = null;
            bool TempEmlFolderCreationStatus = false;
            string TempEmlFilderPath = null;
            string TempEmlFilderPathName = null;
            bool IsEmlFileCreated = false;
            string strShortEmlPathName = null;
            bool blLongFilePathFlag = false;

            SavedFilePath = null;

            try
            {
                ///////////////////////////////////////////////////////////////////////////////
                //Validate parameters
                ///////////////////////////////////////////////////////////////////////////////
                bool ParameterStatus = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);
                // Invalid parameters return false without any log entry from this method.
                if (!ParameterStatus)
                {
                    return CreateMSGStatus; //If invalid input 
                }
                else //Input parameters are valid                
                {
                    // The cleaned base name is reused for the eml file, the MSG path and the
                    // original name reported through eOnLongPathToExport, so it has to be cleaned
                    // before all of them.
                    ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                    ///////////////////////////////////////////////////////////////////////////////
                    //Get Sticky Note properties in HTML format - START
                    ///////////////////////////////////////////////////////////////////////////////
                    StickyNotePropertiesInHtmlFormat = GetPropertiesInHtmlFormat((NoteItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                    // A null result also covers a rendering exception, because
                    // GetPropertiesInHtmlFormat logs that exception and returns null.
                    if (String.IsNullOrEmpty(StickyNotePropertiesInHtmlFormat))
                    {
                        MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                        return CreateMSGStatus;
                    }

                    //Create temp eml folder for temporary storing eml files during conversion
                    TempEmlFilderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out TempEmlFolderCreationStatus);
                    if (!TempEmlFolderCreationStatus)
                    {
                        // The logged path is rebuilt for the message only: a storage path of
                        // D:\Tmp\ is trimmed to D:\Tmp and joined with
                        // MessageClass.TempEmlFolderName.
                        MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" +
                            ObjParams.TempStorageFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + MessageClass.TempEmlFolderName + "'");
                        return CreateMSGStatus;
                    }


                    // If the first attempt throws before reporting the file as created, a second
                    // attempt runs with an extra false argument. An exception from that second
                    // attempt goes to the outer catch.
                    try
                    {
                        //Create eml file with sticky note properties in html format in temporary eml folder
                        TempEmlFilderPathName = objMethods.CreateTemporaryEmlFileWithHtmlBody(StickyNotePropertiesInHtmlFormat,
                                                                                              ((GenericMessageItem)(NoteItem)ObjParams.objGenericMsgItem).Attachments,
                                                                                              ObjParams.TempStorageFolderPath, TempEmlFilderPath, ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated);
                    }
                    catch
                    {
                        if (!IsEmlFileCreated)
                        {
                            TempEmlFilderPathName = objMethods.CreateTemporaryEmlFileWithHtmlBody(StickyNotePropertiesInHtmlFormat,
                                                                                                  ((GenericMessageItem)(NoteItem)ObjParams.objGenericMsgItem).Attachments,
                                                                                                  ObjParams.TempStorageFolderPath, TempEmlFilderPath, ObjParams.DestinationFileNameWithoutExtension, out IsEmlFileCreated, false);
                        }
                    }
                    // Both attempts are judged only by this out flag, not by the returned path.
                    if (!IsEmlFileCreated)
                    {
                        MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile +
                                                     "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd(new char[] { '\\' }) +
                                                     "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                        return CreateMSGStatus;
                    }

                    ///////////////////////////////////////////////////////////////////////////////
                    //Get Sticky Note properties in HTML format  - END
                    ///////////////////////////////////////////////////////////////////////////////

                    //Get long/short file path if required
                    blLongFilePathFlag = false;
                    // Trimming the trailing separator keeps exactly one separator between folder
                    // and name: D:\Out\ with the name Note1 gives D:\Out\Note1 plus
                    // MessageClass.FileExtension. The returned path becomes the MSG target, and a
                    // true flag triggers the rename notification below.
                    strShortEmlPathName = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath,
                        ObjParams.DestinationFolderPath.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension, false, out blLongFilePathFlag);
                    //Create MSG
                    CreateMSGStatus = objMethods.CheckEmbededAttachment(TempEmlFilderPathName, ObjParams.TempStorageFolderPath, strShortEmlPathName, m_DiskFullInfo);
                    if (!CreateMSGStatus)
                        CreateMSGStatus = objMethods.ConvertMailToMSG(ObjParams, out SavedFilePath, TempEmlFilderPathName, m_DiskFullInfo);

                    // Subscribers are told only when the path was shortened and an MSG was
                    // produced. OriginalFileName is the unshortened path built with Path.Combine.
                    if (blLongFilePathFlag && CreateMSGStatus)
                    {
                        TORTEZA.Writer.ExportFileInfo objEptFileInfo = new TORTEZA.Writer.ExportFileInfo();
                        objEptFileInfo.OriginalFileName = Path.Combine(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension);
                        objEptFileInfo.ChangedFileName = strShortEmlPathName;
                        if (eOnLongPathToExport != null)
                        {
                            eOnLongPathToExport(objEptFileInfo);
                        }
                    }
                    // The temporary eml is removed whether or not conversion succeeded, but this
                    // step does not run if an earlier step returned or threw.
                    objMethods.DeleteFile(TempEmlFilderPathName);

                }
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->convertStickyNoteToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                StickyNotePropertiesInHtmlFormat = null;
                TempEmlFilderPath = null;
                TempEmlFilderPathName = null;
                strShortEmlPathName = null;
            }
            return CreateMSGStatus;
        }

        /// <summary>
        /// Builds the page in this order: header, a centered subject heading, a bordered table with
        /// one call per visible property, then the footer. On any exception it logs and returns
        /// null.
        /// </summary>
        private string GetPropertiesInHtmlFormat(NoteItem objNoteItem, string CSSFilePath)
        {
            StringBuilder sb = new StringBuilder();
            StringReader srd = null;
            StringWriter swr = null;
            try
            {
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);
                sb.Append("<h1 align=center>" + objNoteItem.Subject + "</h1>");
                sb.Append("<table border=1 align=center>");

                // A null or empty table still produces a page, containing just the header, the
                // heading and the footer.
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> objProp in m_dictPropertyDetails)
                    {
                        if (objProp.Value.ShowInMSG)
                        {
                            AppendPropertyNameAndValueInHtmlFormat(objNoteItem, objProp.Value, ref sb);
                        }
                    }
                }
                objMethods.AddHtmlFooterDetails(ref sb);

                srd = new StringReader(sb.ToString());
                swr = new StringWriter();

                // Peek is above -1 only while unread text remains, and ReadToEnd consumes all of
                // it. The loop therefore runs once and appends a single <br> at the very end; for
                // example, "<html>...</html>" becomes "<html>...</html><br>".
                while (srd.Peek() > -1)
                {
                    string strLine = srd.ReadToEnd();
                    swr.Write(strLine + "<br>");
                }
                return swr.GetStringBuilder().ToString();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->GetPropertiesInHtmlFormat :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                sb = null;
                objNoteItem = null;

                // These readers and writers are closed after the return value has already been
                // taken from swr, so closing them does not affect the result.
                if (srd != null)
                {
                    srd.Close();
                    srd = null;
                }

                if (swr != null)
                {
                    swr.Close();
                    swr = null;
                }
            }
            return null;

        }

        /// <summary>
        /// Turns one property entry into a table row. Most cases fill strPropertyValue and set
        /// blValueHandled, so that a single append after the switch writes the row. The
        /// custom-properties and default cases append rows themselves and leave the flag false, so
        /// no second row is written. The switch uses the lower-cased name, so names in the table
        /// match regardless of case.
        /// </summary>
        private void AppendPropertyNameAndValueInHtmlFormat(NoteItem objNoteItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string strPropertyValue = null;
            bool blValueHandled = false;
            object objValue = null;

            try
            {
                switch (objPropDetails.Name.ToLower())
                {
                    case "top":
                        blValueHandled = true;
                        strPropertyValue = objNoteItem.Top.ToString();
                        break;

                    case "left":
                        blValueHandled = true;
                        strPropertyValue = objNoteItem.Left.ToString();
                        break;

                    case "taskmode":
                        blValueHandled = true;
                        strPropertyValue = objNoteItem.TaskMode.ToString();
                        break;

                    case "priority":
                        blValueHandled = true;
                        strPropertyValue = objNoteItem.Priority.ToString();
                        break;

                    case "color":
                        blValueHandled = true;
                        strPropertyValue = objNoteItem.Color.ToString();
                        break;

                    // The flag stays false, so no row is written even when ShowInMSG is set for
                    // this entry.
                    case "recipients":
                        //recipients are not available in note item
                        break;

                    // The cast to GenericMessageItem gives access to Attachments, and the helper's
                    // string becomes the row value.
                    case "attachments":
                        blValueHandled = true;
                        strPropertyValue = objMethods.GetAttachmentNames(((GenericMessageItem)objNoteItem).Attachments);
                        break;

                    // The helper writes directly into sb, and the flag is left false, so no
                    // further row is added after the switch.
                    case "m_objcustompropertieshash":
                        blValueHandled = false;
                        objMethods.AppendCustomProperties(((GenericMessageItem)objNoteItem).m_objCustomPropertiesHash, ref sb);
                        break;

                    case "importance":
                        strPropertyValue = objMethods.GetImportanceString(objNoteItem.Importance);
                        blValueHandled = true;
                        break;

                    case "ipmclass":
                        strPropertyValue = objMethods.GetIPMClassString(((GenericMessageItem)objNoteItem).IPMClass);
                        blValueHandled = true;
                        break;

                    // The HTML conversion is preferred. When it returns null or empty, plain text
                    // taken from the same RTF is used instead, so the row still shows the body.
                    case "rtfbody":
                        blValueHandled = true;
                        strPropertyValue = objMethods.ConvertRtfToHtml(objNoteItem.RTFBody);
                        if (string.IsNullOrEmpty(strPropertyValue))
                        {
                            strPropertyValue = objMethods.GetPlainTextFromRtfScript(objNoteItem.RTFBody);
                        }
                        break;

                     // Unlike rtfbody, this row carries the raw RTF text without conversion.
                     case "rtfscript":
                        blValueHandled = true;
                        strPropertyValue = objNoteItem.RTFBody;
                        break;

                    // Any other name is looked up on the note item through GetFieldValue. A null
                    // result adds no row, so that property is left out of the page.
                    default:
                        blValueHandled = false;
                        objValue = objMethods.GetFieldValue(objNoteItem, objPropDetails.Name);
                        if (objValue != null)
                        {
                            objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, objValue, ref sb);
                        }
                        break;
                }
                if (blValueHandled)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, strPropertyValue, ref sb);
                }
            }
            catch (Exception ex)
            {
                // An exception for one property is logged and swallowed, so only that row is lost
                // and the remaining properties are still rendered.
                MessageClass.ObjLogger.Error("StickyNoteToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", ex);
            }
            finally
            {
                objNoteItem = null;
                objPropDetails = null;
            }
        }
    }
}
