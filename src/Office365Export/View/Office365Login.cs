/*
 * Takes an Office 365 ID, a password and a login mode, checks them on a BackgroundWorker through
 * Office365LoginPresenter, and passes on what the next wizard step needs. btnNext_Click checks the
 * input, locks the form and starts the worker with {ID, password, admin flag}. DoWork calls
 * ValidateOffice365Credentials, passing m_lstUsers by reference. RunWorkerCompleted unlocks the
 * form, shows an alert on failure, and on success raises eveLoadNextControl with {ID, password,
 * user list} for an admin login or {ID, password, m_objExchangeService} otherwise.
 */
namespace Office365Export.View
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Microsoft.Exchange.WebServices.Data;
    using Office365Export.Classes;
    using Office365Export.Presenter;

    /// <summary>
    /// First wizard screen: Office 365 user ID and password, user or administrator login.
    /// A good login hands on {user, password, ExchangeService} (user) or {admin, password, user list} (admin).
    /// </summary>
    public class Office365Login : UserControl
    {
        private string CLASS_NAME;
        public static log4net.ILog m_objLogFile;

        /// <summary>The EWS service of the login (set by Office365LoginPresenter).</summary>
        public ExchangeService m_objExchangeService;

        /// <summary>
        /// Created after InitializeComponent and given this control, so the controls already exist
        /// when the presenter gets them.
        /// </summary>
        private Office365LoginPresenter m_objPresenter;
        private BackgroundWorker m_bgWorkerLogin;
        /// <summary>
        /// Replaced with a new list on each login and passed by ref, so the presenter may fill it
        /// or swap it; it is read on the UI thread only after the worker completes.
        /// </summary>
        private List<string> m_lstUsers;

        private Panel panelHeader;
        private Label lblTitle;
        private Label lblUserID;
        public TextBox txtBoxUserID;
        private Label lblPassword;
        public TextBox txtBoxPassword;
        public RadioButton rdBtnUser;
        public RadioButton rdBtnAdmin;
        public Label lblMsg;
        public Button btnNext;

        public delegate void LoadControl(object p_obj, bool p_IsAdmin);
        public event LoadControl eveLoadNextControl;

        static Office365Login()
        {
            m_objLogFile = log4net.LogManager.GetLogger("Office365Login");
        }

        public Office365Login()
        {
            this.CLASS_NAME = "Office365Login";
            this.m_objExchangeService = null;
            this.InitializeComponent();
            this.m_objPresenter = new Office365LoginPresenter(this);
            this.m_bgWorkerLogin = new BackgroundWorker();
            this.m_bgWorkerLogin.DoWork += new DoWorkEventHandler(this.m_bgWorkerLogin_DoWork);
            this.m_bgWorkerLogin.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.m_bgWorkerLogin_RunWorkerCompleted);
        }

        #region Events

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // The ID is trimmed but the password is not, so an ID made only of spaces is
                // rejected while spaces in a password count.
                if (String.IsNullOrEmpty(this.txtBoxUserID.Text.Trim()) || String.IsNullOrEmpty(this.txtBoxPassword.Text))
                {
                    Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.ENTER_CREDENTIALS, Common.Choice.OK, Common.IconType.INFORMATION);
                    return;
                }
                // A click while a login is running is ignored; calling RunWorkerAsync on a busy
                // worker would throw.
                if (this.m_bgWorkerLogin.IsBusy)
                    return;
                this.SetBusy(true);
                // DoWork takes a single argument, so the values are packed in the order 0 ID, 1
                // password, 2 admin flag.
                this.m_bgWorkerLogin.RunWorkerAsync(new object[] { this.txtBoxUserID.Text.Trim(), this.txtBoxPassword.Text, this.rdBtnAdmin.Checked });
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnNext_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void m_bgWorkerLogin_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] arrArgs = (object[])e.Argument;
            this.m_lstUsers = new List<string>();
            bool blValid = this.m_objPresenter.ValidateOffice365Credentials((string)arrArgs[0], (string)arrArgs[1], (bool)arrArgs[2], ref this.m_lstUsers);
            // The result echoes the inputs after the validity flag (0 valid, 1 ID, 2 password, 3
            // admin), so the completion handler uses the values that were actually checked.
            e.Result = new object[] { blValid, arrArgs[0], arrArgs[1], arrArgs[2] };
        }

        private void m_bgWorkerLogin_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                this.SetBusy(false);
                // An exception thrown in DoWork arrives in e.Error, and reading e.Result would
                // rethrow it, so that case is treated as a failed login.
                object[] arrResult = (e.Error == null) ? (object[])e.Result : null;
                if (arrResult == null || !(bool)arrResult[0])
                {
                    Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.LOGIN_FAILED_MESSAGE, Common.Choice.OK, Common.IconType.ERROR);
                    return;
                }

                bool blIsAdmin = (bool)arrResult[3];
                if (this.eveLoadNextControl != null)
                {
                    if (blIsAdmin)
                        this.eveLoadNextControl(new object[] { arrResult[1], arrResult[2], this.m_lstUsers }, true);
                    else
                        this.eveLoadNextControl(new object[] { arrResult[1], arrResult[2], this.m_objExchangeService }, false);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->m_bgWorkerLogin_RunWorkerCompleted: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Locks or unlocks Next and both text boxes and shows the status text with a wait cursor
        /// while busy.
        /// </summary>
        private void SetBusy(bool p_blBusy)
        {
            this.btnNext.Enabled = !p_blBusy;
            this.txtBoxUserID.Enabled = !p_blBusy;
            this.txtBoxPassword.Enabled = !p_blBusy;
            this.lblMsg.Text = p_blBusy ? "Connecting to Office 365..." : "";
            this.Cursor = p_blBusy ? Cursors.WaitCursor : Cursors.Default;
        }

        #endregion

        /// <summary>
        /// Builds the screen by hand; Single user is checked by default, so the admin flag is false
        /// unless Administrator is chosen, and the password box masks input with '*'.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblTitle = new Label();
            this.lblUserID = new Label();
            this.txtBoxUserID = new TextBox();
            this.lblPassword = new Label();
            this.txtBoxPassword = new TextBox();
            this.rdBtnUser = new RadioButton();
            this.rdBtnAdmin = new RadioButton();
            this.lblMsg = new Label();
            this.btnNext = ViewStyle.NewButton("btnNext", "&Next", 0x2a5, 0x1f0);
            this.SuspendLayout();
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Margin = new Padding(0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 0x42);
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTitle.Location = new System.Drawing.Point(0x25, 90);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(500, 25);
            this.lblTitle.Text = "Office 365 Login";
            this.rdBtnUser.Checked = true;
            this.rdBtnUser.Location = new System.Drawing.Point(0xa0, 135);
            this.rdBtnUser.Name = "rdBtnUser";
            this.rdBtnUser.Size = new System.Drawing.Size(160, 22);
            this.rdBtnUser.Text = "Single user";
            this.rdBtnAdmin.Location = new System.Drawing.Point(0x140, 135);
            this.rdBtnAdmin.Name = "rdBtnAdmin";
            this.rdBtnAdmin.Size = new System.Drawing.Size(200, 22);
            this.rdBtnAdmin.Text = "Administrator (all users)";
            this.lblUserID.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblUserID.Location = new System.Drawing.Point(0x25, 175);
            this.lblUserID.Name = "lblUserID";
            this.lblUserID.Size = new System.Drawing.Size(120, 20);
            this.lblUserID.Text = "Office 365 ID :";
            this.txtBoxUserID.Location = new System.Drawing.Point(0xa0, 172);
            this.txtBoxUserID.Name = "txtBoxUserID";
            this.txtBoxUserID.Size = new System.Drawing.Size(380, 23);
            this.txtBoxUserID.TabIndex = 0;
            this.lblPassword.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblPassword.Location = new System.Drawing.Point(0x25, 215);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(120, 20);
            this.lblPassword.Text = "Password :";
            this.txtBoxPassword.Location = new System.Drawing.Point(0xa0, 212);
            this.txtBoxPassword.Name = "txtBoxPassword";
            this.txtBoxPassword.PasswordChar = '*';
            this.txtBoxPassword.Size = new System.Drawing.Size(380, 23);
            this.txtBoxPassword.TabIndex = 1;
            this.lblMsg.ForeColor = System.Drawing.Color.Blue;
            this.lblMsg.Location = new System.Drawing.Point(0xa0, 250);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(380, 20);
            this.btnNext.TabIndex = 2;
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.lblMsg);
            this.Controls.Add(this.txtBoxPassword);
            this.Controls.Add(this.lblPassword);
            this.Controls.Add(this.txtBoxUserID);
            this.Controls.Add(this.lblUserID);
            this.Controls.Add(this.rdBtnAdmin);
            this.Controls.Add(this.rdBtnUser);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.panelHeader);
            this.Dock = DockStyle.Fill;
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "Office365Login";
            this.Size = new System.Drawing.Size(800, 550);
            this.ResumeLayout(false);
        }
    }
}
