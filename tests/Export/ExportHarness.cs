// Drives the program's export as the program joins it: the program runs from bin/ (where its
// XML lists, plug-ins and helper programs are, as installed), in a domain of its own; MainForm's FilterOptions
// "Next" handler starts MainFormPresenter.Export, which runs an AppManager per mailbox. The test answers the
// alerts, presses Pause/Resume/Save Report when asked and hands back what the window and the disk show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Office365Export.Classes;
using Office365Export.View;
using Office365Export.Tests.UI;

namespace Office365Export.Tests.Export
{
    [Serializable]
    public class ExportJob
    {
        public Common.Writer Format = Common.Writer.PST;
        public bool Demo;
        public string[] Mailboxes = { UiHelper.SAMPLE_USER };   // two or more: the administrator's login
        public string[] Folders;                                  // user mode: the folders chosen in the tree
        public DateTime? MailFrom, MailTo;
        public bool PauseAndResume;
        public string SaveReportTo;
        public string Dest;
        public string Store;                                      // another mailbox store than the sample one
        public bool AdminLogin;                                   // through the login, mailbox list and filter screens
    }

    [Serializable]
    public class ExportOutcome
    {
        public bool Ended;
        public string Status;
        public string StatusWhenPaused;
        public bool ResumeShownWhenPaused;
        public int ItemsWhenPaused = -1, ItemsAfterWait = -1;
        public List<string> Alerts = new List<string>();
        public List<string[]> Grid = new List<string[]>();   // Office365UserID, Mails, Calendars, Tasks, Contacts, Progress
        public List<string> MailboxList = new List<string>();  // what the administrator's mailbox screen lists
    }

