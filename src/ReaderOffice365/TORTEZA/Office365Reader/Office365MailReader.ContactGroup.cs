/*
 * Turns one Exchange Web Services contact group into a DistListItem and hands it to the
 * contact-found handler. After loading the group, the code builds a composite distribution-list ID
 * from the folder's reader, mailbox and folder IDs and the group's unique ID. Attachment IDs are
 * derived from that same ID, and any attachment bytes are read from files written to the temp
 * path. Each property is then copied inside its own try block, so one unreadable property only
 * leaves its field unset. The stop flag m_IsStop is checked before attachments are processed and
 * before each attachment. On success the handler event fires first, then a success status carrying
 * the group's unique ID.
 */
using System;
using System.Collections;
using TORTEZA.MailExaminerCommon;
using TORTEZA.SysMessagingItems;
using log4net;
using Microsoft.Exchange.WebServices.Data;

namespace TORTEZA.Office365Reader
{
    partial class Office365MailReader : TORTEZA.Reader.Reader2.ICloudReader.ICloudReader
    {
        #region Office 365 contact group to Class TORTEZA.SysMessagingItems.DistListItem

        /// <summary>
        /// Expects p_obj_Item to be a ContactGroup: any other item type fails the cast, and the
        /// outer catch logs it. NoInlining keeps this method as its own frame in logged stack
        /// traces.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void RetriveContactgroup(Item p_obj_Item, FolderID folderId, string p_FolderPath, ExchangeService p_ExchnageService, string p_username)
        {
            DistListItem objDistListItem = null;
            ContactGroup objGroup = null;
            try
            {
                PropertySet itemProp = new PropertySet(BasePropertySet.FirstClassProperties,
                                                           ItemSchema.MimeContent, ItemSchema.Body,
                                                           ItemSchema.Attachments,
                                                           ItemSchema.Categories,
                                                           ItemSchema.DateTimeCreated,
                                                           ItemSchema.DateTimeReceived,
                                                           ItemSchema.DateTimeSent,
                                                           ItemSchema.DisplayCc,
                                                           ContactGroupSchema.DisplayName,
                                                           ItemSchema.DisplayTo,
                                                           ContactGroupSchema.FileAs,
                                                           ItemSchema.Flag,
                                                           ItemSchema.Id,
                                                           ItemSchema.InReplyTo,
                                                           ItemSchema.ItemClass,
                                                           ItemSchema.LastModifiedName,
                                                           ItemSchema.LastModifiedTime,
                                                            ContactGroupSchema.Members,
                                                            ItemSchema.RetentionDate,
                                                           ItemSchema.Subject);

                objGroup = (ContactGroup)p_obj_Item;
                // Load() with no argument fetches the item's first-class properties from the
                // server, so a network or permission failure here skips the whole item by way of
                // the outer catch.
                objGroup.Load();

                // The last part is the group's EWS unique ID, the same value later stored in
                // EntryID; strDistributionListID of this object is reused as the parent key for
                // every attachment ID.
                DistributionListID distributionID = new DistributionListID(folderId.m_objMailboxId.m_strReaderID, folderId.m_objMailboxId.m_strMailboxID, folderId.m_strFolderID, objGroup.Id.UniqueId);

                objDistListItem = new DistListItem();
                objDistListItem.DistList_ID = distributionID;

                try
                {
                    // Guarded on its own so that a failure to read DisplayName leaves DLName unset
                    // without abandoning the item.
                    objDistListItem.DLName = objGroup.DisplayName;
                }
                catch (Exception) { }

                // Stopping here returns before any event is raised, so the group is neither
                // delivered nor reported with a status.
                if (m_IsStop == true)
                    return;

                #region Load Attachements

                try
                {
                    // Attachments stays as DistListItem left it unless the group reports
                    // attachments, so callers see no list at all, rather than an empty one, for
                    // groups without attachments.
                    if (objGroup.HasAttachments == true && (objGroup.Attachments != null))
                    {
                        objDistListItem.Attachments = new ArrayList();
                        foreach (Microsoft.Exchange.WebServices.Data.Attachment attach in objGroup.Attachments)
                        {
                            // A stop request ends the loop but not the method, so attachments
                            // already collected are kept and the rest of the item is still built
                            // and raised.
                            if (m_IsStop == true)
                                break;

                            try
                            {
                                // A fresh GUID per attachment makes each ID unique even when two
                                // attachments share a name, but the ID differs on every run for
                                // the same attachment.
                                AttachmentID attachID = new AttachmentID(folderId.m_objMailboxId.m_strReaderID,
                                                                           folderId.m_objMailboxId.m_strMailboxID,
                                                                           folderId.m_strFolderID,
                                                                           distributionID.strDistributionListID, Guid.NewGuid().ToString());
                                TORTEZA.SysMessagingItems.Attachment objAttachment = new TORTEZA.SysMessagingItems.Attachment();

                                if (objAttachment != null)
                                {
                                    objAttachment.Hidden = attach.IsInline;
                                    objAttachment.LastModificationTime = attach.LastModifiedTime;
                                    objAttachment.PathName = attach.ContentLocation;
                                    objAttachment.FileName = attach.Name;
                                    objAttachment.DisplayName = attach.Name;
                                    objAttachment.FileSize = attach.Size;
                                    // Path.GetExtension returns an empty string for a name with no
                                    // dot, for example "Report", which sends it to the
                                    // content-type check below.
                                    objAttachment.Extension = System.IO.Path.GetExtension(attach.Name);
                                    try
                                    {
                                        if (string.IsNullOrEmpty(objAttachment.Extension))
                                        {
                                            // For example, a content type of "message/rfc822" on
                                            // an attachment named "Forwarded" gives the extension
                                            // ".msg"; a nameless non-message attachment keeps an
                                            // empty extension.
                                            if (!string.IsNullOrEmpty(attach.ContentType) && attach.ContentType.ToLower().Contains("message"))
                                            {
                                                objAttachment.Extension = ".msg";
                                            }
                                        }
                                    }
                                    catch (Exception ex) { }

                                    FileAttachment fileAttachment = null;
                                    // The as-cast yields null for item attachments, which are not
                                    // FileAttachment instances.
                                    fileAttachment = attach as FileAttachment;
                                    objAttachment.Attachment_ID = attachID;

                                    TheradAttachmentData objTThreadAttach = new TheradAttachmentData();

                                    objTThreadAttach.attachmentName = attach.Name;
                                    objTThreadAttach.tmppath = m_DestinationTempPath;
                                    objTThreadAttach.objFileAttach = fileAttachment;
                                    objTThreadAttach.objAttachID = attachID;
                                    objTThreadAttach.attachment = objAttachment;
                                    objTThreadAttach.username = p_username;

                                    string strSaveOnPath = null;
                                    // strSaveOnPath comes back through the ref parameter; if it is
                                    // still null, File.Exists returns false, so nothing is read or
                                    // deleted below.
                                    saveattachment(attach.Name, m_DestinationTempPath, attach, attachID, objAttachment, p_username, ref strSaveOnPath);

                                    // The file's bytes are kept only when download parameters
                                    // exist and the attachment filter does not exclude all; with
                                    // no parameters or no filter the else branch runs and the
                                    // content is dropped.
                                    if (m_downloadParams != null && m_downloadParams.m_objGetParams != null && m_downloadParams.m_objGetParams.AttachFilter != null && !m_downloadParams.m_objGetParams.AttachFilter.ExcludeAll)
                                    {
                                        if (System.IO.File.Exists(strSaveOnPath))
                                        {
                                            // The whole file is loaded into memory, so very large
                                            // attachments take their full size in memory here.
                                            objAttachment.AsArray = System.IO.File.ReadAllBytes(strSaveOnPath);
                                            try
                                            {
                                                // A failed delete is ignored, which leaves the temp
                                                // file on disk.
                                                System.IO.File.Delete(strSaveOnPath);
                                            }
                                            catch (Exception ex) { }
                                        }
                                    }
                                    else
                                    {
                                        //do not add attachment text to object  
                                        if (System.IO.File.Exists(strSaveOnPath))
                                        {
                                            try
                                            {
                                                System.IO.File.Delete(strSaveOnPath);
                                            }
                                            catch (Exception ex) { }
                                        }
                                    }

                                    fileAttachment = null;
                                    // The attachment metadata is added even when no bytes were
                                    // read, so filtered attachments still appear, without content.
                                    objDistListItem.Attachments.Add(objAttachment);
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failure on one attachment is logged and the loop moves on to
                                // the next attachment, so the rest of the group is still
                                // processed.
                                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveO365Appointment():: InsideForeach  Attachments :: ", ex);
                                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
                            }
                        }
                    }
                }
                catch (Exception) { }

                #endregion Load Attachements

                try
                {
                    // The body type is matched by its enum name in upper case, so only an HTML
                    // body goes to HTMLBody; plain text and every other type fall to Body.
                    if (objGroup.Body != null && objGroup.Body.BodyType.ToString().ToUpper() == "HTML")
                    {
                        if (objGroup.Body != null)
                        {
                            // TrimStart with an empty character array strips leading whitespace,
                            // so "  <html>" becomes "<html>".
                            objDistListItem.HTMLBody = objGroup.Body.ToString().TrimStart(new char[] { });
                        }
                    }
                    else
                    {
                        if (objGroup.Body != null)
                        {
                            objDistListItem.Body = objGroup.Body.Text;
                        }
                    }
                }
                catch (Exception ex) { }

                //Category
                try
                {
                    if (objGroup.Categories != null && objGroup.Categories.Count > 0)
                    {
                        string categories = null;
                        foreach (string cat in objGroup.Categories)
                        {
                            // Builds a comma-separated list: the categories "Red" and "Work"
                            // become "Red,Work", with no separator before the first.
                            categories += (categories == null ? "" : ",") + cat;
                        }

                        if (!string.IsNullOrEmpty(categories))
                            objDistListItem.Categories = categories;

                        categories = null;
                    }
                }
                catch (Exception ex) { }

                try
                {
                    objDistListItem.CreationTime = objGroup.DateTimeCreated;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.EntryID = objGroup.Id.UniqueId;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.FileAs = objGroup.FileAs;
                }
                catch (Exception) { }

                try
                {
                    // If Flag is null or unreadable the exception is swallowed and FlagDueBy keeps
                    // its default; the status below is read in a separate block for the same
                    // reason.
                    objDistListItem.FlagDueBy = objGroup.Flag.DueDate;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.FlagStatus = (int)objGroup.Flag.FlagStatus;
                }
                catch (Exception) { }

                //Folderpath
                try
                {
                    objDistListItem.FolderPath = p_FolderPath;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.Importance = (int)objGroup.Importance;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.IPMClass = objGroup.ItemClass;
                }
                catch (Exception) { }

                try
                {
                    // MemberCount is set from the collection even when it is empty, while the
                    // Members list is created only when there is at least one member.
                    if (objGroup.Members != null)
                    {
                        objDistListItem.MemberCount = objGroup.Members.Count;

                        if (objGroup.Members.Count > 0)
                        {
                            objDistListItem.Members = new ArrayList();
                            foreach (GroupMember member in objGroup.Members)
                            {
                                try
                                {
                                    DistListEntry dle = new DistListEntry();

                                    // The address wins over the name, so an entry gets either an
                                    // EmailID or a Name, never both.
                                    if (member.AddressInformation != null && member.AddressInformation.Address != null)
                                    {
                                        dle.EmailID = member.AddressInformation.Address;
                                    }
                                    else if (member.AddressInformation != null && member.AddressInformation.Name != null)
                                    {
                                        dle.Name = member.AddressInformation.Name;
                                    }

                                    // An entry with neither an address nor a name is still added,
                                    // empty, so the list length matches MemberCount unless an
                                    // entry throws.
                                    objDistListItem.Members.Add(dle);
                                }
                                catch (Exception ex) { }
                            }
                        }
                    }
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.CC = objGroup.DisplayCc;
                }
                catch (Exception) { }

                try
                {
                    // InReplyTo is used as To whenever it is present; otherwise the display
                    // recipients are used.
                    if (objGroup.InReplyTo != null)
                    {
                        objDistListItem.To = objGroup.InReplyTo;
                    }
                    else
                    {
                        objDistListItem.To = objGroup.DisplayTo;
                    }
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.ReceivedTime = objGroup.DateTimeReceived;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.Subject = objGroup.Subject;
                }
                catch (Exception) { }

                try
                {
                    objDistListItem.Size = objGroup.Size;
                }
                catch (Exception) { }

                try
                {
                    // Marks the item as a distribution list so downstream code treats it as one,
                    // not as a contact or message.
                    objDistListItem.m_objIPMClassType = IPMClassType.ipmDistList;
                }
                catch (Exception) { }


                //and raising event to insert object
                if (objDistListItem != null)
                {
                    // The status event fires only after the handler returns; if the handler
                    // throws, the outer catch logs it and no success status is sent for this
                    // group.
                    f_objDownloadMail_eveContactfound(objDistListItem);
                    _eventO365ItemStatus(true, objGroup.Id.UniqueId.ToString());
                }
            }
            catch (Exception ex)
            {
                // Any failure that escapes the inner blocks, such as a failed cast, load or ID
                // build, is logged here, and the method returns without raising either event.
                ExceptionLogger.logError("Class-> " + m_ClassName + "->RetriveContactgroup :: ", ex);
                ExceptionLogger.logError("Stack Trace :: " + ex.StackTrace, null);
            }
        }

        #endregion Office 365 contact group to Class TORTEZA.SysMessagingItems.DistListItem

    }
}
