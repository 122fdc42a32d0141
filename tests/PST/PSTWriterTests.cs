/*
 * Runs the PST writer plug-in end to end: CreateWriter loads it through WriterManager with a path
 * and size limit, each test adds folders and items through IWriter, calls Release, then reads the
 * store file back as UTF-8 text and looks for lines in its FOLDER and ITEM blocks. Every test
 * instance owns a temporary directory, created in the constructor and deleted in Dispose, which
 * also holds the EML and ICS inputs. Each item has its IPM class type set by hand, and Block finds
 * an item's text by the class name the writer prints.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using TORTEZA.SysMessagingItems;
using TORTEZA.Writer;
using TORTEZA.Writer.SysWriterCommon;
using Xunit;

namespace Office365Export.Tests.PST
{
    /// <summary>The PST writer plug-in loaded by TORTEZA.WriterManager from bin/, as the writer XML list names it.</summary>
    public class PSTWriterTests : IDisposable
    {
        /// <summary>
        /// A new GUID per instance, and xUnit makes one instance per test, so tests never share
        /// files.
        /// </summary>
        private readonly string m_strDir = Path.Combine(Path.GetTempPath(), "pstw-" + Guid.NewGuid().ToString("N"));

        private static readonly string BIN = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));

        static PSTWriterTests()
        {
            // the plug-in's own libraries (Redemption, MimeKit) sit beside it in bin/, as beside the program
            AppDomain.CurrentDomain.AssemblyResolve += (sender, args) =>
            {
                // Only the simple assembly name is used, so any requested version maps to the
                // single DLL in bin.
                string strFile = Path.Combine(BIN, new System.Reflection.AssemblyName(args.Name).Name + ".dll");
                return File.Exists(strFile) ? System.Reflection.Assembly.LoadFrom(strFile) : null;
            };
        }

        public PSTWriterTests() { Directory.CreateDirectory(m_strDir); }

        private string m_strOutside; // on Linux "dir\\name.pst" is a file beside dir

        /// <summary>
        /// The recursive delete clears the store and inputs; any exception is swallowed so cleanup
        /// never fails a test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(m_strDir, true); if (m_strOutside != null) File.Delete(m_strOutside); } catch (Exception) { } }

        /// <summary>Like AppManager.InitializeWriter: CreateWriterParams, then the factory and dll from the PST entry of the writer list.</summary>
        private static IWriter CreateWriter(string p_strPath, long p_lSizeLimit)
        {
            string strBin = BIN;
            string strList = Path.Combine(strBin, "XML", "WriterList.xml");
            // When bin has no list, the copy in the source tree beside bin is used.
            if (!File.Exists(strList))
                strList = Path.Combine(strBin, "..", "src", "Office365Export", "XML", "WriterList.xml");
            XmlDocument objXml = new XmlDocument();
            objXml.Load(strList);
            // First throws if no Writer element is named pst in any letter case.
            XmlNode objNode = objXml.GetElementsByTagName("Writer").Cast<XmlNode>().First(n => n.Attributes["Name"].Value.ToLower() == "pst");
            CreateWriterParams objParams = new CreateWriterParams { p_strPath = p_strPath, objMode = Mode.Normal, SizeLimit = p_lSizeLimit };
            return (IWriter)new TORTEZA.WriterManager.WriterManager().GetWriter(Path.Combine(strBin, objNode.Attributes["Dll"].Value),
                objNode.Attributes["ClassName"].Value, new object[] { objParams });
        }

        private static Folder MakeFolder(string p_strPath, FolderType p_eType)
        {
            // The display name is the text after the last backslash, "\\Inbox\\Projects" giving
            // "Projects"; with no backslash LastIndexOf is -1 and the whole path is used.
            return new Folder(new FolderID("O365", "user@contoso.com", p_strPath), "user@contoso.com", null, p_strPath.Substring(p_strPath.LastIndexOf('\\') + 1))
            { m_folderPath = p_strPath, m_FolderType = p_eType };
        }

        private string WriteFile(string p_strName, string p_strText)
        {
            string strPath = Path.Combine(m_strDir, p_strName);
            // Inputs are written with CRLF line ends, the form MIME and iCalendar text uses.
            File.WriteAllText(strPath, p_strText.Replace("\n", "\r\n"));
            return strPath;
        }

        private Mail MakeMail(string p_strSubject)
        {
            Mail objMail = new Mail { Subject = p_strSubject, To = "Bob <bob@contoso.com>", SenderName = "Alice", SenderEmailAddress = "alice@contoso.com" };
            objMail.m_objIPMClassType = IPMClassType.ipmMail;
            // Every call rewrites the same mail.eml, so a mail must be added before the next
            // MakeMail call replaces its file; its one attachment body is "Q1=42", 5 bytes.
            objMail.m_strEMLFilePath = WriteFile("mail.eml", "From: Alice <alice@contoso.com>\nTo: Bob <bob@contoso.com>\nSubject: " + p_strSubject +
                "\nDate: Mon, 07 Dec 2026 10:00:00 +0000\nMIME-Version: 1.0\nContent-Type: multipart/mixed; boundary=\"b1\"\n\n--b1\nContent-Type: text/plain\n\nFigures attached.\n" +
                "--b1\nContent-Type: text/plain; name=\"figures.txt\"\nContent-Disposition: attachment; filename=\"figures.txt\"\n\nQ1=42\n--b1--\n");
            return objMail;
        }

        private static string StoreText(string p_strPath) { return File.ReadAllText(p_strPath, Encoding.UTF8); }

        /// <summary>The ITEM block of the first saved item of the class (the last block for that number counts).</summary>
        private static string Block(string p_strStore, string p_strClass)
        {
            // Finds the header line "ITEM n <class> in <folder>"; the spaces around the class keep
            // a longer class name from matching.
            int iStart = p_strStore.IndexOf(" " + p_strClass + " in ", StringComparison.Ordinal);
            Assert.True(iStart > 0, p_strClass + " not in the store");
            // Steps back to the start of that header line; the +1 skips the newline, and with no
            // earlier "\nITEM " the -1 becomes 0.
            iStart = p_strStore.LastIndexOf("\nITEM ", iStart, StringComparison.Ordinal) + 1;
            // The block runs through the newline before "END ITEM", so that closing line is left
            // out.
            return p_strStore.Substring(iStart, p_strStore.IndexOf("\nEND ITEM", iStart, StringComparison.Ordinal) + 1 - iStart);
        }

        [Fact]
        public void Run_WritesFoldersAndEachItemKind()
        {
            string strPst = Path.Combine(m_strDir, "user@contoso.com.pst");
            // 51539607552 bytes is 48 GiB, far above what these items reach, so everything stays
            // in one file.
            IWriter objWriter = CreateWriter(strPst, 51539607552L);
            Assert.NotNull(objWriter);
            // The store file exists as soon as the writer is created, before any item.
            Assert.True(File.Exists(strPst));
            int iFailed = 0;
            // Export failures only raise this event, so they are counted and asserted zero once
            // Release returns.
            objWriter.OnExportFailure += info => iFailed++;

            Folder objProjects = MakeFolder("\\Inbox\\Projects", FolderType.Inbox);
            Folder objTeam = MakeFolder("\\Calendar\\Team", FolderType.Calendar);
            Assert.True(objWriter.AddFolder(objProjects));
            Assert.True(objWriter.AddFolder(objTeam));

            ContactItem objContact = new ContactItem { FirstName = "Ada", LastName = "Lovelace", FullName = "Ada Lovelace", Email1Address = "ada@contoso.com", CompanyName = "Engines Ltd" };
            objContact.m_objIPMClassType = IPMClassType.ipmContact;
            DistListItem objList = new DistListItem { DLName = "Team", Subject = "Team" };
            objList.m_objIPMClassType = IPMClassType.ipmDistList;
            objList.Members.Add(new DistListEntry { Name = "Ada", EmailID = "ada@contoso.com", Type = "SMTP" });
            objList.Members.Add(new DistListEntry { Name = "Bob", EmailID = "bob@contoso.com", Type = "SMTP" });
            AppointmentItem objAppt = new AppointmentItem { Subject = "Stand-up" };
            objAppt.m_objIPMClassType = IPMClassType.ipmAppointment;
            // The appointment object carries only a subject; the location, start and weekly rule
            // checked later all come from this ICS file.
            objAppt.ICSPath = WriteFile("standup.ics", "BEGIN:VCALENDAR\nVERSION:2.0\nBEGIN:VEVENT\nUID:abc-1\nSUMMARY:Stand-up\nLOCATION:Room 4\n" +
                "DTSTART:20261207T090000\nDTEND:20261207T091500\nRRULE:FREQ=WEEKLY;BYDAY=MO,WE;INTERVAL=1\nEND:VEVENT\nEND:VCALENDAR\n");
            TaskItem objTask = new TaskItem { Subject = "File taxes", Body = "Before April", IsRecurring = true, StartDate = new DateTime(2026, 12, 7), DueDate = new DateTime(2026, 12, 11) };
            objTask.m_objIPMClassType = IPMClassType.ipmTask;
            // WeekDaysInNumber is a bit mask; 2 | 32 = 34, and the store is expected to list it as
            // Monday,Friday.
            objTask.ObjectRecurrence = new Recurrence { RecurrencePattern = RecType.Weekly, RecurrenceStartDate = new DateTime(2026, 12, 7),
                WeeklyRecurrence = new Weekly { Interval = 2, WeekDaysInNumber = 2 | 32, NoEndDate = true } };
            // Set directly rather than through WriteFile, so the bytes stay "a,b\n1,2\n", 8 in
            // all.
            objTask.Attachments.Add(new TORTEZA.SysMessagingItems.Attachment { FileName = "receipts.csv", AsArray = Encoding.UTF8.GetBytes("a,b\n1,2\n") });
            TaskItem objDated = new TaskItem { Subject = "Water plants", IsRecurring = true, StartDate = new DateTime(2026, 12, 7), DueDate = new DateTime(2026, 12, 7) };
            objDated.m_objIPMClassType = IPMClassType.ipmTask;
            objDated.ObjectRecurrence = new Recurrence { RecurrencePattern = RecType.Daily, RecurrenceStartDate = new DateTime(2026, 12, 7),
                RecurrenceEndDate = new DateTime(2026, 12, 20), DailyRecurrence = new Daily { Interval = 1, EndBy = true } };
            NoteItem objNote = new NoteItem { Subject = "Call back", Body = "Call back Bob", Color = 3 };
            objNote.m_objIPMClassType = IPMClassType.IPM_CLASSCONST_NOTE;
            JournalItem objJournal = new JournalItem { Subject = "Phone call with Bob", Type = "Phone call", Start = new DateTime(2026, 12, 7, 14, 0, 0), Duration = 20 };
            objJournal.m_objIPMClassType = IPMClassType.IPM_CLASSCONST_JOURNAL;

            Assert.True(objWriter.AddItem(objProjects, new CreateParams { objGenericMsgItem = MakeMail("Quarterly report") }));
            // These folders were never passed to AddFolder and each call makes a new Folder
            // object; AddItem must still return true.
            Assert.True(objWriter.AddItem(MakeFolder("\\Contacts", FolderType.Contacts), new CreateParams { objGenericMsgItem = objContact }));
            Assert.True(objWriter.AddItem(MakeFolder("\\Contacts", FolderType.Contacts), new CreateParams { objGenericMsgItem = objList }));
            Assert.True(objWriter.AddItem(objTeam, new CreateParams { objGenericMsgItem = objAppt }));
            Assert.True(objWriter.AddItem(MakeFolder("\\Tasks", FolderType.Tasks), new CreateParams { objGenericMsgItem = objTask }));
            Assert.True(objWriter.AddItem(MakeFolder("\\Tasks", FolderType.Tasks), new CreateParams { objGenericMsgItem = objDated }));
            Assert.True(objWriter.AddItem(MakeFolder("\\Notes", FolderType.Notes), new CreateParams { objGenericMsgItem = objNote }));
            Assert.True(objWriter.AddItem(MakeFolder("\\Journal", FolderType.Journal), new CreateParams { objGenericMsgItem = objJournal }));
            // The store and the failure count are checked only after Release.
            objWriter.Release();
            Assert.Equal(0, iFailed);

            string strStore = StoreText(strPst);
            Assert.Contains("FOLDER \\Inbox\\Projects | IPF.Note\n", strStore);
            Assert.Contains("FOLDER \\Calendar\\Team | IPF.Appointment\n", strStore);
            string strMail = Block(strStore, "IPM.Note");
            Assert.Contains(" in \\Inbox\\Projects\n", strMail);
            Assert.Contains("  Subject: Quarterly report\n", strMail);
            Assert.Contains("  SenderEmailAddress: alice@contoso.com\n", strMail);
            // 5 bytes is the length of the attachment body "Q1=42"; the line break after it
            // belongs to the MIME boundary.
            Assert.Contains("  Attachment 1: figures.txt | figures.txt | 5 bytes", strMail);
            Assert.Contains("Data: " + Convert.ToBase64String(Encoding.ASCII.GetBytes("Q1=42")), strMail);
            string strContact = Block(strStore, "IPM.Contact");
            Assert.Contains("  FirstName: Ada\n", strContact);
            Assert.Contains("  Email1Address: ada@contoso.com\n", strContact);
            string strList = Block(strStore, "IPM.DistList");
            // The second list member is expected as recipient 2.
            Assert.Contains("Recipient 2: To Bob <bob@contoso.com> SMTP\n", strList);
            string strAppt = Block(strStore, "IPM.Appointment");
            Assert.Contains(" in \\Calendar\\Team\n", strAppt);
            Assert.Contains("  Location: Room 4\n", strAppt);
            Assert.Contains("  Start: 2026-12-07 09:00:00\n", strAppt);
            Assert.Contains("  Recurrence: Weekly every 1 on Monday,Wednesday", strAppt);
            string strTask = Block(strStore, "IPM.Task");
            Assert.Contains("  Subject: File taxes\n", strTask);
            Assert.Contains("  Recurrence: Weekly every 2 on Monday,Friday from 2026-12-07 no end", strTask);
            Assert.Contains("  Attachment 1: receipts.csv | receipts.csv | 8 bytes", strTask);
            // Searched in the whole store because Block returns the first IPM.Task block, the
            // first task; this line belongs to the second.
            Assert.Contains("  Recurrence: Daily every 1 from 2026-12-07 until 2026-12-20 (olByEndDate)\n", strStore);
            Assert.Contains("  Subject: Call back\n", Block(strStore, "IPM.StickyNote"));
            // Color 3 is expected to be printed as olYellow.
            Assert.Contains("  Color: olYellow\n", Block(strStore, "IPM.StickyNote"));
            // Journal items are expected under the class IPM.Activity.
            string strJournal = Block(strStore, "IPM.Activity");
            Assert.Contains("  Type: Phone call\n", strJournal);
            Assert.Contains("  Duration: 20\n", strJournal);
        }

        [Fact]
        public void SmallSizeLimit_StartsSecondFileNamedByTheWriter()
        {
            string strPst = Path.Combine(m_strDir, "export.pst");
            // A limit of 1,000,000 bytes, which the second mail's Size alone reaches.
            IWriter objWriter = CreateWriter(strPst, 1000000);
            string strChanged = null;
            // Keeps the name reported when the writer moves to a new file.
            objWriter.onExportFileNameChanged += info => strChanged = info.ChangedFileName;
            Folder objInbox = MakeFolder("\\Inbox", FolderType.Inbox);
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = MakeMail("First") }));
            Mail objSecond = MakeMail("Second");
            objSecond.Size = 1000000; // the file's length plus the item's size reaches the limit
            // With the limit reached the second mail goes into the new file, where numbering
            // starts again at item 1.
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = objSecond }));
            objWriter.Release();

            // The new name adds " (1)" before the extension, in the same folder.
            string strSecond = Path.Combine(m_strDir, "export (1).pst");
            Assert.Equal(strSecond, strChanged);
            Assert.Contains("Subject: First\n", StoreText(strPst));
            Assert.DoesNotContain("Subject: Second\n", StoreText(strPst));
            Assert.Contains("ITEM 1 IPM.Note in \\Inbox\n  Subject: Second\n", StoreText(strSecond));
        }

        [Fact]
        public void Rules_PathAsGiven_FolderReused_Fallbacks()
        {
            // AppManager joins the destination and the name with "\\": the file is made at exactly that path
            string strPst = m_strOutside = m_strDir + "\\mailbox.pst";
            // The existence check uses this exact string, not a normalized path.
            IWriter objWriter = CreateWriter(strPst, 51539607552L);
            Assert.True(File.Exists(strPst));
            // a folder that exists is reused, not made twice
            Folder objInbox = MakeFolder("\\Inbox", FolderType.Inbox);
            Assert.True(objWriter.AddFolder(objInbox));
            // without its EML file a mail is built from the item's own values
            Mail objMail = MakeMail("No EML");
            // Points at a file that was never written.
            objMail.m_strEMLFilePath = Path.Combine(m_strDir, "missing.eml");
            Assert.True(objWriter.AddItem(objInbox, new CreateParams { objGenericMsgItem = objMail }));
            // an ICS file that cannot be read falls back to the appointment's own values
            AppointmentItem objAppt = new AppointmentItem { Subject = "Review", Start = new DateTime(2026, 12, 8, 11, 0, 0), End = new DateTime(2026, 12, 8, 12, 0, 0) };
            objAppt.m_objIPMClassType = IPMClassType.ipmAppointment;
            // The calendar has no VEVENT, so nothing can be read from it.
            objAppt.ICSPath = WriteFile("broken.ics", "BEGIN:VCALENDAR\nEND:VCALENDAR\n");
            Assert.True(objWriter.AddItem(MakeFolder("\\Calendar", FolderType.Calendar), new CreateParams { objGenericMsgItem = objAppt }));
            objWriter.Release();

            string strStore = StoreText(strPst);
            // The " |" suffix matches only the Inbox's own line, not subfolder lines; exactly one
            // is allowed.
            Assert.Single(strStore.Split('\n'), l => l.StartsWith("FOLDER \\Inbox |"));
            // With no EML to read, To comes from the value MakeMail set on the Mail object.
            Assert.Contains("  To: Bob <bob@contoso.com>\n", Block(strStore, "IPM.Note"));
            // Start comes from the appointment's own Start property.
            Assert.Contains("  Start: 2026-12-08 11:00:00\n", Block(strStore, "IPM.Appointment"));
        }
    }
}
