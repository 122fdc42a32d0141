/*
 * Turns a calendar appointment into a saved message file. It renders selected appointment
 * properties as an HTML table, writes that HTML with the item's attachments into a temporary EML
 * file, and converts the EML into the destination file. SaveCalendar is the entry point: it can
 * check free space, skips work when a shared drive-full flag is set, and otherwise calls
 * convertCalToMSG, which builds the HTML through GetPropertiesInHtmlFormat and
 * AppendPropertyNameAndValueInHtmlFormat. The property list is loaded once in the constructor and
 * shared by every conversion. Exceptions are logged and become a false or null result instead of
 * propagating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using Application = System.Windows.Forms.Application;
using System.Text;
using System.Xml.Serialization;
using System.Net.Mail;
using System.IO;
using System.Xml.Schema;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Collections;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.MessagingHelper;

namespace MSGWriter
{
    internal class CalendarToMSGConverter
    {
        /// <summary>
        /// Raised when the helper object reports a drive-full condition; the notification is
        /// relayed through objMethods_eDriveFullInfo.
        /// </summary>
        public event ExportDriveFullInfo eDriveFullInfo;
        /// <summary>
        /// Overwritten from SaveCalendar's argument on every call and passed to the helper's
        /// attachment check and EML conversion, so it holds the value from the latest save.
        /// </summary>
        private bool m_DiskFullInfo = false;
        /// <summary>
        /// Helper that does validation, file creation, conversion and HTML formatting; if the
        /// constructor throws before it is assigned, later calls throw and are caught and logged as
        /// failed saves.
        /// </summary>
        private Methods objMethods = null;
        /// <summary>
        /// Maps property names to display details; its enumeration order decides the row order in
        /// the HTML table, and only entries with ShowInMSG set are rendered.
        /// </summary>
        private Dictionary<string, PropertyDetails> m_dictPropertyDetails = null;
        public delegate void ExportDriveFullInfo();
        /// <summary>
        /// Raised after a successful save whose destination path was replaced by a shorter one,
        /// carrying both the requested and the actual file name.
        /// </summary>
        public event ExportFileNameChanged eOnLongPathToExport;

        public CalendarToMSGConverter()
        {
            try
            {
                // Logging is configured first so that errors in the rest of the setup can be
                // recorded.
                log4net.Config.XmlConfigurator.Configure();
                objMethods = new Methods();
                // Subscribing before any conversion lets drive-full notifications raised inside
                // helper calls reach this class's subscribers.
                objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(objMethods_eDriveFullInfo);
                m_dictPropertyDetails = new Dictionary<string, PropertyDetails>();
                // The file is read from an XML subfolder of the application path; if loading
                // throws, the dictionary stays the empty one created above, and each conversion
                // then produces only a heading and an empty table.
                m_dictPropertyDetails = objMethods.GetPropertyDetailsFromXMLFile(Path.Combine(objMethods.getApplicationPath(), "XML", MessageClass.CalendarPropertiesXmlFileName));
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->CalendarToMSGConverter :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Forwards the helper's drive-full notification to this class's subscribers; subscriber
        /// exceptions are logged here rather than thrown back into the helper.
        /// </summary>
        void objMethods_eDriveFullInfo()
        {
            try
            {
                // The null check is needed because invoking an event with no handlers would throw.
                if (eDriveFullInfo != null)
                    eDriveFullInfo();
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->objMethods_eDriveFullInfo :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
        }

        #region CalendarToMSGConverter_CustomMethods
        //convert items to MSG and save
        /// <summary>
        /// Saves the calendar.
        /// </summary>
        /// <param name="ObjParams">The obj params.</param>
        /// <param name="SavedFilePath">The saved file path.</param>
        /// <param name="p_DiskFullInfo">if set to <c>true</c> [p_ disk full info].</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool SaveCalendar(CreateParams ObjParams, out string SavedFilePath, bool p_DiskFullInfo = false)
        {
            bool blnSaved = false;
            m_DiskFullInfo = p_DiskFullInfo;
            SavedFilePath = null;
            try
            {
                // The space check runs only when the caller asks for it and uses the appointment's
                // Size as the space needed, so objGenericMsgItem must be an AppointmentItem or the
                // cast throws and the save is logged as failed.
                if (m_DiskFullInfo == true)
                    objMethods.checkIfMinimumSpaceAvailableAtDestination(ObjParams.DestinationFolderPath, ((AppointmentItem)ObjParams.objGenericMsgItem).Size);


                // This static flag is shared with the mail converter; while it is set, no
                // conversion is attempted and the method returns false.
                if (!MailToMSGConverter.m_ExportFaildDueToDriveFullError)
                    blnSaved = convertCalToMSG(ObjParams, out SavedFilePath);
                // The flag is cleared on every call that reaches this line, so a drive-full state
                // suppresses only the current item and the next item is tried again.
                MailToMSGConverter.m_ExportFaildDueToDriveFullError = false;
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->SaveCalendar :: ", ex);
                MessageClass.ObjLogger.Error(" StackTrace:: " + ex.StackTrace);
            }
            finally
            {
                // Nulling the parameter clears only this method's copy of the reference; the
                // caller's object is unaffected.
                ObjParams = null;
            }
            return blnSaved;
        }

        /// <summary>
        /// Converts the cal TO MSG.
        /// </summary>
        /// <param name="ObjParams">The obj params.</param>
        /// <param name="SavedFilePath">The saved file path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool convertCalToMSG(CreateParams ObjParams, out string SavedFilePath)
        {
            bool blnSaved = false;
            bool blnParameterValid = false;
            string strHtmlContent = null;
            bool blnEmlFolderCreated = false;
            string strEmlFolderPath = null;
            string EmlFilePath = null;
            bool blnReturnVal = false;
            string strDestMsgFilePath = null;
            SavedFilePath = null;
            // Set by the short-path lookup when the destination had to be shortened; it decides
            // whether eOnLongPathToExport is raised.
            bool YesForlongPath = false;
            try
            {
                // This first validation also covers the temporary storage folder; if it fails,
                // nothing is written.
                blnParameterValid = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem, ObjParams.TempStorageFolderPath);
                // The destination folder is published to a static on the mail converter before
                // validation is checked, so it is updated even when this call stops early.
                MailToMSGConverter.m_CreateParam_DestPath = ObjParams.DestinationFolderPath;
                if (!blnParameterValid) //if parameters are not validated then do not proceed further
                {
                    return blnSaved;
                }

                // Invalid file-name characters are stripped once here, and the cleaned name is
                // used for both the temporary EML and the final file.
                ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);

                // A null or empty HTML result stops the conversion; GetPropertiesInHtmlFormat
                // returns null whenever it catches an exception.
                strHtmlContent = GetPropertiesInHtmlFormat((AppointmentItem)ObjParams.objGenericMsgItem, ObjParams.CssStyleSheetFilePath);
                if (string.IsNullOrEmpty(strHtmlContent))
                {
                    MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: " + MessageClass.ErrMsg_HtmlFormat_Is_Null);
                    return blnSaved;
                }

                strEmlFolderPath = objMethods.CreateFolderForTempStoringEmlFiles(ObjParams.TempStorageFolderPath, out blnEmlFolderCreated);
                if (!blnEmlFolderCreated)
                {
                    MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFolder + "Eml Folder Path: '" + ObjParams.TempStorageFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + MessageClass.TempEmlFolderName + "'");
                    return blnSaved;
                }
                // If the first EML attempt throws, it is retried once with an extra false
                // argument, but only when the first attempt had not already reported success; an
                // exception from the retry falls through to the outer catch.
                try
                {

                    EmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlContent, ((GenericMessageItem)(AppointmentItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, strEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out blnReturnVal);
                }
                catch
                {
                    if (!blnReturnVal)
                    {
                        EmlFilePath = objMethods.CreateTemporaryEmlFileWithHtmlBody(strHtmlContent, ((GenericMessageItem)(AppointmentItem)ObjParams.objGenericMsgItem).Attachments, ObjParams.TempStorageFolderPath, strEmlFolderPath, ObjParams.DestinationFileNameWithoutExtension, out blnReturnVal, false);
                    }
                }
                // This check catches both a first attempt that failed without throwing and a
                // failed retry.
                if (!blnReturnVal)
                {
                    MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: " + MessageClass.ErrMsg_UnableToCreateEmlFile + "Eml File Path: " + ObjParams.TempStorageFolderPath.TrimEnd(new char[] { '\\' }) + "\\" + MessageClass.TempEmlFolderName + "\\" + ObjParams.DestinationFileNameWithoutExtension + ".eml");
                    return blnSaved;
                }

                // A true result is taken as the item already saved, so the path lookup and
                // ConvertEmlToMSG are skipped and SavedFilePath stays null.
                blnSaved = objMethods.CheckEmbededAttachment(EmlFilePath, ObjParams.TempStorageFolderPath, strDestMsgFilePath,m_DiskFullInfo);
                if (!blnSaved)
                {
                    bool blnParameterValidAgain = objMethods.ValidateParameters(ObjParams.DestinationFolderPath, ObjParams.DestinationFileNameWithoutExtension, ObjParams.objGenericMsgItem);
                    if (!blnParameterValid) //if parameters are not validated then do not proceed further
                    {
                        return blnSaved;
                    }

                    //Check once more for short path available or not
                    ObjParams.DestinationFileNameWithoutExtension = objMethods.RemoveInvalidCharsFromFileName(ObjParams.DestinationFileNameWithoutExtension);
                    YesForlongPath = false;
                    // The requested path is the folder with any trailing separator trimmed, then
                    // one separator, the cleaned name and the standard extension, so "D:\Out\" and
                    // "Meeting" never yield a doubled separator. The helper may substitute a
                    // shorter path based on ShortFolderPath, and it sets YesForlongPath when it
                    // does.
                    strDestMsgFilePath = objMethods.GetShortFilePathIfExceedsLongPath(ObjParams.ShortFolderPath, ObjParams.DestinationFolderPath.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension,false,out YesForlongPath);
                    
                    // The path is passed by ref, so the converter may change it, and SavedFilePath
                    // reports whatever path it leaves.
                    blnSaved = objMethods.ConvertEmlToMSG(EmlFilePath, ref strDestMsgFilePath,m_DiskFullInfo);
                    SavedFilePath = strDestMsgFilePath;
               }
                // The long-path event fires only when shortening happened and the save succeeded;
                // OriginalFileName is rebuilt the same way as the requested path.
                if (YesForlongPath && blnSaved)
                {
                    ExportFileInfo objExportFileInfo = new ExportFileInfo();
                    objExportFileInfo.OriginalFileName = ObjParams.DestinationFolderPath.TrimEnd(new char[] { Path.DirectorySeparatorChar })
                        + Path.DirectorySeparatorChar + ObjParams.DestinationFileNameWithoutExtension + MessageClass.FileExtension;
                    objExportFileInfo.ChangedFileName = strDestMsgFilePath;
                    if (eOnLongPathToExport!=null)
                    {
                        eOnLongPathToExport(objExportFileInfo);
                    }
                }
                // The temporary EML is deleted whichever route saved the item.
                objMethods.DeleteFile(EmlFilePath);
            }
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->convertCalToMSG :: ", ex);
                MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
            }
            finally
            {
                ObjParams = null;
                strHtmlContent = null;
                strEmlFolderPath = null;
                EmlFilePath = null;
                strDestMsgFilePath = null;
            }
            return blnSaved;
        }

        /// <summary>
        /// Gets the properties in HTML format.
        /// </summary>
        /// <param name="objAppointItem">The object appointment item.</param>
        /// <param name="CSSFilePath">The CSS file path.</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetPropertiesInHtmlFormat(AppointmentItem objAppointItem, string CSSFilePath)
        {
            StringBuilder sb = new StringBuilder();
            StringReader reader = null;
            StringWriter Wri = null;
            try
            {
                // The header, which uses the CSS file, goes first and the footer last, so the rows
                // appended in between land inside the page body.
                objMethods.AddHtmlHeaderDetails(CSSFilePath, ref sb);

                sb.Append("<h1 align=center>" + objAppointItem.Subject + "</h1>");
                sb.Append("<table border=1 align=center>");

                // A null or empty dictionary gives a page with just the subject heading and an
                // empty table.
                if (m_dictPropertyDetails != null && m_dictPropertyDetails.Count > 0)
                {
                    foreach (KeyValuePair<string, PropertyDetails> kvPair in m_dictPropertyDetails)
                    {
                        if (kvPair.Value.ShowInMSG)
                        {
                            // Each row is appended to the same builder passed by ref, so the rows
                            // keep the dictionary's order.
                            AppendPropertyNameAndValueInHtmlFormat(objAppointItem, kvPair.Value, ref sb);
                        }
                    }
                }

                objMethods.AddHtmlFooterDetails(ref sb);

                reader = new StringReader(sb.ToString());
                Wri = new StringWriter();

                // ReadToEnd consumes the whole string on the first pass, so the loop body runs at
                // most once: the result is the complete HTML followed by a single "<br>", or an
                // empty string when the builder is empty.
                while (reader.Peek() > -1)
                {
                    String line = reader.ReadToEnd();
                    Wri.Write(line + "<br>");
                }
                return Wri.GetStringBuilder().ToString();
            }
            catch (Exception ex)
            {
                // Any exception makes the method return null, which convertCalToMSG treats as a
                // failure.
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->GetPropertiesInHtmlFormat :: ", ex);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                sb = null;
                objAppointItem = null;
                // The reader and writer are closed in finally, so they are released whether the
                // method returns HTML or null.
                if (reader != null)
                {
                    reader.Close();
                    reader = null;
                }
                if (Wri != null)
                {
                    Wri.Close();
                    Wri = null;
                }
            }
            return null;
        }

        /// <summary>
        /// Appends the name of the property and value in HTML format.
        /// </summary>
        /// <param name="objAppointmentItem">The object appointment item.</param>
        /// <param name="objPropDetails">The object prop details.</param>
        /// <param name="sb">The sb.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AppendPropertyNameAndValueInHtmlFormat(AppointmentItem objAppointmentItem, PropertyDetails objPropDetails, ref StringBuilder sb)
        {
            string strPropertyValue = null;
            // When true, one row using strPropertyValue is appended after the switch; cases that
            // add their own rows leave it false.
            bool blnSkipObjAppend = false;
            object dynValue = null;
            try
            {
                // Names are compared in lowercase, so XML entries match regardless of case, but
                // the spellings must match these case labels exactly as written.
                switch (objPropDetails.Name.ToLower())
                {
                    // These cases turn enum-like values, attachment lists and the message class
                    // into readable text through the helper before the shared row append.
                    case "appoinmenttype":
                        strPropertyValue = objMethods.GetAppointmentString(objAppointmentItem.AppoinmentType);
                        blnSkipObjAppend = true;
                        break;
                    case "attachments":
                        strPropertyValue = objMethods.GetAttachmentNames(((GenericMessageItem)objAppointmentItem).Attachments);
                        blnSkipObjAppend = true;
                        break;
                    case "busystatus":
                        strPropertyValue = objMethods.GetBusyString(objAppointmentItem.BusyStatus);
                        blnSkipObjAppend = true;
                        break;
                    case "importance":
                        strPropertyValue = objMethods.GetImportanceString(objAppointmentItem.Importance);
                        blnSkipObjAppend = true;
                        break;
                    case "ipmclass":
                        strPropertyValue = objMethods.GetIPMClassString(((GenericMessageItem)objAppointmentItem).IPMClass);
                        blnSkipObjAppend = true;
                        break;
                    case "recurrencetype":
                        strPropertyValue = objMethods.GetRecurrenceTypeString(objAppointmentItem.RecurrenceType);
                        break;
                    // Recurrence details are written as several rows by the helper, which looks up
                    // their display names in the same property dictionary.
                    case "recurrenceobject":
                        blnSkipObjAppend = false;
                        objMethods.AppendRecurrenceProperties(objAppointmentItem.RecurrenceObject, ref sb, m_dictPropertyDetails);
                        break;
                    // "rtfscript" shows the raw RTF text, whereas "rtfbody" converts the RTF to
                    // HTML and falls back to plain text extracted from it when the conversion
                    // yields null or empty.
                    case "rtfscript":
                        blnSkipObjAppend = true;
                        strPropertyValue = objAppointmentItem.RTFBody;
                        break;
                    case "rtfbody":
                        blnSkipObjAppend = true;
                        strPropertyValue = objMethods.ConvertRtfToHtml(objAppointmentItem.RTFBody);
                        if (string.IsNullOrEmpty(strPropertyValue))
                        {
                            strPropertyValue = objMethods.GetPlainTextFromRtfScript(objAppointmentItem.RTFBody);                                
                        }
                        break;
                    default:
                        blnSkipObjAppend = false;
                        // Any other name is read from the appointment by name through the helper;
                        // a null value adds no row.
                        if ((dynValue=objMethods.GetFieldValue(objAppointmentItem, objPropDetails.Name)) != null)
                        {
                            // For the "Is Recurring" entry with a true value, two rows are
                            // written: the flag, then the appointment's recurrence text labelled
                            // "RecurrenceString". A false value produces only the flag row.
                            if (objPropDetails.DisplayName == "Is Recurring" && dynValue.Equals(true))
                            {
                                objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, dynValue, ref sb);
                                objMethods.AppendPropertyNameAndValue("RecurrenceString", objAppointmentItem.RecurrenceString, ref sb);
                            }
                            else
                                objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, dynValue, ref sb);
                        }
                        break;
                }

                if (blnSkipObjAppend)
                {
                    objMethods.AppendPropertyNameAndValue(objPropDetails.DisplayName, strPropertyValue, ref sb);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged and only this row is lost, so one bad property does not
                // stop the rest of the table.
                MessageClass.ObjLogger.Error("CalendarToMSGConverter->AppendPropertyNameAndValueInHtmlFormat :: ", ex);
            }
            finally
            {
                objAppointmentItem = null;
                objPropDetails = null;
            }
        }

        #endregion
    }
}
