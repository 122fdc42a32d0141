/*
 * Turns contact and distribution-list items into vCard 2.1 text and writes it to .vcf files under
 * a destination root. AddItem is the entry point. It notices when the source folder or mailbox
 * changes, and it either mirrors the source folder path on disk (CreateNewFolder and CreateFolder)
 * or nests a folder under its parent's recorded output directory (m_ExportFilePath). It then
 * builds the card line by line and passes it to SavevCard. Plain CreateParams gives one file per
 * item, with "(n)" suffixes so nothing is overwritten; CreateParamsEx appends cards into a shared
 * file. State kept between calls (m_Folder, m_FlagFolderCreated, m_FlagToSameFile,
 * m_SingleVcfPath) assumes items arrive grouped by folder and mailbox.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TORTEZA.Writer;
using TORTEZA.SysMessagingItems;
using System.IO;
using log4net;

namespace TORTEZA.VcardWriter
{
    /// <summary>
    /// One instance holds output-location state across many AddItem calls, so the same instance
    /// must receive every item of an export run in order.
    /// </summary>
    internal class vCardWriter :IWriter
    {
        #region declarations

        /// <summary>
        /// GUID identifying this writer instance.
        /// </summary>
        private Guid m_guid ;
        /// <summary>
        /// Folder in which the vcf files are saved.
        /// </summary>
        private string m_DestinationFolderPath;
        /// <summary>
        /// Last folder which we have added 
        /// </summary>
        private Folder m_Folder = null;
        /// <summary>
        /// To keep track of current mailbox.
        /// </summary>
        private string m_MailBoxString = null;
        /// <summary>
        /// To store value wether the export folder is created or not for the folder in which we need to save files.
        /// </summary>
        private bool m_FlagFolderCreated = false;
        /// <summary>
        /// To keep track of writing all the vcf file into a same file.
        /// </summary>
        private bool m_FlagToSameFile = false;
        /// <summary>
        /// The vcf file into which all the vcards are saved.
        /// </summary>
        private string m_SingleVcfPath = null;
        /// <summary>
        /// To store paths of the folders which are created.
        /// </summary>
        private string m_ShortFilePath;
        /// <summary>
        /// Folder path recorded by the most recent non-null AddFolder call. When it is non-empty,
        /// CreateNewFolder builds the output hierarchy from it instead of from the item's own
        /// folder path.
        /// </summary>
        private string m_DestinationPath;
        /// <summary>
        /// Maps a source folder ID to the output directory created for it. AddItem looks up a
        /// folder's parent ID here so a child folder is nested inside its parent's output directory
        /// instead of being rebuilt from the root. Only the path-taking constructor creates the
        /// dictionary.
        /// </summary>
        private Dictionary<string, string> m_ExportFilePath = null;

        #endregion

        #region vCard Writer constructors

        /// <summary>
        /// Assigns only the writer's GUID. The destination fields and the folder-path map keep
        /// their default values.
        /// </summary>
        public vCardWriter()
        {
            m_guid = System.Guid.NewGuid();
        }
        /// <param name="p_DestinationFolderPath">Folder in which the vcf files are saved.</param>
        public vCardWriter(string p_DestinationFolderPath)
        {
            // The same root goes into two fields. m_DestinationFolderPath is later replaced with
            // each folder's or mailbox's output directory. m_ShortFilePath stays at the root and
            // serves as the base for CreateNewFolder and the fallback directory for over-long
            // paths in SavevCard.
            m_DestinationFolderPath = p_DestinationFolderPath;
            m_ShortFilePath = p_DestinationFolderPath;
            m_ExportFilePath = new Dictionary<string, string>();
            m_guid = System.Guid.NewGuid();
        }

        #endregion

        #region interface implementation

        /// <summary>
        /// This method will accept the folder.
        /// </summary>
        public bool AddFolder(TORTEZA.SysMessagingItems.Folder p_objFolder)
        {
            // Only records the folder path for later folder creation. It returns true even when
            // the folder is null or reading it throws; those cases are only logged.
            try
            {
                if (p_objFolder == null)
                {
                    MessageClass.m_ObjLogger.Error("vCardWriter->AddFolder :: Folder Object is null");
                }
                else
                {
                    m_DestinationPath = p_objFolder.m_folderPath;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriter->AddFolder :: " + ex.Message);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.Message);
            }
            finally
            {
                // Clearing the parameter affects only the local copy; the caller's reference is
                // unchanged.
                p_objFolder = null;
            }
            return true;
        }
        /// <summary>
        /// Method to create a folder in which files will be saved.
        /// </summary> 
        private string CreateNewFolder(Folder p_objFolder, ref bool f_folderCreated, ref string[] Folders, ref string FolderPath, string p_ShortFolderPath)
        {
            // The result starts at the root, so an empty source path or a failure before any
            // segment is created returns the root itself.
            string _destinationPath = m_ShortFilePath;
            try
            {
                string path = null;

                // A path given earlier through AddFolder takes priority over the path carried by
                // the item's folder.
                if (!string.IsNullOrEmpty(m_DestinationPath))
                {
                    path = m_DestinationPath;
                }
                else
                {
                    path = p_objFolder.m_folderPath;
                }

                if (!string.IsNullOrEmpty(path))
                {
                    // Leading and trailing backslashes are trimmed before splitting so the ends
                    // give no empty segments. For example, "\Inbox\Contacts\" becomes
                    // "Inbox\Contacts" and splits into ["Inbox", "Contacts"].
                    FolderPath = path.Trim('\\');
                    Folders = FolderPath.Split('\\');
                    _destinationPath = _destinationPath.TrimEnd('\\');

                    // Each segment is sanitized and created beneath the directory built so far, so
                    // the output mirrors the source hierarchy one level per segment.
                    for (int i = 0; i < Folders.Length; i++)
                    {
                        try
                        {
                            string folderName = RemoveInvalidCharsFromFileName(Folders[i]);
                            string path1 = Path.Combine(_destinationPath, folderName);
                            // Only the last segment is always made fresh. If root\Contacts already
                            // exists, the name gets a counter; if Contacts(1) also exists, the
                            // result is Contacts(2). Intermediate levels are reused when they
                            // already exist, so sibling folders share their common parents.
                            if (i == (Folders.Length - 1))
                            {
                                if (System.IO.Directory.Exists(path1))
                                {
                                    int counter = 0;
                                    while (System.IO.Directory.Exists(path1 + "(" + (++counter) + ")")) ;
                                    path1 = path1 + "(" + counter + ")";
                                    if (!System.IO.Directory.Exists(path1))
                                    {
                                        System.IO.Directory.CreateDirectory(path1);
                                    }
                                    _destinationPath = path1;
                                }
                                else
                                {
                                    _destinationPath = CreateFolder(_destinationPath, folderName, out f_folderCreated);
                                }
                            }
                            else
                            {
                                // Intermediate segments go through CreateFolder, which returns the
                                // existing directory when there is one, so a shared parent path is
                                // never duplicated.
                                _destinationPath = CreateFolder(_destinationPath, folderName, out f_folderCreated);
                            }
                        }
                        catch (Exception)
                        {
                            // A failure on one segment is logged and the loop continues with the
                            // next segment, using whatever path has been built so far.
                            MessageClass.m_ObjLogger.Error("vCardWriter->CreateNewFolder :: Folder creation error.");
                        }
                    }

                }
                else
                {
                    MessageClass.m_ObjLogger.Error("vCardWriter->CreateNewFolder :: Folder path is null.");
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriter->CreateNewFolder :: " + ex.Message);
            }
            return _destinationPath;
        }
        /// <summary>
        /// To create Folder.
        /// </summary>
        internal string CreateFolder(string PathToCreateFolderIn, string FolderName, out bool FolderCreated)
        {
            // Returns null if creating the directory throws. FolderCreated is true both when the
            // directory is newly created and when it already existed, so it reports "usable", not
            // "new".
            string destinationFolderPath = null;
            FolderCreated = false;
            try
            {
                string path1 = Path.Combine(PathToCreateFolderIn, FolderName);
                if (!System.IO.Directory.Exists(path1))
                {
                    System.IO.Directory.CreateDirectory(path1);
                    destinationFolderPath = path1;
                    FolderCreated = true;
                }
                else
                {
                    destinationFolderPath = path1;
                    FolderCreated = true;
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriter->CreateFolder :: ", ex);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }
            finally
            {
                // Clearing the parameters has no effect outside this method.
                PathToCreateFolderIn = null;
                FolderName = null;
            }
            return destinationFolderPath;
        }

        /// <summary>
        /// To remove filename of unwanted chars.
        /// </summary>
        public string RemoveInvalidCharsFromFileName(string filename)
        {
            try
            {
                // Every character in Path.GetInvalidFileNameChars is replaced by an underscore.
                // For example, "A/B:C" becomes "A_B_C" on Windows.
                foreach (char invalidFileNameChar in Path.GetInvalidFileNameChars())
                {
                    filename = filename.Replace(invalidFileNameChar, '_');
                }
                // A name made only of dots and spaces is not a usable file name, so its dots
                // become underscores. For example, ".." becomes "__" and " . " becomes " _ ".
                // Names with any other character keep their dots.
                if (filename.Length > 0 && filename.Trim('.', ' ').Length == 0)
                {
                    filename = filename.Replace('.', '_');
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriter->RemoveInvalidCharsFromFileName :: ", ex);
                MessageClass.m_ObjLogger.Error("StackTrace :: " + ex.StackTrace);
            }

            return filename;
        }
        /// <summary>
        /// Not supported by this writer; always returns false.
        /// </summary>
        public bool AddFolderItems(Folder p_objFolder, CreateParams[] p_objParams)
        {
            // The batch overloads do nothing; callers must send items one at a time through
            // AddItem.
            return false;
        }
        /// <summary>
        /// Not supported by this writer; always returns false.
        /// </summary>
        public bool AddFolderItems(Folder p_objFolder, GenericMessageItem[] p_objItems)
        {
            return false;
        }
        /// <summary>
        /// Using this class adding each item of the folder into v-cards.
        /// </summary>
        public bool AddItem(Folder p_objFolder, CreateParams p_objParams)
        {
            // flag is the return value and is true only after a card has been saved. blContinue,
            // Folders and FolderPath exist only to receive CreateNewFolder's ref and out results.
            bool flag = false;
            bool blContinue = false;
            string[] Folders = null;
            string FolderPath = null;

            try
            {
                #region Convert contact item into vCard

                // Only ContactItem and DistListItem produce output; any other item type falls
                // through to the final else and returns false.
                if (p_objParams.objGenericMsgItem is ContactItem)
                {
                    try
                    {
                        ContactItem contact = p_objParams.objGenericMsgItem as ContactItem;

                        string vCard = "";
                        string Attributes = "";

                        // Folder identity is compared by folder ID string. When an item comes from
                        // a different folder than the previous one, m_FlagFolderCreated is cleared
                        // so that, in per-file mode, the next step creates an output directory for
                        // the new folder.
                        if (m_Folder == null || !(p_objFolder.m_objFolderID.m_strFolderID.Equals(m_Folder.m_objFolderID.m_strFolderID)))
                        {
                            m_FlagFolderCreated = false;
                            m_Folder = p_objFolder;
                        }

                        // In single-file mode no directory is created per folder. Only the mailbox
                        // is tracked: the first item or a change of mailbox name clears
                        // m_FlagToSameFile, which makes the save step reload the destination from
                        // the parameters.
                        if (p_objParams is CreateParamsEx)
                        {
                            if (m_MailBoxString == null)
                            {
                                m_MailBoxString = p_objFolder.m_strMailboxName;
                                m_FlagToSameFile = false;
                            }
                            if (!m_MailBoxString.Equals(p_objFolder.m_strMailboxName))
                            {
                                m_MailBoxString = p_objFolder.m_strMailboxName;
                                m_FlagToSameFile = false;
                            }
                        }

                        else if (!m_FlagFolderCreated)
                        {
                            // The flag is set before the directory exists, so later items of the
                            // same folder skip this block and reuse m_DestinationFolderPath.
                            m_FlagFolderCreated = true;
                            m_Folder = p_objFolder;
                          
                            // If the parent folder has already been exported, the new folder is
                            // placed inside the parent's output directory under its own sanitized
                            // name.
                            if (m_ExportFilePath.ContainsKey(p_objFolder.m_parentFolderID))
                            {
                                string VcfPath = "";
                                string destinationFolder = "";
                                if (m_ExportFilePath.TryGetValue(p_objFolder.m_parentFolderID, out VcfPath))
                                {
                                    // The sanitized name is written back into the caller's Folder
                                    // object, so the caller sees the changed name after this call.
                                    p_objFolder.m_strFolderName = RemoveInvalidCharsFromFileName(p_objFolder.m_strFolderName);
                                    destinationFolder = Path.Combine(VcfPath, p_objFolder.m_strFolderName);
                                    // Uses the same "(n)" suffix scheme as CreateNewFolder. If
                                    // Contacts exists under the parent directory, Contacts(1) or
                                    // the next free number is created instead.
                                    if (Directory.Exists(destinationFolder))
                                    {
                                        int counter = 0;
                                        while (Directory.Exists(destinationFolder + "(" + (++counter) + ")")) ;
                                        destinationFolder = destinationFolder + "(" + counter + ")";
                                    }
                                    Directory.CreateDirectory(destinationFolder);
                                    m_DestinationFolderPath = destinationFolder;
                                    // Recording this folder's directory lets its own child folders
                                    // find it through their parent ID later.
                                    m_ExportFilePath.Add(p_objFolder.m_objFolderID.m_strFolderID, m_DestinationFolderPath);
                                }
                            }
                            else
                            {
                                // With no recorded parent, the full hierarchy is rebuilt from the
                                // root through CreateNewFolder, and the result is recorded under
                                // this folder's ID.
                                m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref blContinue, ref Folders, ref FolderPath, p_objParams.ShortFolderPath);
                                m_ExportFilePath.Add(p_objFolder.m_objFolderID.m_strFolderID, m_DestinationFolderPath);
                            }

                        }

                        // Every property line is joined with Environment.NewLine, and the card is
                        // declared as version 2.1.
                        vCard += "BEGIN:VCARD";
                        vCard += System.Environment.NewLine + "VERSION:2.1";

                        // The N value holds last; first; middle; title, each followed by ';'. An
                        // empty part still adds a bare ';' so later parts keep their positions.
                        // For example, last "Doe", first "Jane", no middle name and title "Dr."
                        // give "Doe;Jane;;Dr.;".
                        if (!string.IsNullOrEmpty(contact.LastName))
                        {
                            // Every value is cleaned the same way: trailing NUL characters are
                            // trimmed, and ';' is escaped as "\;" so a value cannot split into
                            // extra components. For example, "Smith;Jones" becomes "Smith\;Jones".
                            Attributes = Attributes + contact.LastName.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.FirstName))
                        {
                            Attributes = Attributes + contact.FirstName.ToString().TrimEnd('\0').Replace(";", "\\;")  + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.MiddleName))
                        {
                            Attributes = Attributes + contact.MiddleName.ToString().TrimEnd('\0').Replace(";", "\\;")  + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.Title))
                        {
                            Attributes = Attributes + contact.Title.ToString().TrimEnd('\0').Replace(";", "\\;")  + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.Suffix))
                        {
                            // The suffix follows the last ';' with a space instead of a separator.
                            // For example, "Doe;Jane;;Dr.;" with suffix "Jr" becomes
                            // "Doe;Jane;;Dr.; Jr".
                            Attributes = Attributes + " " + contact.Suffix.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                        }

                        // The N line is emitted only when last, first or middle name is present; a
                        // title or suffix alone gives no N line.
                        if (!string.IsNullOrEmpty(contact.LastName) || !string.IsNullOrEmpty(contact.FirstName) || !string.IsNullOrEmpty(contact.MiddleName))
                        {
                            vCard += System.Environment.NewLine + "N;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        // Attributes is reused as a scratch buffer; from here on each single-value
                        // property overwrites it before it is appended.
                        if (!string.IsNullOrEmpty(contact.FullName))
                        {
                             Attributes = contact.FullName.ToString().TrimEnd('\0').Replace(";", "\\;") ;

                            vCard += System.Environment.NewLine + "FN;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.NickName))
                        {
                            Attributes = contact.NickName.ToString().Replace(";", "\\;").TrimEnd('\0') ;
                            vCard += System.Environment.NewLine + "NICKNAME;CHARSET=utf-8:" + Attributes;
                        }

                        // ORG is built as company name, ';', then department. For example, "Acme"
                        // and "Sales" give "Acme;Sales". The line is written only when a company
                        // name exists.
                        if (!string.IsNullOrEmpty(contact.CompanyName))
                        {
                            Attributes = contact.CompanyName.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        if (!string.IsNullOrEmpty(contact.Department))
                        {
                            Attributes = Attributes + contact.Department.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                        }
                        if (!string.IsNullOrEmpty(contact.CompanyName) && !string.IsNullOrEmpty(contact.CompanyName))
                        {
                            vCard += System.Environment.NewLine + "ORG;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.JobTitle))
                        {
                            Attributes = contact.JobTitle.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TITLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.Body))
                        {
                            // Line breaks in the notes are replaced with spaces so the whole body
                            // stays on one property line; a raw newline would end the NOTE value
                            // early.
                            Attributes = contact.Body.ToString().TrimEnd('\0').Replace(";", "\\;").Replace('\n', ' ').Replace('\r', ' ') ;
                            vCard += System.Environment.NewLine + "NOTE;CHARSET=utf-8:" + Attributes;
                        }

                        // Each non-empty phone number becomes its own TEL line, with type
                        // parameters chosen by the field it came from. The two business numbers
                        // share WORK;VOICE, and the two home numbers share HOME;VOICE.
                        if (!string.IsNullOrEmpty(contact.BusinessTelephoneNumber))
                        {
                            Attributes = contact.BusinessTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;WORK;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.Business2TelephoneNumber))
                        {
                            Attributes = contact.Business2TelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;WORK;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }

                        if (!string.IsNullOrEmpty(contact.HomeTelephoneNumber))
                        {
                            Attributes = contact.HomeTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;HOME;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.MobileTelephoneNumber))
                        {
                            Attributes = contact.MobileTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;CELL;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.CarTelephoneNumber))
                        {
                            Attributes = contact.CarTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;CAR;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.OtherTelephoneNumber))
                        {
                            Attributes = contact.OtherTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "TEL;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.PagerNumber))
                        {
                            Attributes = contact.PagerNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;PAGER;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }

                        if (!string.IsNullOrEmpty(contact.BusinessFaxNumber))
                        {
                            Attributes = contact.BusinessFaxNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;WORK;FAX;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.HomeFaxNumber))
                        {
                            Attributes = contact.HomeFaxNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;HOME;FAX;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.OtherFaxNumber))
                        {
                            Attributes = contact.OtherFaxNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "TEL;FAX;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.Home2TelephoneNumber))
                        {
                            Attributes = contact.Home2TelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;HOME;VOICE;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }

                        if (!string.IsNullOrEmpty(contact.ISDNNumber))
                        {
                            Attributes = contact.ISDNNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "TEL;ISDN;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.PrimaryTelephoneNumber))
                        {
                            Attributes = contact.PrimaryTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "TEL;PREF;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        // Numbers with no standard vCard type are written as X-MS-TEL extension
                        // lines, with the kind of number given as a parameter.
                        if (!string.IsNullOrEmpty(contact.AssistantTelephoneNumber))
                        {
                            Attributes = contact.AssistantTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEL;VOICE;ASSISTANT;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.CompanyMainTelephoneNumber))
                        {
                            Attributes = contact.CompanyMainTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;"); ;
                            vCard += System.Environment.NewLine + "X-MS-TEL;VOICE;COMPANY;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.CallbackTelephoneNumber))
                        {
                            Attributes = contact.CallbackTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEL;VOICE;CALLBACK;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.RadioTelephoneNumber))
                        {
                            Attributes = contact.RadioTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEL;VOICE;RADIO;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.TTYTDDTelephoneNumber))
                        {
                            Attributes = contact.TTYTDDTelephoneNumber.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "X-MS-TEL;TTYTDD;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }


                        // Attributes is cleared before each address block so values from earlier
                        // properties cannot leak into the address components.
                        Attributes = "";
                        // The work address is built as PO box; office location; street; city;
                        // state; postal code; country, and each missing part before country adds a
                        // bare ';'. For example, only street "1 Main" and city "Town" give ";;1
                        // Main;Town;;;".
                        if (!string.IsNullOrEmpty(contact.BusinessAddressPostOfficeBox))
                        {
                            Attributes = contact.BusinessAddressPostOfficeBox.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.OfficeLocation))
                        {
                            Attributes = Attributes + contact.OfficeLocation.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.BusinessAddressStreet))
                        {
                            Attributes = Attributes + contact.BusinessAddressStreet.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.BusinessAddressCity))
                        {
                            Attributes = Attributes + contact.BusinessAddressCity.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.BusinessAddressState))
                        {
                            Attributes = Attributes + contact.BusinessAddressState.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.BusinessAddressPostalCode))
                        {
                            Attributes = Attributes + contact.BusinessAddressPostalCode.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.BusinessAddressCountry))
                        {
                            Attributes = Attributes + contact.BusinessAddressCountry.ToString().TrimEnd('\0').Replace(";", "\\;");
                        }

                        // ADR;WORK is written only when PO box, street, city or postal code is
                        // present. State, country or office location on their own do not trigger
                        // it.
                        if (!string.IsNullOrEmpty(contact.BusinessAddressPostOfficeBox) || !string.IsNullOrEmpty(contact.BusinessAddressStreet) || !string.IsNullOrEmpty(contact.BusinessAddressCity)
                              || !string.IsNullOrEmpty(contact.BusinessAddressPostalCode))
                        {
                            vCard += System.Environment.NewLine + "ADR;WORK;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                            // The LABEL line uses the preformatted business address with its line
                            // breaks encoded. If that address is empty, LABEL repeats the ADR
                            // component string instead.
                            if (!string.IsNullOrEmpty(contact.BusinessAddress))
                            {
                                Attributes = contact.BusinessAddress;
                                AddVCardSymbolsForAddress(ref Attributes);
                            }

                            vCard += System.Environment.NewLine + "LABEL;WORK;ENCODING=QUOTED-PRINTABLE:" + Attributes;

                        }
                        Attributes = "";
                        // Home PO box is followed by ";;", which leaves the next slot empty.
                        // Street, city, state, postal code and country each end with ';', and the
                        // country code is appended last. For example, only city "Town" gives
                        // ";;;Town;;;;".
                        if (!string.IsNullOrEmpty(contact.HomeAddressPostOfficeBox))
                        {
                            Attributes = contact.HomeAddressPostOfficeBox.ToString().TrimEnd('\0').Replace(";", "\\;") + ";;";
                        }
                        else
                        {
                            Attributes += ";;";
                        }
                        if (!string.IsNullOrEmpty(contact.HomeAddressStreet))
                        {
                            Attributes = Attributes + contact.HomeAddressStreet.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.HomeAddressCity))
                        {
                            Attributes = Attributes + contact.HomeAddressCity.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.HomeAddressState))
                        {
                            Attributes = Attributes + contact.HomeAddressState.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.HomeAddressPostalCode))
                        {
                            Attributes = Attributes + contact.HomeAddressPostalCode.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.HomeAddressCountry))
                        {
                            Attributes = Attributes + contact.HomeAddressCountry.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.HomeAddressCountryCode))
                        {
                            Attributes = Attributes + contact.HomeAddressCountryCode.ToString().TrimEnd('\0').Replace(";", "\\;");
                        }

                        // The home address is written when PO box, street, city, country code or
                        // postal code is present; state or country alone do not trigger it.
                        if (!string.IsNullOrEmpty(contact.HomeAddressPostOfficeBox) || !string.IsNullOrEmpty(contact.HomeAddressStreet) || !string.IsNullOrEmpty(contact.HomeAddressCity)
                            || !string.IsNullOrEmpty(contact.HomeAddressCountryCode) || !string.IsNullOrEmpty(contact.HomeAddressPostalCode))
                        {
                            vCard += System.Environment.NewLine + "ADR;HOME;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;

                            if (!string.IsNullOrEmpty(contact.HomeAddress))
                            {
                                Attributes = contact.HomeAddress;
                                // The free-text home address replaces the component string for the
                                // LABEL line only after the ADR line has already been appended.
                                AddVCardSymbolsForAddress(ref Attributes);
                            }
                            vCard += System.Environment.NewLine + "LABEL;HOME;ENCODING=QUOTED-PRINTABLE:" + Attributes;

                        }
                        Attributes = "";

                        // The other address follows the home layout, except that country adds its
                        // ';' only when present and a missing country adds nothing.
                        if (!string.IsNullOrEmpty(contact.OtherAddressPostOfficeBox))
                        {
                            Attributes = contact.OtherAddressPostOfficeBox.ToString().TrimEnd('\0').Replace(";", "\\;") + ";;";
                        }
                        else
                        {
                            Attributes += ";;";
                        }
                        if (!string.IsNullOrEmpty(contact.OtherAddressStreet))
                        {
                            Attributes = Attributes + contact.OtherAddressStreet.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.OtherAddressCity))
                        {
                            Attributes = Attributes + contact.OtherAddressCity.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.OtherAddressState))
                        {
                            Attributes = Attributes + contact.OtherAddressState.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }
                        if (!string.IsNullOrEmpty(contact.OtherAddressPostalCode))
                        {
                            Attributes = Attributes + contact.OtherAddressPostalCode.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        else
                        {
                            Attributes += ";";
                        }

                        if (!string.IsNullOrEmpty(contact.OtherAddressCountry))
                        {
                            Attributes = Attributes + contact.OtherAddressCountry.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                        }
                        if (!string.IsNullOrEmpty(contact.OtherAddressCountryCode))
                        {
                            Attributes = Attributes + contact.OtherAddressCountryCode.ToString().TrimEnd('\0').Replace(";", "\\;");
                        }
                        // ADR;OTHER is triggered by PO box, street, city, country code or postal
                        // code. The following check uses country instead of country code, so the
                        // same component string can also appear on a second ADR line.
                        if (!string.IsNullOrEmpty(contact.OtherAddressPostOfficeBox) || !string.IsNullOrEmpty(contact.OtherAddressStreet) || !string.IsNullOrEmpty(contact.OtherAddressCity)
                               || !string.IsNullOrEmpty(contact.OtherAddressCountryCode) || !string.IsNullOrEmpty(contact.OtherAddressPostalCode))
                        {
                            vCard += System.Environment.NewLine + "ADR;OTHER;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;

                        }
                        if (!string.IsNullOrEmpty(contact.OtherAddressPostOfficeBox) || !string.IsNullOrEmpty(contact.OtherAddressStreet) || !string.IsNullOrEmpty(contact.OtherAddressCity)
                             || !string.IsNullOrEmpty(contact.OtherAddressCountry) || !string.IsNullOrEmpty(contact.OtherAddressPostalCode))
                        {
                            vCard += System.Environment.NewLine + "ADR;POSTAL;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }

                        // Personal and business home pages become URL lines marked HOME and WORK.
                        if (!string.IsNullOrEmpty(contact.PersonalHomePage))
                        {
                            Attributes = contact.PersonalHomePage.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "URL;HOME;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.BusinessHomePage))
                        {
                            Attributes = contact.BusinessHomePage.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "URL;WORK;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }


                        if (!string.IsNullOrEmpty(contact.Profession))
                        {
                            Attributes = contact.Profession.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "URL;ROLE;CHARSET=utf-8:" + Attributes;
                        }
                        // DateTime.MinValue marks an unset birthday. The date is written as year,
                        // then month and day each zero-padded to two digits. For example, 5 March
                        // 1980 gives "19800305".
                        if (contact.Birthday != DateTime.MinValue)
                        {
                            Attributes = contact.Birthday.Year.ToString() + (contact.Birthday.Month < 10  ? "0" + contact.Birthday.Month.ToString() : contact.Birthday.Month.ToString()) + (contact.Birthday.Day < 10 ? "0" + contact.Birthday.Day.ToString() : contact.Birthday.Day.ToString());
                            vCard += System.Environment.NewLine + "BDAY:" + Attributes;
                        }

                        // The anniversary uses the same unset sentinel and the same year-month-day
                        // format as the birthday, under an X-MS extension property.
                        if (contact.Anniversary != DateTime.MinValue)
                        {
                            Attributes = contact.Anniversary.Year.ToString() + (contact.Anniversary.Month < 10  ? "0" + contact.Anniversary.Month.ToString() : contact.Anniversary.Month.ToString()) + (contact.Anniversary.Day < 10 ? "0" + contact.Anniversary.Day.ToString() : contact.Anniversary.Day.ToString());
                            vCard += System.Environment.NewLine + "X-MS-ANNIVERSARY:" + Attributes;
                        }
                        // Email addresses are written in the order 3, 2, 1, and each line carries
                        // the PREF parameter.
                        if (!string.IsNullOrEmpty(contact.Email3Address))
                        {
                            Attributes = contact.Email3Address.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.Email2Address))
                        {
                            Attributes = contact.Email2Address.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.Email1Address))
                        {
                            Attributes = contact.Email1Address.ToString().TrimEnd('\0').Replace(";", "\\;") ;
                            vCard += System.Environment.NewLine + "EMAIL;PREF;INTERNET;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + Attributes;
                        }

                        if (!string.IsNullOrEmpty(contact.TelexNumber))
                        {
                            Attributes = contact.TelexNumber.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "EMAIL;TLX;CHARSET=utf-8:" + Attributes;
                        }
                        // The IM address and the four custom user fields go out as X-MS extension
                        // properties; User1 to User4 map to CUSTOM1 to CUSTOM4.
                        if (!string.IsNullOrEmpty(contact.IMAddress))
                        {
                            Attributes = contact.IMAddress.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-IMADDRESS;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.User1))
                        {
                            Attributes = contact.User1.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEXT;CUSTOM1;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.User2))
                        {
                            Attributes = contact.User2.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEXT;CUSTOM2;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.User3))
                        {
                            Attributes = contact.User3.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEXT;CUSTOM3;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.User4))
                        {
                            Attributes = contact.User4.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-TEXT;CUSTOM4;CHARSET=utf-8:" + Attributes;
                        }
                        // Only attachments flagged as the contact photo are used, and their bytes
                        // are Base64-encoded. A failure on one attachment is ignored so the
                        // remaining attachments and properties are still processed.
                        if ((contact.Attachments != null) && (contact.Attachments.Count > 0))
                        {
                            for (int index = 0; index < contact.Attachments.Count; index++)
                            {
                                try
                                {
                                    TORTEZA.SysMessagingItems.Attachment objAttachment = (TORTEZA.SysMessagingItems.Attachment)contact.Attachments[index];
                                    if ((objAttachment.AttachmentContactPhoto == true))
                                    {
                                        Attributes = "";
                                        Attributes = System.Convert.ToBase64String(objAttachment.AsArray);
                                        vCard += System.Environment.NewLine + "PHOTO;TYPE=JPEG;ENCODING=BASE64:" + System.Environment.NewLine + Attributes + System.Environment.NewLine;
                                        vCard += System.Environment.NewLine + "PHOTO;ENCODING=BASE64;TYPE=JPEG:" + System.Environment.NewLine + Attributes + System.Environment.NewLine;
                                    }
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                        // Manager, assistant and spouse names are written as X-MS extension
                        // properties, and the free/busy address as FBURL.
                        if (!string.IsNullOrEmpty(contact.ManagerName))
                        {
                            Attributes = contact.ManagerName.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-MANAGER;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.AssistantName))
                        {
                            Attributes = contact.AssistantName.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-ASSISTANT;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.Spouse))
                        {
                            Attributes = contact.Spouse.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "X-MS-SPOUSE;CHARSET=utf-8:" + Attributes;
                        }
                        if (!string.IsNullOrEmpty(contact.InternetFreeBusyAddress))
                        {
                            Attributes = contact.InternetFreeBusyAddress.ToString().TrimEnd('\0').Replace(";", "\\;");
                            vCard += System.Environment.NewLine + "FBURL;CHARSET=utf-8:" + Attributes;
                        }
                        // The card ends with END:VCARD and one extra newline, so a card appended
                        // later to the same file starts on its own line.
                        vCard += System.Environment.NewLine + "END:VCARD";
                        //////extraline is added so that more vcards can be added in same file
                        vCard += System.Environment.NewLine;
                                
                        // The parameter type chooses the output mode. CreateParamsEx appends to a
                        // shared file; plain CreateParams writes one file per contact.
                        if (p_objParams is CreateParamsEx)
                        {
                            #region all the contacts in a vcf file

                            CreateParamsEx objParams = (CreateParamsEx)p_objParams;
                            // The destination is switched to the parameters' m_DestinationPath
                            // only on the first item after a mailbox change. Later items of the
                            // same mailbox keep using it.
                            if (!m_FlagToSameFile)
                            {
                                m_FlagToSameFile = true;
                                m_DestinationFolderPath = objParams.m_DestinationPath;
                            }
                            // The sanitized name is written back into the caller's parameter
                            // object before the path is built.
                            p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                            SavevCard(Path.Combine(m_DestinationFolderPath, p_objParams.DestinationFileNameWithoutExtension + ".vcf"), vCard, true);
                            
                            #endregion

                        }
                        else
                        {
                            #region each contact in a seperate vcf file
                            p_objParams.DestinationFileNameWithoutExtension = RemoveInvalidCharsFromFileName(p_objParams.DestinationFileNameWithoutExtension);
                            // Per-item mode passes false, so SavevCard never overwrites an
                            // existing file and adds a "(n)" suffix instead.
                            SavevCard(Path.Combine(m_DestinationFolderPath, p_objParams.DestinationFileNameWithoutExtension + ".vcf"), vCard, false);
                            #endregion
                        }

                        // Reached only when SavevCard returns normally. A save error is rethrown
                        // by SavevCard, caught just below, and leaves flag false.
                        flag = true;
                        vCard = "";
                    }
                    catch (Exception ex)
                    {
                        MessageClass.m_ObjLogger.Error("Error while converting contact.");
                        MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.Message);
                    }
                }

                #endregion

                #region contact group

                else if (p_objParams.objGenericMsgItem is DistListItem)
                {
                    try
                    {
                        DistListItem group = p_objParams.objGenericMsgItem as DistListItem;
                        // A group with no members is logged and returns false without changing any
                        // folder-tracking state.
                        if ((group.Members != null) && (group.Members.Count > 0))
                        {

                            string vCard = "";
                            if (m_Folder == null || !(p_objFolder.m_objFolderID.m_strFolderID.Equals(m_Folder.m_objFolderID.m_strFolderID)))
                            {
                                m_FlagFolderCreated = false;
                                m_Folder = p_objFolder;
                            }
                            // In single-file mode a group needs no output directory of its own, so
                            // nothing is done here.
                            if (p_objParams is CreateParamsEx)
                            {
                            }
                            else
                            {
                                // In per-file mode the group's directory is always rebuilt from
                                // the root through CreateNewFolder; the parent-ID lookup used for
                                // contacts is not consulted here.
                                if (!m_FlagFolderCreated)
                                {
                                    m_FlagFolderCreated = true;
                                    m_Folder = p_objFolder;
                                    m_DestinationFolderPath = CreateNewFolder(p_objFolder, ref blContinue, ref Folders, ref FolderPath, p_objParams.ShortFolderPath);
                                    m_ExportFilePath.Add(p_objFolder.m_objFolderID.m_strFolderID, m_DestinationFolderPath);
                                }
                            }

                            // Each member becomes a separate minimal card. All of a group's cards
                            // are concatenated into one string and saved under the group's FileAs
                            // name.
                            foreach (DistListEntry objNode in group.Members)
                            {
                                vCard += "BEGIN:VCARD";
                                vCard += System.Environment.NewLine + "VERSION:2.1";
                                // The member name goes into the second N component. For example,
                                // "Jane Doe" gives ";Jane Doe;".
                                if (!string.IsNullOrEmpty(objNode.Name))
                                    vCard += System.Environment.NewLine + "N;ENCODING=QUOTED-PRINTABLE;CHARSET=utf-8:" + ";" + objNode.Name.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                                if (!string.IsNullOrEmpty(objNode.EmailID))
                                    vCard += System.Environment.NewLine + "EMAIL;PREF;INTERNET;CHARSET=utf-8:" + objNode.EmailID.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                                if (!string.IsNullOrEmpty(objNode.EntryID))
                                    vCard += System.Environment.NewLine + objNode.EntryID.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                                if (!string.IsNullOrEmpty(objNode.Type))
                                    vCard += System.Environment.NewLine + objNode.Type.ToString().TrimEnd('\0').Replace(";", "\\;") + ";";
                                vCard += System.Environment.NewLine + "END:VCARD";

                                //extraline is added so that more vcards can be added in same file
                                vCard += System.Environment.NewLine;
                            }

                            if (p_objParams is CreateParamsEx)
                            {
                                #region all the contacts in a vcf file

                                CreateParamsEx objParams = (CreateParamsEx)p_objParams;
                                if (!m_FlagToSameFile)
                                {
                                    m_FlagToSameFile = true;
                                    m_DestinationFolderPath = objParams.m_DestinationPath;
                                }

                                // In single-file mode the group's FileAs name is passed as the
                                // file name, but SavevCard may still append the cards to the file
                                // already in use for that directory.
                                SavevCard(Path.Combine(m_DestinationFolderPath, RemoveInvalidCharsFromFileName(group.FileAs) + ".vcf"), vCard, true);
                                

                                #endregion

                            }
                            else
                            {
                                #region each contact in a seperate vcf file

                                // In per-file mode an existing file of the same name is kept, and
                                // the group's cards go to the next free "(n)" name.
                                SavevCard(Path.Combine(m_DestinationFolderPath, RemoveInvalidCharsFromFileName(group.FileAs) + ".vcf"), vCard, false);
                                
                                #endregion

                            }

                            flag = true;

                        }
                        else
                        {
                            flag = false;
                            MessageClass.m_ObjLogger.Error("No members in the group contact.");
                        }

                    }
                    catch (Exception ex)
                    {
                        MessageClass.m_ObjLogger.Error("Error while converting contact.");
                        MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.Message);
                    }
                }
                #endregion

                else
                {
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                flag = false;
                MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.Message);
                MessageClass.m_ObjLogger.Error("vCardWriter=>AddItem=>" + ex.StackTrace);
            }
            finally
            {
                // Clearing these locals only drops references; nothing outside the method sees
                // them.
                Folders = null;
                FolderPath = null;
            }

            return flag;
        }
        /// <summary>
        /// This method is used to add symbols to the details of address.
        /// </summary>
        /// <param name="address">Address text in which line breaks are marked.</param>
        private void AddVCardSymbolsForAddress(ref string address)
        {
            // Each line feed becomes "=0A=" plus a line feed. In quoted-printable this is an
            // encoded line break followed by a soft line break, so the label keeps its lines while
            // the property value continues. For example, "1 Main\nTown" becomes "1
            // Main=0A=\nTown".
            address = address.Replace("\n", "=0A=\n");
        }
        /// <summary>
        /// This method is used for saving vcard data in file.
        /// </summary>
        /// <param name="p_DestinationbPath">file name with path which is being exported and required to save.</param>
        /// <param name="f_strVCardData">string of vcard which is saving.</param>
        /// <param name="p_AllContactInSingleVcf">stores the flag wheather all the vcards will be saved in sigle vcf.</param>
        private void SavevCard(string p_DestinationbPath, string f_strVCardData, bool p_AllContactInSingleVcf)
        {
            FileStream fileStream = null;
            BinaryWriter binaryWriter = null;

            try
            {
                // Paths longer than 254 characters are shortened by cutting the excess from the
                // end of the file name. For example, a 260-character path ending in
                // "ContactName.vcf" has an excess of 6, so the name becomes "Conta.vcf".
                if (p_DestinationbPath.Length > 254)
                {
                    int lengthDifference = p_DestinationbPath.Length - 254;
                    try
                    {
                        string extension = Path.GetExtension(p_DestinationbPath);
                        string actualFileName = Path.GetFileNameWithoutExtension(p_DestinationbPath);
                        // The directory part is found by deleting the text from the last directory
                        // separator onward.
                        string stringpath = p_DestinationbPath.Replace(p_DestinationbPath.Substring(p_DestinationbPath.LastIndexOf(Path.DirectorySeparatorChar)), "");
                        if (actualFileName.Length > lengthDifference)
                        {
                            actualFileName = actualFileName.Substring(0, (actualFileName.Length - lengthDifference));

                            p_DestinationbPath = Path.Combine(stringpath, actualFileName + extension);

                        }
                        else
                        {
                            // If the file name is too short to absorb the excess, the full name is
                            // kept and the file is placed directly in the root folder instead.
                            p_DestinationbPath = Path.Combine(m_ShortFilePath, actualFileName + extension);
                        }
                    }
                    catch
                    {
                    }
                }

                // Single-file mode. The directory is created if needed, and cards are appended
                // rather than written to new files.
                if (p_AllContactInSingleVcf)
                {
                    
                    string _saveFileToFolderPath = Path.GetDirectoryName(p_DestinationbPath);
                    
                    if (!Directory.Exists(_saveFileToFolderPath))
                    {
                        Directory.CreateDirectory(_saveFileToFolderPath);
                    }
                    // While the remembered single file is in the same directory, every card is
                    // appended to it, whatever name was requested. For example, if contact A
                    // creates A.vcf, contact B in the same directory is appended to A.vcf.
                    if (m_SingleVcfPath != null && Path.GetDirectoryName(m_SingleVcfPath) == _saveFileToFolderPath)
                    {
                        string vcfName = m_SingleVcfPath;
                        using (StreamWriter w = File.AppendText(vcfName))
                        {
                            w.WriteLine(f_strVCardData);
                        }
                    }
                    else
                    {
                        // A new directory starts a new shared file. If a file with that name
                        // already exists there, it is appended to rather than replaced.
                        m_SingleVcfPath = p_DestinationbPath;
                        if (!File.Exists(p_DestinationbPath))
                        {
                            // Writing the raw byte array from Encoding.UTF8.GetBytes adds no
                            // byte-order mark. Cards appended later go through WriteLine, which
                            // adds one more line break after each card.
                            fileStream = File.Create(p_DestinationbPath);
                            binaryWriter = new BinaryWriter(fileStream, System.Text.Encoding.UTF8);
                            binaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(f_strVCardData));
                        }
                        else
                        {
                            using (StreamWriter w = File.AppendText(p_DestinationbPath))
                            {
                                w.WriteLine(f_strVCardData);
                            }
                        }
                    }

                }
                else
                {
                    // Per-item mode never overwrites a file. The counter keeps increasing until
                    // the name is free; for example, if Jane.vcf and Jane(1).vcf exist, the card
                    // goes to Jane(2).vcf.
                    if (File.Exists(p_DestinationbPath))
                    {
                        int counter = 0;
                        string fileNameOnly = p_DestinationbPath;
                        string extension = Path.GetExtension(p_DestinationbPath);
                        // From here on, p_DestinationbPath holds only the base file name, which is
                        // used to build each numbered candidate.
                        p_DestinationbPath = Path.GetFileNameWithoutExtension(fileNameOnly);
                        string Directoryname = Path.GetDirectoryName(fileNameOnly);
                        while (File.Exists(fileNameOnly))
                        {
                            fileNameOnly = Path.Combine(Directoryname, p_DestinationbPath + "(" + (++counter) + ")" + extension);
                        }

                        fileStream = File.Create(fileNameOnly);
                        binaryWriter = new BinaryWriter(fileStream, System.Text.Encoding.UTF8);
                        binaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(f_strVCardData));

                    }
                    else
                    {
                        fileStream = File.Create(p_DestinationbPath);
                        binaryWriter = new BinaryWriter(fileStream, System.Text.Encoding.UTF8);
                        binaryWriter.Write(System.Text.Encoding.UTF8.GetBytes(f_strVCardData));
                    }
                }
            }
            catch (Exception ex)
            {
                MessageClass.m_ObjLogger.Error("vCardWriter=>SavevCard=>" + ex.Message);
                MessageClass.m_ObjLogger.Error("vCardWriter=>SavevCard=>" + ex.StackTrace);
                // The exception is logged and rethrown, so AddItem sees the failure and returns
                // false for that item.
                throw;
            }
            finally
            {
                // The writer is closed before the stream. Closing a BinaryWriter also closes its
                // stream, and closing a FileStream again has no effect.
                if (binaryWriter != null)
                {
                    binaryWriter.Close();
                    binaryWriter = null;
                }
                if (fileStream != null)
                {
                    fileStream.Close();
                    fileStream = null;
                }
            }
        }
        /// <summary>
        /// Provides the GUID value identifying this writer.
        /// </summary>
        public Guid GetWriterID()
        {
            // The GUID is assigned once in the constructor, so it stays the same for the whole
            // life of this instance.
            return m_guid;
        }

        /// <summary>
        /// Events which need to raise the parent of the current class instance.
        /// </summary>
        public void RaiseOnExportDriveFull()
        {
            // Each Raise method checks for subscribers first, so with no handlers attached the
            // call does nothing.
            if (OnExportDriveFull != null)
                OnExportDriveFull();
        }
        /// <summary>
        /// Events which need to raise the parent  of the current class instance.
        /// </summary>
        public void RaiseOnExportFailure(ItemInfo p_Info)
        {
            if (OnExportFailure != null)
                OnExportFailure(p_Info);
        }
        /// <summary>
        /// Events which need to raise the parent of the current class instance.
        /// </summary>
        public void RaiseOnExportSuccess(ItemInfo p_Info)
        {
            if (OnExportSuccess != null)
                OnExportSuccess(p_Info);
        }
        /// <summary>
        /// Releasing the resources.
        /// </summary>
        public void Release()
        {
            // Only the folder-path map is released; the other tracking fields keep their values.
            if (m_ExportFilePath != null)
            {
                m_ExportFilePath = null;
            }
        }

        #endregion

        #region Events


        public event ExportDriveFull OnExportDriveFull;
        public event ExportFailure OnExportFailure;
        public event ExportSuccess OnExportSuccess;

        /// <summary>
        /// The property only stores and returns the flag; no logic in this class branches on its
        /// value.
        /// </summary>
        public bool DiskFullContinue
        {
            get
            {
                return m_blDiskFullContinue;
            }
            set
            {
                m_blDiskFullContinue = value;
            }
        }
        internal bool m_blDiskFullContinue = false;
        /// <summary>
        /// Forwards the export-file information to subscribers of the file-name-changed event, if
        /// there are any.
        /// </summary>
        public void RaiseOnFileNameChanged(ExportFileInfo p_objEptFileInfo)
        {
            if (onExportFileNameChanged != null)
                onExportFileNameChanged(p_objEptFileInfo);
        }
        public event ExportFileNameChanged onExportFileNameChanged;

        #endregion
    }
}
