/*
 * Turns one Exchange Web Services contact into the reader's own ContactItem and passes it on
 * through the class's events. RetriveContact first loads a property set onto the item, with
 * fallback and retry paths chosen by the kind of load failure. It then saves each attachment to a
 * temp path through saveattachment and copies names, addresses, e-mail slots, phone numbers, dates
 * and body text one field at a time. Nearly every copy has its own try block, so one unreadable
 * property leaves only that field unset. The shared m_IsStop flag is polled before each load and
 * inside the attachment loop, so a stop request ends the work early with a false result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

//User Defined
using TORTEZA.SysMessagingItems;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2.ICloudReader;
using System.Threading;
using Microsoft.Exchange.WebServices.Autodiscover;
using System.Net.Mail;
using Microsoft.Exchange.WebServices.Data;
using System.Runtime.CompilerServices;

namespace TORTEZA.Office365Reader
{
    /// <summary>
    /// Implemantation of Office 365 Reader interface.
    /// </summary>
    internal partial class Office365MailReader : ICloudReader
    {
        #region Contact Mailbox

        /// <summary>
        /// Returns true only after the mapped contact has been passed to
        /// f_objDownloadMail_eveContactfound and its status reported. Every early exit, and any
        /// exception that reaches the outer handler, gives false. p_obj_Item is cast to Contact
        /// without a check, so any other item type throws and ends in the outer catch. NoInlining
        /// keeps this method in its own stack frame, so the stack traces logged here name it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool RetriveContact(Microsoft.Exchange.WebServices.Data.Item p_obj_Item, FolderID folderId, string p_FolderPath, ExchangeService p_ExchnageService, string p_username)
        {
            // Stays false unless the final event block runs; the single return at the end reports
            // it.
            bool result = false;
            ContactItem objcontactitem = null;

            Contact contact = null;
            try
            {
                // These definitions are requested on top of the first-class properties. The same
                // instances are passed to TryGetProperty later to read the values back.
                ExtendedPropertyDefinition Hobbies = new ExtendedPropertyDefinition(0x3A43, MapiPropertyType.String);
                ExtendedPropertyDefinition School = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Address, 0x80E9, MapiPropertyType.String);
                ExtendedPropertyDefinition Location = new ExtendedPropertyDefinition(DefaultExtendedPropertySet.Appointment, 0x8208, MapiPropertyType.String);
                ExtendedPropertyDefinition PersonalHomePage = new ExtendedPropertyDefinition(0x3A50, MapiPropertyType.String);
                ExtendedPropertyDefinition Title = new ExtendedPropertyDefinition(0x3A45, MapiPropertyType.String);

                // First-class properties plus MIME content, the extended-property collection,
                // ContactSource and Profession. The first load uses this full set, and so do the
                // transport-error retry and the back-off retry.
                PropertySet objPropertySet = new PropertySet(BasePropertySet.FirstClassProperties,
                    ItemSchema.MimeContent, ServiceObjectSchema.ExtendedProperties, ContactSchema.ContactSource, ContactSchema.Profession);
                objPropertySet.Add(Hobbies);
                objPropertySet.Add(School);
                objPropertySet.Add(Location); 
                objPropertySet.Add(PersonalHomePage);
                objPropertySet.Add(Title);


                // A direct cast: an item that is not a Contact throws here, so no event is raised
                // and false is returned.
                contact = (Contact)p_obj_Item;
                try
                {
                    // A stop request seen before loading returns false at once, before any server
                    // call is made.
                    if (m_IsStop) return false;
                    contact.Load(objPropertySet);
                }
                catch (ServiceVersionException)
                {
                    // When the server rejects the full set with a version error, the contact is
                    // reloaded in two smaller passes: first-class properties, then MIME content
                    // alone. Each pass has its own catch, so one failing pass does not block the
                    // other. Neither pass asks for the extended properties, ContactSource or
                    // Profession.
                    ExceptionLogger.logError("::::::::Error while loading property set. ", null);
                    try
                    {
                        PropertySet FirstClassPropertySetnew = new PropertySet(BasePropertySet.FirstClassProperties);
                        if (m_IsStop) return false;
                        // The stop flag is checked again before each fallback load, so a stop
                        // request arriving mid-fallback still returns false.
                        contact.Load(FirstClassPropertySetnew);
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + this.m_ClassName + "->RetriveContact:: Retriving FirstClassProperties", ex);
                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                    }

                    try
                    {
                        // A one-element set holding only MimeContent. Loading it on its own lets
                        // the MIME content arrive even if the first-class pass above failed.
                        PropertyDefinitionBase[] MainPropertySetContactnew = new PropertyDefinitionBase[1];
                        MainPropertySetContactnew[0] = ItemSchema.MimeContent;
                        PropertySet objPropertySetMimeContactnew = new PropertySet(MainPropertySetContactnew);
                        if (m_IsStop) return false;
                        contact.Load(objPropertySetMimeContactnew);
                    }
                    catch (Exception ex)
                    {
                        ExceptionLogger.logError("Class-> " + this.m_ClassName + "->RetriveContact:: Retriving MimeContent", ex);
                        ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                    }
                }

                catch (ServiceRequestException Ex)
                {
                    try
                    {
                        // Only a transport error whose lowercased message equals the fixed text
                        // below leads to one more full load. Any other request failure is logged,
                        // and mapping goes on with whatever the contact already holds.
                        ExceptionLogger.logError("Class-> " + this.m_ClassName + "->RetriveContact:: _ServiceRequestException", Ex);
                        ExceptionLogger.logError("Stack Trace :: " + Ex.StackTrace, null);
                        if (Ex.Message.ToLower() == "the request failed. unable to read data from the transport connection: an existing connection was forcibly closed by the remote host.")
                        {
                            // KeepAlive is set on the service object passed in, so it stays on for
                            // every later call made through p_ExchnageService, not just this
                            // retry.
                            p_ExchnageService.KeepAlive = true;
                            if (m_IsStop) return false;
                            contact.Load(objPropertySet);
                        }
                    }
                    catch (Exception exnw)
                    {
                        // If the retry fails and the helper reports a disconnect, the method gives
                        // up with false; otherwise mapping continues.
                        if (IsConnectionDisconnectedExcpetion(exnw)) return false;
                    }
                }
                catch (ServerBusyException ex)
                {
                    // Waits for the back-off the server asked for, then retries the full load
                    // once; with no positive back-off nothing is retried. This retry has no inner
                    // try, so if it fails the outer catch logs it and the method returns false.
                    if (ex.BackOffMilliseconds > 0)
                    {
                        ExceptionLogger.logError("Class-> " + this.m_ClassName + "->RetriveContact : " + ex.BackOffMilliseconds.ToString(), null);
                        System.Threading.Thread.Sleep(ex.BackOffMilliseconds);
                        contact.Load(objPropertySet);
                    }
                }
                catch (Exception ex)
                {
                    // Any other load failure is logged. Unless the helper reports a disconnect,
                    // execution goes on and the item is built from whatever properties are
                    // present.
                    ExceptionLogger.logError("Class-> " + this.m_ClassName + "->RetriveContact", ex);
                    ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                    if (IsConnectionDisconnectedExcpetion(ex)) return false;
                }



                objcontactitem = null;
                // Each call builds a new ContactItem, and it is not reassigned after this point.
                objcontactitem = new ContactItem();


                // The contact ID nests the mailbox's reader ID and mailbox ID, the folder ID and
                // the contact's EWS unique ID. Every attachment ID below reuses its contact part.
                ContactID objContactID = new ContactID(folderId.m_objMailboxId.m_strReaderID,
                                                       folderId.m_objMailboxId.m_strMailboxID,
                                                       folderId.m_strFolderID,
                                                       contact.Id.UniqueId);
                objcontactitem.m_objIPMClassType = IPMClassType.ContactItem;
                objcontactitem.Contact_ID = objContactID;



                // The Attachments list is created only when the contact has at least one
                // attachment; otherwise it keeps whatever default ContactItem gives it.
                if (contact.Attachments != null && contact.Attachments.Count > 0)
                {

                    objcontactitem.Attachments = new ArrayList();

                    foreach (Microsoft.Exchange.WebServices.Data.Attachment objAtt in contact.Attachments)
                    {

                        // A stop request ends the loop but not the method. The stop check after
                        // the loop then returns false, so the partly filled item is not raised.
                        if (m_IsStop)
                        {
                            break;
                        }

                        try
                        {
                            // Each attachment ID ends with a new GUID, so the same attachment gets
                            // a different ID every time the contact is read.
                            AttachmentID objAttchID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                                                          folderId.m_objMailboxId.m_strMailboxID,
                                                                          folderId.m_strFolderID,
                                                                          objContactID.strContactID,
                                                                          Guid.NewGuid().ToString());

                            TORTEZA.SysMessagingItems.Attachment objAttach = new SysMessagingItems.Attachment();


                            if (objAttach != null)
                            {
                                // Inline attachments are marked Hidden. The attachment name fills
                                // FileName and DisplayName, and Path.GetExtension of it fills
                                // Extension.
                                objAttach.Hidden = objAtt.IsInline;
                                objAttach.LastModificationTime = objAtt.LastModifiedTime;
                                objAttach.PathName = objAtt.ContentLocation;
                                objAttach.FileName = objAtt.Name;
                                objAttach.DisplayName = objAtt.Name;
                                objAttach.FileSize = objAtt.Size;
                                objAttach.Extension = Path.GetExtension(objAtt.Name);
                                try
                                {
                                    // An attachment with no extension but a content type that
                                    // contains "message" is given .msg. For example, name "Note"
                                    // with type message/rfc822 gets extension .msg, while name
                                    // "Note" with type text/plain keeps an empty extension.
                                    if (string.IsNullOrEmpty(objAttach.Extension))
                                    {
                                        if (!string.IsNullOrEmpty(objAtt.ContentType) && objAtt.ContentType.ToLower().Contains("message"))
                                        {
                                            objAttach.Extension = ".msg";
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                }
                                FileAttachment objFileAttachnew = null;
                                objFileAttachnew = objAtt as FileAttachment;

                                // The attachment ID is set on objAttach before saveattachment
                                // runs, which receives the same objAttach and objAttchID.
                                objAttach.Attachment_ID = objAttchID;
                                Office365MailReader.TheradAttachmentData objCls = new Office365MailReader.TheradAttachmentData();
                                objCls.attachmentName = objAtt.Name;
                                objCls.tmppath = m_DestinationTempPath;
                                objCls.objFileAttach = objFileAttachnew;
                                objCls.objAttachID = objAttchID;
                                objCls.attachment = objAttach;
                                objCls.username = p_username;
                                string filepath = null;
                                // saveattachment writes the attachment under m_DestinationTempPath
                                // and returns the file's location through filepath. If filepath
                                // stays null, File.Exists returns false and no bytes are read or
                                // deleted.
                                saveattachment(objAtt.Name, m_DestinationTempPath, objAtt, objAttchID, objAttach, p_username, ref filepath);
                                // The bytes are read into AsArray unless a download filter with
                                // ExcludeAll is set; a null anywhere in the m_downloadParams chain
                                // counts as no filter. With ExcludeAll the saved file is deleted
                                // instead and AsArray stays unset, but the attachment's metadata
                                // is still added to the list.
                                if (m_downloadParams == null || m_downloadParams.m_objGetParams == null || m_downloadParams.m_objGetParams.AttachFilter == null || !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll)
                                {
                                    if (System.IO.File.Exists(filepath))
                                    {
                                        objAttach.AsArray = System.IO.File.ReadAllBytes(filepath);
                                    }
                                }
                                else
                                {
                                    if (System.IO.File.Exists(filepath))
                                    {
                                        try
                                        {
                                            System.IO.File.Delete(filepath);
                                        }
                                        catch (Exception ex)
                                        {
                                        }
                                    }
                                }
                                objFileAttachnew = null;
                                objcontactitem.Attachments.Add(objAttach);
                                // The temp file is removed once its bytes are held in memory. If
                                // this delete throws, the attachment has already been added and
                                // the per-attachment catch only logs the error.
                                if (System.IO.File.Exists(filepath)) System.IO.File.Delete(filepath);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one attachment is logged and the loop moves on to the
                            // next. An attachment that fails before it is added is left out of the
                            // list.
                            ExceptionLogger.logError("Class-> " + this.m_ClassName + "->retriveO365MailValues():: InsideForeach  Attachments :: ", ex);
                            ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                        }
                    }
                }

                // This is also reached after the loop breaks on a stop request, so a stopped run
                // never raises a partly filled item.
                if ((m_IsStop == true))
                {
                    return false;
                }

                try
                {
                    object obj_hobby = null;
                    // Each extended value is copied only if present and is cast to string. All
                    // five reads share one try, so one failed read or cast skips the ones after
                    // it. A Title set here may be replaced later by CompleteName.Title.
                    if (contact.TryGetProperty(Hobbies, out obj_hobby))
                    {
                        objcontactitem.Hobby = ((string)(obj_hobby));
                    }

                    object obj_school = null;
                    if (contact.TryGetProperty(School, out obj_school))
                    {
                        objcontactitem.School = ((string)(obj_school));
                    }

                    object obj_location = null;
                    if (contact.TryGetProperty(Location, out obj_location))
                    {
                        objcontactitem.Location = ((string)(obj_location));
                    }

                    object obj_personalhomepage = null;
                    if (contact.TryGetProperty(PersonalHomePage, out obj_personalhomepage))
                    {
                        objcontactitem.PersonalHomePage = ((string)(obj_personalhomepage));
                    }

                    object obj_title = null;
                    if (contact.TryGetProperty(Title, out obj_title))
                    {
                        objcontactitem.Title = ((string)(obj_title));
                    }
                }
                catch (Exception ex)
                {
                }

                try
                {
                    // Each simple field is copied inside its own empty catch, so a property that
                    // was not loaded, or that throws on access, leaves only that field unset.
                    if ((contact.GivenName != null)) objcontactitem.FirstName = contact.GivenName;
                }
                catch { }
                try
                {
                   if ((contact.MiddleName != null)) objcontactitem.MiddleName = contact.MiddleName; 
                }
                catch { }
                try
                {
                    if ((contact.AssistantName != null)) objcontactitem.AssistantName = contact.AssistantName; 
                }
                catch { }
                try
                {
                    if ((contact.CompanyName != null)) objcontactitem.CompanyName = contact.CompanyName; 
                }
                catch { }

                try
                {
                   // This block runs after the direct name copies. A non-null
                   // CompleteName.MiddleName replaces the value taken from contact.MiddleName, and
                   // a non-null CompleteName.Title replaces the extended Title. Surname is stored
                   // as LastName, and the Yomi names go to YomiFirstName and YomiLastName.
                   if ((contact.CompleteName != null))
                   {
                        CompleteName objCompleteName = contact.CompleteName;

                        if ((objCompleteName.FullName != null)) objcontactitem.FullName = objCompleteName.FullName;
                        if ((objCompleteName.Initials != null)) objcontactitem.Initials = objCompleteName.Initials;
                        if ((objCompleteName.MiddleName != null)) objcontactitem.MiddleName = objCompleteName.MiddleName;
                        if ((objCompleteName.NickName != null)) objcontactitem.NickName = objCompleteName.NickName;
                        if ((objCompleteName.Suffix != null)) objcontactitem.Suffix = objCompleteName.Suffix;
                        if ((objCompleteName.Surname != null)) objcontactitem.LastName = objCompleteName.Surname;
                        if ((objCompleteName.Title != null)) objcontactitem.Title = objCompleteName.Title;
                        if ((objCompleteName.YomiGivenName != null)) objcontactitem.YomiFirstName = objCompleteName.YomiGivenName;
                        if ((objCompleteName.YomiSurname != null)) objcontactitem.YomiLastName = objCompleteName.YomiSurname;

                   }
                }
                catch { }

                try
                {
                    // The business, home and other entries are each copied only when the key
                    // exists and its entry is non-null. The five parts of an entry are copied as
                    // they are, nulls included, and one try covers all three.
                    if ((contact.PhysicalAddresses != null))
                    {
                        Microsoft.Exchange.WebServices.Data.PhysicalAddressEntry objPhysicalAddress = null;
                        Microsoft.Exchange.WebServices.Data.PhysicalAddressDictionary objDictionarynew = contact.PhysicalAddresses;

                        if (
                        objDictionarynew.Contains(PhysicalAddressKey.Business)
                        && (objDictionarynew[PhysicalAddressKey.Business] != null))
                        {
                            objPhysicalAddress = objDictionarynew[PhysicalAddressKey.Business];

                            objcontactitem.BusinessAddressCity = objPhysicalAddress.City;
                            objcontactitem.BusinessAddressCountry = objPhysicalAddress.CountryOrRegion;
                            objcontactitem.BusinessAddressPostalCode = objPhysicalAddress.PostalCode;
                            objcontactitem.BusinessAddressState = objPhysicalAddress.State;
                            objcontactitem.BusinessAddressStreet = objPhysicalAddress.Street;

                        }
                        //Home Address
                       objPhysicalAddress = null;

                        if (
                       objDictionarynew.Contains(PhysicalAddressKey.Home)
                       && (objDictionarynew[PhysicalAddressKey.Home] != null))
                        {
                            objPhysicalAddress = objDictionarynew[PhysicalAddressKey.Home];

                            objcontactitem.HomeAddressCity = objPhysicalAddress.City;
                            objcontactitem.HomeAddressCountry = objPhysicalAddress.CountryOrRegion;
                            objcontactitem.HomeAddressPostalCode = objPhysicalAddress.PostalCode;
                            objcontactitem.HomeAddressState = objPhysicalAddress.State;
                            objcontactitem.HomeAddressStreet = objPhysicalAddress.Street;

                        }
                        //Other Address
                        objPhysicalAddress = null;
                        if (
                           objDictionarynew.Contains(PhysicalAddressKey.Other)
                           && (objDictionarynew[PhysicalAddressKey.Other] != null))
                        {
                            objPhysicalAddress = objDictionarynew[PhysicalAddressKey.Other];

                            objcontactitem.OtherAddressCity = objPhysicalAddress.City;
                            objcontactitem.OtherAddressCountry = objPhysicalAddress.CountryOrRegion;
                            objcontactitem.OtherAddressPostalCode = objPhysicalAddress.PostalCode;
                            objcontactitem.OtherAddressState = objPhysicalAddress.State;
                            objcontactitem.OtherAddressStreet = objPhysicalAddress.Street;

                        }
                        objPhysicalAddress = null;
                    }
                }
                catch
                { }
                try
                {
                    if (contact.EmailAddresses != null)
                    {
                        EmailAddressDictionary objDictionarynew = contact.EmailAddresses;
                        // Each of the three e-mail slots is copied only when present. Address,
                        // entry ID and mailbox type are null-checked, but the display name is
                        // copied as it is. MailboxType is nullable, so its enum name is stored
                        // only when it holds a value.
                        if (objDictionarynew.Contains(EmailAddressKey.EmailAddress1) && objDictionarynew[EmailAddressKey.EmailAddress1] != null)
                        {

                            if (objDictionarynew[EmailAddressKey.EmailAddress1].Address != null)
                                objcontactitem.Email1Address = objDictionarynew[EmailAddressKey.EmailAddress1].Address;
                            if ((null != objDictionarynew[EmailAddressKey.EmailAddress1].MailboxType && (null != objDictionarynew[EmailAddressKey.EmailAddress1].MailboxType.Value)))
                                objcontactitem.Email1AddressType = objDictionarynew[EmailAddressKey.EmailAddress1].MailboxType.Value.ToString();

                            
                            objcontactitem.Email1DisplayName = objDictionarynew[EmailAddressKey.EmailAddress1].Name;
                            if ((objDictionarynew[EmailAddressKey.EmailAddress1].Id != null)) objcontactitem.Email1EntryID = objDictionarynew[EmailAddressKey.EmailAddress1].Id.UniqueId; 

                        }

                        if (objDictionarynew.Contains(EmailAddressKey.EmailAddress2) && objDictionarynew[EmailAddressKey.EmailAddress2] != null)
                        {

                            if ((objDictionarynew[EmailAddressKey.EmailAddress2].Address != null)) objcontactitem.Email2Address = objDictionarynew[EmailAddressKey.EmailAddress2].Address;

                            if ((null != objDictionarynew[EmailAddressKey.EmailAddress2].MailboxType && (null != objDictionarynew[EmailAddressKey.EmailAddress2].MailboxType.Value)))
                                objcontactitem.Email2AddressType = objDictionarynew[EmailAddressKey.EmailAddress2].MailboxType.Value.ToString();


                            objcontactitem.Email2DisplayName = objDictionarynew[EmailAddressKey.EmailAddress2].Name;
                            if ((objDictionarynew[EmailAddressKey.EmailAddress2].Id != null)) objcontactitem.Email2EntryID = objDictionarynew[EmailAddressKey.EmailAddress2].Id.UniqueId; 
                        }

                        if (objDictionarynew.Contains(EmailAddressKey.EmailAddress3) && objDictionarynew[EmailAddressKey.EmailAddress3] != null)
                        {

                            if ((objDictionarynew[EmailAddressKey.EmailAddress3].Address!= null)) objcontactitem.Email3Address = objDictionarynew[EmailAddressKey.EmailAddress3].Address;

                            if ((null != objDictionarynew[EmailAddressKey.EmailAddress3].MailboxType && (null != objDictionarynew[EmailAddressKey.EmailAddress3].MailboxType.Value)))
                                objcontactitem.Email3AddressType = objDictionarynew[EmailAddressKey.EmailAddress3].MailboxType.Value.ToString();


                            objcontactitem.Email3DisplayName = objDictionarynew[EmailAddressKey.EmailAddress3].Name;
                            if ((objDictionarynew[EmailAddressKey.EmailAddress3].Id != null)) objcontactitem.Email3EntryID = objDictionarynew[EmailAddressKey.EmailAddress3].Id.UniqueId;
                        }
                    }
                }
                catch { }

                try
                {
                    if ((contact.Companies != null))
                    {
                        StringList objStrings = contact.Companies;
                        // Company names are appended, each with a trailing comma. Entries A and B
                        // therefore append "A,B,", and the final comma is never trimmed.
                        foreach (string i in objStrings)
                        {
                            try
                            {
                                objcontactitem.Companies += i + ",";
                            }
                            catch (Exception ex)
                            {
                            }
                        }

                        

                    }
                }
                catch { }
                try
                {
                    if ((contact.Children != null))
                    {
                        // Child names are joined the same way, each followed by a comma, so the
                        // stored text ends with a comma whenever the list has an entry.
                        StringList objStrings = contact.Children;
                        foreach (string i in objStrings)
                        {

                            try
                            {
                                objcontactitem.Children += i + ",";
                            }
                            catch (Exception ex)
                            {
                            }
                        }
                    }
                }
                catch { }

                try
                {
                    // The three IM slots are joined with commas. Each lookup has its own try, so a
                    // slot whose lookup throws adds nothing while the others still append.
                    objcontactitem.IMAddress = contact.ImAddresses[ImAddressKey.ImAddress1];
                }
                catch { }
                try
                {
                    objcontactitem.IMAddress = objcontactitem.IMAddress + "," + contact.ImAddresses[ImAddressKey.ImAddress2];
                }
                catch { }
                try
                {
                    objcontactitem.IMAddress = objcontactitem.IMAddress + "," + contact.ImAddresses[ImAddressKey.ImAddress3];
                }
                catch { }
                try
                {
                    // Strips leading and trailing commas left by empty or skipped slots: "a,,"
                    // becomes "a" and ",,c" becomes "c". Commas between values stay, so "a,,c" is
                    // unchanged. If IMAddress is null here, the exception is swallowed.
                    objcontactitem.IMAddress = objcontactitem.IMAddress.Trim(',');
                }
                catch { }
                try
                {
                    // From FileAs through BusinessHomePage the values are copied without a null
                    // check, so a null source simply stores null. Alias goes to NetMeetingAlias
                    // and SpouseName to Spouse.
                    objcontactitem.FileAs = contact.FileAs;
                }
                catch { }
                try
                {
                    objcontactitem.Profession = contact.Profession;
                }
                catch { }
                try
                {
                    objcontactitem.Spouse = contact.SpouseName;
                }
                catch { }
                try
                {
                    objcontactitem.NetMeetingAlias = contact.Alias;
                }
                catch { }
                try
                {
                    objcontactitem.JobTitle = contact.JobTitle;
                }
                catch { }
                try
                {
                    objcontactitem.Department = contact.Department;
                }
                catch { }
                try
                {
                    objcontactitem.OfficeLocation = contact.OfficeLocation;
                }
                catch { }
                try
                {
                    objcontactitem.BusinessHomePage = contact.BusinessHomePage;
                }
                catch { }

                try
                {
                    // The body type is compared by its name in upper case. An HTML body goes to
                    // HTMLBody through the body's ToString with leading whitespace trimmed; any
                    // other type goes to Body as its Text.
                    if (contact.Body != null && contact.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (contact.Body != null)
                        {
                            objcontactitem.HTMLBody = contact.Body.ToString().TrimStart();
                        }
                    }
                    else
                    {
                        if (contact.Body != null)
                        {
                            objcontactitem.Body = contact.Body.Text;
                        }
                    }
                }
                catch (Exception ex)
                {
                }

                try
                {
                    // Maps the EWS importance onto the reader's own ImportanceType values. Any
                    // value other than the three listed leaves Importance at its default.
                    switch (contact.Importance)
                    {
                        case Microsoft.Exchange.WebServices.Data.Importance.High:
                            objcontactitem.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.High;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Importance.Low:
                            objcontactitem.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Low;
                            break;
                        case Microsoft.Exchange.WebServices.Data.Importance.Normal:
                            objcontactitem.Importance = (int)TORTEZA.SysMessagingItems.ImportanceType.Normal;
                            break;
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.Categories != null && contact.Categories.Count > 0)
                    {
                        string strcategories = null;
                        // Categories are joined with a comma only between entries, because the
                        // first pass finds strcategories null and adds no separator. For example,
                        // Red and Blue give "Red,Blue". An empty result, such as a single empty
                        // category, is not stored.
                        foreach (var i in contact.Categories)
                        {
                            strcategories = strcategories + (strcategories == null ? "" : ",") + i;
                        }
                        if (!string.IsNullOrEmpty(strcategories)) objcontactitem.Categories = strcategories;
                        strcategories = null;
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    // The string form of the conversation ID is stored in ConversationIndex.
                    if ((contact.ConversationId != null)) objcontactitem.ConversationIndex = contact.ConversationId.ToString();
                }
                catch (Exception ex)
                {
                }
                try
                {
                    // DateTime.MinValue and MaxValue are treated as unset and are not copied. The
                    // same rule applies below to the received, sent, last-modified, reminder,
                    // birthday and anniversary times.
                    if (contact.DateTimeCreated != DateTime.MaxValue && contact.DateTimeCreated != DateTime.MinValue) objcontactitem.CreationTime = contact.DateTimeCreated;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.DateTimeReceived != DateTime.MinValue && contact.DateTimeReceived != DateTime.MaxValue) objcontactitem.ReceivedTime = contact.DateTimeReceived;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.DateTimeSent != DateTime.MaxValue && contact.DateTimeSent != DateTime.MinValue) objcontactitem.SentOn = contact.DateTimeSent;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.Id != null)
                    {
                        // EntryID takes the string form of the whole item ID, while the contact ID
                        // above is built from UniqueId.
                        objcontactitem.EntryID = contact.Id.ToString();
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if ((contact.IsDirty))
                    {
                        objcontactitem.IsDeleted = contact.IsDirty;
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.LastModifiedTime != DateTime.MinValue && contact.LastModifiedTime != DateTime.MaxValue)
                    {
                        objcontactitem.LastModificationTime = contact.LastModifiedTime;
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    objcontactitem.Size = contact.Size;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    // The folder path comes from the caller, not from the contact.
                    objcontactitem.FoldePath = p_FolderPath;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.ReminderDueBy != DateTime.MinValue && contact.ReminderDueBy != DateTime.MaxValue)
                    {
                        objcontactitem.ReminderTime = contact.ReminderDueBy;
                    }
                }
                catch (Exception ex)
                {
                }
                try
                {
                    // Birthday and WeddingAnniversary are nullable. A null fails the first test,
                    // so the cast below runs only on a real date inside the valid range.
                    if (contact.Birthday != null && ((contact.Birthday != DateTime.MinValue) && (contact.Birthday != DateTime.MaxValue)))
                    {
                        objcontactitem.Birthday = (DateTime)contact.Birthday;
                    }
                }
                catch (Exception ex)
                {
                }

                try
                {
                    if (contact.WeddingAnniversary != null && ((contact.WeddingAnniversary != DateTime.MinValue) && contact.WeddingAnniversary != DateTime.MaxValue))
                    {
                        objcontactitem.Anniversary = (DateTime)contact.WeddingAnniversary;
                    }
                }
                catch (Exception ex)
                {
                }


                // Every phone key is copied only when the dictionary holds it with a non-null
                // number. All keys share one try, so a failure on one key skips every key after it
                // in this list.
                PhoneNumberDictionary objPhoneNumberDictionarynew = null;

                try
                {

                    //----------- PhoneNumbers -------------------------
                    if (contact.PhoneNumbers != null)
                        objPhoneNumberDictionarynew = contact.PhoneNumbers;

                    if (objPhoneNumberDictionarynew != null)
                    {

                        //Busniess 2 
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.BusinessPhone2)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.BusinessPhone2] != null)
                            objcontactitem.Business2TelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.BusinessPhone2];

                        //Assitance            
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.AssistantPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.AssistantPhone] != null)
                            objcontactitem.AssistantTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.AssistantPhone];

                        //Business Fax    
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.BusinessFax)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.BusinessFax] != null)
                            objcontactitem.BusinessFaxNumber = objPhoneNumberDictionarynew[PhoneNumberKey.BusinessFax];


                        //Business phone
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.BusinessPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.BusinessPhone] != null)
                            objcontactitem.BusinessTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.BusinessPhone];

                        //Callback
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.Callback)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.Callback] != null)
                            objcontactitem.CallbackTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.Callback];


                        //Car Phone
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.CarPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.CarPhone] != null)
                            objcontactitem.CarTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.CarPhone];

                        //Company Business
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.CompanyMainPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.CompanyMainPhone] != null)
                            objcontactitem.CompanyMainTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.CompanyMainPhone];

                        //Hoe Fax
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.HomeFax)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.HomeFax] != null)
                            objcontactitem.HomeFaxNumber = objPhoneNumberDictionarynew[PhoneNumberKey.HomeFax];

                        //Home Phone
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.HomePhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.HomePhone] != null)
                            objcontactitem.HomeTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.HomePhone];


                        //Home 2
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.HomePhone2)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.HomePhone2] != null)
                            objcontactitem.Home2TelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.HomePhone2];


                        //ISDN Phone
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.Isdn)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.Isdn] != null)
                            objcontactitem.ISDNNumber = objPhoneNumberDictionarynew[PhoneNumberKey.Isdn];

                        //MobilePhone

                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.MobilePhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.MobilePhone] != null)
                            objcontactitem.MobileTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.MobilePhone];


                        //Other Fax
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.OtherFax)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.OtherFax] != null)
                            objcontactitem.OtherFaxNumber = objPhoneNumberDictionarynew[PhoneNumberKey.OtherFax];

                        //OTher
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.OtherTelephone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.OtherTelephone] != null)
                            objcontactitem.OtherTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.OtherTelephone];


                        //Pager
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.Pager)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.Pager] != null)
                            objcontactitem.PagerNumber = objPhoneNumberDictionarynew[PhoneNumberKey.Pager];

                        //Primart
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.PrimaryPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.PrimaryPhone] != null)
                            objcontactitem.PrimaryTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.PrimaryPhone];

                        //Radio
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.RadioPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.RadioPhone] != null)
                            objcontactitem.RadioTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.RadioPhone];


                        //TTY
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.TtyTddPhone)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.TtyTddPhone] != null)
                            objcontactitem.TTYTDDTelephoneNumber = objPhoneNumberDictionarynew[PhoneNumberKey.TtyTddPhone];


                        //TLX
                        if (objPhoneNumberDictionarynew.Contains(PhoneNumberKey.Telex)
                        && objPhoneNumberDictionarynew[PhoneNumberKey.Telex] != null)
                            objcontactitem.TelexNumber = objPhoneNumberDictionarynew[PhoneNumberKey.Telex];

                    }
                }
                catch (Exception ex)
                {
                }

                try
                {
                    // Mileage and Manager are copied only when non-null, each inside its own try.
                    if (contact.Mileage != null) objcontactitem.Mileage = contact.Mileage;
                }
                catch (Exception ex)
                {
                }
                try
                {
                    if (contact.Manager != null) objcontactitem.ManagerName = contact.Manager;
                }
                catch (Exception ex)
                {
                }
                if ((objcontactitem != null))
                {
                    // The item is passed to the contact-found handler before result is set. If
                    // that handler throws, the outer catch logs the error and false is returned
                    // without the status event.
                    f_objDownloadMail_eveContactfound(objcontactitem);
                    result = true;
                    // The status event receives true together with the contact's unique ID, the
                    // same value used in the contact ID.
                    _eventO365ItemStatus(result, contact.Id.UniqueId.ToString());

                }
            }
            catch (Exception ex)
            {
                // Anything not handled above ends here and is logged, leaving result false: for
                // example a failed cast, a failed back-off retry or a throwing event handler.
                ExceptionLogger.logError("Class-> " + this.m_ClassName + "->RetriveContact()::", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
            return result;


        }
        #endregion
    }
}
