// Tests of the program's window and wizard screens, through the program's own MainForm, presenters and the
// views built for them, against the EWS stand-in's sample store; they need a display (xvfb-run).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Exchange.WebServices.Data;
using Office365Export.Classes;
using Office365Export.View;
using Xunit;

namespace Office365Export.Tests.UI
{
    /// <summary>
    /// Tests in the same xUnit collection never run in parallel, so the windows opened by these
    /// tests do not overlap with those of other "UI" tests.
    /// </summary>
    [Collection("UI")]
    public class WizardTests
    {
        public WizardTests()
        {
            // xUnit makes a new instance for each test, so this preparation runs again before
            // every test.
            UiHelper.Prepare();
        }

        [Fact]
        public void ResourceFile_ReadsEveryStringFromTheEmbeddedResource()
        {
            // Each public static property must yield a non-empty string; the property name is the
            // failure message, so a missing resource entry is named in the report.
            foreach (PropertyInfo objProperty in typeof(ResourceFile).GetProperties(BindingFlags.Public | BindingFlags.Static))
                Assert.False(string.IsNullOrEmpty((string)objProperty.GetValue(null)), objProperty.Name);
            Assert.Equal("Temp", ResourceFile.TEMP_FOLDER_NAME);
        }

        [Fact]
        public void MainForm_LicenceGate_DemoTitleAndBuyButton_OtherCodesClose()
        {
            using (MainForm objDemo = new MainForm("DEMO", "100"))
            {
                objDemo.Show();
                // DoEvents lets the messages queued by Show (load and first paint) be handled
                // before the form's state is read.
                Application.DoEvents();
                Assert.Equal(ResourceFile.PRODUCT_TITLE + " - Demo Version", objDemo.TitleText);
                Assert.True(objDemo.HelpButtonVisible);
                Assert.IsType<Office365Login>(objDemo.tblPanel_Main.Controls[0]);
                // The form is defused while still shown and before the using block disposes it, so
                // no later close of it can end the test process.
                Defuse(objDemo);
            }
            using (MainForm objFull = new MainForm("FULL", "100"))
            {
                objFull.Show();
                Application.DoEvents();
                Assert.EndsWith(" - Full Version", objFull.TitleText);
                // Unlike the demo, the full version hides the Help button.
                Assert.False(objFull.HelpButtonVisible);
                Defuse(objFull);
            }
            // a wrong code of the demo launcher closes the form before it is built
            MainForm objWrong = new MainForm("DEMO", "999");
            Assert.Null(objWrong.tblPanel_Main);
            using (AlertAnswerer objAlerts = new AlertAnswerer())
            {
                MainForm objUnknown = new MainForm("TRIAL", "100");
                Assert.Null(objUnknown.tblPanel_Main);
                Assert.Equal(new[] { "Error occurs while license validation." }, objAlerts.Messages);
            }
        }

