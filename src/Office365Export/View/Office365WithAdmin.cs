/*
 * Lists the user IDs from an administrator login in a CheckedListBox, with all of them checked at
 * the start. Select all sets every item to its own state. Next raises eveLoadNextControl with the
 * admin ID, the password and the checked IDs, and Back raises eveLoadPreviousControl.
 */
namespace Office365Export.View
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Office365Export.Classes;

    /// <summary>
    /// Administrator path: the organisation's mailboxes with check boxes; Next hands on the chosen ones.
    /// </summary>
    public class Office365WithAdmin : UserControl
    {
        private string CLASS_NAME;
        public static log4net.ILog m_objLogFile;
        public string m_strAdminID;
        public string m_strPassword;

        private Panel panelHeader;
        private Label lblTitle;
        public CheckBox chkBoxSelectAll;
        public CheckedListBox chkLstBoxUsers;
        public Button btnBack;
        public Button btnNext;

        public delegate void LoadNextControl(string p_strAdminID, string p_strPassword, List<string> p_ListOfUserIDs);
        public delegate void LoadPrevControl();
        public event LoadNextControl eveLoadNextControl;
        public event LoadPrevControl eveLoadPreviousControl;

        static Office365WithAdmin()
        {
            m_objLogFile = log4net.LogManager.GetLogger("Office365WithAdmin");
        }

        public Office365WithAdmin()
        {
            this.CLASS_NAME = "Office365WithAdmin";
            this.InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before items are added; a
        /// null list leaves the box empty, and Add with true checks each item.
        /// </summary>
        public Office365WithAdmin(string p_strAdminID, string p_strPassword, List<string> p_ListOfUserIDs) : this()
        {
            try
            {
                this.m_strAdminID = p_strAdminID;
                this.m_strPassword = p_strPassword;
                if (p_ListOfUserIDs != null)
                {
                    foreach (string strUser in p_ListOfUserIDs)
                        this.chkLstBoxUsers.Items.Add(strUser, true);
                }
                // Setting Checked from code does not raise Click, so this does not rerun the loop
                // in chkBoxSelectAll_Click.
                this.chkBoxSelectAll.Checked = true;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->Constructor: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        #region Events

        /// <summary>
        /// Runs on Click, after the box has toggled, so Checked already holds the new state;
        /// ticking items one by one does not update the Select all box.
        /// </summary>
        private void chkBoxSelectAll_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.chkLstBoxUsers.Items.Count; i++)
                this.chkLstBoxUsers.SetItemChecked(i, this.chkBoxSelectAll.Checked);
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                List<string> lstSelected = new List<string>();
                // CheckedItems come in list order, and ToString gives back the ID string that was
                // added.
                foreach (object objItem in this.chkLstBoxUsers.CheckedItems)
                    lstSelected.Add(objItem.ToString());
                if (lstSelected.Count == 0)
                {
                    Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.SELECT_ATLEAST_ONE_USER, Common.Choice.OK, Common.IconType.INFORMATION);
                    return;
                }
                if (this.eveLoadNextControl != null)
                    this.eveLoadNextControl(this.m_strAdminID, this.m_strPassword, lstSelected);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnNext_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            if (this.eveLoadPreviousControl != null)
                this.eveLoadPreviousControl();
        }

        #endregion

        /// <summary>
        /// Builds the screen by hand; CheckOnClick lets a single click toggle an item instead of
        /// first selecting it.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblTitle = new Label();
            this.chkBoxSelectAll = new CheckBox();
            this.chkLstBoxUsers = new CheckedListBox();
            this.btnBack = ViewStyle.NewButton("btnBack", "&Back", 0x23f, 0x1f0);
            this.btnNext = ViewStyle.NewButton("btnNext", "&Next", 0x2a5, 0x1f0);
            this.SuspendLayout();
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 0x42);
            this.lblTitle.Font = new System.Drawing.Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblTitle.Location = new System.Drawing.Point(0x25, 80);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(500, 25);
            this.lblTitle.Text = "Select the mailboxes to export";
            this.chkBoxSelectAll.Location = new System.Drawing.Point(0x25, 110);
            this.chkBoxSelectAll.Name = "chkBoxSelectAll";
            this.chkBoxSelectAll.Size = new System.Drawing.Size(200, 22);
            this.chkBoxSelectAll.Text = "Select all";
            this.chkBoxSelectAll.Click += new EventHandler(this.chkBoxSelectAll_Click);
            this.chkLstBoxUsers.CheckOnClick = true;
            this.chkLstBoxUsers.Location = new System.Drawing.Point(0x25, 136);
            this.chkLstBoxUsers.Name = "chkLstBoxUsers";
            this.chkLstBoxUsers.Size = new System.Drawing.Size(700, 340);
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.chkLstBoxUsers);
            this.Controls.Add(this.chkBoxSelectAll);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "Office365WithAdmin";
            this.Size = new System.Drawing.Size(800, 550);
            this.ResumeLayout(false);
        }
    }
}