    public class ExportDomain : MarshalByRefObject
    {
        public const string ADMIN = "admin@prinovex-demo.onmicrosoft.com";
        public static readonly string BIN = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));   // from the tests' domain (bin/tests/)

        /// <summary>Runs the job in a domain whose base is bin/ (the program's folder) and unloads it.</summary>
        public static ExportOutcome Run(ExportJob p_objJob)
        {
            AppDomainSetup objSetup = new AppDomainSetup();
            objSetup.ApplicationBase = BIN;
            objSetup.PrivateBinPath = "tests";
            objSetup.ConfigurationFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            AppDomain objDomain = AppDomain.CreateDomain("export", null, objSetup);
            string strStore = Environment.GetEnvironmentVariable("O365_STUB_STORE");
            if (p_objJob.Store != null)
                Environment.SetEnvironmentVariable("O365_STUB_STORE", p_objJob.Store);
            try
            {
                // Mono binds a library's references once per file for the whole process: the plug-ins to the shared
                // library file the tests loaded, and this test library to the program copy in bin/tests/. So this domain
                // loads that shared library file and the program from bin/ first, then the test code from a copy of
                // its own, whose references then take the two already loaded.
                objDomain.CreateInstanceFrom(typeof(TORTEZA.MailExaminerCommon.FileProtection).Assembly.Location, typeof(TORTEZA.MailExaminerCommon.FileProtection).FullName);
                objDomain.CreateInstanceFrom(Path.Combine(BIN, "Office365Export.exe"), typeof(ExportThreadParams).FullName);
                string strCopy = Path.Combine(Path.GetTempPath(), "o365export-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
                Directory.CreateDirectory(strCopy);
                strCopy = Path.Combine(strCopy, Path.GetFileName(typeof(ExportDomain).Assembly.Location));
                if (!File.Exists(strCopy))
                    File.Copy(typeof(ExportDomain).Assembly.Location, strCopy);
                ExportDomain objRunner = (ExportDomain)objDomain.CreateInstanceFromAndUnwrap(strCopy, typeof(ExportDomain).FullName);
                return objRunner.Export(p_objJob);
            }
            finally
            {
                Environment.SetEnvironmentVariable("O365_STUB_STORE", strStore);
                AppDomain.Unload(objDomain);
            }
        }

        public static string NewDest()
        {
            string strDest = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDest);
            return strDest;
        }

        /// <summary>A store of the sample accounts whose user has p_iPerFolder mails in Inbox and in Sent Items.</summary>
        public static string BigStore(int p_iPerFolder)
        {
            string strStore = NewDest();
            File.Copy(Path.Combine(BIN, "..", "stubs", "mailbox", "accounts.txt"), Path.Combine(strStore, "accounts.txt"));
            foreach (string strFolder in new[] { "Inbox", "Sent Items" })
            {
                string strDir = Path.Combine(strStore, UiHelper.SAMPLE_USER, strFolder);
                Directory.CreateDirectory(strDir);
                for (int i = 1; i <= p_iPerFolder; i++)
                    File.WriteAllText(Path.Combine(strDir, i + ".eml"), "From: a@contoso-demo.com\r\nTo: " + UiHelper.SAMPLE_USER + "\r\nSubject: " + strFolder + " " + i
                        + "\r\nDate: Mon, 05 Jan 2026 08:15:00 +0000\r\nMessage-ID: <" + strFolder.Replace(" ", "") + i + "@contoso-demo.com>\r\nMIME-Version: 1.0\r\nContent-Type: text/plain\r\n\r\nBody " + i + "\r\n");
            }
            return strStore;
        }

        public static List<string> FolderPaths(string p_strMailbox, params string[] p_arrFolders)
        {
            List<string> lst = new List<string>();
            foreach (string s in p_arrFolders)
                lst.Add((@"\\" + p_strMailbox + @"\Top of Information Store\" + s + @"\").ToUpper());
            return lst;
        }

        public ExportOutcome Export(ExportJob p_objJob)
        {
            UiHelper.Prepare();
            if (Environment.GetEnvironmentVariable("EXPORT_LOG") != null)   // a file to log the program's run into
            {
                log4net.Appender.FileAppender objLog = new log4net.Appender.FileAppender();
                objLog.File = Environment.GetEnvironmentVariable("EXPORT_LOG");
                objLog.Layout = new log4net.Layout.PatternLayout("%r [%t] %-5level %logger - %message%newline");
                objLog.ActivateOptions();
                log4net.Config.BasicConfigurator.Configure(objLog);
            }
            ExportOutcome objOut = new ExportOutcome();
            using (AlertAnswerer objAlerts = new AlertAnswerer())
            {
                MainForm objMain = new MainForm(p_objJob.Demo ? "DEMO" : "FULL", "100");
                objMain.Show();
                Application.DoEvents();

                // what the login and the mailbox / folder screens hand on
                Office365Credentials objCred = new Office365Credentials();
                if (p_objJob.Mailboxes.Length > 1)
                {
                    objCred.IsAdminCredential = true;
                    objCred.Office365AdminID = ADMIN;
                    objCred.Office365Password = "Admin#2026";
                    objCred.Office365UserList = new List<string>(p_objJob.Mailboxes);
                }
                else
                {
                    objCred.Office365UserID = p_objJob.Mailboxes[0];
                    objCred.Office365Password = UiHelper.SAMPLE_PASSWORD;
                    objCred.m_ListOfSelectedFold = FolderPaths(p_objJob.Mailboxes[0], p_objJob.Folders);
                    objCred.IsIncludeFolders = true;
                }
                typeof(MainForm).GetField("m_objOffice365Credential", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(objMain, objCred);

                // the export options (as FilterOptionsPresenter builds them)
                ExportThreadParams objParams = new ExportThreadParams();
                objParams.ExportAS = p_objJob.Format;
                objParams.m_SelectedCategories.IsMails = true;
                if (p_objJob.Format == Common.Writer.PST)
                {
                    objParams.m_SelectedCategories.IsCalendars = objParams.m_SelectedCategories.IsContacts = objParams.m_SelectedCategories.IsTasks = true;
                }
                else
                {
                    objParams.IsNamingConvetion = true;
                    objParams.NamingConventionPattern = "Subject";
                }
                if (p_objJob.MailFrom.HasValue)
                {
                    objParams.IsMailFilter = true;
                    objParams.MailFromDate = p_objJob.MailFrom.Value;
                    objParams.MailToDate = p_objJob.MailTo.Value;
                }
                objParams.m_strDestFoldPath = p_objJob.Dest;

                Func<int> objItems = delegate
                {
                    int iSum = 0;
                    foreach (DataGridViewRow objRow in objMain.m_objExportReport.dtGrdVwReport.Rows)
                        foreach (string strCol in new[] { "Mails", "Calendars", "Tasks", "Contacts" })
                            iSum += Convert.ToInt32(objRow.Cells[strCol].Value ?? 0);
                    return iSum;
                };
                if (p_objJob.AdminLogin)
                    AdminWizard(objMain, p_objJob, objOut);
                else
                    typeof(MainForm).GetMethod("m_objFilterOptions_eveLoadNextControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objMain, new object[] { objParams });
                ExportReport objReport = objMain.m_objExportReport;
                if (p_objJob.PauseAndResume)
                {
                    // Pause as soon as the first item is counted; the status turns Stopped and Resume shows
                    UiHelper.WaitFor(() => objItems() > 0 || objReport.btnSaveReport.Visible, 30000);
                    objReport.btnPause.PerformClick();
                    UiHelper.WaitFor(() => objReport.btnResume.Visible, 10000);
                    objOut.StatusWhenPaused = objReport.lblMsg.Text;
                    objOut.ResumeShownWhenPaused = objReport.btnResume.Visible;
                    objOut.ItemsWhenPaused = objItems();
                    Shot("paused");
                    UiHelper.WaitFor(() => false, 1500);
                    objOut.ItemsAfterWait = objItems();
                    objReport.btnResume.PerformClick();
                }
                objOut.Ended = UiHelper.WaitFor(() => objReport.btnSaveReport.Visible, 60000);
                UiHelper.WaitFor(() => false, 200);
                objOut.Status = objReport.lblMsg.Text;
                Shot("end-" + p_objJob.Format + (p_objJob.Demo ? "-demo" : "") + "-" + p_objJob.Mailboxes.Length);
                foreach (DataGridViewRow objRow in objReport.dtGrdVwReport.Rows)
                {
                    List<string> lstRow = new List<string>();
                    foreach (DataGridViewCell objCell in objRow.Cells)
                        lstRow.Add(Convert.ToString(objCell.Value));
                    objOut.Grid.Add(lstRow.ToArray());
                }
                if (p_objJob.SaveReportTo != null)
                    SaveReport(objReport, p_objJob.SaveReportTo);
                objOut.Alerts.AddRange(objAlerts.Messages);
                WizardTests.Defuse(objMain);
                objMain.Dispose();
            }
            return objOut;
        }

        /// <summary>
        /// The administrator's way: SysGetOffice365UserList.exe (run from bin/, as the login runs it from the program's
        /// folder; in-process the program's Application.StartupPath is the test host's) writes the mailbox list CSV; the
        /// login hands it on as Office365LoginPresenter does; the mailbox screen lists it, two are chosen, PST, Next.
        /// </summary>
        private static void AdminWizard(MainForm p_objMain, ExportJob p_objJob, ExportOutcome p_objOut)
        {
            System.Diagnostics.ProcessStartInfo objStart = new System.Diagnostics.ProcessStartInfo("mono", "SysGetOffice365UserList.exe GetOffice365UserList " + ADMIN);
            objStart.WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory;   // bin/ in the program's domain
            objStart.UseShellExecute = false;
            objStart.RedirectStandardInput = true;
            using (System.Diagnostics.Process objHelper = System.Diagnostics.Process.Start(objStart))
            {
                objHelper.StandardInput.WriteLine("Admin#2026");
                objHelper.StandardInput.Close();
                objHelper.WaitForExit();
            }
            List<string> lstUsers = new List<string>(System.Linq.Enumerable.Where(System.Linq.Enumerable.Select(File.ReadAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Office365UserList.csv")), l => l.Trim()), l => l.Length > 0));
            typeof(MainForm).GetMethod("m_objOffice365Login_eveLoadNextControl", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(p_objMain, new object[] { new object[] { ADMIN, "Admin#2026", lstUsers }, true });
            Office365WithAdmin objUsers = p_objMain.tblPanel_Main.Controls[0] as Office365WithAdmin;
            if (objUsers == null)
                return;
            for (int i = 0; i < objUsers.chkLstBoxUsers.Items.Count; i++)
            {
                p_objOut.MailboxList.Add(objUsers.chkLstBoxUsers.Items[i].ToString());
                objUsers.chkLstBoxUsers.SetItemChecked(i, Array.IndexOf(p_objJob.Mailboxes, objUsers.chkLstBoxUsers.Items[i].ToString()) >= 0);
            }
            Shot("admin-mailboxes");
            objUsers.btnNext.PerformClick();
            FilterOptions objFilter = (FilterOptions)p_objMain.tblPanel_Main.Controls[0];
            objFilter.rdBtnPST.Checked = true;
            objFilter.txtBoxDestFoldPath.Text = p_objJob.Dest;
            objFilter.btnNext.PerformClick();
        }

        /// <summary>A screenshot of the Xvfb display into $EXPORT_SHOTS (when set).</summary>
        public static void Shot(string p_strName)
        {
            string strDir = Environment.GetEnvironmentVariable("EXPORT_SHOTS");
            if (string.IsNullOrEmpty(strDir))
                return;
            UiHelper.WaitFor(() => false, 300);
            System.Diagnostics.Process.Start("import", "-window root " + Path.Combine(strDir, p_strName + ".png")).WaitForExit();
        }

        /// <summary>Presses Save Report and answers its save dialog (Mono's: a DialogForm owned by the SaveFileDialog):
        /// the file chosen, OK pressed.</summary>
        private static void SaveReport(ExportReport p_objReport, string p_strFile)
        {
            UiHelper.After(500, delegate
            {
                foreach (Form objForm in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                {
                    FieldInfo objOwner = objForm.GetType().GetField("owner", BindingFlags.Instance | BindingFlags.NonPublic);
                    FileDialog objDialog = objOwner == null ? null : objOwner.GetValue(objForm) as FileDialog;
                    if (objDialog != null)
                    {
                        objDialog.FileName = p_strFile;
                        typeof(FileDialog).GetField("disable_form_closed_event", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(objDialog, true);   // else closing counts as Cancel
                        objForm.DialogResult = DialogResult.OK;
                    }
                }
            });
            p_objReport.btnSaveReport.PerformClick();
        }
    }
}
