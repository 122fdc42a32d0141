// Tests of the program's window and wizard screens (issue 8), through 012's own MainForm, presenters and the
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
    [Collection("UI")]
    public class WizardTests
    {
        public WizardTests()
        {
            UiHelper.Prepare();
        }

        [Fact]
        public void ResourceFile_ReadsEveryStringFromTheEmbeddedResource()
        {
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
                Application.DoEvents();
                Assert.Equal(ResourceFile.PRODUCT_TITLE + " - Demo Version", objDemo.TitleText);
                Assert.True(objDemo.HelpButtonVisible);
                Assert.IsType<Office365Login>(objDemo.tblPanel_Main.Controls[0]);
                Defuse(objDemo);
            }
            using (MainForm objFull = new MainForm("FULL", "100"))
            {
                objFull.Show();
                Application.DoEvents();
                Assert.EndsWith(" - Full Version", objFull.TitleText);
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
            using (Form objHost = new Form())
            using (AlertAnswerer objAlerts = new AlertAnswerer())
            {
                Office365Login objLogin = new Office365Login();
                objHost.Controls.Add(objLogin);
                objHost.Show();
                object[] arrNext = null;
                objLogin.eveLoadNextControl += delegate (object p_obj, bool p_IsAdmin) { arrNext = (object[])p_obj; Assert.False(p_IsAdmin); };

                objLogin.txtBoxUserID.Text = UiHelper.SAMPLE_USER;
                objLogin.txtBoxPassword.Text = "wrong";
                objLogin.btnNext.PerformClick();
                Assert.True(UiHelper.WaitFor(() => objAlerts.Messages.Count == 1 && objLogin.btnNext.Enabled));
                Assert.Equal(ResourceFile.LOGIN_FAILED_MESSAGE, objAlerts.Messages[0]);
                Assert.Null(arrNext);

                objLogin.txtBoxPassword.Text = UiHelper.SAMPLE_PASSWORD;
                objLogin.btnNext.PerformClick();
                Assert.True(UiHelper.WaitFor(() => arrNext != null));
                Assert.Equal(UiHelper.SAMPLE_USER, arrNext[0]);
                Assert.IsType<ExchangeService>(arrNext[2]);

                Offic365WithoutAdmin objFolders = new Offic365WithoutAdmin(UiHelper.SAMPLE_USER, UiHelper.SAMPLE_PASSWORD, (ExchangeService)arrNext[2]);
                objHost.Controls.Clear();
                objHost.Controls.Add(objFolders);
                objFolders.IterateUserFolderList();
                Assert.True(UiHelper.WaitFor(() => objFolders.btnNext.Enabled));

                string strInbox = @"\\" + UiHelper.SAMPLE_USER.ToUpper() + @"\TOP OF INFORMATION STORE\INBOX\";
                Assert.Equal(UiHelper.SAMPLE_USER, objFolders.treeVwSelFolders.Nodes[0].Text);
                Assert.Contains(strInbox, objFolders.GetSelectedFolders());

                // unchecking Inbox (as a click does) takes it and its sub-folders out of what is handed on
                TreeNode objInbox = FindNode(objFolders.treeVwSelFolders.Nodes, "Inbox");
                objInbox.Checked = false;
                List<string> lstHanded = null;
                objFolders.eveLoadNextControl += delegate (string u, string p, object o) { lstHanded = (List<string>)o; };
                objFolders.btnNext.PerformClick();
                Assert.NotNull(lstHanded);
                Assert.DoesNotContain(strInbox, lstHanded);
                Assert.DoesNotContain(lstHanded, s => s.StartsWith(strInbox));
                Assert.Contains(@"\\" + UiHelper.SAMPLE_USER.ToUpper() + @"\TOP OF INFORMATION STORE\SENT ITEMS\", lstHanded);
                Assert.All(lstHanded, s => Assert.Equal(s.ToUpper(), s));
                Assert.Empty(objAlerts.Messages.GetRange(1, objAlerts.Messages.Count - 1));
            }
        }

        [Fact]
        public void FilterOptions_RefusesMissingDestinationAndNaming_PassesValidChoices()
        {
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
                    Assert.Equal(new[] { ResourceFile.SELECT_DESTINATION_FOLDER, ResourceFile.SELECT_VALID_DESTINATION_FOLDER, ResourceFile.SELECT_NAMING_CONVENTIONS },
                        objAlerts.Messages);
                    Assert.Null(objParams);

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
                    Assert.Empty(Directory.GetFileSystemEntries(strDest));
                }
            }
            finally
            {
                Directory.Delete(strDest, true);
            }
        }

        [Fact]
        public void MainForm_AboutUsBuyHelpAndClose()
        {
            string strMarker = Path.Combine(Path.GetTempPath(), "ui-links-" + Guid.NewGuid().ToString("N"));
            string strScript = strMarker + ".sh";
            File.WriteAllText(strScript, "#!/bin/sh\necho \"$0\" >> \"" + strMarker + "\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + strScript + "\"").WaitForExit();
            SetAppSettings("BuyLink", strScript, "HelpLink", strScript, "ProductLink", "https://www.prinovex.com/office365-export/");
            try
            {
                using (AlertAnswerer objAlerts = new AlertAnswerer("btnNo"))
                using (MainForm objMain = new MainForm("DEMO", "101"))
                {
                    objMain.Show();
                    Application.DoEvents();

                    string strAbout = null;
                    UiHelper.After(300, delegate
                    {
                        foreach (Form objForm in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                        {
                            AboutUs objAbout = objForm as AboutUs;
                            if (objAbout != null)
                            {
                                strAbout = objAbout.lblProductName.Text + "|" + objAbout.lblVersion.Text + "|" + objAbout.lnkLblWebSite.Text;
                                objAbout.btnOK.PerformClick();
                            }
                        }
                    });
                    UiHelper.Find<Button>(objMain, "btnMetroSettings").PerformClick();
                    Assert.Equal("PrinoVex Office 365 Export|Version 3.0.0.0|https://www.prinovex.com/office365-export/", strAbout);

                    UiHelper.Find<Button>(objMain, "btnMetroHelp").PerformClick();        // Buy
                    UiHelper.Find<Button>(objMain, "btnMetroHelpQuery").PerformClick();   // Help
                    UiHelper.WaitFor(() => File.Exists(strMarker) && File.ReadAllLines(strMarker).Length == 2, 5000);
                    Assert.Equal(new[] { strScript, strScript }, File.Exists(strMarker) ? File.ReadAllLines(strMarker) : new string[0]);

                    objMain.Close();                                                       // asks; "No" keeps it open
                    Assert.Equal(new[] { ResourceFile.CLOSE_APPLICATION_WARNING }, objAlerts.Messages);
                    Assert.True(objMain.Visible);
                    Defuse(objMain);
                }
            }
            finally
            {
                SetAppSettings("BuyLink", null, "HelpLink", null, "ProductLink", null);
                File.Delete(strScript);
                if (File.Exists(strMarker))
                    File.Delete(strMarker);
            }
        }

        #region Helpers

        private static TreeNode FindNode(TreeNodeCollection p_objNodes, string p_strText)
        {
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
        private static void Defuse(MainForm p_objMain)
        {
            p_objMain.FormClosing -= (FormClosingEventHandler)Delegate.CreateDelegate(typeof(FormClosingEventHandler), p_objMain, "MainForm_FormClosing");
            p_objMain.Hide();
        }

        /// <summary>Sets (or, with null, removes) keys of the appSettings the program reads, in the test run's own config file.</summary>
        private static void SetAppSettings(params string[] p_arrKeysAndValues)
        {
            ExeConfigurationFileMap objMap = new ExeConfigurationFileMap();
            objMap.ExeConfigFilename = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            Configuration objConfig = ConfigurationManager.OpenMappedExeConfiguration(objMap, ConfigurationUserLevel.None);
            for (int i = 0; i < p_arrKeysAndValues.Length; i += 2)
            {
                objConfig.AppSettings.Settings.Remove(p_arrKeysAndValues[i]);
                if (p_arrKeysAndValues[i + 1] != null)
                    objConfig.AppSettings.Settings.Add(p_arrKeysAndValues[i], p_arrKeysAndValues[i + 1]);
            }
            objConfig.Save(ConfigurationSaveMode.Modified);
            ConfigurationManager.RefreshSection("appSettings");
        }

        #endregion
    }
}
