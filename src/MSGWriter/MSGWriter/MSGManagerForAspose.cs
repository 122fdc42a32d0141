/*
 * Converts messaging items (mail, contacts, distribution lists, journal entries, tasks, sticky
 * notes and appointments) into .msg files under a destination folder, using the Aspose.Email MAPI
 * classes. The constructor wires each per-type converter's drive-full event, and the mail
 * converter's long-path event, into the base writer's raise methods, then checks a license file.
 * AddFolder rebuilds a source folder hierarchy on disk. AddItem and AddFolderItems fill
 * destination defaults for each item and pass it to Add, which dispatches on the item's runtime
 * type and reports the outcome through export events. Contacts and distribution lists are first
 * built by helper methods into the mapiContact and m_objDistList fields, and Add then writes them
 * out, so each helper must run before the save that reads its field.
 */
namespace MSGWriter
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using System.Text;
	using System.IO;
	using Application = System.Windows.Forms.Application;

	using Aspose.Email.Mapi;

	using TORTEZA.Writer;
	using TORTEZA.SysMessagingItems;
	using TORTEZA.MessagingHelper;
	using TORTEZA.MailExaminerCommon;

	internal partial class MSGManagerForAspose : MSGWriter
	{
		/// <summary>
		/// Helper shared by AddFolder (name cleaning, folder creation) and
		/// DestinationDefaults.Fill. Its drive-full event is forwarded like the converters' events.
		/// </summary>
		private Methods m_objMethods = null;
		/// <summary>
		/// One converter per item kind. Each is created once in the constructor and reused for
		/// every item this writer exports.
		/// </summary>
		private MailToMSGConverter m_objMailToMSGConverter = null;
		
        private CalendarToMSGConverter m_objCalendarToMSGConverter = null;
		
        private ContactToMSGConverter m_ContactToMSGConverter = null;
		
        private JournalToMSGConverter m_JournalToMSGConverter = null;
		
        private TaskToMSGConverter m_TaskToMSGConverter = null;
		
        private StickyNoteToMSGConverter m_StickyNoteToMSGConverter = null;
		
        /// <summary>
        /// Root folder given to the constructor. AddFolder builds folder chains beneath it, and
        /// DestinationDefaults.Fill receives it for every item.
        /// </summary>
        private string m_DestinationFolderPath = null;
		
        /// <summary>
        /// Stays Guid.Empty until the constructor assigns a fresh value. After that it does not
        /// change, so GetWriterID returns the same id for the lifetime of the instance.
        /// </summary>
        private Guid m_guid = Guid.Empty;
        /// <summary>
        /// Built by saveContactItemMSGContact and then saved and disposed by the contact branch of
        /// Add. It holds only the contact currently being exported.
        /// </summary>
        private Aspose.Email.Mapi.MapiContact mapiContact = null;

        /// <summary>
        /// Folder where embedded attachments are converted before they are read back. Only AddItem
        /// assigns it, so CreateEmbeddedAttachment uses whatever value the most recent AddItem call
        /// left here.
        /// </summary>
        internal string m_tempStoragePath=null;
        /// <summary>
        /// Static, so every instance shares it. saveDestListItemMSGContact overwrites it with the
        /// last distribution list that was built successfully.
        /// </summary>
        public static Aspose.Email.Mapi.MapiDistributionList f_objDistLstItem;
        /// <summary>
        /// Replaced at the start of each saveDestListItemMSGContact call. The distribution-list
        /// branch of Add saves whatever this field holds afterwards.
        /// </summary>
        private Aspose.Email.Mapi.MapiDistributionList m_objDistList = null;

		/// <summary>
		/// Constructor to create the MSGManager
		/// </summary>
		/// <param name="p_strDestinationPath"></param>
		public MSGManagerForAspose(string p_strDestinationPath)
		{
			// Everything below shares one catch, so a failure at any step is logged with its stack
			// trace and the remaining steps are skipped. A failed license check is turned into an
			// exception so that it goes down this same logging path.
			try
			{
				// configure the logger
				log4net.Config.XmlConfigurator.Configure();

				// Stored before any converter is built, because AddFolder and AddFolderItems read
				// it from the first call onward.
				m_DestinationFolderPath = p_strDestinationPath;

				//create the methods object
				m_objMethods = new Methods();
				// Each subscription must be in place before items are exported. Otherwise a
				// converter raising drive-full or a long-path rename would have no handler
				// attached.
				m_objMethods.eDriveFullInfo += new Methods.ExportDriveFullInfo(m_objMethods_eDriveFullInfo);
				// create the mail to msg converter
				m_objMailToMSGConverter = new MailToMSGConverter();
				m_objMailToMSGConverter.eDriveFullInfo += new MailToMSGConverter.ExportDriveFullInfo(m_objMailToMSGConverter_eDriveFullInfo);
				// Among the converters, only the mail converter's long-path notification is
				// subscribed. It is forwarded by m_objMailToMSGConverter_eOnLongPathToExport.
				m_objMailToMSGConverter.eOnLongPathToExport += new MailToMSGConverter.ExportFileNameChanged(m_objMailToMSGConverter_eOnLongPathToExport);

				// create the calendar to msg converter
				m_objCalendarToMSGConverter = new CalendarToMSGConverter();
				m_objCalendarToMSGConverter.eDriveFullInfo += new CalendarToMSGConverter.ExportDriveFullInfo(m_objCalendarToMSGConverter_eDriveFullInfo);

				// create the Contact to msg converter
				m_ContactToMSGConverter = new ContactToMSGConverter();
				m_ContactToMSGConverter.eDriveFullInfo += new ContactToMSGConverter.ExportDriveFullInfo(m_ContactToMSGConverter_eDriveFullInfo);

				// create the Journal to msg converter
				m_JournalToMSGConverter = new JournalToMSGConverter();
				m_JournalToMSGConverter.eDriveFullInfo += new JournalToMSGConverter.ExportDriveFullInfo(m_JournalToMSGConverter_eDriveFullInfo);

				// create the Task to msg converter
				m_TaskToMSGConverter = new TaskToMSGConverter();
				m_TaskToMSGConverter.eDriveFullInfo += new TaskToMSGConverter.ExportDriveFullInfo(m_TaskToMSGConverter_eDriveFullInfo);

				// create the StickyNote to msg converter
				m_StickyNoteToMSGConverter = new StickyNoteToMSGConverter();
				m_StickyNoteToMSGConverter.eDriveFullInfo += new StickyNoteToMSGConverter.ExportDriveFullInfo(m_StickyNoteToMSGConverter_eDriveFullInfo);

                // Generated once per instance and returned unchanged by GetWriterID.
                m_guid = Guid.NewGuid();

                // Runs last, after all converters are wired. A false result raises an exception
                // that the catch below logs.
                if (!ValidateLic())
                    throw new Exception();
			}
			catch (Exception err)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->MSGManager :: " + err.Message);
				MessageClass.ObjLogger.Error("StackTrace :: " + err.StackTrace);
			}
		}

		/// <summary>
		/// Passes the converter's renamed-file details on to the base writer's file-name-changed
		/// event. Any exception thrown by a listener is logged here and does not return to the mail
		/// converter.
		/// </summary>
		void m_objMailToMSGConverter_eOnLongPathToExport(TORTEZA.Writer.ExportFileInfo p_objEptFileInfo)
		{
			try
			{
                RaiseOnFileNameChanged(p_objEptFileInfo);
           }
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objMailToMSGConverter_eOnLongPathToExport :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

        /// <summary>
        /// Returns true only when FileProtection accepts the license file in the application's
        /// startup folder. If the check throws, the exception is logged and false is returned.
        /// </summary>
        private bool ValidateLic()
        {
            FileProtection objfProtector = new FileProtection();
            string strASowriter = null;
            string m_strPassword = null;
            bool fValid = false;
            try
            {
                // The file is looked up next to the running executable, so the result depends on
                // where the application was started from, not on the current directory.
                strASowriter = Application.StartupPath + "\\unis000.dat";               
                fValid = objfProtector.IsValidAsposeLicense(strASowriter);
                
            }  
            catch (Exception ex)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose ===>  ValidateLic  :: " + ex.Message);
                MessageClass.ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            return fValid;

        }

		/// <summary>
		/// Each drive-full handler below does the same thing for its own converter. It raises the
		/// writer's drive-full event, and if a listener throws, it logs the exception so the
		/// converter's save call is not interrupted.
		/// </summary>
		private void m_StickyNoteToMSGConverter_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_StickyNoteToMSGConverter_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		private void m_TaskToMSGConverter_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_TaskToMSGConverter_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		private void m_JournalToMSGConverter_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_JournalToMSGConverter_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		private void m_ContactToMSGConverter_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_ContactToMSGConverter_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		private void m_objCalendarToMSGConverter_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objCalendarToMSGConverter_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Drive-full relay for mail exports. It follows the same pattern as the other converter
		/// handlers.
		/// </summary>
		private void m_objMailToMSGConverter_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objMailToMSGConverter_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Drive-full relay for the Methods helper, which AddFolder and DestinationDefaults.Fill
		/// use.
		/// </summary>
		private void m_objMethods_eDriveFullInfo()
		{
			try
			{
				RaiseOnExportDriveFull();
			}
			catch (Exception ex)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->m_objMethods_eDriveFullInfo :: " + ex.Message);
				MessageClass.ObjLogger.Error("Stack Strace :: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Creates the specified folder structure
		/// </summary>
        /// <param name="p_objFolder">Folder Object</param>
        /// <returns>
        /// Fail: If there is any error in creation of complete folder structure
        /// Success: Completes Folder Structure created successfully 
        /// </returns>
		public override bool AddFolder(Folder p_objFolder)
		{
			string m_strMethodName = "AddFolder";
			bool fSuccess = false;
			string strTempDestinationFolderPath = "";
            string[] folderpath = null;            
            string f_strTmpPath=null;
            try
			{
                // A null folder is logged and reported as false before any path work is done.
                if (p_objFolder == null)
                {
                    MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + MessageClass.ErrMsg_FoderObject_Is_Null);
                    return fSuccess;
                }

               // The inner catch logs exceptions from path handling. The outer catch remains for
               // anything thrown while logging.
               try
               {
                  if (!string.IsNullOrEmpty(p_objFolder.m_folderPath))
                  {
                     // Leading and trailing backslashes are removed before splitting so that no
                     // empty segments are produced. For example, "\Inbox\Projects\" becomes
                     // "Inbox\Projects", which splits into "Inbox" and "Projects".
                     f_strTmpPath = p_objFolder.m_folderPath.Trim(new char[] {'\\'});
                     folderpath = f_strTmpPath.Split( new char[]{'\\'});
                     strTempDestinationFolderPath = m_DestinationFolderPath;
                     // Trailing backslashes on the root are removed, so "D:\Out\" becomes "D:\Out"
                     // before the first segment is created under it.
                     strTempDestinationFolderPath = strTempDestinationFolderPath.TrimEnd(new char[] { '\\' });
                     // Segments are created in order, and each returned path becomes the parent of
                     // the next segment. This mirrors the source hierarchy one level at a time.
                     for (int nFldCnt = 0; nFldCnt < folderpath.Length; nFldCnt++)
                     {
                        try
                        {
                           // Characters that are invalid in file names are cleaned from each
                           // segment separately, so a single bad character does not affect the
                           // other levels.
                           string folderName = m_objMethods.RemoveInvalidCharsFromFileName(folderpath[nFldCnt]);
                           strTempDestinationFolderPath = m_objMethods.CreateFolder(strTempDestinationFolderPath, folderName, out fSuccess);
                        }
                        catch(System.Exception)
                        {
                           // When one level fails, strTempDestinationFolderPath keeps its previous
                           // value. Later segments are then created under the last level that was
                           // built.
                           MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + MessageClass.ErrMsg_FolderCreation_Failed);
                        }
                     }
                  }
                  else
                  {
                     // An empty or null folder path is logged and returns false without creating
                     // anything.
                     MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + MessageClass.ErrMsg_FolderPath_Is_Null);
                     return fSuccess;
                  }
               }
               catch (Exception p_objEx)
               {
                  MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + p_objEx.Message);
               }
			}
			catch (Exception p_objEx)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + p_objEx.Message);
				MessageClass.ObjLogger.Error("StackTrace :: " + p_objEx.Message);
			}
            finally
            {
                // These assignments only clear local references. The caller's Folder object is not
                // affected.
                p_objFolder = null;
                folderpath = null;
                f_strTmpPath = null;
            }
            // The result is the success flag from the last CreateFolder call, not an aggregate
            // over all levels.
            return fSuccess;
		}
		/// <summary>
		/// Adds the array of items to specified folder structure.
		/// Items are added according to the type of items.
		/// If the item is mailitem then it will be converted to msg format.
		/// </summary>
		/// <param name="p_objFolder">folder information</param>
		/// <param name="p_objParams">Folder Items</param>
        /// <returns>
        /// Fail: If there is any error in storing the items to the specified folder
        /// Success: Items stored in specified folder successfully
        /// </returns>
		public override bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
		{
			string m_strMethodName = "AddFolderItems";
			string destFileName = string.Empty;
			// Starts true and is passed by reference into Add, which only ever sets it to false.
			// Once any item clears it, it stays false for the rest of the batch.
			bool fSuccess = true;
            ItemInfo f_Info = null;
            bool itemAdded = false;

            try
			{
				// call the function to export the items to specified folder
				for (int nFileCnt = 0; nFileCnt < p_objParams.Length; nFileCnt++)
				{
                    try
                    {
                        // A fresh ItemInfo and a reset itemAdded for each item mean that one
                        // item's outcome cannot leak into the next item's event.
                        f_Info = new ItemInfo();
                        itemAdded = false;
                        // Items whose generic message object is null are skipped with a log entry.
                        // The finally block still raises a failure event for them.
                        if (p_objParams[nFileCnt].objGenericMsgItem != null)
                        {
                            // Destination defaults must be filled before Add, because the
                            // converters and the contact naming code read the destination fields
                            // of CreateParams.
                            DestinationDefaults.Fill(m_DestinationFolderPath, p_objFolder, p_objParams[nFileCnt], m_objMethods);
                            Add(p_objParams[nFileCnt], ref itemAdded, ref fSuccess, ref f_Info);
                        }
                        else
                        {
                            MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + MessageClass.ErrMsg_GenericItemObj_Is_Null);
                        }
                    }
                    catch (Exception p_objEx)
                    {
                        MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + p_objEx.Message);
                        MessageClass.ObjLogger.Error("StackTrace :: " + p_objEx.StackTrace);
                    }
                    finally
                    {
                        // This runs after both success and exceptions, so every array element
                        // produces exactly one success or failure event.
                        if (itemAdded)
                        {
                            RaiseOnExportSuccess(f_Info);
                        }
                        else 
                        {
                            // The failure message is set here, just before the event is raised, so
                            // listeners always see a message on failed items.
                            f_Info.ErrorMsg = "Fail To Export";
                            RaiseOnExportFailure(f_Info);
                        }
                    }
				}
			}
			catch (Exception p_objEx)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->" + m_strMethodName + " :: " + p_objEx.Message);
				MessageClass.ObjLogger.Error("StackTrace :: " + p_objEx.StackTrace);
				// Only an error outside the per-item handling reaches this catch. Per-item
				// exceptions are caught above and leave fSuccess as Add left it.
				fSuccess = false;
			}
            finally 
            {
                p_objFolder = null;
                p_objParams = null;
            }
			return fSuccess;
		}

		/// <summary>
		/// Exports a single item and returns whether it was written. The result comes from
		/// itemAdded, not from the success flag that Add also updates.
		/// </summary>
		public override bool AddItem(Folder p_objFolder, CreateParams p_objParams)
		{
			bool success = false;
            ItemInfo f_objInfo = new ItemInfo();
            bool itemAdded = false;
            // These two lines sit outside the try, so an exception from DestinationDefaults.Fill
            // reaches the caller instead of being logged here.
            DestinationDefaults.Fill(m_DestinationFolderPath, p_objFolder, p_objParams, m_objMethods);
            // Records the temporary folder for CreateEmbeddedAttachment. This happens only on this
            // path and not in AddFolderItems.
            m_tempStoragePath = p_objParams.TempStorageFolderPath;
			try
			{
				Add(p_objParams, ref itemAdded, ref success, ref f_objInfo);

                // Exactly one export event is raised for the item, unless Add throws. In that case
                // the catch below logs the exception and no event is raised.
                if (itemAdded)
                {
                    RaiseOnExportSuccess(f_objInfo);
                }
                else 
                {
                    f_objInfo.ErrorMsg = "Fail To Export";
                    RaiseOnExportFailure(f_objInfo);
                }
			}
			catch (Exception p_objEx)
			{
				MessageClass.ObjLogger.Error("MSGManagerForAspose->AddItem :: " + p_objEx.Message);
				MessageClass.ObjLogger.Error("StackTrace :: " + p_objEx.Message);
			}
            finally 
            {
                p_objFolder = null;
                p_objParams = null;
                f_objInfo = null;
            }
			// The method returns false both when the converter reported failure and when Add threw
			// before assigning itemAdded.
			return itemAdded;
		}

		public override Guid GetWriterID()
		{
			return m_guid;
		}

        /// <summary>
        /// Writes one item according to its type. itemCreated receives the outcome for this item,
        /// created is only ever set to false so it can carry a failure across a batch, and
        /// f_InfoObj collects the details that the export events report.
        /// </summary>
        private void Add(CreateParams p_Params, ref bool itemCreated,ref bool created, ref ItemInfo f_InfoObj)
        {
            string strSavedFilePath = null;
            Mail objMailItem;
            AppointmentItem objAppointmentItem;
            JournalItem objJournalItem;
            ContactItem objContactItem;
            DistListItem objDistListItem;
            TaskItem objTaskItem;
            NoteItem objNoteItem;
            // The inherited DiskFullContinue flag is reset to true for every item. The converters
            // receive a copy taken at this point.
            DiskFullContinue = true;
            bool bDiskFullContinue=DiskFullContinue;
            int nRetryCount = 0;
            bool isFileNameChanged=false;

            // The switch uses the lowercased full runtime type name. A subclass of one of these
            // item types therefore falls through to the default branch.
            switch ((p_Params.objGenericMsgItem.GetType()).ToString().ToLower())
            {
                case "torteza.sysmessagingitems.mail":
                    string sOriginalFilePath = null;
                    // Mail is saved in a single attempt. The converter also reports whether the
                    // output name was changed and what the path was before the change.
                    itemCreated = m_objMailToMSGConverter.SaveMailUsingAspose(p_Params, out strSavedFilePath, out isFileNameChanged, bDiskFullContinue, out sOriginalFilePath);
                    if (itemCreated == false)
                    {
                        created = false;
                    }
                    // The mail details below are copied whether or not the save succeeded, so
                    // failure events still carry the subject and IDs.
                    objMailItem = (Mail)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objMailItem.Subject;
                    f_InfoObj.Type = ItemType.EMAIL;
                    f_InfoObj.EmlPath = objMailItem.m_strEMLFilePath;
                    f_InfoObj.SavedFilePath = strSavedFilePath;
                    f_InfoObj.ReaderID = objMailItem.m_objMail_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.FileNameChanged = isFileNameChanged;
                    f_InfoObj.OriginalFilePath = sOriginalFilePath;
                    f_InfoObj.ExportedEntryID = objMailItem.m_objMail_ID.GetUniqueID();
                    f_InfoObj.MD5 = objMailItem.MD5;
                    f_InfoObj.SHA1 = objMailItem.SHA1;
                    f_InfoObj.Subject = objMailItem.Subject;
                    f_InfoObj.FolderPath = objMailItem.AbsoluteFilePath;
                    break;

                case "torteza.sysmessagingitems.contactitem":
                    ContactItem contactItemObj = (ContactItem)(p_Params.objGenericMsgItem);
                    // Builds mapiContact from the item. itemCreated reflects only this build step
                    // and not the later file save.
                    itemCreated = saveContactItemMSGContact(contactItemObj, p_Params.ShortFolderPath);

                    // The file name comes from FileAs when it is present, and otherwise from the
                    // existing destination name, with empty used in place of null.
                    p_Params.DestinationFileNameWithoutExtension = string.IsNullOrEmpty(contactItemObj.FileAs) ? (p_Params.DestinationFileNameWithoutExtension ?? string.Empty) : contactItemObj.FileAs;
                    // Splitting on invalid characters and joining with "" removes those
                    // characters. For example, "Smith/John" becomes "SmithJohn".
                    string validFileName = string.Join("", p_Params.DestinationFileNameWithoutExtension.Split(System.IO.Path.GetInvalidFileNameChars()));
                    p_Params.DestinationFileNameWithoutExtension = validFileName;
                    string path = Path.Combine(p_Params.DestinationFolderPath, p_Params.DestinationFileNameWithoutExtension + ".msg");
                    // Picks the first free name. If "SmithJohn.msg" exists, "SmithJohn(1).msg" is
                    // tried, then "SmithJohn(2).msg", and so on. Each attempt starts from
                    // validFileName, so suffixes do not pile up.
                    while (File.Exists(path))
                    {
                        p_Params.DestinationFileNameWithoutExtension = validFileName + "(" + (++nRetryCount).ToString() + ")";
                        path = Path.Combine(p_Params.DestinationFolderPath, p_Params.DestinationFileNameWithoutExtension + ".msg");
                    }

                    // An exception from the save propagates to the caller, which turns it into a
                    // failure event. The contact branch does not fill f_InfoObj.
                    mapiContact.Save(Path.Combine(p_Params.DestinationFolderPath, p_Params.DestinationFileNameWithoutExtension + ".msg"), (ContactSaveFormat)2);
                    // The contact is disposed right after saving. The next contact gets a new
                    // instance from saveContactItemMSGContact.
                    mapiContact.Dispose();
                    break;

                case "torteza.sysmessagingitems.distlistitem":
                    DistListItem distlistitemObj = (DistListItem)(p_Params.objGenericMsgItem);
                    // Builds m_objDistList. The file name below is then taken from that list's
                    // DisplayName.
                    itemCreated = saveDestListItemMSGContact(distlistitemObj, p_Params.ShortFolderPath);
                    try
                    {
                        // Invalid file-name characters are removed from the display name. There is
                        // no existence check here, unlike the contact branch, so lists with the
                        // same display name map to the same path.
                        string dlFileName = string.Join("", m_objDistList.DisplayName.Split(System.IO.Path.GetInvalidFileNameChars()));
                        m_objDistList.Save(Path.Combine(p_Params.DestinationFolderPath, dlFileName + ".msg"));
                    }
                    catch (Exception exp)
                    {
                        // Any exception while naming or saving marks both this item and the batch
                        // as failed.
                        itemCreated = false;
                        created = false;
                        MessageClass.ObjLogger.Error("MSGManagerForAspose->Add :: " + exp.Message);
                    }
                    break;

                case "torteza.sysmessagingitems.journalitem":
                    // This converter, and the task, note and calendar converters below, get a
                    // second attempt only when the first one fails and DiskFullContinue is still
                    // true afterwards.
                    itemCreated = m_JournalToMSGConverter.SaveJournal(p_Params, out strSavedFilePath, bDiskFullContinue);
                    if (itemCreated == false && DiskFullContinue)
                    {
                        itemCreated = m_JournalToMSGConverter.SaveJournal(p_Params, out strSavedFilePath, bDiskFullContinue);
                    }
                    // The batch flag is cleared only after any second attempt, so a successful
                    // second attempt leaves it untouched.
                    if (itemCreated == false)
                    {
                        created = false;
                    }
                    // The journal item's details are copied regardless of the outcome, so failure
                    // events still identify the item.
                    objJournalItem = (JournalItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objJournalItem.Subject;
                    f_InfoObj.Type = ItemType.JOURNAL;
                    f_InfoObj.SavedFilePath = strSavedFilePath;
                    f_InfoObj.ReaderID = objJournalItem.Journal_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;

                case "torteza.sysmessagingitems.taskitem":
                    // Same single-retry pattern as the journal branch, using the task converter.
                    itemCreated = m_TaskToMSGConverter.SaveTask(p_Params, out strSavedFilePath, bDiskFullContinue);
                    if (itemCreated == false && DiskFullContinue)
                    {
                        itemCreated = m_TaskToMSGConverter.SaveTask(p_Params, out strSavedFilePath, bDiskFullContinue);
                    }
                    if (itemCreated == false)
                    {
                        created = false;
                    }
                    objTaskItem = (TaskItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objTaskItem.Subject;
                    f_InfoObj.Type = ItemType.TASK;
                    f_InfoObj.SavedFilePath  = strSavedFilePath;
                    f_InfoObj.ReaderID = objTaskItem.Task_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;

                case "torteza.sysmessagingitems.noteitem":
                    // Same single-retry pattern, using the sticky-note converter.
                    itemCreated = m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out strSavedFilePath, bDiskFullContinue);
                    if (itemCreated == false && DiskFullContinue)
                    {
                        itemCreated = m_StickyNoteToMSGConverter.SaveStickyNotes(p_Params, out strSavedFilePath, bDiskFullContinue);
                    }
                    if (itemCreated == false)
                    {
                        created = false;
                    }
                    objNoteItem = (NoteItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objNoteItem.Subject;
                    f_InfoObj.Type = ItemType.STICKYNOTE;
                    f_InfoObj.SavedFilePath = strSavedFilePath;
                    f_InfoObj.ReaderID = objNoteItem.Note_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    break;

                case "torteza.sysmessagingitems.appointmentitem":
                    // Same single-retry pattern, using the calendar converter. Afterwards the
                    // appointment's IDs and hashes are copied, as the mail branch does.
                    itemCreated = m_objCalendarToMSGConverter.SaveCalendar(p_Params, out strSavedFilePath, bDiskFullContinue);
                    if (itemCreated == false && DiskFullContinue)
                    {
                        itemCreated = m_objCalendarToMSGConverter.SaveCalendar(p_Params, out strSavedFilePath, bDiskFullContinue);
                    }
                    if (itemCreated == false)
                    {
                        created = false;
                    }
                    objAppointmentItem = (AppointmentItem)p_Params.objGenericMsgItem;
                    f_InfoObj.Subject = objAppointmentItem.Subject;
                    f_InfoObj.Type = ItemType.CALENDAR;
                    f_InfoObj.SavedFilePath = strSavedFilePath;
                    f_InfoObj.ReaderID = objAppointmentItem.Appointment_ID.m_objFolderID.m_objMailboxId.m_strReaderID;
                    f_InfoObj.ExportedEntryID = objAppointmentItem.Appointment_ID.GetUniqueID();
                    f_InfoObj.MD5 = objAppointmentItem.MD5;
                    f_InfoObj.SHA1 = objAppointmentItem.SHA1;
 					f_InfoObj.Subject = objAppointmentItem.Subject;
                    break;
                // Any type name not listed above is rejected. Both flags go false, so the caller
                // raises a failure event.
                default:
                    itemCreated = false;
                    created = false;
                    MessageClass.ObjLogger.Error("MSGManagerForAspose->Add :: " + MessageClass.ErrMsg_Invalid_GenericItem);
                    break;
            }
            objMailItem = null;

        }

        /// <summary>
        /// Copies a ContactItem into the mapiContact field. Each property group is set in its own
        /// try, so a failure in one group is logged and the other groups are still filled. The
        /// method returns false only for a null item or an attachment error; the caller saves
        /// mapiContact in either case.
        /// </summary>
        private bool saveContactItemMSGContact(ContactItem p_ContactItemObj, string p_FolderPath)
        {
            // Created before the null check, so mapiContact is always a new instance once this
            // method has run.
            mapiContact = new Aspose.Email.Mapi.MapiContact();
            string strAttachmentTempPath = null;
            string l_ExtractPath = string.Empty;
            string m_embMsgFileName = null;

            if (p_ContactItemObj == null)
            {
                return false;
            }
            try
            {
                // Contact Name Information
                mapiContact.NameInfo = new Aspose.Email.Mapi.MapiContactNamePropertySet();
                // Throughout this method, a property is set only when the source value is
                // non-empty. Otherwise the Aspose property keeps the value it had when created.
                if (!string.IsNullOrEmpty(p_ContactItemObj.FullName)) mapiContact.NameInfo.DisplayName = p_ContactItemObj.FullName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Title)) mapiContact.NameInfo.DisplayNamePrefix = p_ContactItemObj.Title;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Suffix)) mapiContact.NameInfo.Generation = p_ContactItemObj.Suffix;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FirstName)) mapiContact.NameInfo.GivenName = p_ContactItemObj.FirstName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Initials)) mapiContact.NameInfo.Initials = p_ContactItemObj.Initials;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MiddleName)) mapiContact.NameInfo.MiddleName = p_ContactItemObj.MiddleName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.NickName)) mapiContact.NameInfo.Nickname = p_ContactItemObj.NickName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.LastName)) mapiContact.NameInfo.Surname = p_ContactItemObj.LastName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FileAs)) mapiContact.NameInfo.FileUnder = p_ContactItemObj.FileAs;
                // FileUnderId is cast to uint, so its numeric value must be one the MAPI
                // file-under property accepts.
                mapiContact.NameInfo.FileUnderID = (uint)p_ContactItemObj.FileUnderId;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // Contact Professional Information
                mapiContact.ProfessionalInfo = new Aspose.Email.Mapi.MapiContactProfessionalPropertySet();
                if (!string.IsNullOrEmpty(p_ContactItemObj.Location)) mapiContact.ProfessionalInfo.OfficeLocation = p_ContactItemObj.Location;
                if (!string.IsNullOrEmpty(p_ContactItemObj.AssistantName)) mapiContact.ProfessionalInfo.Assistant = p_ContactItemObj.AssistantName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CompanyName)) mapiContact.ProfessionalInfo.CompanyName = p_ContactItemObj.CompanyName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Department)) mapiContact.ProfessionalInfo.DepartmentName = p_ContactItemObj.Department;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ManagerName)) mapiContact.ProfessionalInfo.ManagerName = p_ContactItemObj.ManagerName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Profession)) mapiContact.ProfessionalInfo.Profession = p_ContactItemObj.Profession;
                if (!string.IsNullOrEmpty(p_ContactItemObj.JobTitle)) mapiContact.ProfessionalInfo.Title = p_ContactItemObj.JobTitle;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // Contact Telephone Properties
                mapiContact.Telephones = new Aspose.Email.Mapi.MapiContactTelephonePropertySet();
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessTelephoneNumber)) mapiContact.Telephones.BusinessTelephoneNumber = p_ContactItemObj.BusinessTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Business2TelephoneNumber)) mapiContact.Telephones.Business2TelephoneNumber = p_ContactItemObj.Business2TelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.AssistantTelephoneNumber)) mapiContact.Telephones.AssistantTelephoneNumber = p_ContactItemObj.AssistantTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CallbackTelephoneNumber)) mapiContact.Telephones.CallbackTelephoneNumber = p_ContactItemObj.CallbackTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CarTelephoneNumber)) mapiContact.Telephones.CarTelephoneNumber = p_ContactItemObj.CarTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CompanyMainTelephoneNumber)) mapiContact.Telephones.CompanyMainTelephoneNumber = p_ContactItemObj.CompanyMainTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeTelephoneNumber)) mapiContact.Telephones.HomeTelephoneNumber = p_ContactItemObj.HomeTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Home2TelephoneNumber)) mapiContact.Telephones.Home2TelephoneNumber = p_ContactItemObj.Home2TelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.MobileTelephoneNumber)) mapiContact.Telephones.MobileTelephoneNumber = p_ContactItemObj.MobileTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherTelephoneNumber)) mapiContact.Telephones.OtherTelephoneNumber = p_ContactItemObj.OtherTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.PagerNumber)) mapiContact.Telephones.PagerTelephoneNumber = p_ContactItemObj.PagerNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.PrimaryTelephoneNumber)) mapiContact.Telephones.PrimaryTelephoneNumber = p_ContactItemObj.PrimaryTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.RadioTelephoneNumber)) mapiContact.Telephones.RadioTelephoneNumber = p_ContactItemObj.RadioTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.TelexNumber)) mapiContact.Telephones.TelexNumber = p_ContactItemObj.TelexNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.TTYTDDTelephoneNumber)) mapiContact.Telephones.TtyTddPhoneNumber = p_ContactItemObj.TTYTDDTelephoneNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ISDNNumber)) mapiContact.Telephones.IsdnNumber = p_ContactItemObj.ISDNNumber;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // physical address Information 
                mapiContact.PhysicalAddresses = new Aspose.Email.Mapi.MapiContactPhysicalAddressPropertySet();
                mapiContact.PhysicalAddresses.HomeAddress = new Aspose.Email.Mapi.MapiContactPhysicalAddress();
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddress)) mapiContact.PhysicalAddresses.HomeAddress.Address = p_ContactItemObj.HomeAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCity)) mapiContact.PhysicalAddresses.HomeAddress.City = p_ContactItemObj.HomeAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCountry)) mapiContact.PhysicalAddresses.HomeAddress.Country = p_ContactItemObj.HomeAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressCountryCode)) mapiContact.PhysicalAddresses.HomeAddress.CountryCode = p_ContactItemObj.HomeAddressCountryCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressPostalCode)) mapiContact.PhysicalAddresses.HomeAddress.PostalCode = p_ContactItemObj.HomeAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressPostOfficeBox)) mapiContact.PhysicalAddresses.HomeAddress.PostOfficeBox = p_ContactItemObj.HomeAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressState)) mapiContact.PhysicalAddresses.HomeAddress.StateOrProvince = p_ContactItemObj.HomeAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeAddressStreet)) mapiContact.PhysicalAddresses.HomeAddress.Street = p_ContactItemObj.HomeAddressStreet;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // work address in Physical Addresses
                mapiContact.PhysicalAddresses.WorkAddress = new Aspose.Email.Mapi.MapiContactPhysicalAddress();
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddress)) mapiContact.PhysicalAddresses.WorkAddress.Address = p_ContactItemObj.BusinessAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressCity)) mapiContact.PhysicalAddresses.WorkAddress.City = p_ContactItemObj.BusinessAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressCountry)) mapiContact.PhysicalAddresses.WorkAddress.Country = p_ContactItemObj.BusinessAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.WorkAddressCountryCode)) mapiContact.PhysicalAddresses.WorkAddress.CountryCode = p_ContactItemObj.WorkAddressCountryCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressPostalCode)) mapiContact.PhysicalAddresses.WorkAddress.PostalCode = p_ContactItemObj.BusinessAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressPostOfficeBox)) mapiContact.PhysicalAddresses.WorkAddress.PostOfficeBox = p_ContactItemObj.BusinessAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressState)) mapiContact.PhysicalAddresses.WorkAddress.StateOrProvince = p_ContactItemObj.BusinessAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessAddressStreet)) mapiContact.PhysicalAddresses.WorkAddress.Street = p_ContactItemObj.BusinessAddressStreet;

            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // other address in Physical Addresses
                mapiContact.PhysicalAddresses.OtherAddress = new Aspose.Email.Mapi.MapiContactPhysicalAddress();
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddress)) mapiContact.PhysicalAddresses.OtherAddress.Address = p_ContactItemObj.OtherAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCity)) mapiContact.PhysicalAddresses.OtherAddress.City = p_ContactItemObj.OtherAddressCity;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCountry)) mapiContact.PhysicalAddresses.OtherAddress.Country = p_ContactItemObj.OtherAddressCountry;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressCountryCode)) mapiContact.PhysicalAddresses.OtherAddress.CountryCode = p_ContactItemObj.OtherAddressCountryCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressPostalCode)) mapiContact.PhysicalAddresses.OtherAddress.PostalCode = p_ContactItemObj.OtherAddressPostalCode;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressPostOfficeBox)) mapiContact.PhysicalAddresses.OtherAddress.PostOfficeBox = p_ContactItemObj.OtherAddressPostOfficeBox;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressState)) mapiContact.PhysicalAddresses.OtherAddress.StateOrProvince = p_ContactItemObj.OtherAddressState;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OtherAddressStreet)) mapiContact.PhysicalAddresses.OtherAddress.Street = p_ContactItemObj.OtherAddressStreet;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // Email  Addresses Information
                
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1Address))
                {
                    // Email1 is copied into both the Email1 slot and DefaultEmailAddress, so the
                    // default address always mirrors the first address. Email2 and Email3 are
                    // copied only into their own slots.
                    mapiContact.ElectronicAddresses.Email1.EmailAddress = p_ContactItemObj.Email1Address;
                    mapiContact.ElectronicAddresses.DefaultEmailAddress.EmailAddress = p_ContactItemObj.Email1Address;
                }
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1AddressType))
                {
                    mapiContact.ElectronicAddresses.Email1.AddressType = p_ContactItemObj.Email1AddressType;
                    mapiContact.ElectronicAddresses.DefaultEmailAddress.AddressType = p_ContactItemObj.Email1AddressType;
                }
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email1DisplayName))
                {
                    mapiContact.ElectronicAddresses.Email1.DisplayName = p_ContactItemObj.Email1DisplayName;
                    mapiContact.ElectronicAddresses.DefaultEmailAddress.DisplayName = p_ContactItemObj.Email1DisplayName;
                }
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2Address)) mapiContact.ElectronicAddresses.Email2.EmailAddress = p_ContactItemObj.Email2Address;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2AddressType)) mapiContact.ElectronicAddresses.Email2.AddressType = p_ContactItemObj.Email2AddressType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email2DisplayName)) mapiContact.ElectronicAddresses.Email2.DisplayName = p_ContactItemObj.Email2DisplayName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3Address)) mapiContact.ElectronicAddresses.Email3.EmailAddress = p_ContactItemObj.Email3Address;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3AddressType)) mapiContact.ElectronicAddresses.Email3.AddressType = p_ContactItemObj.Email3AddressType;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Email3DisplayName)) mapiContact.ElectronicAddresses.Email3.DisplayName = p_ContactItemObj.Email3DisplayName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessFaxNumber)) mapiContact.ElectronicAddresses.BusinessFax.FaxNumber = p_ContactItemObj.BusinessFaxNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HomeFaxNumber)) mapiContact.ElectronicAddresses.HomeFax.FaxNumber = p_ContactItemObj.HomeFaxNumber;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            try
            {
                // Personal  Information
                if (!string.IsNullOrEmpty(p_ContactItemObj.ContactAccount)) mapiContact.PersonalInfo.Account = p_ContactItemObj.ContactAccount;
                if (!string.IsNullOrEmpty(p_ContactItemObj.IMAddress)) mapiContact.PersonalInfo.InstantMessagingAddress = p_ContactItemObj.IMAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.InternetFreeBusyAddress)) mapiContact.PersonalInfo.FreeBusyLocation = p_ContactItemObj.InternetFreeBusyAddress;
                if (!string.IsNullOrEmpty(p_ContactItemObj.FTPSite)) mapiContact.PersonalInfo.FtpSite = p_ContactItemObj.FTPSite;
                if (!string.IsNullOrEmpty(p_ContactItemObj.BusinessHomePage)) mapiContact.PersonalInfo.BusinessHomePage = p_ContactItemObj.BusinessHomePage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ComputerNetworkName)) mapiContact.PersonalInfo.ComputerNetworkName = p_ContactItemObj.ComputerNetworkName;
                if (!string.IsNullOrEmpty(p_ContactItemObj.CustomerID)) mapiContact.PersonalInfo.CustomerId = p_ContactItemObj.CustomerID;
                // Gender is cast directly to MapiContactGender, so the numeric values of the two
                // enums must match.
                if (!string.IsNullOrEmpty(p_ContactItemObj.Gender.ToString())) mapiContact.PersonalInfo.Gender = (MapiContactGender)p_ContactItemObj.Gender;
                if (!string.IsNullOrEmpty(p_ContactItemObj.GovernmentIDNumber)) mapiContact.PersonalInfo.GovernmentIdNumber = p_ContactItemObj.GovernmentIDNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Hobby)) mapiContact.PersonalInfo.Hobbies = p_ContactItemObj.Hobby;
                if (!string.IsNullOrEmpty(p_ContactItemObj.HTMLBody)) mapiContact.PersonalInfo.Html = p_ContactItemObj.HTMLBody;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Language)) mapiContact.PersonalInfo.Language = p_ContactItemObj.Language;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Location)) mapiContact.PersonalInfo.Location = p_ContactItemObj.Location;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Body)) mapiContact.PersonalInfo.Notes = p_ContactItemObj.Body;
                if (!string.IsNullOrEmpty(p_ContactItemObj.OrganizationalIDNumber)) mapiContact.PersonalInfo.OrganizationalIdNumber = p_ContactItemObj.OrganizationalIDNumber;
                if (!string.IsNullOrEmpty(p_ContactItemObj.PersonalHomePage)) mapiContact.PersonalInfo.PersonalHomePage = p_ContactItemObj.PersonalHomePage;
                if (!string.IsNullOrEmpty(p_ContactItemObj.ReferredBy)) mapiContact.PersonalInfo.ReferredByName = p_ContactItemObj.ReferredBy;
                if (!string.IsNullOrEmpty(p_ContactItemObj.Spouse)) mapiContact.PersonalInfo.SpouseName = p_ContactItemObj.Spouse;
                // Birthday is treated as unset when it equals DateTime.MinValue, and in that case
                // it is not copied.
                if (p_ContactItemObj.Birthday != DateTime.MinValue)
                {
                    if (!string.IsNullOrEmpty(p_ContactItemObj.Birthday.ToString())) mapiContact.Events.Birthday = p_ContactItemObj.Birthday;
                }
                if (!string.IsNullOrEmpty(p_ContactItemObj.Anniversary.ToString())) mapiContact.Events.WeddingAnniversary = p_ContactItemObj.Anniversary;
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }

            // These user fields are set outside any try block, so an exception here reaches Add
            // instead of being logged in this method.
            if (!string.IsNullOrEmpty(p_ContactItemObj.Custom1)) mapiContact.OtherFields.UserField1 = p_ContactItemObj.Custom1;
            if (!string.IsNullOrEmpty(p_ContactItemObj.Custom2)) mapiContact.OtherFields.UserField2 = p_ContactItemObj.Custom2;
            if (!string.IsNullOrEmpty(p_ContactItemObj.Custom3)) mapiContact.OtherFields.UserField3 = p_ContactItemObj.Custom3;
            if (!string.IsNullOrEmpty(p_ContactItemObj.Custom4)) mapiContact.OtherFields.UserField4 = p_ContactItemObj.Custom4;
            // Every contact written by this writer is marked private.
            mapiContact.OtherFields.Private = true;

            //Add Attachments to the Contact Object

            try
            {
                if (p_ContactItemObj.Attachments != null)
                {
                    foreach (Attachment att in p_ContactItemObj.Attachments)
                    {
                        try
                        {
                            // A contact-photo attachment becomes the contact's photo, chosen by
                            // extension, and is never added as an ordinary attachment.
                            if (att.AttachmentContactPhoto)
                            {
                                string extension = string.Empty;
                                MapiContactPhoto photo = null;
                                // The explicit Extension wins. Otherwise the text from the last
                                // dot of the file name is used, dot included, so "me.JPG" gives
                                // ".JPG".
                                if (!string.IsNullOrEmpty(att.Extension)) extension = att.Extension;
                                else if (!string.IsNullOrEmpty(att.FileName) && att.FileName.Contains("."))
                                {
                                    extension = att.FileName.Substring(att.FileName.LastIndexOf('.'));
                                }

                                // Comparisons ignore case, so ".JPG" selects Jpeg. An extension
                                // outside these five leaves photo null, and the attachment is not
                                // stored at all.
                                if (extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase) || extension.Equals(".jpeg", StringComparison.OrdinalIgnoreCase)) photo = new MapiContactPhoto(att.AsArray, MapiContactPhotoImageFormat.Jpeg);
                                else if (extension.Equals(".bmp", StringComparison.OrdinalIgnoreCase)) photo = new MapiContactPhoto(att.AsArray, MapiContactPhotoImageFormat.Bmp);
                                else if (extension.Equals(".gif", StringComparison.OrdinalIgnoreCase)) photo = new MapiContactPhoto(att.AsArray, MapiContactPhotoImageFormat.Gif);
                                else if (extension.Equals(".tiff", StringComparison.OrdinalIgnoreCase)) photo = new MapiContactPhoto(att.AsArray, MapiContactPhotoImageFormat.Tiff);
                                else if (extension.Equals(".wmf", StringComparison.OrdinalIgnoreCase)) photo = new MapiContactPhoto(att.AsArray, MapiContactPhotoImageFormat.Wmf);
                                if (photo != null) mapiContact.Photo = photo;
                            }
                            else
                            {
                                // Attachments that have bytes are added under their file name.
                                // Embedded items without bytes are converted to a temporary file
                                // first. Anything else is skipped.
                                if (att.AsArray != null) mapiContact.Attachments.Add(att.FileName, att.AsArray);
                                else if (att.AsArray == null && att.IsEmbeded)
                                {
                                    // The embedded item is written to m_tempStoragePath, read back
                                    // as bytes and then deleted, so the contact stores the
                                    // converted file's content under its name.
                                    strAttachmentTempPath = CreateEmbeddedAttachment(strAttachmentTempPath, att);
                                    string strTempAttachFileName = Path.GetFileName(strAttachmentTempPath);
                                    mapiContact.Attachments.Add(strTempAttachFileName, File.ReadAllBytes(strAttachmentTempPath));
                                    File.Delete(strAttachmentTempPath);
                                }
                            }
                        }
                        catch (Exception exp)
                        {
                            MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
                            // The first attachment that fails ends the method with false. The
                            // remaining attachments and the categories are not processed, but Add
                            // still saves the partly built contact.
                            return false;
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
                return false;
            }

            try
            {
                if (!string.IsNullOrEmpty(p_ContactItemObj.Categories))
                {
                    char[] delim = new char[] { ',', ';' };
                    // Categories are split on commas and semicolons, and empty pieces are dropped.
                    // Pieces are not trimmed, so "Work,,Home; VIP" gives "Work", "Home" and "
                    // VIP".
                    string[] cats = p_ContactItemObj.Categories.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                    mapiContact.Categories = cats;
                }
            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveContactItemMSGContact :: " + exp.Message);
            }
            return true;
        }

        /// <summary>
        /// Builds m_objDistList from a DistListItem and returns whether a named list was created.
        /// It also publishes that list through the static f_objDistLstItem.
        /// </summary>
        private bool saveDestListItemMSGContact(DistListItem p_ContactItemObj, string p_FolderPath)
        {
            // Replaced before the null check. Even on an early false return, Add later saves this
            // empty list.
            m_objDistList = new Aspose.Email.Mapi.MapiDistributionList();
            string strAttachmentTempPath = null;
            Aspose.Email.Mapi.MapiDistributionListMember l_dlMember = null;
            string sMemFileAs = string.Empty;
            DistListEntry m_objDistListEntry = null;
            string sDLEmailID = null;

            DistListItem m_objDistListItem = p_ContactItemObj;
            ArrayList m_objMembers;
            if (p_ContactItemObj == null)
            {
                return false;
            }


            try
            {
                    m_objMembers = m_objDistListItem.Members;
                    // Distribution List Members
                    Aspose.Email.Mapi.MapiDistributionListMemberCollection m_objTempMemberCollection = new Aspose.Email.Mapi.MapiDistributionListMemberCollection();
                    if (m_objMembers != null)
                    {
                        IEnumerator l_MemberEnum = m_objMembers.GetEnumerator();
                        // Members are read one by one from the untyped ArrayList. An entry that
                        // fails the cast or the construction is logged and skipped, and the
                        // remaining entries are still processed.
                        while (l_MemberEnum.MoveNext())
                        {
                            try
                            {
                                m_objDistListEntry = (DistListEntry)l_MemberEnum.Current;
                                // Entries without an email ID are left out of the list.
                                if (!string.IsNullOrEmpty(m_objDistListEntry.EmailID))
                                {
                                    l_dlMember = new Aspose.Email.Mapi.MapiDistributionListMember(m_objDistListEntry.Name, m_objDistListEntry.EmailID);
                                    l_dlMember.AddressType = m_objDistListEntry.Type;

                                    // The string entry ID is stored as its UTF-8 bytes.
                                    // ASCIIEncoding.UTF8 is the same encoding as Encoding.UTF8,
                                    // reached through the derived class.
                                    if (m_objDistListEntry.EntryID != null) l_dlMember.EntryId = ASCIIEncoding.UTF8.GetBytes(m_objDistListEntry.EntryID);
                                    m_objTempMemberCollection.Add(l_dlMember);
                                }
                            }
                            catch (Exception exp)
                            {
                                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveDestListItemMSGContact :: " + exp.Message);
                            }
                        }
                    }
                    m_objDistListEntry = null;
                    // A list name is required. Without one, the method returns false and
                    // m_objDistList keeps the unnamed instance created at the start.
                    if (!string.IsNullOrEmpty(m_objDistListItem.DLName))
                    {
                        // Both the instance field and the static field receive the same new list,
                        // built from the filtered member collection.
                        f_objDistLstItem = m_objDistList = new Aspose.Email.Mapi.MapiDistributionList(m_objDistListItem.DLName, m_objTempMemberCollection);
                    }
                    else
                    {
                        MessageClass.ObjLogger.Error("MSGManagerForAspose->saveDestListItemMSGContact :: ");
                        return false;
                    }

                return true;

            }
            catch (Exception exp)
            {
                MessageClass.ObjLogger.Error("MSGManagerForAspose->saveDestListItemMSGContact :: " + exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes an embedded mail attachment as a file in m_tempStoragePath and returns that
        /// file's path. The incoming path argument is replaced, not used.
        /// </summary>
        private string CreateEmbeddedAttachment(string f_msgFilePath, Attachment attach)
        {
            // The cast throws if the embedded message is not a Mail. The caller's per-attachment
            // catch then makes the contact build return false.
            Mail l_objEmbeddedItem = (Mail)attach.EmbeddedMessage;
            foreach (char ch in Path.GetInvalidFileNameChars())
            {
                // Invalid characters are replaced with '_' on the attachment object itself, so the
                // cleaned name persists after this call.
                attach.FileName = attach.FileName.Replace(ch, '_');
            }

            // No Extension gives the bare name. An Extension with an extensionless file name is
            // appended, so "Re: hi" with ".msg" becomes "Re_ hi.msg". A name that already has an
            // extension gets ".msg" added, so "report.v2" becomes "report.v2.msg".
            if (string.IsNullOrEmpty(attach.Extension))
            {
                f_msgFilePath = m_tempStoragePath + "\\" + attach.FileName;
            }
            else
            {
                if (string.IsNullOrEmpty(Path.GetExtension(attach.FileName)))
                {
                    f_msgFilePath = m_tempStoragePath + "\\" + attach.FileName + attach.Extension;
                }
                else
                    f_msgFilePath = m_tempStoragePath + "\\" + attach.FileName + ".msg";
            }

            MailManipulator l_objManipulator = new MailManipulator();
            // MailManipulator writes the converted message to the chosen path, using the temporary
            // folder for its own work. The caller reads that file and then deletes it.
            l_objManipulator.convertEmailItemToMsg(ref l_objEmbeddedItem, f_msgFilePath, m_tempStoragePath);

            return f_msgFilePath;
        }
    }
}