        [Fact]
        public void Login_WrongPasswordAlerts_GoodLoginShowsFolderTreeAndHandsOnUpperCasePaths()
        {
            // The login screen is a control, so a bare Form gives it a window to live in.
            using (Form objHost = new Form())
            using (AlertAnswerer objAlerts = new AlertAnswerer())
            {
                Office365Login objLogin = new Office365Login();
                objHost.Controls.Add(objLogin);
                objHost.Show();
                object[] arrNext = null;
                // The handler only records the payload: index 0 carries the user and index 2 the
                // ExchangeService, and the login must report a non-admin user.
                objLogin.eveLoadNextControl += delegate (object p_obj, bool p_IsAdmin) { arrNext = (object[])p_obj; Assert.False(p_IsAdmin); };

                objLogin.txtBoxUserID.Text = UiHelper.SAMPLE_USER;
                objLogin.txtBoxPassword.Text = "wrong";
                objLogin.btnNext.PerformClick();
                // Login completes in the background, so the test polls until one alert has arrived
                // and Next is usable again before it checks anything.
                Assert.True(UiHelper.WaitFor(() => objAlerts.Messages.Count == 1 && objLogin.btnNext.Enabled));
                Assert.Equal(ResourceFile.LOGIN_FAILED_MESSAGE, objAlerts.Messages[0]);
                // A failed login must not advance to the next screen.
                Assert.Null(arrNext);

                objLogin.txtBoxPassword.Text = UiHelper.SAMPLE_PASSWORD;
                objLogin.btnNext.PerformClick();
                Assert.True(UiHelper.WaitFor(() => arrNext != null));
                Assert.Equal(UiHelper.SAMPLE_USER, arrNext[0]);
                Assert.IsType<ExchangeService>(arrNext[2]);

                // The folder screen is built directly from the credentials and the service that
                // the successful login handed on.
                Offic365WithoutAdmin objFolders = new Offic365WithoutAdmin(UiHelper.SAMPLE_USER, UiHelper.SAMPLE_PASSWORD, (ExchangeService)arrNext[2]);
                objHost.Controls.Clear();
                objHost.Controls.Add(objFolders);
                // Filling the tree runs in the background; Next becoming enabled marks that the
                // listing has finished.
                objFolders.IterateUserFolderList();
                Assert.True(UiHelper.WaitFor(() => objFolders.btnNext.Enabled));

                // Handed-on paths start with two backslashes and end with one, and the user and
                // every folder name are upper-cased, e.g. a user "ann@x" gives \\ANN@X\TOP OF
                // INFORMATION STORE\INBOX\.
                string strInbox = @"\\" + UiHelper.SAMPLE_USER.ToUpper() + @"\TOP OF INFORMATION STORE\INBOX\";
                // The root node keeps the user name in its original case even though the paths are
                // upper-cased.
                Assert.Equal(UiHelper.SAMPLE_USER, objFolders.treeVwSelFolders.Nodes[0].Text);
                Assert.Contains(strInbox, objFolders.GetSelectedFolders());

                // unchecking Inbox (as a click does) takes it and its sub-folders out of what is handed on
                TreeNode objInbox = FindNode(objFolders.treeVwSelFolders.Nodes, "Inbox");
                objInbox.Checked = false;
                List<string> lstHanded = null;
                // The folder list arrives typed as object and is cast back to a list of paths.
                objFolders.eveLoadNextControl += delegate (string u, string p, object o) { lstHanded = (List<string>)o; };
                objFolders.btnNext.PerformClick();
                Assert.NotNull(lstHanded);
                Assert.DoesNotContain(strInbox, lstHanded);
                // Besides Inbox itself, no path under it may remain, which covers its sub-folders.
                Assert.DoesNotContain(lstHanded, s => s.StartsWith(strInbox));
                Assert.Contains(@"\\" + UiHelper.SAMPLE_USER.ToUpper() + @"\TOP OF INFORMATION STORE\SENT ITEMS\", lstHanded);
                Assert.All(lstHanded, s => Assert.Equal(s.ToUpper(), s));
                // GetRange(1, Count - 1) skips the wrong-password alert, so no further alert may
                // have been raised; Count is at least 1 here because of the earlier wait.
                Assert.Empty(objAlerts.Messages.GetRange(1, objAlerts.Messages.Count - 1));
            }
        }

        [Fact]
        public void FilterOptions_RefusesMissingDestinationAndNaming_PassesValidChoices()
        {
            // A GUID in "N" format (32 hex digits, no hyphens) keeps each run's destination folder
            // unique.
            string strDest = Path.Combine(Path.GetTempPath(), "ui-dest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDest);
            try
            {
                using (Form objHost = new Form())
                using (AlertAnswerer objAlerts = new AlertAnswerer())
                {
                    FilterOptions objFilter = new FilterOptions();
                    objHost.Controls.Add(objFilter);
                    objHost.Show();
                    ExportThreadParams objParams = null;
                    objFilter.eveLoadNextControl += delegate (object p_obj) { objParams = (ExportThreadParams)p_obj; };

                    objFilter.btnNext.PerformClick();                                   // no destination
                    objFilter.txtBoxDestFoldPath.Text = Path.Combine(strDest, "missing");
                    objFilter.btnNext.PerformClick();                                   // destination does not exist
                    objFilter.txtBoxDestFoldPath.Text = strDest;
                    objFilter.rdBtnMSG.Checked = true;
                    objFilter.btnNext.PerformClick();                                   // MSG without naming convention
                    // The three invalid clicks must each raise one alert, in this exact order, and
                    // none may produce export parameters.
                    Assert.Equal(new[] { ResourceFile.SELECT_DESTINATION_FOLDER, ResourceFile.SELECT_VALID_DESTINATION_FOLDER, ResourceFile.SELECT_NAMING_CONVENTIONS },
                        objAlerts.Messages);
                    Assert.Null(objParams);

                    // With a naming convention chosen, every check the first three clicks failed
                    // is now met.
                    objFilter.cmbNamingConventions.SelectedItem = "Subject_From";
                    objFilter.btnNext.PerformClick();
                    Assert.NotNull(objParams);
                    Assert.Equal(Common.Writer.MSG, objParams.ExportAS);
                    Assert.Equal(strDest, objParams.m_strDestFoldPath);
                    Assert.True(objParams.IsNamingConvetion);
                    Assert.Equal("Subject_From", objParams.NamingConventionPattern);
                    // MSG exports mails only, even with the other categories ticked
                    Assert.True(objParams.m_SelectedCategories.IsMails);
                    Assert.False(objParams.m_SelectedCategories.IsCalendars);
                    // Pressing Next only builds the parameters; nothing is written to the
                    // destination yet.
                    Assert.Empty(Directory.GetFileSystemEntries(strDest));
                }
            }
            finally
            {
                // Recursive delete in finally removes the folder even when an assertion fails.
                Directory.Delete(strDest, true);
            }
        }

        [Fact]
        public void MainForm_AboutUsBuyHelpAndClose()
        {
            // the links come from the program's config: the form runs in a domain that reads a config of the test's own
            string strDir = Path.Combine(Path.GetTempPath(), "ui-links-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(strDir);
            string strScript = Path.Combine(strDir, "open.sh");
            // The script appends its first argument to opened.txt, so each time the Buy or Help
            // link is opened through it, one line is added.
            File.WriteAllText(strScript, "#!/bin/sh\necho \"$1\" >> \"" + Path.Combine(strDir, "opened.txt") + "\"\n");
            // The script must be executable before the form launches it; WaitForExit makes sure
            // chmod has finished.
            System.Diagnostics.Process.Start("chmod", "+x \"" + strScript + "\"").WaitForExit();
            string strConfig = Path.Combine(strDir, "links.config");
            File.WriteAllText(strConfig, "<?xml version=\"1.0\"?><configuration><appSettings>"
                + "<add key=\"BuyLink\" value=\"" + strScript + "\" /><add key=\"HelpLink\" value=\"" + strScript + "\" />"
                + "<add key=\"ProductLink\" value=\"https://www.prinovex.com/office365-export/\" /></appSettings></configuration>");
            // The new domain shares the test's base directory, so the program's assemblies resolve
            // there, but reads its appSettings from the config written above.
            AppDomainSetup objSetup = new AppDomainSetup();
            objSetup.ApplicationBase = AppDomain.CurrentDomain.BaseDirectory;
            objSetup.ConfigurationFile = strConfig;
            AppDomain objDomain = AppDomain.CreateDomain("links", null, objSetup);
            try
            {
                // MainFormRunner derives from MarshalByRefObject, so this returns a proxy and
                // AboutBuyHelpClose runs inside the new domain; only the string array comes back.
                MainFormRunner objRunner = (MainFormRunner)objDomain.CreateInstanceAndUnwrap(typeof(MainFormRunner).Assembly.FullName, typeof(MainFormRunner).FullName);
                string[] arrResult = objRunner.AboutBuyHelpClose();
                // The About Us window shows product name, version and the ProductLink value from
                // the config, joined here with "|".
                Assert.Equal("PrinoVex Office 365 Export|Version 3.0.0.0|https://www.prinovex.com/office365-export/", arrResult[0]);
                Assert.Equal(ResourceFile.CLOSE_APPLICATION_WARNING, arrResult[1]);
                Assert.Equal("True", arrResult[2]);   // "No" keeps the window open
                // Two lines are expected, one from Buy and one from Help; opening happens outside
                // this process, so the wait allows up to 5000 ms.
                Assert.True(UiHelper.WaitFor(() => File.Exists(Path.Combine(strDir, "opened.txt")) && File.ReadAllLines(Path.Combine(strDir, "opened.txt")).Length == 2, 5000));
            }
            finally
            {
                // The domain is unloaded before its folder is deleted, even when an assertion
                // fails.
                AppDomain.Unload(objDomain);
                Directory.Delete(strDir, true);
            }
        }

        #region Helpers

        private static TreeNode FindNode(TreeNodeCollection p_objNodes, string p_strText)
        {
            // Depth-first search: a node is checked before its children, and the first exact,
            // case-sensitive text match is returned, or null when none is found.
            foreach (TreeNode objNode in p_objNodes)
            {
                if (objNode.Text == p_strText)
                    return objNode;
                TreeNode objFound = FindNode(objNode.Nodes, p_strText);
                if (objFound != null)
                    return objFound;
            }
            return null;
        }

        /// <summary>
        /// Takes MainForm's FormClosing handler off and hides the form: once a close is not cancelled, the handler
        /// ends the whole process (Process.Kill), the test run with it.
        /// </summary>
        internal static void Defuse(MainForm p_objMain)
        {
            // Delegates with the same target and method compare equal, so this newly built
            // delegate for MainForm_FormClosing removes the handler the form attached to itself.
            p_objMain.FormClosing -= (FormClosingEventHandler)Delegate.CreateDelegate(typeof(FormClosingEventHandler), p_objMain, "MainForm_FormClosing");
            p_objMain.Hide();
        }

        #endregion
    }

    /// <summary>Runs MainForm's About Us, Buy, Help and Close in the domain it is created in.</summary>
    public class MainFormRunner : MarshalByRefObject
    {
        public string[] AboutBuyHelpClose()
        {
            // Preparation runs again because this code runs in the new domain, where the test
            // class constructor's preparation did not take place.
            UiHelper.Prepare();
            string[] arrResult = new string[3];
            using (AlertAnswerer objAlerts = new AlertAnswerer("btnNo"))
            {
                MainForm objMain = new MainForm("DEMO", "101");
                objMain.Show();
                Application.DoEvents();
                // The callback is registered before the clicks, so it can reach the About Us
                // window while the click that opened it is still under way; it reads the labels
                // and closes the window with OK.
                UiHelper.After(300, delegate
                {
                    // OpenForms is copied into a list first, because pressing OK closes a form and
                    // changes that collection while it is being walked.
                    foreach (Form objForm in new List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                    {
                        AboutUs objAbout = objForm as AboutUs;
                        if (objAbout != null)
                        {
                            arrResult[0] = objAbout.lblProductName.Text + "|" + objAbout.lblVersion.Text + "|" + objAbout.lnkLblWebSite.Text;
                            objAbout.btnOK.PerformClick();
                        }
                    }
                });
                UiHelper.Find<Button>(objMain, "btnMetroSettings").PerformClick();   // About Us
                UiHelper.Find<Button>(objMain, "btnMetroHelp").PerformClick();       // Buy
                UiHelper.Find<Button>(objMain, "btnMetroHelpQuery").PerformClick();  // Help
                objMain.Close();                                                      // asks first
                // With more than one alert, all of them are joined with " / " so the mismatch
                // shows in the test's failure.
                arrResult[1] = objAlerts.Messages.Count == 1 ? objAlerts.Messages[0] : string.Join(" / ", objAlerts.Messages.ToArray());
                // Visible is still true after Close only if the close was cancelled.
                arrResult[2] = objMain.Visible.ToString();
                WizardTests.Defuse(objMain);
            }
            // Only strings are returned, so nothing from this domain has to cross back by
            // reference.
            return arrResult;
        }
    }
}
