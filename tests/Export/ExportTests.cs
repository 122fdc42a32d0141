// Tests of the program's export: each job runs the program from bin/ as it joins the parts
// (FilterOptions' Next -> MainFormPresenter.Export -> AppManager -> reader plug-in -> writer plug-ins), against the
// EWS stand-in's sample store; they need a display (xvfb-run).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Office365Export.Classes;
using Office365Export.Tests.UI;
using Xunit;

namespace Office365Export.Tests.Export
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel, so each export here has the program and
    /// the display to itself; xUnit also makes a new instance per test and calls Dispose after it.
    /// </summary>
    [Collection("UI")]
    public class ExportTests : IDisposable
    {
        /// <summary>
        /// Backslash marks a subfolder, "Inbox\\Projects" being Projects under Inbox; together
        /// these folders hold the five mails listed in USER_SUBJECTS.
        /// </summary>
        private static readonly string[] MAIL_FOLDERS = { "Inbox", "Inbox\\Projects", "Sent Items" };
        /// <summary>
        /// Tests compare these sorted against what was written, so the order here does not matter.
        /// </summary>
        private static readonly string[] USER_SUBJECTS = { "Welcome to PrinoVex Demo", "Budget 2026 draft", "Contoso newsletter - January", "FW: Lyon project kick-off", "RE: Budget 2026 draft" };
        /// <summary>
        /// Directories made by one test (destinations and generated stores), removed by Dispose.
        /// </summary>
        private readonly List<string> m_lstTemp = new List<string>();

        /// <summary>
        /// Every job gets a fresh destination from ExportDomain.NewDest and records it for
        /// deletion; folders are given as display paths.
        /// </summary>
        private ExportJob Job(Common.Writer p_enmFormat, params string[] p_arrFolders)
        {
            ExportJob objJob = new ExportJob { Format = p_enmFormat, Folders = p_arrFolders, Dest = ExportDomain.NewDest() };
            m_lstTemp.Add(objJob.Dest);
            return objJob;
        }

        /// <summary>
        /// Ended false means the run never reached Save Report; the sixth grid column (index 5) is
        /// the per-mailbox percentage, which must be 100 in every row.
        /// </summary>
        private static void AssertCompleted(ExportOutcome p_objOut)
        {
            Assert.True(p_objOut.Ended, "Save Report never showed; status: " + p_objOut.Status);
            Assert.Equal(ResourceFile.COMPLETED, p_objOut.Status);
            Assert.Contains(ResourceFile.EXPORT_COMPLETED, p_objOut.Alerts);
            Assert.All(p_objOut.Grid, r => Assert.Equal("100", r[5]));
        }

        /// <summary>
        /// AllDirectories is needed because writers place files in a tree that mirrors the mailbox
        /// folders.
        /// </summary>
        private static string[] Files(string p_strDir, string p_strPattern)
        {
            return Directory.GetFiles(p_strDir, p_strPattern, SearchOption.AllDirectories);
        }

        [Fact]
        public void Pst_WritesEveryItemOfTheChosenFolders_AndTheFolderReport()
        {
            // All six folders are chosen, so every item kind of the sample user is exported.
            ExportJob objJob = Job(Common.Writer.PST, "Inbox", "Inbox\\Projects", "Sent Items", "Calendar", "Contacts", "Tasks");
            ExportOutcome objOut = ExportDomain.Run(objJob);

            AssertCompleted(objOut);
            // Grid columns are mailbox, mails, calendars, tasks, contacts, percentage: 5 mails
            // (Inbox 3, Projects 1, Sent Items 1), 2 calendar items, 2 tasks, 3 contacts.
            Assert.Equal(new[] { UiHelper.SAMPLE_USER, "5", "2", "2", "3", "100" }, objOut.Grid.Single());
            // The PST is named after the mailbox address with its final ".com" replaced by ".pst".
            string strPst = File.ReadAllText(Path.Combine(objJob.Dest, "user@prinovex-demo.onmicrosoft.pst"));
            // 12 ITEM lines = 5 mails + 2 calendar items + 2 tasks + 3 contacts, matching the grid
            // row.
            Assert.Equal(12, strPst.Split('\n').Count(l => l.StartsWith("ITEM ")));
            // The trailing "\n" makes each subject match only as a whole line ending.
            foreach (string strSubject in USER_SUBJECTS.Concat(new[] { "Team stand-up", "Budget review", "Prepare Lyon kick-off", "Send budget comments", "Lyon project team" }))
                Assert.Contains("Subject: " + strSubject + "\n", strPst);
            // The subfolder mail keeps its nested path inside the PST.
            Assert.Contains("IPM.Note in \\Inbox\\Projects", strPst);

            // the folder report: a row per folder with the items found, exported and failed
            string strReport = Files(objJob.Dest, "user@prinovex-demo.onmicrosoft.com_*.csv").Single(f => !f.EndsWith("_Report.csv"));
            // Rows are sorted by folder path under a \\mailbox root; Inbox counts 3, not 4,
            // because its subfolder has its own row, and the search above drops the file ending in
            // _Report.csv.
            Assert.Equal(new[] { "Folder Path,Total Items,Exported Items,Failed Items",
                @"\\user@prinovex-demo.onmicrosoft.com\Calendar,2,2,0", @"\\user@prinovex-demo.onmicrosoft.com\Contacts,3,3,0",
                @"\\user@prinovex-demo.onmicrosoft.com\Inbox,3,3,0", @"\\user@prinovex-demo.onmicrosoft.com\Inbox\Projects,1,1,0",
                @"\\user@prinovex-demo.onmicrosoft.com\Sent Items,1,1,0", @"\\user@prinovex-demo.onmicrosoft.com\Tasks,2,2,0" },
                File.ReadAllLines(strReport));
        }

        [Fact]
        public void Msg_WritesAMsgFilePerMailInTheFolderTree()
        {
            ExportJob objJob = Job(Common.Writer.MSG, MAIL_FOLDERS);
            ExportOutcome objOut = ExportDomain.Run(objJob);

            AssertCompleted(objOut);
            // Column 1 is the mail count, all five mails of the three folders.
            Assert.Equal("5", objOut.Grid.Single()[1]);
            string[] arrMsg = Files(objJob.Dest, "*.msg");
            List<string> lstSubjects = new List<string>();
            foreach (string strFile in arrMsg)
                using (MsgReader.Outlook.Storage.Message objMsg = new MsgReader.Outlook.Storage.Message(strFile))
                {
                    lstSubjects.Add(objMsg.Subject);
                    Assert.Equal(objMsg.Subject + ".msg", Path.GetFileName(strFile));   // naming convention "Subject"
                }
            // Both lists are sorted, so the order Directory.GetFiles returns does not matter.
            Assert.Equal(USER_SUBJECTS.OrderBy(s => s), lstSubjects.OrderBy(s => s));
            // The nested folder becomes nested directories under a directory named after the
            // mailbox, and the subject's colon is kept in the file name.
            Assert.True(File.Exists(Path.Combine(objJob.Dest, UiHelper.SAMPLE_USER, "Inbox", "Projects", "FW: Lyon project kick-off.msg")));
        }

        [Fact]
        public void Eml_MovesTheReadersEmlFilesIntoTheFolderTree()
        {
            ExportJob objJob = Job(Common.Writer.EML, MAIL_FOLDERS);
            ExportOutcome objOut = ExportDomain.Run(objJob);

            AssertCompleted(objOut);
            Assert.Equal("5", objOut.Grid.Single()[1]);
            string[] arrEml = Files(objJob.Dest, "*.eml");
            // Each EML is parsed with MimeKit and its subject compared, not just counted.
            Assert.Equal(USER_SUBJECTS.OrderBy(s => s), arrEml.Select(f => MimeKit.MimeMessage.Load(f).Subject).OrderBy(s => s));
            Assert.True(File.Exists(Path.Combine(objJob.Dest, UiHelper.SAMPLE_USER, "Sent Items", "RE: Budget 2026 draft.eml")));
        }

        [Fact]
        public void MailDateFilter_ExportsOnlyTheMailsSentInTheRange()
        {
            ExportJob objJob = Job(Common.Writer.EML, MAIL_FOLDERS);
            // A one-day range: only the two mails of the budget thread were sent in it, so both
            // the grid and the files show two of five.
            objJob.MailFrom = new DateTime(2026, 1, 12);
            objJob.MailTo = new DateTime(2026, 1, 13);
            ExportOutcome objOut = ExportDomain.Run(objJob);

            AssertCompleted(objOut);
            Assert.Equal("2", objOut.Grid.Single()[1]);
            Assert.Equal(new[] { "Budget 2026 draft", "RE: Budget 2026 draft" }, Files(objJob.Dest, "*.eml").Select(f => MimeKit.MimeMessage.Load(f).Subject).OrderBy(s => s));
        }

        [Fact]
        public void Demo_ExportsAtMost100Mails()
        {
            ExportJob objJob = Job(Common.Writer.EML, "Inbox", "Sent Items");
            objJob.Demo = true;
            // The generated store gives 120 mails over these two folders (the pause test below
            // counts 120); it is recorded so Dispose deletes it.
            objJob.Store = ExportDomain.BigStore(60);
            m_lstTemp.Add(objJob.Store);
            ExportOutcome objOut = ExportDomain.Run(objJob);

            AssertCompleted(objOut);
            // The demo limit must be the first alert, and the run still ends as completed.
            Assert.Equal(ResourceFile.DEMO_VERSION_LIMITATION, objOut.Alerts[0]);
            Assert.Equal("100", objOut.Grid.Single()[1]);
            // Exactly 100 files, so the limit applies to what is written, not only to the grid.
            Assert.Equal(100, Files(objJob.Dest, "*.eml").Length);
        }

        [Fact]
        public void PauseStopsReading_ResumeFinishes()
        {
            ExportJob objJob = Job(Common.Writer.PST, "Inbox", "Sent Items");
            objJob.Store = ExportDomain.BigStore(60);
            m_lstTemp.Add(objJob.Store);
            // The run is paused mid-export, checked, left waiting, then resumed.
            objJob.PauseAndResume = true;
            ExportOutcome objOut = ExportDomain.Run(objJob);

            Assert.Equal(ResourceFile.STOPPED, objOut.StatusWhenPaused);
            Assert.True(objOut.ResumeShownWhenPaused);
            // Between 1 and 119 items proves the pause came after reading started and before all
            // 120 were read.
            Assert.InRange(objOut.ItemsWhenPaused, 1, 119);
            // No items were added while paused, so the pause really stops reading.
            Assert.Equal(objOut.ItemsWhenPaused, objOut.ItemsAfterWait);
            AssertCompleted(objOut);
            Assert.Equal("120", objOut.Grid.Single()[1]);
            Assert.Equal(120, File.ReadAllText(Path.Combine(objJob.Dest, "user@prinovex-demo.onmicrosoft.pst")).Split('\n').Count(l => l.StartsWith("ITEM ")));
        }

        [Fact]
        public void SaveReport_WritesTheGridToCsv()
        {
            ExportJob objJob = Job(Common.Writer.EML, "Inbox");
            // The report is saved inside the destination, so Dispose removes it too.
            objJob.SaveReportTo = Path.Combine(objJob.Dest, "grid.csv");
            ExportOutcome objOut = ExportDomain.Run(objJob);

            AssertCompleted(objOut);
            string[] arrLines = File.ReadAllLines(objJob.SaveReportTo);
            // The saved-report message must come after the completion alert.
            Assert.Equal(ResourceFile.EXPORT_REPORT_SAVED_SUCCESSFULLY, objOut.Alerts.Last());
            Assert.StartsWith("Office365UserID,Mails,Calendars,Tasks,Contacts", arrLines[0]);
            // Values are joined by ", "; only Inbox was chosen, so 3 mails and zero everything
            // else; StartsWith allows further columns.
            Assert.StartsWith(UiHelper.SAMPLE_USER + ", 3, 0, 0, 0", arrLines[1]);
        }

        [Fact]
        public void Admin_ExportsTwoChosenMailboxesAsPst()
        {
            // No folders are passed; the mailboxes are chosen instead under an administrator
            // login.
            ExportJob objJob = Job(Common.Writer.PST);
            objJob.Mailboxes = new[] { UiHelper.SAMPLE_USER, ExportDomain.ADMIN };
            objJob.AdminLogin = true;
            ExportOutcome objOut = ExportDomain.Run(objJob);

            // Sorted before comparing, so the order the list is shown in does not matter.
            Assert.Equal(new[] { ExportDomain.ADMIN, UiHelper.SAMPLE_USER }, objOut.MailboxList.OrderBy(s => s));
            AssertCompleted(objOut);
            // The administrator mailbox has 2 mails, 1 calendar item, no tasks and 1 contact,
            // besides the user's row seen in the PST test.
            Assert.Equal(new[] { ExportDomain.ADMIN, "2", "1", "0", "1", "100" }, objOut.Grid.Single(r => r[0] == ExportDomain.ADMIN));
            Assert.Equal(new[] { UiHelper.SAMPLE_USER, "5", "2", "2", "3", "100" }, objOut.Grid.Single(r => r[0] == UiHelper.SAMPLE_USER));
            string strUserPst = File.ReadAllText(Path.Combine(objJob.Dest, "user@prinovex-demo.onmicrosoft.pst"));
            string strAdminPst = File.ReadAllText(Path.Combine(objJob.Dest, "admin@prinovex-demo.onmicrosoft.pst"));
            Assert.Contains("Subject: Lyon project team\n", strUserPst);
            Assert.Contains("Subject: RE: Budget 2026 draft\n", strAdminPst);
            // Each mailbox goes to its own PST: the user's contact item must not appear in the
            // administrator's file.
            Assert.DoesNotContain("Subject: Lyon project team\n", strAdminPst);
        }

        /// <summary>
        /// Deletion is recursive and errors are swallowed, so a missing or busy directory neither
        /// stops the rest nor fails a test that already passed.
        /// </summary>
        public void Dispose()
        {
            foreach (string strDir in m_lstTemp)
                try { Directory.Delete(strDir, true); } catch { }
        }
    }
}
