/*
 * A wizard page where the user picks the export format, the categories with optional date ranges,
 * the destination folder and the MSG/EML file naming. Every format or category change re-runs
 * SetFormatState, which enables only the controls that apply. Checking a date filter box asks
 * FilterOptionsPresenter to set that range, and the box is unchecked again if the call returns
 * false; unchecking a box clears the matching Is*Filter field. Next has the presenter build
 * ExportThreadParams from the controls and raises eveLoadNextControl only when the result is not
 * null. Back raises eveLoadPreviousControl.
 */
namespace Office365Export.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Office365Export.Classes;
    using Office365Export.Presenter;

    /// <summary>
    /// Export options: format (PST with split, MSG, EML), categories with date filters, destination folder and
    /// (MSG/EML) file naming. Next checks them through FilterOptionsPresenter and hands on its ExportThreadParams.
    /// </summary>
    public class FilterOptions : UserControl
    {
        private string CLASS_NAME;
        public static log4net.ILog m_objLogFile;

        #region Filter values (set by the date filter dialogs)
        /// <summary>
        /// Is*Filter tells whether that category's From/To pair applies. Unchecking its date filter
        /// box clears the flag here but leaves the dates as they were.
        /// </summary>
        public bool IsMailFilter;
        public bool IsArchiveFilter;
        public bool IsCalFilter;
        public bool IsTaskFilter;
        public DateTime MailFromDate;
        public DateTime MailToDate;
        public DateTime ArchiveFromDate;
        public DateTime ArchiveToDate;
        public DateTime CalFromDate;
        public DateTime CalToDate;
        public DateTime TaskFromDate;
        public DateTime TaskToDate;
        #endregion

        /// <summary>
        /// True while chkBoxDtFilter_CheckedChanged runs, so the nested CheckedChanged raised when
        /// it unchecks a box returns at once.
        /// </summary>
        private bool m_blSettingFilter;

        private Panel panelHeader;
        private GroupBox grpBoxFormat;
        public RadioButton rdBtnPST;
        public RadioButton rdBtnMSG;
        public RadioButton rdBtnEML;
        public CheckBox chkBoxSplitPST;
        public NumericUpDown numericUpDownSplitLimit;
        public ComboBox cmbSplitType;
        private GroupBox grpBoxCategories;
        public CheckBox chkBoxMail;
        public CheckBox chkBoxCalendars;
        public CheckBox chkBoxContacts;
        public CheckBox chkBoxTasks;
        public CheckBox chkBoxArchive;
        public CheckBox chkBoxMailDtFilter;
        public CheckBox chkBoxCalDtFilter;
        public CheckBox chkBoxTaskDtFilter;
        public CheckBox chkBoxArchiveDtFilter;
        private Label lblDestFoldPath;
        public TextBox txtBoxDestFoldPath;
        public Button btnBrowse;
        private Label lblNamingConventions;
        public ComboBox cmbNamingConventions;
        public Button btnBack;
        public Button btnNext;

        /// <summary>
        /// The next-page handler receives the ExportThreadParams built on Next, passed as object.
        /// </summary>
        public delegate void LoadNextControl(object p_obj);
        public delegate void LoadPrevControl();
        public event LoadNextControl eveLoadNextControl;
        public event LoadPrevControl eveLoadPreviousControl;

        static FilterOptions()
        {
            m_objLogFile = log4net.LogManager.GetLogger("FilterOptions");
        }

        public FilterOptions()
        {
            this.CLASS_NAME = "FilterOptions";
            this.InitializeComponent();
            // InitializeComponent sets the default checks before it subscribes the handlers, so
            // the enabled states are first worked out here.
            this.SetFormatState();
        }

        #region Events

        /// <summary>
        /// A radio change fires for both the button turned off and the one turned on, so
        /// SetFormatState runs twice. It only reads current states, so both runs give the same
        /// result.
        /// </summary>
        private void rdBtnFormat_CheckedChanged(object sender, EventArgs e)
        {
            this.SetFormatState();
        }

        /// <summary>
        /// PST: split, calendars, contacts and tasks; MSG/EML: mails and archive only, with a naming convention.
        /// </summary>
        private void SetFormatState()
        {
            // Disabled boxes keep their Checked value. Switching to MSG greys out a checked
            // Calendars box without unchecking it, and a greyed-out date filter keeps its
            // Is*Filter field.
            bool blPST = this.rdBtnPST.Checked;
            this.chkBoxSplitPST.Enabled = blPST;
            this.numericUpDownSplitLimit.Enabled = blPST && this.chkBoxSplitPST.Checked;
            this.cmbSplitType.Enabled = blPST && this.chkBoxSplitPST.Checked;
            this.chkBoxCalendars.Enabled = blPST;
            this.chkBoxContacts.Enabled = blPST;
            this.chkBoxTasks.Enabled = blPST;
            this.chkBoxCalDtFilter.Enabled = blPST && this.chkBoxCalendars.Checked;
            this.chkBoxTaskDtFilter.Enabled = blPST && this.chkBoxTasks.Checked;
            this.chkBoxMailDtFilter.Enabled = this.chkBoxMail.Checked;
            this.chkBoxArchiveDtFilter.Enabled = this.chkBoxArchive.Checked;
            this.cmbNamingConventions.Enabled = !blPST;
        }

        private void chkBoxCategory_CheckedChanged(object sender, EventArgs e)
        {
            this.SetFormatState();
        }

        private void chkBoxSplitPST_CheckedChanged(object sender, EventArgs e)
        {
            this.SetFormatState();
        }

        private void chkBoxDtFilter_CheckedChanged(object sender, EventArgs e)
        {
            if (this.m_blSettingFilter)
                return;
            CheckBox chkBox = (CheckBox)sender;
            try
            {
                this.m_blSettingFilter = true;
                FilterOptionsPresenter objPresenter = new FilterOptionsPresenter(this);
                bool blSet = true;
                // A Set*DtFilter call that returns false unchecks the box again; m_blSettingFilter
                // stops the nested event this raises.
                if (chkBox.Checked)
                {
                    if (chkBox == this.chkBoxMailDtFilter) blSet = objPresenter.SetMailDtFilter();
                    else if (chkBox == this.chkBoxCalDtFilter) blSet = objPresenter.SetCalDtFilter();
                    else if (chkBox == this.chkBoxTaskDtFilter) blSet = objPresenter.SetTaskDtFilter();
                    else if (chkBox == this.chkBoxArchiveDtFilter) blSet = objPresenter.SetArchiveDtFilter();
                    if (!blSet)
                        chkBox.Checked = false;
                }
                else
                {
                    if (chkBox == this.chkBoxMailDtFilter) this.IsMailFilter = false;
                    else if (chkBox == this.chkBoxCalDtFilter) this.IsCalFilter = false;
                    else if (chkBox == this.chkBoxTaskDtFilter) this.IsTaskFilter = false;
                    else if (chkBox == this.chkBoxArchiveDtFilter) this.IsArchiveFilter = false;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->chkBoxDtFilter_CheckedChanged: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
            finally
            {
                // Reset in finally, so an exception from a presenter call doesn't leave every
                // later date filter change ignored.
                this.m_blSettingFilter = false;
            }
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            try
            {
                using (FolderBrowserDialog objDialog = new FolderBrowserDialog())
                {
                    // The dialog opens at the typed path if there is one; Cancel leaves the text
                    // unchanged.
                    if (!String.IsNullOrEmpty(this.txtBoxDestFoldPath.Text))
                        objDialog.SelectedPath = this.txtBoxDestFoldPath.Text;
                    if (objDialog.ShowDialog(this) == DialogResult.OK)
                        this.txtBoxDestFoldPath.Text = objDialog.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnBrowse_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void btnNext_Click(object sender, EventArgs e)
        {
            try
            {
                // On a null result no event is raised and the page stays as it is.
                ExportThreadParams objParams = new FilterOptionsPresenter(this).GetSelectedFilters();
                if (objParams != null && this.eveLoadNextControl != null)
                    this.eveLoadNextControl(objParams);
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

        #region Layout

        /// <summary>
        /// Builds a check box 22 pixels high. Checked is set here, before any CheckedChanged
        /// handler is attached, so no handler runs for the default value.
        /// </summary>
        private static CheckBox NewCheckBox(string p_strName, string p_strText, int p_iX, int p_iY, int p_iWidth, bool p_blChecked)
        {
            CheckBox chk = new CheckBox();
            chk.Checked = p_blChecked;
            chk.Location = new System.Drawing.Point(p_iX, p_iY);
            chk.Name = p_strName;
            chk.Size = new System.Drawing.Size(p_iWidth, 22);
            chk.Text = p_strText;
            return chk;
        }

        /// <summary>
        /// Defaults are PST, with Mails, Calendars, Contacts and Tasks checked and the archive and
        /// all date filters off. The split is 1 GB once enabled, within a range of 0 to 50000, and
        /// no naming convention is selected. The three radio buttons share grpBoxFormat, which
        /// makes them exclusive. Contacts has no date filter box.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.grpBoxFormat = new GroupBox();
            this.rdBtnPST = new RadioButton();
            this.rdBtnMSG = new RadioButton();
            this.rdBtnEML = new RadioButton();
            this.chkBoxSplitPST = NewCheckBox("chkBoxSplitPST", "Split PST after", 20, 55, 120, false);
            this.numericUpDownSplitLimit = new NumericUpDown();
            this.cmbSplitType = new ComboBox();
            this.grpBoxCategories = new GroupBox();
            this.chkBoxMail = NewCheckBox("chkBoxMail", "Mails", 20, 25, 110, true);
            this.chkBoxCalendars = NewCheckBox("chkBoxCalendars", "Calendars", 20, 52, 110, true);
            this.chkBoxContacts = NewCheckBox("chkBoxContacts", "Contacts", 20, 79, 110, true);
            this.chkBoxTasks = NewCheckBox("chkBoxTasks", "Tasks", 20, 106, 110, true);
            this.chkBoxArchive = NewCheckBox("chkBoxArchive", "In-Place Archive", 20, 133, 140, false);
            this.chkBoxMailDtFilter = NewCheckBox("chkBoxMailDtFilter", "Date filter", 180, 25, 120, false);
            this.chkBoxCalDtFilter = NewCheckBox("chkBoxCalDtFilter", "Date filter", 180, 52, 120, false);
            this.chkBoxTaskDtFilter = NewCheckBox("chkBoxTaskDtFilter", "Date filter", 180, 106, 120, false);
            this.chkBoxArchiveDtFilter = NewCheckBox("chkBoxArchiveDtFilter", "Date filter", 180, 133, 120, false);
            this.lblDestFoldPath = new Label();
            this.txtBoxDestFoldPath = new TextBox();
            this.btnBrowse = ViewStyle.NewButton("btnBrowse", "B&rowse", 0x2a5, 0x15e);
            this.lblNamingConventions = new Label();
            this.cmbNamingConventions = new ComboBox();
            this.btnBack = ViewStyle.NewButton("btnBack", "&Back", 0x23f, 0x1f0);
            this.btnNext = ViewStyle.NewButton("btnNext", "&Next", 0x2a5, 0x1f0);
            this.grpBoxFormat.SuspendLayout();
            this.grpBoxCategories.SuspendLayout();
            this.SuspendLayout();
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 0x42);
            // format
            this.grpBoxFormat.Controls.Add(this.rdBtnPST);
            this.grpBoxFormat.Controls.Add(this.rdBtnMSG);
            this.grpBoxFormat.Controls.Add(this.rdBtnEML);
            this.grpBoxFormat.Controls.Add(this.chkBoxSplitPST);
            this.grpBoxFormat.Controls.Add(this.numericUpDownSplitLimit);
            this.grpBoxFormat.Controls.Add(this.cmbSplitType);
            this.grpBoxFormat.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.grpBoxFormat.Location = new System.Drawing.Point(0x25, 80);
            this.grpBoxFormat.Name = "grpBoxFormat";
            this.grpBoxFormat.Size = new System.Drawing.Size(330, 180);
            this.grpBoxFormat.Text = "Export as";
            this.rdBtnPST.Checked = true;
            this.rdBtnPST.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rdBtnPST.Location = new System.Drawing.Point(20, 25);
            this.rdBtnPST.Name = "rdBtnPST";
            this.rdBtnPST.Size = new System.Drawing.Size(80, 22);
            this.rdBtnPST.Text = "PST";
            this.rdBtnPST.CheckedChanged += new EventHandler(this.rdBtnFormat_CheckedChanged);
            this.chkBoxSplitPST.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.chkBoxSplitPST.CheckedChanged += new EventHandler(this.chkBoxSplitPST_CheckedChanged);
            this.numericUpDownSplitLimit.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.numericUpDownSplitLimit.Location = new System.Drawing.Point(145, 55);
            this.numericUpDownSplitLimit.Maximum = new decimal(new int[] { 50000, 0, 0, 0 });
            this.numericUpDownSplitLimit.Minimum = new decimal(new int[] { 0, 0, 0, 0 });
            this.numericUpDownSplitLimit.Name = "numericUpDownSplitLimit";
            this.numericUpDownSplitLimit.Size = new System.Drawing.Size(80, 23);
            this.numericUpDownSplitLimit.Value = new decimal(new int[] { 1, 0, 0, 0 });
            this.cmbSplitType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbSplitType.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.cmbSplitType.Items.AddRange(new object[] { "MB", "GB" });
            this.cmbSplitType.Location = new System.Drawing.Point(235, 55);
            this.cmbSplitType.Name = "cmbSplitType";
            this.cmbSplitType.Size = new System.Drawing.Size(70, 23);
            this.cmbSplitType.SelectedIndex = 1;
            this.rdBtnMSG.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rdBtnMSG.Location = new System.Drawing.Point(20, 95);
            this.rdBtnMSG.Name = "rdBtnMSG";
            this.rdBtnMSG.Size = new System.Drawing.Size(80, 22);
            this.rdBtnMSG.Text = "MSG";
            this.rdBtnMSG.CheckedChanged += new EventHandler(this.rdBtnFormat_CheckedChanged);
            this.rdBtnEML.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.rdBtnEML.Location = new System.Drawing.Point(20, 125);
            this.rdBtnEML.Name = "rdBtnEML";
            this.rdBtnEML.Size = new System.Drawing.Size(80, 22);
            this.rdBtnEML.Text = "EML";
            this.rdBtnEML.CheckedChanged += new EventHandler(this.rdBtnFormat_CheckedChanged);
            // categories
            foreach (CheckBox chk in new CheckBox[] { this.chkBoxMail, this.chkBoxCalendars, this.chkBoxContacts, this.chkBoxTasks, this.chkBoxArchive })
            {
                chk.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
                chk.CheckedChanged += new EventHandler(this.chkBoxCategory_CheckedChanged);
                this.grpBoxCategories.Controls.Add(chk);
            }
            foreach (CheckBox chk in new CheckBox[] { this.chkBoxMailDtFilter, this.chkBoxCalDtFilter, this.chkBoxTaskDtFilter, this.chkBoxArchiveDtFilter })
            {
                chk.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
                chk.CheckedChanged += new EventHandler(this.chkBoxDtFilter_CheckedChanged);
                this.grpBoxCategories.Controls.Add(chk);
            }
            this.grpBoxCategories.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.grpBoxCategories.Location = new System.Drawing.Point(390, 80);
            this.grpBoxCategories.Name = "grpBoxCategories";
            this.grpBoxCategories.Size = new System.Drawing.Size(330, 180);
            this.grpBoxCategories.Text = "Categories";
            // destination
            this.lblDestFoldPath.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblDestFoldPath.Location = new System.Drawing.Point(0x25, 0x148);
            this.lblDestFoldPath.Name = "lblDestFoldPath";
            this.lblDestFoldPath.Size = new System.Drawing.Size(300, 20);
            this.lblDestFoldPath.Text = "Destination Folder Path :";
            this.txtBoxDestFoldPath.Location = new System.Drawing.Point(0x25, 0x160);
            this.txtBoxDestFoldPath.Name = "txtBoxDestFoldPath";
            this.txtBoxDestFoldPath.Size = new System.Drawing.Size(0x278, 23);
            this.btnBrowse.Click += new EventHandler(this.btnBrowse_Click);
            // naming
            this.lblNamingConventions.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblNamingConventions.Location = new System.Drawing.Point(0x25, 0x188);
            this.lblNamingConventions.Name = "lblNamingConventions";
            this.lblNamingConventions.Size = new System.Drawing.Size(300, 20);
            this.lblNamingConventions.Text = "File naming (MSG / EML) :";
            this.cmbNamingConventions.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cmbNamingConventions.Items.AddRange(new object[] {
                "Subject", "Subject_From", "Subject_Date(DD-MM-YYYY)", "Subject_From_Date(DD-MM-YYYY)",
                "Date(DD-MM-YYYY)_From_Subject", "Date(DD-MM-YYYY)_Subject", "Date(YYYY-MM-DD)_Subject",
                "Date(YYYY-MM-DD)_Subject_From", "Autoincrement" });
            this.cmbNamingConventions.Location = new System.Drawing.Point(0x25, 0x1a0);
            this.cmbNamingConventions.Name = "cmbNamingConventions";
            this.cmbNamingConventions.Size = new System.Drawing.Size(300, 23);
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.btnNext.Click += new EventHandler(this.btnNext_Click);
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.btnNext);
            this.Controls.Add(this.btnBack);
            this.Controls.Add(this.cmbNamingConventions);
            this.Controls.Add(this.lblNamingConventions);
            this.Controls.Add(this.btnBrowse);
            this.Controls.Add(this.txtBoxDestFoldPath);
            this.Controls.Add(this.lblDestFoldPath);
            this.Controls.Add(this.grpBoxCategories);
            this.Controls.Add(this.grpBoxFormat);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Name = "FilterOptions";
            this.Size = new System.Drawing.Size(800, 550);
            this.grpBoxFormat.ResumeLayout(false);
            this.grpBoxCategories.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
