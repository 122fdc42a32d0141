// Drives the program's export (issue 9/10): MainForm's FilterOptions "Next" handler starts MainFormPresenter.Export
// on its own thread, which runs an AppManager per mailbox; the test answers the alerts and waits for the status.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Office365Export.Classes;
using Office365Export.Tests.UI;

namespace Office365Export.Tests.Export
{
    internal sealed class ExportRun : IDisposable
    {
        public const string USER = UiHelper.SAMPLE_USER;
        public const string ADMIN = "admin@prinovex-demo.onmicrosoft.com";
        public readonly MainForm Main;
        public readonly AlertAnswerer Alerts;
        public readonly string Dest;

        public ExportRun(bool p_blDemo, params string[] p_arrAnswers)
        {
            UiHelper.Prepare(); if (Environment.GetEnvironmentVariable("EXPORT_LOG") != null) log4net.Config.BasicConfigurator.Configure();
            Dest = Path.Combine(Path.GetTempPath(), "export-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dest);
            Alerts = new AlertAnswerer(p_arrAnswers);
            Main = new MainForm(p_blDemo ? "DEMO" : "FULL", "100");
            Main.Show();
            Application.DoEvents();
        }

        public static List<string> Folders(string p_strMailbox, params string[] p_arrFolders)
        {
            List<string> lst = new List<string>();
            foreach (string s in p_arrFolders)
                lst.Add((@"\\" + p_strMailbox + @"\Top of Information Store\" + s + @"\").ToUpper());
            return lst;
        }

        public ExportThreadParams Params(Common.Writer p_enmFormat)
        {
            ExportThreadParams objParams = new ExportThreadParams();
            objParams.ExportAS = p_enmFormat;
            objParams.m_SelectedCategories.IsMails = true;
            if (p_enmFormat == Common.Writer.PST)
            {
                objParams.m_SelectedCategories.IsCalendars = true;
                objParams.m_SelectedCategories.IsContacts = true;
                objParams.m_SelectedCategories.IsTasks = true;
            }
            else
            {
                objParams.IsNamingConvetion = true;
                objParams.NamingConventionPattern = "Subject";
            }
            objParams.m_strDestFoldPath = Dest;
            return objParams;
        }

        /// <summary>Sets the login as the wizard does and presses FilterOptions' Next; waits for the end.</summary>
        public bool Start(ExportThreadParams p_objParams, Office365Credentials p_objCredentials, Func<bool> p_objUntil = null)
        {
            typeof(MainForm).GetField("m_objOffice365Credential", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Main, p_objCredentials);
            typeof(MainForm).GetMethod("m_objFilterOptions_eveLoadNextControl", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Main, new object[] { p_objParams });
            return UiHelper.WaitFor(p_objUntil ?? (() => Main.m_objExportReport.btnSaveReport.Visible), 60000);
        }

        public static Office365Credentials User(List<string> p_lstFolders)
        {
            Office365Credentials obj = new Office365Credentials();
            obj.Office365UserID = USER;
            obj.Office365Password = UiHelper.SAMPLE_PASSWORD;
            obj.m_ListOfSelectedFold = p_lstFolders;
            obj.IsIncludeFolders = true;
            return obj;
        }

        public object Cell(int p_iRow, string p_strColumn)
        {
            return Main.m_objExportReport.dtGrdVwReport.Rows[p_iRow].Cells[p_strColumn].Value;
        }

        public void Dispose()
        {
            Alerts.Dispose();
            Office365Export.Tests.UI.WizardTests.Defuse(Main);
            Main.Dispose();
            try { Directory.Delete(Dest, true); } catch { }
        }
    }
}
