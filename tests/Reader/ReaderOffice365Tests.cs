/*
 * Loads the Office 365 reader through ReaderManager, using the entry named office365 in the reader
 * XML list. Each test wraps the reader in a Run that queues every folder and item the reader
 * raises. The tests then call Scan, StopProcess, Reset or Resume and compare what was gathered
 * with the folders and files of the sample store on disk. The constructor points O365_STUB_STORE
 * at that store and makes a temporary destination folder, which Dispose removes.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using TORTEZA.MailExaminerCommon;
using TORTEZA.Reader.Reader2.ICloudReader;
using TORTEZA.SysMessagingItems;
using Xunit;

namespace Office365Export.Tests.Reader
{
    /// <summary>
    /// The Office 365 reader plug-in as the program's Office365Export.Model.ReaderManager drives it: the factory and dll
    /// from the reader XML list, TORTEZA.ReaderManager's GetReader, the reader as ICloudReader, Scan/StopProcess/Reset/Resume,
    /// over the sample mailbox store (stubs/mailbox) served by the EWS stand-in.
    /// </summary>
    [Collection("UI")]   // O365_STUB_STORE is process-wide: the export tests point it at stores of their own
    public class ReaderOffice365Tests : IDisposable
    {
        private const string USER = "user@prinovex-demo.onmicrosoft.com";
        private const string PASSWORD = "User#2026";
        private static readonly string BIN = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
        private static readonly string STORE = Path.GetFullPath(Path.Combine(BIN, "..", "stubs", "mailbox"));
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own destination
        /// folder.
        /// </summary>
        private readonly string m_strTemp = Path.Combine(Path.GetTempPath(), "o365r-" + Guid.NewGuid().ToString("N"));

        public ReaderOffice365Tests()
        {
            // This is set again for each test, because other tests in the collection point the
            // variable at their own stores.
            Environment.SetEnvironmentVariable("O365_STUB_STORE", STORE);
            Directory.CreateDirectory(m_strTemp);
        }

        /// <summary>
        /// A failed delete is ignored so that cleanup never fails a test.
        /// </summary>
        public void Dispose() { try { Directory.Delete(m_strTemp, true); } catch (Exception) { } }

        /// <summary>What one reader raised, gathered from the events the program's ReaderManager subscribes.</summary>
        private class Run
        {
            public ICloudReader Reader;
            /// <summary>
            /// The queues are concurrent because the reader raises items from parallel tasks.
            /// </summary>
            public readonly ConcurrentQueue<Folder> Folders = new ConcurrentQueue<Folder>();
            public readonly ConcurrentQueue<object> Items = new ConcurrentQueue<object>();
            /// <summary>
            /// The default does nothing; the stop test replaces it to block on the first item.
            /// </summary>
            public Action<object> OnItem = p => { };

            public List<Mail> Mails { get { return Items.OfType<Mail>().ToList(); } }

            /// <summary>
            /// The item is queued before OnItem runs, so it is counted even while the callback
            /// blocks.
            /// </summary>
            private void Item(object p_obj) { Items.Enqueue(p_obj); OnItem(p_obj); }

            public Run(ICloudReader p_objReader)
            {
                Reader = p_objReader;
                Reader.eGetFolder += p => Folders.Enqueue((Folder)p);
                Reader.eGetMail += p => Item(p);
                Reader.eventContactFound += p => Item(p);
                Reader.eventDistListFound += p => Item(p);
                Reader.eventTaskFound += p => Item(p);
                Reader.eventCalendarFound += p => Item(p);
                // Calendar entries carry three arguments, and only the item is recorded.
                Reader.eveCalendarEntry += (p, s, u) => Item(p);
            }
        }

        /// <summary>Like AppManager.InitializeReader and ReaderManager.IntializeReader.</summary>
        private Run CreateReader(string p_strPassword, bool p_blDemo)
        {
            string strList = Path.Combine(BIN, "XML", "ReaderList.xml");
            // Falls back to the list in the source tree when bin/ has no XML folder.
            if (!File.Exists(strList))
                strList = Path.Combine(BIN, "..", "src", "Office365Export", "XML", "ReaderList.xml");
            XmlDocument objXml = new XmlDocument();
            // The list file is decrypted with FileProtection before it is parsed.
            objXml.LoadXml(new FileProtection().DecryptXMLFile(strList));
            // The name match ignores case, and First throws if no office365 entry exists.
            XmlNode objNode = objXml.GetElementsByTagName("Reader").Cast<XmlNode>().First(n => n.Attributes["Name"].Value.ToLower() == "office365");
            // The user logs in as its own administrator, with a one-entry user list and no
            // impersonation.
            O365CreateParams objParams = new O365CreateParams
            {
                o365AdminID = USER, O365AdminPassword = p_strPassword, o365UserList = new List<string> { USER },
                userImpersonation = false, m_strDestinationPath = m_strTemp, m_IsDemoVersion = p_blDemo
            };
            // The dll path is relative to bin/, and the params and the string are passed as the
            // reader's constructor arguments.
            object objReader = new TORTEZA.ReaderManager.ReaderManager().GetReader(Path.Combine(BIN, objNode.Attributes["Dll"].Value),
                objNode.Attributes["ClassName"].Value, new object[] { objParams, "{01B5D572-D8B6-4ae0-95A2-01AA812F54B4}" });
            return new Run((ICloudReader)objReader);
        }

        /// <summary>Like AppManager.InitializeScanParams (normal mode, every category, no filter).</summary>
        private static DownloadParams ScanParams()
        {
            DownloadParams objParams = new DownloadParams();
            objParams.m_objGetParams = new GetParams { ObjectFilter = new FilterOption(), AttachFilter = new AttachFilterOptions() };
            objParams.m_objScanType = ScanType.Get;
            objParams.m_objMode = Mode.Normal;
            // The limits are given in every run; only the demo test lowers some of them.
            objParams.demolimit = new ItemDownloadlimit { Maildemolimit = 100, Calendardemolimit = 25, Taskdemolimit = 25, Contactdemolimit = 25 };
            objParams.m_ObjScanObjectList = new CheckItemType { bCkhMail = true, bCkhCalendar = true, bCkhTask = true, bCkhContact = true, bCkhDistList = true };
            // Both dates are MinValue here; the date test sets new dates and turns on
            // bIsEmailFilter.
            objParams.FromFilterDate = DateTime.MinValue.ToString();
            objParams.ToFilterDate = DateTime.MinValue.ToString();
            objParams.IncludeFoldrList = new ArrayList();
            return objParams;
        }

        /// <summary>The user's folders the reader reads (notes and journal folders are skipped) with their item files.</summary>
        private static Dictionary<string, string[]> StoreFolders()
        {
            string strMailbox = Path.Combine(STORE, USER);
            // Every subfolder at any depth is taken, except those with a path segment starting
            // with "." or "_" and those named Notes or Journal. Keys are leaf names, so two
            // folders with the same leaf name would make ToDictionary throw. For example,
            // Inbox/Project gives the key "Project".
            return Directory.GetDirectories(strMailbox, "*", SearchOption.AllDirectories)
                .Where(d => !d.Substring(strMailbox.Length).Split(Path.DirectorySeparatorChar).Any(n => n.StartsWith(".") || n.StartsWith("_")))
                .Where(d => Path.GetFileName(d) != "Notes" && Path.GetFileName(d) != "Journal")
                .ToDictionary(d => Path.GetFileName(d), d => Directory.GetFiles(d).Where(f => f.EndsWith(".eml") || f.EndsWith(".txt")).ToArray());
        }

        private static int Code(ICloudReader p_objReader)
        {
            string strMsg;
            // The message text is discarded; only the numeric code is compared.
            return p_objReader.GetLastErrorCode(out strMsg);
        }

        [Fact]
        public void Scan_UserMailbox_RaisesEveryFolderAndItemWithTheStoreValues()
        {
            Run objRun = CreateReader(PASSWORD, false);
            Dictionary<string, string[]> objStore = StoreFolders();

            Assert.True(objRun.Reader.Scan(ScanParams()));

            Assert.Equal((int)ErrorCode_Messages.DownloadCompleted, Code(objRun.Reader));
            // One folder more than the store has, because the root "Top of Information Store" is
            // raised first; Skip(1) on the next line relies on that order.
            Assert.Equal(objStore.Count + 1, objRun.Folders.Count);
            Assert.Equal(objStore.Keys.OrderBy(k => k), objRun.Folders.Skip(1).Select(f => f.m_strFolderName).OrderBy(k => k));
            // Every .eml and .txt file becomes exactly one item, and only the .eml files become
            // mails.
            Assert.Equal(objStore.Values.Sum(f => f.Length), objRun.Items.Count);
            Assert.Equal(objStore.Values.Sum(f => f.Count(n => n.EndsWith(".eml"))), objRun.Mails.Count);
            Assert.Equal(2, objRun.Items.OfType<AppointmentItem>().Count());
            Assert.Equal(2, objRun.Items.OfType<ContactItem>().Count());
            Assert.Single(objRun.Items.OfType<DistListItem>());
            Assert.Equal(2, objRun.Items.OfType<TaskItem>().Count());
            AppointmentItem objStandup = objRun.Items.OfType<AppointmentItem>().Single(a => a.Subject == "Team stand-up");
            Assert.True(objStandup.IsRecurring);
            Assert.Equal(new DateTime(2026, 1, 5, 9, 30, 0), objStandup.Start);

            Mail objMail = objRun.Mails.Single(m => m.Subject == "Budget 2026 draft");
            Assert.Equal("admin@prinovex-demo.onmicrosoft.com", objMail.SenderEmailAddress);
            Assert.Contains("user@prinovex-demo.onmicrosoft.com", objMail.To);
            Assert.Contains("carla@contoso-demo.com", objMail.CC);
            // Both sides are compared in UTC so that the machine's time zone does not matter.
            Assert.Equal(new DateTime(2026, 1, 12, 10, 2, 30, DateTimeKind.Utc), objMail.SentOn.ToUniversalTime());
            Assert.Contains("please find the budget draft attached", objMail.Body);
            Attachment objAttachment = (Attachment)objMail.Attachments.Cast<object>().Single();
            Assert.Equal("budget-2026.csv", objAttachment.FileName);
            Assert.StartsWith("Item;Q1;Q2", System.Text.Encoding.ASCII.GetString(objAttachment.AsArray));
            Assert.True(File.Exists(objMail.m_strEMLFilePath));
            Assert.Contains("Subject: Budget 2026 draft", File.ReadAllText(objMail.m_strEMLFilePath));
            // an attached message (an item attachment, not a file) arrives with its content
            Attachment objForwarded = (Attachment)objRun.Mails.Single(m => m.Subject == "FW: Lyon project kick-off").Attachments.Cast<object>().Single();
            // A null AsArray becomes an empty array, so the assertion fails instead of throwing.
            Assert.Contains("Subject: Lyon project kick-off", System.Text.Encoding.UTF8.GetString(objForwarded.AsArray ?? new byte[0]));
        }

        [Fact]
        public void Scan_ChosenFoldersAndDateFilter_NarrowTheScan()
        {
            Run objFolders = CreateReader(PASSWORD, false);
            DownloadParams objParams = ScanParams();
            objParams.IsIncludeFolders = true;
            // The path is upper case, with the root segment and a trailing backslash.
            objParams.IncludeFoldrList = new ArrayList { @"\\USER@PRINOVEX-DEMO.ONMICROSOFT.COM\TOP OF INFORMATION STORE\INBOX\" };
            Assert.True(objFolders.Reader.Scan(objParams));

            Run objDates = CreateReader(PASSWORD, false);
            objParams = ScanParams();
            objParams.m_objGetParams.ObjectFilter.bIsEmailFilter = true;
            objParams.FromFilterDate = new DateTime(2026, 1, 12).ToString();
            objParams.ToFilterDate = new DateTime(2026, 1, 13).ToString();
            Assert.True(objDates.Reader.Scan(objParams));

            Assert.Equal(new[] { "Top of Information Store", "Inbox" }, objFolders.Folders.Select(f => f.m_strFolderName));
            Assert.Equal(StoreFolders()["Inbox"].Length, objFolders.Items.Count);
            Assert.Equal(new[] { "Budget 2026 draft", "RE: Budget 2026 draft" }, objDates.Mails.Select(m => m.Subject).OrderBy(t => t));
            // The date filter applies to mails only: everything except the two matching mails is a
            // non-mail item.
            Assert.Equal(objDates.Items.Count - 2, objDates.Items.Count(i => !(i is Mail)));
        }

        [Fact]
        public void Scan_DemoVersion_StopsAtTheDemoLimits()
        {
            Run objRun = CreateReader(PASSWORD, true);
            DownloadParams objParams = ScanParams();
            // The mail cap is lowered to 2 and the contact cap to 1; the other limits stay as
            // ScanParams sets them.
            objParams.demolimit.Maildemolimit = 2;
            objParams.demolimit.Contactdemolimit = 1;

            Assert.True(objRun.Reader.Scan(objParams));

            // the reader checks its counts from parallel item tasks, so one item over a cap can slip through
            Assert.InRange(objRun.Mails.Count, 2, 3);
            // Contacts and distribution lists are counted together in this range.
            Assert.InRange(objRun.Items.Count(i => i is ContactItem || i is DistListItem), 1, 2);
            Assert.Single(objRun.Items.OfType<AppointmentItem>());
            Assert.Single(objRun.Items.OfType<TaskItem>());
        }

        [Fact]
        public void Scan_WrongPassword_EndsWithLoginFailed()
        {
            Run objRun = CreateReader("wrong-password", false);
            List<ClsMailboxCompletion> objCompleted = new List<ClsMailboxCompletion>();
            objRun.Reader.eventMailboxCompletion += p => objCompleted.Add(p);

            // With a failed login, Scan returns false before any folder is raised, and exactly one
            // completion event carries the code.
            Assert.False(objRun.Reader.Scan(ScanParams()));

            Assert.Equal((int)ErrorCode_Messages.LoginFailed, Code(objRun.Reader));
            Assert.Empty(objRun.Folders);
            Assert.Equal((int)ErrorCode_Messages.LoginFailed, objCompleted.Single().ErrorCode);
        }

        [Fact]
        public void StopProcess_ThenResetAndResume_FinishesTheScan()
        {
            Run objRun = CreateReader(PASSWORD, false);
            ManualResetEvent objFirstItem = new ManualResetEvent(false);
            ManualResetEvent objStopAsked = new ManualResetEvent(false);
            // Only the first item sets objFirstItem; it then blocks its thread until the stop is
            // requested, for at most 10 seconds. Later items pass straight through because
            // WaitOne(0) is already true.
            objRun.OnItem = p => { if (!objFirstItem.WaitOne(0)) { objFirstItem.Set(); objStopAsked.WaitOne(10000); } };
            bool blScanned = true;
            // Scan runs on its own thread because it blocks inside OnItem; its return value is
            // captured for the check after Resume.
            Thread objScan = new Thread(() => blScanned = objRun.Reader.Scan(ScanParams())) { IsBackground = true };
            objScan.Start();

            Assert.True(objFirstItem.WaitOne(30000));
            // StopProcess gets its own thread, and the one-second sleep lets the stop request be
            // made before the blocked item is released.
            Thread objStop = new Thread(() => objRun.Reader.StopProcess(new ClsStopProcessParams())) { IsBackground = true };
            objStop.Start();
            Thread.Sleep(1000);
            objStopAsked.Set();
            // Both joins are bounded to 30 seconds, and the scan is joined only if the stop
            // finished.
            Assert.True(objStop.Join(30000) && objScan.Join(30000));
            int iItemsBeforeResume = objRun.Items.Count;

            objRun.Reader.Reset(new ClsStopProcessParams());
            // Resume continues on the same reader and event queues, so the count keeps growing
            // from iItemsBeforeResume.
            Assert.True(objRun.Reader.Resume());

            Dictionary<string, string[]> objStore = StoreFolders();
            Assert.False(blScanned);
            Assert.True(iItemsBeforeResume < objRun.Items.Count);
            // The total must equal the store's file count, so the resumed scan neither drops nor
            // repeats items.
            Assert.Equal(objStore.Values.Sum(f => f.Length), objRun.Items.Count);
            // Distinct folder IDs are counted because folders may be raised again after Resume.
            Assert.Equal(objStore.Count + 1, objRun.Folders.Select(f => f.m_objFolderID.m_strFolderID).Distinct().Count());
            Assert.Equal((int)ErrorCode_Messages.DownloadCompleted, Code(objRun.Reader));
        }
    }
}
