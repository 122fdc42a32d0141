using DevComponents.DotNetBar;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data;
using System.Diagnostics;
using System.IO;
using Office365Export.Presenter;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Office365Export.View;

namespace Office365Export
{
    partial class MainForm 
    {
        static MainForm()
        {
            m_objLogFile = log4net.LogManager.GetLogger("Office365Export");
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams lcpParams = base.CreateParams;
                lcpParams.ExStyle |= 0x02000000;
                lcpParams.ExStyle |= 0x00080000;
                return lcpParams;
            }
        }

        public MainForm(string p_LicType, string p_actCode)
        {
            CLASS_NAME = "MainForm";
            m_objMainFormPresenter = null;

            m_objOffice365WithAdmin = null;
            m_objOffice365WithoutAdmin = null;
            m_objOffice365Login = null;
            m_objFilterOptions = null;
            m_objExportReport = null;

            m_objOffice365Credential = new Office365Export.Classes.Office365Credentials();

            m_IsDemoVersion = false;
            m_IsStopProcess = false;
            m_IsExportingCompleted = false;

            components = null;

            if (p_LicType == "DEMO")
            {
                if (p_actCode == "100" || p_actCode == "101")
                {
                    m_IsDemoVersion = true;
                }
                else
                {
                    this.Close();
                    return;
                }
            }
            else if (p_LicType == "FULL")
            {
                m_IsDemoVersion = false;
                if (p_actCode == "101")
                {
                    Office365Export.Classes.Common.ShowAlert("PrinoVex Office 365 Export", "License activated successfully.", Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                }
                else if (p_actCode == "100")
                {
                    //License details are matched
                }
                else
                {
                    this.Close();
                    return;
                }
            }
            else
            {
                Office365Export.Classes.Common.ShowAlert("PrinoVex Office 365 Export", "Error occurs while license validation.", Office365Export.Classes.Common.Choice.OK, Office365Export.Classes.Common.IconType.INFORMATION);
                this.Close();
                return;
            }

            InitializeComponent();

            m_objMainFormPresenter = new MainFormPresenter(this);
            launchApplication();
        }

        /// <summary>
        /// executes at the start of the application
        /// </summary>
        private void launchApplication()
        {
            try
            {
                //configure log4net
                log4net.Config.XmlConfigurator.Configure();
                Classes.ResourceFile.ResourceStrManager = new PelneFen.ClassResourceManager("Office365Export.Office365Export", Assembly.GetExecutingAssembly());

                this.Text = Classes.ResourceFile.PRODUCT_NAME;             
                // get the current title and append versioning based on demo or full
                if (m_IsDemoVersion)
                    this.TitleText = Classes.ResourceFile.PRODUCT_TITLE + " - Demo Version";
                else
                    this.TitleText = Classes.ResourceFile.PRODUCT_TITLE + " - Full Version";
                this.StartPosition = FormStartPosition.CenterScreen;

                //show SplashSreen Page 
                SplashScreen objScreen = new SplashScreen();
                objScreen.ShowDialog();
                try
                {
                    string strIsFirstRun = ConfigurationManager.AppSettings["IsFirstRun"].ToUpper();
                    if (strIsFirstRun.ToUpper() == "TRUE")
                    {
                        checkPrerequisite(true);
                        Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                        config.AppSettings.Settings["IsFirstRun"].Value = "false";
                        config.Save(ConfigurationSaveMode.Modified);
                        ConfigurationManager.RefreshSection("appSettings");
                    }
                }
                catch (Exception)
                {
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->launchApplication: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// check for the window prerequisite
        /// </summary>
        private void checkPrerequisite(bool p_CheckOnce)
        {
            try
            {
                //prepare the requirments
                SysFramework.Tools.Requisite objReq = new SysFramework.Tools.Requisite();
                objReq.AccessToFileSystem = true;
                objReq.Redemption = true;
                objReq.CompanyName = "PrinoVex";
                objReq.ProductName = "Office 365 Export";
                string programfiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                objReq.COMLibPath = programfiles + System.IO.Path.DirectorySeparatorChar + "Common Files\\BRASATRO\\PrinoVex Office365 Export";            
                SysFramework.Tools.SysUtil.CheckPrerequisite(objReq, p_CheckOnce);            
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->checkPrerequisite: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void f_bgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                bool flagResult = (bool)e.Result;
                if (flagResult)
                {
                    if (m_objOffice365WithAdmin == null)
                    {
                        m_objOffice365WithAdmin = new Office365WithAdmin();
                        m_objOffice365WithAdmin.eveLoadNextControl += new Office365WithAdmin.LoadNextControl(m_objOffice365WithAdmin_eveLoadNextControl);
                        m_objOffice365WithAdmin.eveLoadPreviousControl += new Office365WithAdmin.LoadPrevControl(m_objOffice365WithAdmin_eveLoadPreviousControl);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_bgWorker_RunWorkerCompleted: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #region WithAdmin

        void m_objOffice365WithAdmin_eveLoadPreviousControl()
        {

        }

        /// <summary>
        /// To Load the filter Options Control.
        /// </summary>
        /// <param name="p_strAdminID"></param>
        /// <param name="p_strPassword"></param>
        /// <param name="p_ListOfUserIDs"></param>
        void m_objOffice365WithAdmin_eveLoadNextControl(string p_strAdminID, string p_strPassword, List<string> p_ListOfUserIDs)
        {
            try
            {
                m_objOffice365Credential.IsAdminCredential = true;
                m_objOffice365Credential.Office365AdminID = p_strAdminID;
                m_objOffice365Credential.Office365Password = p_strPassword;
                m_objOffice365Credential.Office365UserList = p_ListOfUserIDs;

                if (m_objFilterOptions == null)
                {
                    m_objFilterOptions = new FilterOptions();
                    m_objFilterOptions.eveLoadNextControl += new FilterOptions.LoadNextControl(m_objFilterOptions_eveLoadNextControl);
                    m_objFilterOptions.eveLoadPreviousControl += new FilterOptions.LoadPrevControl(m_objFilterOptions_eveLoadPreviousControl);
                }
                m_objFilterOptions.Dock = DockStyle.Fill;
                tblPanel_Main.Controls.Clear();
                tblPanel_Main.Controls.Add(m_objFilterOptions);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->m_objOffice365WithAdmin_eveLoadNextControl: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// To Load the Office365 Login control
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                m_objOffice365Login = new Office365Login();
                m_objOffice365Login.eveLoadNextControl += new Office365Login.LoadControl(m_objOffice365Login_eveLoadNextControl);
                tblPanel_Main.Controls.Add(m_objOffice365Login);
                this.StartPosition = FormStartPosition.CenterScreen;
                if (!m_IsDemoVersion)
                {
                    this.HelpButtonVisible = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->f_bgWorker_DoWork: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// To Close the Application.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!m_IsExportingCompleted)
                {
                    if (Office365Export.Classes.Common.ShowAlert(Office365Export.Classes.ResourceFile.PRODUCT_NAME, Office365Export.Classes.ResourceFile.CLOSE_APPLICATION_WARNING,
                    Office365Export.Classes.Common.Choice.YESNO, Office365Export.Classes.Common.IconType.QUESTION) == DialogResult.No)
                    {
                        e.Cancel = true;
                    }
                }
                if (e.Cancel == false)
                {
                    try
                    {
                        string m_strTempFolderPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location), "Temp");
                        if (Directory.Exists(m_strTempFolderPath))
                            Directory.Delete(m_strTempFolderPath, true);
                    }
                    catch (Exception)
                    {
                    }
                    Process m_objProcess = Process.GetCurrentProcess();
                    m_objProcess.Kill();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->MainForm_FormClosing: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }
        #region Without Admin

        #region Office365Login

        /// <summary>
        /// To Load the Folder List for the Login user.
        /// </summary>
        private void m_objOffice365Login_eveLoadNextControl(object p_obj, bool p_IsAdmin)
        {
            object[] m_objParam=null;
            try
            {
                if (p_IsAdmin)
                {
                    m_objParam = (object[])p_obj;

                    if (m_objOffice365WithAdmin == null)
                    {
                        m_objOffice365WithAdmin = new Office365WithAdmin(m_objParam[0].ToString(), m_objParam[1].ToString(),
                       (List<string>)m_objParam[2]);
                        m_objOffice365WithAdmin.eveLoadNextControl += new Office365WithAdmin.LoadNextControl(m_objOffice365WithAdmin_eveLoadNextControl);
                        m_objOffice365WithAdmin.eveLoadPreviousControl += new Office365WithAdmin.LoadPrevControl(m_objOffice365WithAdmin_eveLoadPreviousControl);
                    }
                    m_objOffice365WithAdmin.Dock = DockStyle.Fill;
                    tblPanel_Main.Controls.Clear();
                    tblPanel_Main.Controls.Add(m_objOffice365WithAdmin);
                }
                else
                {
                    m_objParam = (object[])p_obj;
                    if (m_objOffice365WithoutAdmin == null)
                    {
                        m_objOffice365WithoutAdmin = new Offic365WithoutAdmin(m_objParam[0].ToString(), m_objParam[1].ToString(), (Microsoft.Exchange.WebServices.Data.ExchangeService)m_objParam[2]);
                        m_objOffice365WithoutAdmin.eveLoadNextControl += new Offic365WithoutAdmin.LoadNextControl(m_objOffice365WithoutAdmin_eveLoadNextControl);
                        m_objOffice365WithoutAdmin.eveLoadPreviousControl += new Offic365WithoutAdmin.LoadPreviousControl(m_objOffice365WithoutAdmin_eveLoadPreviousControl);
                    }
                    m_objOffice365WithoutAdmin.Dock = DockStyle.Fill;
                    tblPanel_Main.Controls.Clear();
                    tblPanel_Main.Controls.Add(m_objOffice365WithoutAdmin);
                    m_objOffice365WithoutAdmin.IterateUserFolderList();
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->m_objOffice365Login_eveLoadNextControl: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Office365WithoutAdmin

        void m_objOffice365WithoutAdmin_eveLoadPreviousControl()
        {
        }

        /// <summary>
        /// To Load the Filter Options Control.
        /// </summary>
        void m_objOffice365WithoutAdmin_eveLoadNextControl(string p_strUserID, string p_strPassword, object p_obj)
        {
            try
            {
                m_objOffice365Credential.Office365UserID = p_strUserID;
                m_objOffice365Credential.Office365Password = p_strPassword;
                m_objOffice365Credential.m_ListOfSelectedFold = (List<string>)p_obj;

                m_objOffice365Credential.IsIncludeFolders = true;
              
                if (m_objFilterOptions == null)
                {
                    m_objFilterOptions = new FilterOptions();
                    m_objFilterOptions.eveLoadNextControl += new FilterOptions.LoadNextControl(m_objFilterOptions_eveLoadNextControl);
                    m_objFilterOptions.eveLoadPreviousControl += new FilterOptions.LoadPrevControl(m_objFilterOptions_eveLoadPreviousControl);
                }
                m_objFilterOptions.Dock = DockStyle.Fill;
                tblPanel_Main.Controls.Clear();
                tblPanel_Main.Controls.Add(m_objFilterOptions);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->m_objOffice365WithoutAdmin_eveLoadNextControl: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #endregion

        #region FilterOptions

        /// <summary>
        /// Go to previous control
        /// </summary>
        void m_objFilterOptions_eveLoadPreviousControl()
        {
            try
            {
                tblPanel_Main.Controls.Clear();

                if (m_objOffice365Credential.IsAdminCredential)
                {
                    tblPanel_Main.Controls.Add(m_objOffice365WithAdmin);
                }
                else
                {
                    tblPanel_Main.Controls.Add(m_objOffice365WithoutAdmin);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->m_objFilterOptions_eveLoadPreviousControl: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #endregion

        #region ExportResult

        /// <summary>
        /// To Invoke Export Thread and Load Export Result Control.
        /// </summary>
        void m_objFilterOptions_eveLoadNextControl(object p_obj)
        {
            Classes.ExportThreadParams m_objExportThreadParams = null;
            try
            {
                m_objExportThreadParams = (Classes.ExportThreadParams)p_obj;
                m_objExportThreadParams.m_objOffice365Credentials = m_objOffice365Credential;

                DataTable m_dtSelectedUserList = getUserListDT();
                if (m_dtSelectedUserList == null)
                {
                    return;
                }

                if (m_objExportReport == null)
                    m_objExportReport = new ExportReport(m_dtSelectedUserList, m_objExportThreadParams.m_strDestFoldPath);
                
                m_objExportReport.Dock = DockStyle.Fill;
                tblPanel_Main.Controls.Clear();
                tblPanel_Main.Controls.Add(m_objExportReport);

                object[] t_Object = new object[2];
                t_Object[0] = m_objExportThreadParams;
                t_Object[1] = m_dtSelectedUserList;
             
                Thread m_objThread = new Thread(new ParameterizedThreadStart(m_objMainFormPresenter.Export));
                m_objThread.Start(t_Object);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->m_objFilterOptions_eveLoadNextControl: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #region General

        /// <summary>
        /// Get the User List.
        /// </summary>
        DataTable getUserListDT()
        {
            DataTable m_dtUserList = null;
            try
            {
                m_dtUserList = new DataTable();
                m_dtUserList.Columns.Add("Office365UserID", typeof(string));
                m_dtUserList.Columns.Add("Password", typeof(string));

                if (!m_objOffice365Credential.IsAdminCredential)
                {
                    m_dtUserList.Rows.Add(m_objOffice365Credential.Office365UserID, m_objOffice365Credential.Office365Password);
                }
                else
                {
                    foreach (String UserItem in m_objOffice365Credential.Office365UserList)
                    {
                        m_dtUserList.Rows.Add(UserItem);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->getUserListDT: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }

            return m_dtUserList;
        }

        #endregion

        #endregion

        #endregion
        /// <summary>
        /// changes for Settings Buttonstrip
        /// </summary>

        private void MainForm_SettingsButtonClick(object sender, EventArgs e)
        {
            try
            {
                AboutUs objAboutUs = new AboutUs();
                SysFramework.Tools.AboutUsParams objAboutParams = new SysFramework.Tools.AboutUsParams();
                objAboutParams.ProductName = Classes.ResourceFile.PRODUCT_NAME;
                objAboutParams.ProductVersion = Classes.ResourceFile.PRODUCT_VERSION;
                objAboutParams.ProductWebSite = ConfigurationManager.AppSettings["ProductLink"];
                objAboutParams.Year = Classes.ResourceFile.YEAR;
                objAboutUs.SetFields(objAboutParams);
                objAboutUs.ShowDialog();
            }            
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->MainForm_SettingsButtonClick: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Buy Link
        /// </summary>
      
        private void MainForm_HelpButtonClick(object sender, EventArgs e)
        {
            try
            {
                Process.Start(ConfigurationManager.AppSettings["BuyLink"]);
            }

            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->MainForm_HelpButtonClick(): ", ex);
            }
        }

        /// <summary>
        /// Help Link
        /// </summary>
        private void MainForm_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                Process.Start(ConfigurationManager.AppSettings["HelpLink"]);
            }

            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->MainForm_HelpButtonClicked(): ", ex);
            }
        }
    }
   
}
