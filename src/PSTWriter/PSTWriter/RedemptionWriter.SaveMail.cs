/*
 * Exports system mail items into a PST through Redemption RDO objects. saveSysEmailToPST adds a
 * new item to the target folder and, if asked, first checks for a duplicate: it imports the
 * temporary RFC822 file into a probe item, hashes it with GetNoteMD5Hash, and compares that hash
 * with the "SysUserProp" user property of folder items whose ReceivedTime matches the
 * createDateTime string. The new item is then filled either from the system fields through
 * EmailItemToRDOMail or by importing the file and overlaying system fields. After that the method
 * resolves the sender, stamps the item's own hash into "SysUserProp" and saves, retrying while
 * DiskFullContinue holds. splitNewPST opens the session, store and root folder fields that saving
 * relies on, and Release saves and frees them. createMailItem is a separate path that copies
 * fields and attachments straight onto a new item.
 */
using System;
using Redemption;
using System.Data;
using System.Text;
using System.IO;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace PSTWriter
{
    public partial class RedemptionWriter:PSTWriter
    {
        #region Private Member Functions


        ///  <summary>
        ///  Exports a system mail item to the specific PST file
        /// </summary>
        /// <param name="p_sysEmail"> Mail item to be aved in the PST file</param>
        /// <param name="p_tmpEmlPath"> Temporary directory path to store attachment of the mail item</param>
        /// <param name="p_folderName"></param>
        /// <param name="p_pstFileName"></param>
        /// <param name="p_NewPstFileName"></param>
        /// <param name="p_avoidDuplicates"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]        
        private bool saveSysEmailToPST(TORTEZA.SysMessagingItems.Mail p_sysEmail, string p_tmpEmlPath,
                                    string p_folderName, string p_pstFileName, out string p_NewPstFileName,
                                    bool p_avoidDuplicates)
        {
            // Tag passed to every log call so entries can be traced back to this method.
            string methodName = "saveSysEmailToPST";
            // Becomes true only when a folder item carries the same hash as the probe; the method
            // then returns false without saving.
            bool isMailAlreadyExported = false;
            // Return value; it is set to true only right after objRDOEmail.Save() succeeds, so
            // every failure path reports false.
            bool isMailSaved = false;
            bool isDraftMail = false;
            // True only when the Redemption-format import succeeds without throwing; embedded
            // attachments are mapped by hand only when this stays false.
            bool isEmailImportedFromTempEmailFile = false;
            // All COM references are declared before the try blocks so the finally block can
            // release whichever of them were actually obtained, whatever path the method leaves
            // by.
            RDOMail objEmailResultFilter = null;
            RDOItems collEmailResult = null;
            RDOMail objRDOEmailMailFilter = null;
            RDOMail objRDOEmail = null;
            RDOItems collEmailItems = null;
            RDOAddressBook rdoAddrBook = null;
            RDOAddressEntry rdoAddrEntry = null;
            RDOUserProperties rdoUserProps = null;
            RDOFolder objFolder;
            string strEmailMD5HashNew;

            // Assigning output parameter as input parameter.
            p_NewPstFileName = p_pstFileName;

            // Three nested try layers log at different depths; whichever one catches, control
            // still reaches the finally block and the method returns isMailSaved.
            try
            {
                try
                {
                    objFolder = null;
                    // The temporary file is the RFC822 source for both the duplicate probe and the
                    // main import; an empty or missing path disables both.
                    string strRDOFilePath = p_tmpEmlPath;

                    //Check if folder name already exists or needs to be created
                    objFolder = CreateFolderIfNotPresent(p_folderName);
                    // returns number of elements in the item collection
                    collEmailItems = objFolder.Items;

                    // Adds new items to the item collection
                    objRDOEmail = collEmailItems.Add(rdoItemType.olMailItem);

                    // Check for Duplicate ....
                    try
                    {
                        // The duplicate probe is a second new item in the same folder that holds
                        // the imported file. Hashing it gives the value an earlier export of the
                        // same message would have stored in "SysUserProp".
                        if (p_avoidDuplicates)
                        {
                            // Add
                            objEmailResultFilter = ((RDOItems)objFolder.Items).Add(rdoItemType.olMailItem);
                            //Import 
                            if (objEmailResultFilter != null && !string.IsNullOrEmpty(strRDOFilePath) && File.Exists(strRDOFilePath))
                            {
                                // If the file is missing, nothing is imported and the hash is
                                // computed from the empty probe item.
                                objEmailResultFilter.Import(strRDOFilePath, PSTFormatsType.olRFC822_Redemption);
                            }
                            // Check Duplicate
                            string strEmailMD5HashExisting = GetNoteMD5Hash(objEmailResultFilter);                        
                            // Uses the same string builder as the hash, so the filter text and the
                            // hashed time match exactly. For example, hour 9, minute 5, second 7,
                            // day 3 and month 4 give a string ending in "-04-03 09:05:06", with
                            // the seconds lowered by one.
                            string ConsDate = createDateTime(objEmailResultFilter.ReceivedTime.Day, objEmailResultFilter.ReceivedTime.Month,
                                                            objEmailResultFilter.ReceivedTime.Second, objEmailResultFilter.ReceivedTime.Minute,
                                                            objEmailResultFilter.ReceivedTime.Hour, objEmailResultFilter.ReceivedTime.Year);
                            string p_SearchField = "ReceivedTime";                        
                            // Narrows the candidates to items whose ReceivedTime equals that
                            // string, so only those items have their stored hash compared.
                            collEmailResult = ((RDOItems)objFolder.Items).Restrict(p_SearchField + " = " + "'" + ConsDate + "'");
                            // RDO collections are 1-based, so the loop runs from 1 through Count
                            // inclusive.
                            for (int i = 1; i <= ((RDOItems)collEmailResult).Count; i++)
                            {
                                objRDOEmailMailFilter = ((RDOItems)collEmailResult)[i];
                                // Find returns null for items that have no "SysUserProp", such as
                                // items not written by this method; those items are skipped.
                                RDOUserProperty p_rdoUserProp = ((RDOUserProperties)objRDOEmailMailFilter.UserProperties).Find("SysUserProp");
                                if (p_rdoUserProp != null)
                                {
                                    // An equal stored hash marks the message as already exported,
                                    // and the loop stops at the first match.
                                    if (strEmailMD5HashExisting == p_rdoUserProp.Value.ToString())
                                    {
                                        Marshal.ReleaseComObject(p_rdoUserProp);
                                        isMailAlreadyExported = true;
                                        break;
                                    }
                                    else if (p_rdoUserProp != null)
                                    {
                                        Marshal.ReleaseComObject(p_rdoUserProp);
                                        rdoUserProps = null;
                                    }
                                }
                            }
                            Marshal.ReleaseComObject(collEmailResult);
                        }
                        // A duplicate returns false, but the finally block still runs and releases
                        // objRDOEmail, which was added to the folder and never saved.
                        if (isMailAlreadyExported)
                        {
                            isMailAlreadyExported = false;
                            return false;
                        }
                        #region Importing Mail Item
                        // Save the mail with all the details.
                        if (null != objRDOEmail)
                        {
                            // Import EML File first
                            if (IsOLEObjectPresent(p_sysEmail) || string.IsNullOrEmpty(strRDOFilePath) || !File.Exists(strRDOFilePath) || p_sysEmail.Size >= 52428800)
                            {
                                // Check if the mail is in the drafts folder.
                                if (!string.IsNullOrEmpty(objFolder.Name) && objFolder.Name.Equals("Drafts", StringComparison.OrdinalIgnoreCase))
                                {
                                    // This branch runs when the mail has an OLE object, has no
                                    // usable temporary file, or has a Size of 52428800 bytes (50 ×
                                    // 1024 × 1024) or more. A folder named "Drafts", in any letter
                                    // case, makes EmailItemToRDOMail treat the item as a draft.
                                    isDraftMail = true;
                                }
                                else
                                {
                                    isDraftMail = false;
                                }
                                // Builds the item field by field from the system mail instead of
                                // importing the file.
                                EmailItemToRDOMail(p_sysEmail, ref objRDOEmail, isDraftMail);
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(strRDOFilePath) && File.Exists(strRDOFilePath))
                                {
                                    try
                                    {
                                        try
                                        {
                                            // The first attempt uses Redemption's own RFC822
                                            // converter; if it throws, the error is logged and the
                                            // file is imported again with the plain olRFC822
                                            // format.
                                            objRDOEmail.Import(strRDOFilePath, PSTFormatsType.olRFC822_Redemption);
                                            isEmailImportedFromTempEmailFile = true;
                                        }
                                        catch (Exception importException)
                                        {
                                            m_objLogFile.LogError("RedemptionWriter", methodName, importException);
                                            // If this fallback also throws, the catch further down
                                            // rebuilds the item from system fields through
                                            // EmailItemToRDOMail.
                                            objRDOEmail.Import(strRDOFilePath, PSTFormatsType.olRFC822);
                                        }
                                        // An item with Size 0 and no sender name, sender address
                                        // or body is treated as a failed import, and the file is
                                        // imported a third time with the Outlook converter.
                                        if (objRDOEmail.Size == 0 && 
                                            string.IsNullOrEmpty(objRDOEmail.SenderEmailAddress) &&
                                            string.IsNullOrEmpty(objRDOEmail.SenderName) &&
                                            string.IsNullOrEmpty(objRDOEmail.Body))
                                        {
                                            objRDOEmail.Import(strRDOFilePath, PSTFormatsType.olRFC822_Outlook);
                                        }
                                        // DateTime.MinValue and MaxValue mean "not set" on the
                                        // system mail, so either value leaves the imported time in
                                        // place.
                                        if (p_sysEmail.ReceivedDateTime != DateTime.MinValue && p_sysEmail.ReceivedDateTime != DateTime.MaxValue)
                                        {
                                            objRDOEmail.ReceivedTime = p_sysEmail.ReceivedDateTime;
                                        }
                                        // To, CC, Subject and BCC are filled only when the import
                                        // left them empty, so values from the file take priority
                                        // over the system fields.
                                        if (string.IsNullOrEmpty(objRDOEmail.To) && !string.IsNullOrEmpty(p_sysEmail.To))
                                        {
                                            objRDOEmail.To = p_sysEmail.To;
                                        }
                                        if (string.IsNullOrEmpty(objRDOEmail.CC) && !string.IsNullOrEmpty(p_sysEmail.CC))
                                        {
                                            objRDOEmail.CC = p_sysEmail.CC;
                                        }
                                        if (string.IsNullOrEmpty(objRDOEmail.Subject) && !string.IsNullOrEmpty(p_sysEmail.Subject))
                                        {
                                            objRDOEmail.Subject = p_sysEmail.Subject;
                                        }
                                        if (string.IsNullOrEmpty(objRDOEmail.BCC) && !string.IsNullOrEmpty(p_sysEmail.BCC))
                                        {
                                            objRDOEmail.BCC = p_sysEmail.BCC;
                                        }

                                        // Flag Set - to identify the follow up item
                                        if (!string.IsNullOrEmpty(p_sysEmail.FlagRequest))
                                        {
                                            // The due date is copied only together with a
                                            // non-empty flag request.
                                            objRDOEmail.FlagRequest = p_sysEmail.FlagRequest;
                                            objRDOEmail.FlagDueBy = p_sysEmail.FlagDueBy;
                                        }

                                        // 31 Mar 2011 : Set the Reminder for follow up item.
                                        if (p_sysEmail.ReminderSet)
                                        {
                                            // The reminder time is copied only when the system
                                            // mail has a reminder set.
                                            objRDOEmail.ReminderSet = true;
                                            objRDOEmail.ReminderTime = p_sysEmail.ReminderTime;
                                        }

                                        // if importance value is specified.
                                        if (p_sysEmail.Importance >= 0 && p_sysEmail.Importance <= 2)
                                        {
                                            // Only importance values 0 through 2 are copied;
                                            // anything outside that range keeps the imported
                                            // importance.
                                            objRDOEmail.Importance = p_sysEmail.Importance;
                                        }
                                        // Categories, RTFBody and HTMLBody each sit in their own
                                        // empty catch, so a failure on one property does not stop
                                        // the others or trigger the rebuild in the outer catch.
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(p_sysEmail.Categories))
                                            {
                                                objRDOEmail.Categories = p_sysEmail.Categories;
                                            }
                                        }
                                        catch { }
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(p_sysEmail.RTFBody))
                                            {
                                                objRDOEmail.RTFBody = p_sysEmail.RTFBody;
                                            }
                                            
                                        }
                                        catch { }
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(p_sysEmail.HTMLBody))
                                            {
                                                objRDOEmail.HTMLBody = p_sysEmail.HTMLBody;
                                            }
                                        }
                                        catch { }
                                        // Same MinValue/MaxValue rule as for the received time.
                                        if (p_sysEmail.SentOn != DateTime.MinValue && p_sysEmail.SentOn != DateTime.MaxValue)
                                        {
                                            objRDOEmail.SentOn = p_sysEmail.SentOn;                                        
                                        }
                                        if (p_sysEmail.ReceivedDateTime != DateTime.MinValue && p_sysEmail.ReceivedDateTime != DateTime.MaxValue)
                                        {
                                            objRDOEmail.ReceivedTime = p_sysEmail.ReceivedDateTime;
                                        }
                                        // Every item outside a folder named "drafts" (in any case)
                                        // is marked as sent.
                                        if (!objFolder.Name.Equals("drafts", StringComparison.OrdinalIgnoreCase))
                                        {
                                            objRDOEmail.Sent = true;
                                        }

                                        // See if there is an embedded message item.
                                        if (IsEmbeddedItemsPresent(p_sysEmail) && !isEmailImportedFromTempEmailFile)
                                        {
                                            // The system attachment list is 0-based, unlike the
                                            // 1-based RDO collections. This loop runs only when
                                            // embedded items exist and the Redemption-format
                                            // import did not succeed; an error on one attachment
                                            // is logged and the loop goes on to the next.
                                            for (short count = 0; count < p_sysEmail.Attachments.Count; count++)
                                            {
                                                try
                                                {
                                                    TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)p_sysEmail.Attachments[count];
                                                    // Only attachments flagged as embedded that also
                                                    // carry an embedded message are mapped; all others
                                                    // are left as the import produced them.
                                                    if (null != objAttachment && objAttachment.IsEmbeded == true &&
                                                        null != objAttachment.EmbeddedMessage)
                                                    {
                                                        TORTEZA.SysMessagingItems.GenericMessageItem gmi = (TORTEZA.SysMessagingItems.GenericMessageItem)objAttachment.EmbeddedMessage;

                                                        // Receives the attachment that
                                                        // MapToRDOEmbeddedAttachmentObject creates;
                                                        // objRDOEmail is passed as the parent object through
                                                        // p_refCurrentObject.
                                                        RDOAttachment p_rdoAttachment = null;
                                                        object p_refCurrentObject = objRDOEmail;

                                                        // The switch matches the lower-cased full type name.
                                                        // All six recognised kinds pass the same
                                                        // "torteza.sysmessagingitems.mail" type string to
                                                        // the mapper, and any other type attaches nothing.
                                                        switch (((object)gmi).GetType().ToString().ToLower())
                                                        {
                                                            case "torteza.sysmessagingitems.contactitem":
                                                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref p_refCurrentObject, ref p_rdoAttachment, objAttachment);
                                                                break;
                                                            case "torteza.sysmessagingitems.appointmentitem":
                                                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref p_refCurrentObject, ref p_rdoAttachment, objAttachment);
                                                                break;
                                                            case "torteza.sysmessagingitems.noteitem":
                                                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref p_refCurrentObject, ref p_rdoAttachment, objAttachment);
                                                                break;
                                                            case "torteza.sysmessagingitems.journalitem":
                                                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref p_refCurrentObject, ref p_rdoAttachment, objAttachment);
                                                                break;
                                                            case "torteza.sysmessagingitems.taskitem":
                                                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref p_refCurrentObject, ref p_rdoAttachment, objAttachment);
                                                                break;
                                                            case "torteza.sysmessagingitems.mail":
                                                                MapToRDOEmbeddedAttachmentObject("torteza.sysmessagingitems.mail", ref p_refCurrentObject, ref p_rdoAttachment, objAttachment);
                                                                break;
                                                        }
                                                    }
                                                }
                                                catch (Exception exp)
                                                {
                                                    m_objLogFile.LogInformation("In loop");
                                                    m_objLogFile.LogError("RedemptionWriter", methodName, exp);                                               
                                                }
                                            }
                                        }

                                        // Setting Display Name i.e name of attachment file
                                        if (((RDOAttachments)objRDOEmail.Attachments).Count > 0)
                                        {
                                            // Copies each attachment's FileName into its
                                            // DisplayName, 1-based; an error on one attachment is
                                            // logged and the rest are still processed.
                                            for (int i = 1; i <= ((RDOAttachments)objRDOEmail.Attachments).Count; i++)
                                            {
                                                try
                                                {
                                                    string strFName = ((RDOAttachment)((RDOAttachments)objRDOEmail.Attachments).Item(i)).FileName.ToString();
                                                    ((RDOAttachment)((RDOAttachments)objRDOEmail.Attachments).Item(i)).DisplayName = strFName;
                                                }
                                                catch (Exception exp)
                                                {
                                                    m_objLogFile.LogError("RedemptionWriter", methodName, exp);
                                                }
                                            }
                                        }
                                        #endregion

                                        // Read state is copied last, after all other fields have
                                        // been set.
                                        objRDOEmail.UnRead = p_sysEmail.UnRead;
                                    }
                                    catch (Exception exp)
                                    {
                                        // Any failure in the import or overlay steps is logged,
                                        // and then the same objRDOEmail, which may already hold
                                        // part of the imported data, is refilled from the system
                                        // fields.
                                        m_objLogFile.LogDebug(" Exception for mail : " + p_sysEmail.Subject);
                                        m_objLogFile.LogDebug(" Exception for mail : " + strRDOFilePath);
                                        m_objLogFile.LogError("RedemptionWriter", methodName + "::: Creating Mail Inner ->", " Exception :" + exp);
                                        
                                        // The drafts test here compares the upper-cased name,
                                        // which has the same effect as the case-insensitive test
                                        // above.
                                        if (objFolder.Name.ToUpper() == "DRAFTS")
                                        {
                                            isDraftMail = true;
                                        }
                                        else
                                        {
                                            isDraftMail = false;
                                        }
                                        EmailItemToRDOMail(p_sysEmail, ref objRDOEmail, isDraftMail);                                    
                                    }
                                }
                                else
                                {
                                    // This path writes nothing into the item before the sender,
                                    // hash and save steps that follow.
                                    m_objLogFile.LogDebug("Export not handled for this case..!!");
                                }
                            }
                            
                        }

                        // The sender is set only when the system mail has both a sender name and a
                        // sender address; otherwise the imported or mapped sender stays.
                        string strSenderEntryID = "";
                        if (!string.IsNullOrEmpty(p_sysEmail.SenderName) && !string.IsNullOrEmpty(p_sysEmail.SenderEmailAddress))
                        {
                            try
                            {
                                
                                // The address book comes from the destination session that
                                // splitNewPST opens.
                                rdoAddrBook = m_RDOSessionForDest.AddressBook;
                                // A SenderName without "@" is used as the display name. If it
                                // contains "@", the two arguments are swapped, so SenderName
                                // becomes the address and SenderEmailAddress becomes the display
                                // name.
                                if (!p_sysEmail.SenderName.Contains("@"))
                                {
                                    strSenderEntryID = rdoAddrBook.CreateOneOffEntryID(p_sysEmail.SenderName, "SMTP", p_sysEmail.SenderEmailAddress, false, true);
                                }
                                else
                                {
                                    strSenderEntryID = rdoAddrBook.CreateOneOffEntryID(p_sysEmail.SenderEmailAddress, "SMTP", p_sysEmail.SenderName, false, true);
                                }
                                // The one-off SMTP entry is set as both Sender and SentOnBehalfOf.
                                // Any failure here is ignored and the save still goes ahead.
                                rdoAddrEntry = rdoAddrBook.GetAddressEntryFromID(strSenderEntryID);
                                objRDOEmail.Sender = rdoAddrEntry;
                                objRDOEmail.SentOnBehalfOf = rdoAddrEntry;
                            }
                            catch (Exception)
                            {
                                // don't handle this !!
                            }
                        }

                        // Set the user property
                        strEmailMD5HashNew = GetNoteMD5Hash(objRDOEmail);
                        // The hash is computed from the item's final state before saving and
                        // stored as the text property "SysUserProp". Later duplicate checks read
                        // this property and compare it with a probe hash computed the same way.
                        rdoUserProps = objRDOEmail.UserProperties;
                        ((RDOUserProperty)((RDOUserProperties)rdoUserProps).Add("SysUserProp", rdoUserPropertyType.olText, null, null)).Value = strEmailMD5HashNew;

                        // Only positive sensitivity values are written; zero keeps whatever the
                        // item already has.
                        if (p_sysEmail.Sensitivity > 0)
                        {
                            objRDOEmail.Sensitivity = p_sysEmail.Sensitivity;
                        }
                        // Save retries while DiskFullContinue holds. Success sets the result and
                        // exits; if DiskFullContinue turns false, the loop ends with isMailSaved
                        // still false.
                        while (DiskFullContinue)
                        {
                            try
                            {
                                objRDOEmail.Save();
                                isMailSaved = true;
                                break;
                            }
                            catch (Exception exp)
                            {
                                // Errors are told apart by text in the exception message. A
                                // disk-full error raises the drive-full event and then loops back
                                // to try Save again.
                                if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_DISK"))
                                {
                                    RaiseOnExportDriveFull();
                                    // Retry Save logic
                                }
                                // 25-May-2011 : Added this special case to resolve InValidIndexArgument Exception.
                                else if (exp.Message.Contains("MAPI_E_NOT_ENOUGH_MEMORY") && !string.IsNullOrEmpty(strRDOFilePath) && File.Exists(strRDOFilePath))
                                {
                                    // For an out-of-memory error with a temporary file present,
                                    // the file is imported again with the Outlook converter and
                                    // saved. The loop then runs again and calls Save once more.
                                    objRDOEmail.Import(strRDOFilePath, PSTFormatsType.olRFC822_Outlook);
                                    objRDOEmail.Save();
                                }
                                else
                                {
                                    // Any other save error is logged and the method returns false;
                                    // the finally block still releases the COM objects.
                                    m_objLogFile.LogError("RedemptionWriter", methodName, exp);                            
                                    isMailSaved = false;
                                    return false;
                                }
                                // Keeps the result false so the next pass of the loop decides the
                                // outcome.
                                isMailSaved = false;
                            }
                        }
                    }
                    catch (Exception createMailItemException)
                    {
                        // This catch raises the drive-full event when the message holds the
                        // disk-full text with a leading space. The mail is not retried here, so
                        // the method returns false.
                        if (createMailItemException.Message.Contains(" MAPI_E_NOT_ENOUGH_DISK"))
                        {
                            RaiseOnExportDriveFull();
                            
                        }
                        isMailSaved = false; ;
                        m_objLogFile.LogError("RedemptionWriter", methodName + "::: Creating Mail Inner ->", " Exception :" + createMailItemException);
                    }
                }
                catch (Exception createMailOuterException)
                {
                    m_objLogFile.LogError("RedemptionWriter", methodName + "::: Creating Mail Outer->", " Exception :" + createMailOuterException);
                }
            }
            catch (Exception outerLoopException)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName + "::: Outer loop ->", " Exception :" + outerLoopException);
            }
            finally
            {
                // Release the COM object
                if (null != objEmailResultFilter)
                {
                    // Each COM reference is released and set to null if it was ever obtained, on
                    // success, duplicate return and exception paths alike.
                    Marshal.ReleaseComObject(objEmailResultFilter);
                    objEmailResultFilter = null;
                }
                if (null != collEmailResult)
                {
                    Marshal.ReleaseComObject(collEmailResult);
                    collEmailResult = null;
                }
                if (null != objRDOEmailMailFilter)
                {
                    Marshal.ReleaseComObject(objRDOEmailMailFilter);
                    objRDOEmailMailFilter = null;
                }
                if (null != objRDOEmail)
                {
                    Marshal.ReleaseComObject(objRDOEmail);
                    objRDOEmail = null;
                }

                if (null != collEmailItems)
                {
                    Marshal.ReleaseComObject(collEmailItems);
                    collEmailItems = null;
                }

                if (null != rdoAddrBook)
                {
                    Marshal.ReleaseComObject(rdoAddrBook);
                    rdoAddrBook = null;
                }
                if (null != rdoAddrEntry)
                {
                    Marshal.ReleaseComObject(rdoAddrEntry);
                    rdoAddrEntry = null;
                }
                if (null != rdoUserProps)
                {
                    Marshal.ReleaseComObject(rdoUserProps);
                    rdoUserProps = null;
                }
            }
            // True only when Save succeeded inside the retry loop.
            return isMailSaved;
        }

        /// <summary>
        /// Creates mail item from the system mail message item.
        /// </summary>
        /// <param name="p_objDestFolder">destination folder object.</param>
        /// <param name="p_objSysEmail">source mail item</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void createMailItem(RDOFolder p_objDestFolder, TORTEZA.SysMessagingItems.Mail p_objSysEmail)
        {
            // Creates and saves a mail by copying system fields directly, with no file import,
            // duplicate check or hash property. Any exception is logged and the item is left
            // unsaved.
            string methodName = "createMailItem";
            try
            {
                // Create a new Mail item
                RDOMail p_objDestMail = (RDOMail)((RDOItems)p_objDestFolder.Items).Add(p_objDestFolder.DefaultItemType);
                p_objDestMail.SentOn = p_objSysEmail.SentOn;
                // ReceivedTime is taken from SentOn, so both hold the same time.
                p_objDestMail.ReceivedTime = p_objDestMail.SentOn;
                p_objDestMail.ReceivedByName = p_objSysEmail.ReceivedByName;
                p_objDestMail.SenderEmailAddress = p_objSysEmail.SenderEmailAddress;
                p_objDestMail.To = p_objSysEmail.To;
                p_objDestMail.CC = p_objSysEmail.CC;
                p_objDestMail.BCC = p_objSysEmail.BCC;
                p_objDestMail.Subject = p_objSysEmail.Subject;
                // Converts the IsDeleted value with Convert.ToBoolean to set DeleteAfterSubmit.
                p_objDestMail.DeleteAfterSubmit = Convert.ToBoolean(p_objSysEmail.IsDeleted);
                p_objDestMail.FlagStatus = p_objSysEmail.FlagStatus;
                p_objDestMail.Importance = Convert.ToInt16(p_objSysEmail.Importance);
                p_objDestMail.ReadReceiptRequested = p_objSysEmail.ReadReceiptRequested;
                // A null SenderName throws when the split below runs; the outer catch logs it and
                // the item is never saved.
                var senderArray = p_objSysEmail.SenderName;
                string[] senderEmail = null;

                if(senderArray.Contains("\\"))
                {
                    senderEmail= senderArray.Split(new char[] { '<' });
                }
                else if (senderArray.Contains("<"))
                {
                    senderEmail = senderArray.Split(new char[] { '<' });
                }
                else
                {
                    senderEmail = senderArray.Split(new char[] { '@' });
                }

                var lastIndex = senderEmail[senderEmail.Length - 1];

                p_objDestMail.SenderName = p_objSysEmail.SenderName;
                p_objDestMail.Sent = true;
                ((RDORecipients)p_objDestMail.Recipients).Add(p_objDestMail.To);
                p_objDestMail.SentOnBehalfOfName = p_objSysEmail.SentOnBehalfOfName;

                p_objDestMail.OriginatorDeliveryReportRequested = p_objSysEmail.OriginatorDeliveryReportRequested;

                p_objDestMail.Sensitivity = p_objSysEmail.Sensitivity;


                // The body format is chosen by the enum's name. RICHTEXT sets BodyFormat 1 and
                // HTML sets 2, and both enable DownloadPictures. PLAINTEXT leaves BodyFormat
                // untouched, and any other name leaves the body empty. The plain Body text is the
                // content written in every case.
                switch (p_objSysEmail.BodyFormat.ToString())
                {
                    case "RICHTEXT":
                        p_objDestMail.DownloadPictures = true;
                        p_objDestMail.BodyFormat = 1;
                        p_objDestMail.Body = p_objSysEmail.Body;
                        break;
                    case "HTML":
                        p_objDestMail.DownloadPictures = true;
                        p_objDestMail.BodyFormat = 2;
                        p_objDestMail.Body = p_objSysEmail.Body;
                        break;
                    case "PLAINTEXT":
                        p_objDestMail.Body = p_objSysEmail.Body;
                        break;
                }

                #region adding attachements
                if (p_objSysEmail.Attachments.Count > 0)
                {
                    ArrayList myArrayList  =  p_objSysEmail.Attachments;
                    
                    foreach (TORTEZA.SysMessagingItems.Attachment objAttachment in myArrayList)
                    {
                        try
                        {
                            // Each attachment is written to a temporary file, added by value at
                            // position 1, and the file is then deleted. If one attachment fails,
                            // the error is logged and the loop moves on to the next.
                            string attachPath = SaveAttachToFile(String.Empty, objAttachment);
                            int iDisplayPosition = 0;
                            ((RDOAttachments)p_objDestMail.Attachments).Add(attachPath, rdoAttachmentType.olByValue, iDisplayPosition + 1, "");
                            File.Delete(attachPath);
                        }
                        catch (Exception exp)
                        {
                            m_objLogFile.LogError("RedemptionWriter", methodName + ": Adding Attachments -> ", " Exception :" + exp);
                            continue;
                        }
                    }
                }
                #endregion

                p_objDestMail.Sent = true;
                // Sent is set just before saving, after the attachments have been added.
                p_objDestMail.Save();
            }
            catch (Exception createMailItemExcep)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName + " -> ", " Exception :" + createMailItemExcep);
            }
        }

        /// <summary>
        /// Assumption that file paths will be speratate by a semi colon
        /// </summary>
        /// <param name="p_strAttachPaths"></param>
        /// <returns></returns>
        ///        

        [MethodImpl(MethodImplOptions.NoInlining)]
        private string[] getAttachmentPaths(string p_strAttachPaths)
        {
            // Splits on ";", so "a.txt;b.txt;" gives three entries, the last one empty. A null
            // input throws inside the try block, is logged, and null is returned.
            string methodName = "getAttachmentPaths";
            string[] p_strAttachmentPaths=null;
            try
            {
                p_strAttachmentPaths = p_strAttachPaths.Split(new Char[] { ';' });
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName, " Exception :" + exp);
            }
            return p_strAttachmentPaths;
        }

        
        ///
        /// <param name="f_fileName"> Path of the new PST file </param>
        ///        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void splitNewPST(string f_fileName)
        {
            // Opens a new PST as the export destination: it closes the current session, logs on to
            // the file, and points m_RDOFolderDest at its IPM root. Saves that follow use this
            // session and store, so this method must run before them.
            string methodName = "splitNewPST";
            string strDiplayName = string.Empty;
            try
            {
                //Closing existing session
               
                    CloseExistingSession();

                    m_RDOSessionForDest = new RDOSession();
                    if (m_RDOSessionForDest == null)
                    {
                        return;
                    }
                
                // Open the destination PST where we need to copy. 
                strDiplayName = Path.GetFileNameWithoutExtension(f_fileName);
                m_RDOPstStoreDest = m_RDOSessionForDest.LogonPstStore(f_fileName, 1, strDiplayName, null, null);
                m_RDOFolderDest = m_RDOPstStoreDest.IPMRootFolder;

                // The event reports m_originalPSTFileName and m_pstFileName, not f_fileName, so
                // those fields must already hold the new names when this is called.
                TORTEZA.Writer.ExportFileInfo fileInfo = new TORTEZA.Writer.ExportFileInfo();
                fileInfo.OriginalFileName = m_originalPSTFileName;
                fileInfo.ChangedFileName = m_pstFileName;

                RaiseOnFileNameChanged(fileInfo);
            }
            catch (Exception exp)
            {
                // Any failure is only logged, which can leave the session, store and folder fields
                // only partly set.
                m_objLogFile.LogError("RedemptionWriter", methodName, " Exception :" + exp);
            }
        }

        
        /// Get Note's MD5 Hash
        /// <param name="p_EmailObj"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string GetNoteMD5Hash(RDOMail p_EmailObj)
        {
            // Builds a comma-joined key from sender address, subject, received time, the To line
            // and MD5 digests of the plain and HTML bodies, then returns the MD5 of that key. It
            // returns an empty string when HTMLBody is null or when any step throws.
            string methodName = "GetNoteMD5Hash";
            string noteHash = string.Empty;

            string MailSubject = "";
            string MailSenderEmailAddress = "";
            string MailReceivedTime = null;

            try
            {
                // Examines the subject line, body, date/time received,
                // "from" e-mail address and message recipients of both notes to see if they match.
                // If they're exact matches, the note is assumed to be a duplicate;

                if (string.IsNullOrEmpty(p_EmailObj.Subject))
                {
                    MailSubject = "";
                }
                else
                {
                    MailSubject = p_EmailObj.Subject;
                    MailSubject = MailSubject.Trim();
                    // Trims the subject and doubles single quotes, so "O'Neil" becomes "O''Neil"
                    // in the key.
                    MailSubject = MailSubject.Replace("'", "''");
                }

                if (string.IsNullOrEmpty(p_EmailObj.SenderEmailAddress))
                {
                    MailSenderEmailAddress = "";
                }
                else
                {
                    MailSenderEmailAddress = p_EmailObj.SenderEmailAddress;
                    MailSenderEmailAddress = MailSenderEmailAddress.Replace("'", "''");
                }

                if (p_EmailObj.ReceivedTime.ToString() != "")
                {
                    // The seconds are lowered by one here, exactly as in the Restrict filter, so
                    // both sides use the same time text.
                    MailReceivedTime = createDateTime(p_EmailObj.ReceivedTime.Day, p_EmailObj.ReceivedTime.Month,
                                                    p_EmailObj.ReceivedTime.Second, p_EmailObj.ReceivedTime.Minute,
                                                    p_EmailObj.ReceivedTime.Hour, p_EmailObj.ReceivedTime.Year);
                }
                else
                {
                    MailReceivedTime = "";
                }

                string _hashKeysForEML = "";

                // For sender "a@x", subject "Hi" and time text T, this gives "a@x,Hi,T," before
                // the recipient parts are appended.
                _hashKeysForEML = "" + MailSenderEmailAddress.Trim() + ","
                                                     + MailSubject.Trim() + ","
                                                     + MailReceivedTime.Trim() + "," + "";

                var _noteRecipients = "";
                // The To line followed by a comma is appended twice. With To "b@y" the key grows
                // to "a@x,Hi,T,,b@y,,b@y,".
                _noteRecipients += p_EmailObj.To;
                _noteRecipients += ",";
                if (_noteRecipients != null)
                {
                    //
                    //Do processing for data not null.
                    _hashKeysForEML = _hashKeysForEML + "," + _noteRecipients.Trim();
                }
                var _noteParticipants = "";


                _noteParticipants += p_EmailObj.To;
                _noteParticipants += ",";
                if (_noteParticipants != null)
                {
                    //
                    //Do processing for data not null.
                    _hashKeysForEML = _hashKeysForEML + "," + _noteParticipants.Trim();
                }
                if (p_EmailObj.Body != null)
                {
                    string _temp = p_EmailObj.Body.Trim();
                    // Spaces are removed from the trimmed body before it is hashed, so bodies that
                    // differ only in spaces give the same digest.
                    _hashKeysForEML = _hashKeysForEML + "," + createMD5Hash(_temp.Replace(" ", string.Empty));
                }

                if (p_EmailObj.HTMLBody != null)
                {
                    string strHtmlBody = p_EmailObj.HTMLBody;
                    if (strHtmlBody != null)
                    {
                        string _body = strHtmlBody.Trim();
                        _hashKeysForEML = _hashKeysForEML + "," + createMD5Hash(_body.Replace(" ", string.Empty));
                    }

                    // The final digest is computed only inside this HTMLBody check.
                    noteHash = createMD5Hash(_hashKeysForEML);
                }
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName, exp);                
            }            

            return noteHash;
        }

        /// <summary>
        /// Get a MD5 Hash String
        /// </summary>
        /// <param name="input">string parameter</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string createMD5Hash(string input)
        {
            // Create a new instance of the MD5 object.
            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.ASCII.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data 
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // Each byte becomes two upper-case hex digits, so the 16-byte digest becomes a
                // 32-character string. Encoding.ASCII turns every non-ASCII character into '?', so
                // texts that differ only in those characters hash the same.
                sBuilder.Append(data[i].ToString("X2"));
            }
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }
        /// <summary>
        ///  Create Datestring to Save
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private string createDateTime(int p_iDay, int p_iMonth, int p_iSec, int p_iMin, int p_iHr, int p_iYear)
        {
            // Formats the parts as "year-MM-dd HH:mm:ss". Month, day, hour, minute and second get
            // a leading zero when below 10, and the year is not padded. Any exception is logged
            // and an empty string is returned.
            string methodName = "createDateTime";
            int iDay = 0;
            int iMonth = 0;
            int iHr = 0;
            int iMin = 0;
            int iSec = 0;
            int iNewSec = 0;
            string strDay = "";
            string strMonth = "";
            string strYear = "";
            string strHr = "";
            string strMin = "";
            string strSec = "";
            string strFinalDT = "";

            try
            {
                iDay = p_iDay;
                iMonth = p_iMonth;
                iSec = p_iSec;
                iMin = p_iMin;
                iHr = p_iHr;
                strYear = p_iYear.ToString();

                if (iHr < 10)
                {
                    strHr = "0" + iHr.ToString();
                }
                else
                {
                    strHr = iHr.ToString();
                }

                if (iMin < 10)
                {
                    strMin = "0" + iMin.ToString();
                }
                else
                {
                    strMin = iMin.ToString();
                }

                if (iSec > 0)
                {
                    // Seconds above zero are lowered by one: 10 becomes "09" and 1 becomes "00".
                    // Zero also gives "00", so seconds 0 and 1 produce the same text.
                    iNewSec = iSec - 1;
                    if (iNewSec < 10)
                    {
                        strSec = "0" + iNewSec.ToString();
                    }
                    else
                    {
                        strSec = iNewSec.ToString();
                    }
                }
                else
                {
                    iNewSec = iSec;
                    strSec = "0" + iNewSec.ToString();
                }

                if (iDay < 10)
                {
                    strDay = "0" + iDay.ToString();
                }
                else
                {
                    strDay = iDay.ToString();
                }

                if (iMonth < 10)
                {
                    strMonth = "0" + iMonth.ToString();
                }
                else
                {
                    strMonth = iMonth.ToString();
                }
                // Windows Forms messages are pumped each time a date string is built, which
                // happens during every duplicate check and every hash.
                System.Windows.Forms.Application.DoEvents();
                StringBuilder myDateTime = new StringBuilder(100);
                myDateTime.AppendFormat("{0}-{1}-{2} {3}:{4}:{5}", strYear, strMonth,
                                        strDay, strHr, strMin, strSec);

                strFinalDT = myDateTime.ToString();
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName, exp);
            }
            return strFinalDT;
        }

        #endregion

        #region Abstract function implementation
        /// <summary>
        /// Gets writer Interface ID
        /// </summary>
        /// <returns>Writer Interface ID</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Guid GetWriterID()
        {
            // Identifies this writer implementation to callers of the base PSTWriter API.
            return m_guid;
        }

         
        /// Releases all COM object references that are maintained by writer.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Release()
        {
            // The store is saved before logoff, and the store and session are released before the
            // folder. All fields are then set to null, the temporary folder is deleted with its
            // contents, and a garbage collection is forced.
            string methodName = "Release";
            try
            {
                // If the store was never opened, this throws. The catch only logs it, so the
                // remaining steps, including deleting the temporary folder, are skipped.
                m_RDOPstStoreDest.Save();
                m_RDOSessionForDest.Logoff();
                Marshal.ReleaseComObject(m_RDOPstStoreDest);
                Marshal.ReleaseComObject(m_RDOSessionForDest);

                if (null != m_RDOFolderDest)
                {
                    Marshal.ReleaseComObject(m_RDOFolderDest);
                }
                m_RDOPstStoreDest = null;
                m_RDOSessionForDest = null;
                m_RDOFolderDest = null;
                if (System.IO.Directory.Exists(m_strTempFolderPath))
                {
                    System.IO.Directory.Delete(m_strTempFolderPath, true);
                }
                GC.Collect();
            }
            catch (Exception exp)
            {
                m_objLogFile.LogError("RedemptionWriter", methodName, exp);
            }
        }




        #endregion
    }
}
