/*
 * Turns an attachment that carries an embedded message into a Redemption attachment on a parent
 * item, and checks whether any of a mail's attachments is an OLE object. The mapping method first
 * works out a temp .msg path from the attachment's file name. It then casts the parent by a
 * lowercased type-name string and takes that parent's folder. There it creates a new item of the
 * embedded message's kind, fills it through the class's converter method for that kind, saves it
 * as an MSG file and attaches the file to the parent. A finally block deletes the temp file and
 * releases the COM wrappers the method created. Both methods log failures through m_objLogFile
 * instead of throwing them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Microsoft.Win32;
using TORTEZA.SysMessagingItems;
using Redemption;
using Logger;


namespace PSTWriter
{
    public partial class RedemptionWriter : PSTWriter
    {
        #region Embedded Attachment

        /// <summary>
        /// Map To RDO Embedded Attachment Object
        /// </summary>
        /// <param name="iCallerType"></param>
        /// <param name="p_ParentObject"></param>
        /// <param name="p_rdoAttach"></param>
        /// <param name="attach"></param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void MapToRDOEmbeddedAttachmentObject(string iCallerType, ref object p_ParentObject, ref Redemption.RDOAttachment p_rdoAttach,
         TORTEZA.SysMessagingItems.Attachment attach)
        {
            // strFullPath is declared before the try so the finally block can delete the temp file
            // no matter which step fails.
            string strFullPath = null;

            // A null parent returns at once: nothing is created, no file is written, and
            // p_rdoAttach keeps whatever value the caller passed in.
            if (p_ParentObject == null)
            {
				return;
            }

			#region Process Subject
            // The temp file's base name is the attachment's FileName, or "Untitled" when FileName
            // is null or empty. The region is headed Subject, but it works only from the file
            // name.
            if ((attach.FileName != null) && (attach.FileName != String.Empty))
            {
                strFullPath = attach.FileName;
            }
            else
            {
                strFullPath = "Untitled";
            }
            // The name goes through removeInvalidChar before Path.GetExtension and the path
            // joining below operate on it.
            strFullPath = removeInvalidChar(strFullPath);

            // The temp file always ends in .msg because SaveAs below writes MSG format. For
            // example, with m_strTempFolderPath "C:\Temp", the name "Untitled" has no extension
            // and becomes "C:\Temp\Untitled.msg".
            if (String.IsNullOrEmpty(Path.GetExtension(strFullPath)))
            {
                strFullPath = m_strTempFolderPath + Path.DirectorySeparatorChar + strFullPath + ".msg";
            }
            else
            {
                // Only the last extension is replaced. "Report.doc" becomes "C:\Temp\Report.msg",
                // and "a.b.txt" becomes "a.b.msg" because GetFileNameWithoutExtension strips only
                // ".txt".
                strFullPath = m_strTempFolderPath + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(strFullPath) + ".msg";
            }

            #endregion
            // The first switch sets at most one of these parent variables. The attach branches
            // later test them in the same order to decide whose Attachments collection receives
            // the file.
            Redemption.RDOMail rdoParentMail = null;
            Redemption.RDOContactItem rdoParentContact = null;
            Redemption.RDOAppointmentItem rdoParentAppt = null;
            Redemption.RDONoteItem rdoParentNote = null;
            Redemption.RDOTaskItem rdoParentTask = null;
            Redemption.RDOJournalItem rdoParentJournaly = null;
            Redemption.RDODistListItem rdoParentDistLst = null;

            // This is the parent item's own folder. The temporary item for the embedded message is
            // created in it.
            Redemption.RDOFolder rdoParentFolder = null;

            // New items for the embedded message. At most one is created per call, and each one
            // that is set is released in the finally block.
            Redemption.RDOMail rdoMail = null;
            Redemption.RDOContactItem rdoContact = null;
            Redemption.RDOAppointmentItem rdoAppt = null;
            Redemption.RDONoteItem rdoNote = null;
            Redemption.RDOTaskItem rdoTask = null;
            Redemption.RDOJournalItem rdoJournal = null;
            Redemption.RDODistListItem rdoDistLst = null;

            // Typed views of attach.EmbeddedMessage. Each is cast only in the branch whose case
            // label matches the message's runtime type name.
            TORTEZA.SysMessagingItems.Mail embeddedMail = null;
            TORTEZA.SysMessagingItems.ContactItem embeddedContact = null;
            TORTEZA.SysMessagingItems.AppointmentItem embeddedAppt = null;
            TORTEZA.SysMessagingItems.TaskItem embeddedTask = null;
            TORTEZA.SysMessagingItems.JournalItem embeddedJournal = null;
            TORTEZA.SysMessagingItems.NoteItem embeddedNote = null;
            TORTEZA.SysMessagingItems.DistListItem embeddedDistLst = null;
            // The folder's item collection and the parent's attachment collection are kept in
            // locals so the finally block can release them.
            Redemption.RDOItems rdoFolderItems = null;
            Redemption.RDOAttachments attachments = null;

            // This holds the lowercased full type name of the embedded message. It picks the
            // creation branch.
            string strEmbeddedAttachmentType;


            try
            {
                // iCallerType must be the parent's full type name in lowercase, matching these
                // case labels. Each case casts p_ParentObject to its RDO type and takes its Parent
                // as the folder. For any other string the folder stays null, and the Items access
                // below throws into the catch block.
                switch (iCallerType)
                {
                    case "torteza.sysmessagingitems.mail":
                        rdoParentMail = (Redemption.RDOMail)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentMail.Parent;
                        break;

                    case "torteza.sysmessagingitems.contactitem":
                        rdoParentContact = (Redemption.RDOContactItem)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentContact.Parent;
                        break;

                    case "torteza.sysmessagingitems.appointmentitem":
                        rdoParentAppt = (Redemption.RDOAppointmentItem)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentAppt.Parent;
                        break;

                    case "torteza.sysmessagingitems.noteitem":
                        rdoParentNote = (Redemption.RDONoteItem)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentNote.Parent;
                        break;

                    case "torteza.sysmessagingitems.taskitem":
                        rdoParentTask = (Redemption.RDOTaskItem)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentTask.Parent;
                        break;

                    case "torteza.sysmessagingitems.journalitem":
                        rdoParentJournaly = (Redemption.RDOJournalItem)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentJournaly.Parent;
                        break;

                    case "torteza.sysmessagingitems.distlistitem":
                        rdoParentDistLst = (Redemption.RDODistListItem)p_ParentObject;
                        rdoParentFolder = (Redemption.RDOFolder)rdoParentDistLst.Parent;
                        break;

                }

                // For a TORTEZA.SysMessagingItems.Mail this gives
                // "torteza.sysmessagingitems.mail". A null EmbeddedMessage throws here, and the
                // catch block logs it before anything is created.
                strEmbeddedAttachmentType = attach.EmbeddedMessage.GetType().ToString().ToLower();

                #region Embedded Attchments
                // The new item is created in the same folder as the parent, so the store that
                // holds the parent also backs the temporary item that is exported to the file.
                rdoFolderItems = rdoParentFolder.Items;
                switch (strEmbeddedAttachmentType)
                {
                    case "torteza.sysmessagingitems.mail":
                        // Every branch follows the same order. It creates the item, marks the
                        // source read, copies fields with the converter, saves to strFullPath as
                        // MSG, and only then attaches the file. Items.Add already yields an
                        // RDOMail here, so no cast is needed.
                        rdoMail = rdoFolderItems.Add(rdoItemType.olMailItem);
                        embeddedMail = (TORTEZA.SysMessagingItems.Mail)attach.EmbeddedMessage;
                        // UnRead is cleared on the source object before conversion, so the
                        // converter sees the embedded message as read.
                        embeddedMail.UnRead = false;
                        this.EmailItemToRDOMail(embeddedMail, ref rdoMail, false);
                        // The MSG file must exist on disk before Attachments.Add reads it as the
                        // attachment source.
                        rdoMail.SaveAs(strFullPath, rdoSaveAsType.olMSG);


                        // Add receives the temp file path as the source, null as the type, the
                        // attachment's Position, and the name to show. The ref parameter
                        // p_rdoAttach receives the new attachment.
                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            // A distribution-list parent gets the attachment's DisplayName as the
                            // shown name, while every other parent type gets FileName.
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }

                        break;

                    case "torteza.sysmessagingitems.contactitem":
                        // The generic item from Items.Add is cast to the contact type. A failed
                        // cast throws into the catch block before any file is written.
                        rdoContact = (Redemption.RDOContactItem)rdoFolderItems.Add(rdoItemType.olContactItem);
                        embeddedContact = (TORTEZA.SysMessagingItems.ContactItem)attach.EmbeddedMessage;
                        embeddedContact.UnRead = false;
                        // ContactItemToRDOCont fills the new contact through its ref parameter.
                        // The SaveAs that follows exports it to the same path the attach calls
                        // read.
                        this.ContactItemToRDOCont(embeddedContact, ref rdoContact);
                        rdoContact.SaveAs(strFullPath, rdoSaveAsType.olMSG);

                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }
                        break;

                    // The appointment branch repeats the create, mark read, convert, save and
                    // attach sequence with the appointment item kind and converter.
                    case "torteza.sysmessagingitems.appointmentitem":
                        rdoAppt = (Redemption.RDOAppointmentItem)rdoFolderItems.Add(rdoItemType.olAppointmentItem);
                        embeddedAppt = (TORTEZA.SysMessagingItems.AppointmentItem)attach.EmbeddedMessage;
                        embeddedAppt.UnRead = false;
                        // AppointmentItemToRDOAppt copies the embedded appointment into rdoAppt
                        // before the file is written, so the saved MSG holds the converted fields.
                        this.AppointmentItemToRDOAppt(embeddedAppt, ref rdoAppt);
                        rdoAppt.SaveAs(strFullPath, rdoSaveAsType.olMSG);

                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }

                        break;

                    // The note branch repeats the same sequence with a note item and
                    // NoteItemToRDONote.
                    case "torteza.sysmessagingitems.noteitem":
                        rdoNote = (Redemption.RDONoteItem)rdoFolderItems.Add(rdoItemType.olNoteItem);
                        embeddedNote = (TORTEZA.SysMessagingItems.NoteItem)attach.EmbeddedMessage;
                        embeddedNote.UnRead = false;
                        this.NoteItemToRDONote(embeddedNote, ref rdoNote);
                        rdoNote.SaveAs(strFullPath, rdoSaveAsType.olMSG);

                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }
                        break;

                    // The task branch repeats the same sequence with a task item and
                    // TaskItemToRDOTask.
                    case "torteza.sysmessagingitems.taskitem":
                        rdoTask = (Redemption.RDOTaskItem)rdoFolderItems.Add(rdoItemType.olTaskItem);
                        embeddedTask = (TORTEZA.SysMessagingItems.TaskItem)attach.EmbeddedMessage;
                        embeddedTask.UnRead = false;
                        this.TaskItemToRDOTask(embeddedTask, ref rdoTask);
                        rdoTask.SaveAs(strFullPath, rdoSaveAsType.olMSG);

                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }
                        break;

                    // The journal branch repeats the same sequence with a journal item and
                    // JournalItemToRDOJrnl.
                    case "torteza.sysmessagingitems.journalitem":
                        rdoJournal = (Redemption.RDOJournalItem)rdoFolderItems.Add(rdoItemType.olJournalItem);
                        embeddedJournal = (TORTEZA.SysMessagingItems.JournalItem)attach.EmbeddedMessage;
                        embeddedJournal.UnRead = false;
                        this.JournalItemToRDOJrnl(embeddedJournal, ref rdoJournal);
                        rdoJournal.SaveAs(strFullPath, rdoSaveAsType.olMSG);

                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }
                        break;

                    // The distribution-list branch repeats the same sequence with a distribution
                    // list item and DistListItemToRDODistLst.
                    case "torteza.sysmessagingitems.distlistitem":
                        rdoDistLst = (Redemption.RDODistListItem)rdoFolderItems.Add(rdoItemType.olDistributionListItem);
                        embeddedDistLst = (TORTEZA.SysMessagingItems.DistListItem)attach.EmbeddedMessage;
                        embeddedDistLst.UnRead = false;
                        this.DistListItemToRDODistLst(embeddedDistLst, ref rdoDistLst);
                        rdoDistLst.SaveAs(strFullPath, rdoSaveAsType.olMSG);

                        if (rdoParentMail != null)
                        {
                            attachments = rdoParentMail.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
						else if (rdoParentContact != null)
                        {
                            attachments = rdoParentContact.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentAppt != null)
                        {
                            attachments = rdoParentAppt.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentNote != null)
                        {
                            attachments = rdoParentNote.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentTask != null)
                        {
                            attachments = rdoParentTask.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);
                        }
                        else if (rdoParentJournaly != null)
                        {
                            attachments = rdoParentJournaly.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.FileName);

                        }
                        else if (rdoParentDistLst != null)
                        {
                            attachments = rdoParentDistLst.Attachments;
                            p_rdoAttach = attachments.Add(strFullPath, null, attach.Position, attach.DisplayName);

                        }
                        break;



                }
                    #endregion

                    // Save persists the attachment returned by whichever Add ran. If no case
                    // matched the embedded type, p_rdoAttach is still the value the caller passed.
                    p_rdoAttach.Save();
                }

            catch(Exception e)
            {
                // Any failure in the mapping is logged as a message and a stack trace and is not
                // rethrown. The caller continues, and p_rdoAttach holds the value it had at the
                // point of failure.
                m_objLogFile.LogInformation(e.Message);
                m_objLogFile.LogInformation(e.StackTrace);
            }
            finally
            {

                // The temp MSG file is removed whether or not the attach succeeded. This lets a
                // later call for an attachment with the same name write the same path again.
                if (File.Exists(strFullPath))
                {
                    File.Delete(strFullPath);
                }
            
                // Each COM wrapper this method created is released explicitly rather than left for
                // garbage collection. The parent objects belong to the caller and are not released
                // here.
                if (rdoMail != null)
                    Marshal.ReleaseComObject(rdoMail);
                rdoMail = null;

                if (rdoContact != null)
                    Marshal.ReleaseComObject(rdoContact);
                rdoContact = null;

                if (rdoAppt != null)
                    Marshal.ReleaseComObject(rdoAppt);
                rdoAppt = null;

                if (rdoNote != null)
                    Marshal.ReleaseComObject(rdoNote);
                rdoNote = null;

                if (rdoTask != null)
                    Marshal.ReleaseComObject(rdoTask);
                rdoTask = null;

                if (rdoJournal != null)
                    Marshal.ReleaseComObject(rdoJournal);
                rdoJournal = null;

                if (rdoDistLst != null)
                    Marshal.ReleaseComObject(rdoDistLst);
                rdoDistLst = null;

                // rdoFolderItems was fetched from the parent folder in this call, so it is
                // released here along with the created items.
                if (rdoFolderItems != null)
                    Marshal.ReleaseComObject(rdoFolderItems);
                rdoFolderItems = null;

                // attachments points only to the collection fetched in the chosen branch, since
                // each call reads one parent's Attachments.
                if (attachments != null)
                    Marshal.ReleaseComObject(attachments);
                attachments = null;

                // The folder reference is only dropped, not passed to Marshal.ReleaseComObject.
                rdoParentFolder = null;

            }
            
        }

        /// <summary>
        /// Find weather message body contains OLE Object
        /// </summary>
        /// <param name="p_objMail"></param>
        /// <returns></returns>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsOLEObjectPresent(TORTEZA.SysMessagingItems.Mail p_objMail)
        {
            // The method returns true at the first attachment whose IsOLEObject is set. False
            // covers a null mail, a null or empty attachment list, no flagged attachment, and any
            // failure that stops the scan before a match.
            bool found = false;
	    // functionName is passed to LogError so logged errors name this method.
	    string functionName = "IsOLEObjectPresent";

            try
            {
                // These guards return false before Count or the indexer is used. For example, a
                // mail with Attachments.Count of 0 returns false without logging anything.
                if ((p_objMail == null)  || (p_objMail.Attachments == null) || (p_objMail.Attachments.Count == 0))
                {
                    return found;
                }

			    // Count is read once before the loop, so the loop bound stays fixed while the
			    // attachments are indexed.
			    int attachmentCounter = p_objMail.Attachments.Count;

			    // The index is a short, and the attachment collection is indexed by position from
			    // 0 up to Count minus 1.
			    for (short i = 0; i < attachmentCounter; i++)
			    {
                    // Each attachment is read inside its own try. An entry that throws on the
                    // indexer, the cast or IsOLEObject is logged, and the scan moves on to the
                    // next index.
                    try
                    {
					    TORTEZA.SysMessagingItems.Attachment objAttachment;
					    objAttachment = (TORTEZA.SysMessagingItems.Attachment)p_objMail.Attachments[i];

					    // Null entries are skipped. The break ends the scan at the first OLE
					    // attachment, so the attachments after it are not read.
					    if ((objAttachment != null) && objAttachment.IsOLEObject)
					    {
						    found = true;
						    break;
					    }

                    }
                    catch (Exception exc)
                    {
					    // The "In loop" line marks that the error that follows came from a single
					    // attachment rather than from the outer checks.
					    m_objLogFile.LogInformation("In loop");
					    m_objLogFile.LogError("RedemptionWriter", functionName, exc);
                    }
			    }//End loop
            }
            catch (Exception ex)
            {
                // The outer catch covers failures outside the per-item try, such as reading
                // Attachments or Count, and returns the value found so far.
                m_objLogFile.LogError("RedemptionWriter", functionName, ex);
            }
            // found is still false unless the loop hit an OLE attachment before any outer failure.
            return found;
        }
        #endregion
    }
}
