/*
 * Shows per-user export progress in a grid inside a WinForms user control, and passes the user's
 * pause, resume and close requests to whatever code subscribes to its three events. The
 * constructor builds the controls, shows the destination folder as a clickable link, and adds one
 * grid row per user ID from the supplied table, with every count starting at zero. Pause and
 * resume raise their events on a BackgroundWorker thread. They also swap which of the two
 * overlapping buttons is visible. Save Report writes every grid column except Progress to a CSV
 * file the user picks. The grid, labels and buttons are public, so outside code can update them
 * directly.
 */
namespace Office365Export.View
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;
    using Office365Export.Classes;

    public class ExportReport : UserControl
    {
        /// <summary>
        /// Prefix written before each log message. It is set in the constructor before any handler
        /// can log.
        /// </summary>
        private string CLASS_NAME;
        /// <summary>
        /// One logger shared by all instances, created once in the static constructor.
        /// </summary>
        public static log4net.ILog m_objLogFile;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StopReader m_eveStopReader;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StopReader m_eveResumeReader;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StopReader m_eveCloseApplication;
        /// <summary>
        /// Holds components such as toolTip1 so that Dispose releases them. It is null until
        /// InitializeComponent replaces it.
        /// </summary>
        private IContainer components;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;
        private Panel panel2;
        public LinkLabel lnkLblDestFoldPath;
        private DevComponents.DotNetBar.LabelX lblDestFoldPath;
        public Label lblStatus;
        private Panel panel3;
        private Panel panelHeader;
        public Label lblMsg;
        /// <summary>
        /// Columns are added in the order Office365UserID, Mails, Calendars, Tasks, Contacts,
        /// Progress, and fillDataGrdView relies on that order.
        /// </summary>
        public DataGridView dtGrdVwReport;
        private DataGridViewTextBoxColumn Office365UserID;
        private DataGridViewTextBoxColumn Mails;
        private DataGridViewTextBoxColumn Calendars;
        private DataGridViewTextBoxColumn Tasks;
        private DataGridViewTextBoxColumn Contacts;
        private DataGridViewProgressColumn Progress;
        private DataGridViewProgressColumn dataGridViewProgressColumn1;
        /// <summary>
        /// btnPause and btnResume sit at the same location, and the click handlers keep only one of
        /// them visible at a time.
        /// </summary>
        public Button btnPause;
        public Button btnResume;
        /// <summary>
        /// Starts hidden and disabled. This class never changes either state, so the button is
        /// usable only after outside code sets both.
        /// </summary>
        public Button btnSaveReport;
        public Button btnClose;
        private ToolTip toolTip1;

        /// <summary>
        /// Adds and removes handlers without a lock. Each pass reads the current delegate and
        /// builds the new combined one. CompareExchange stores it only if the field still holds the
        /// value that was read. If another thread changed the field in between, the loop retries
        /// with the newer value. Removing a handler that was never added leaves the list unchanged.
        /// </summary>
        public event StopReader eStopReader
        {
            add
            {
                StopReader reader2;
                StopReader reader = this.m_eveStopReader;
                do
                {
                    reader2 = reader;
                    StopReader reader3 = (StopReader)System.Delegate.Combine(reader2, value);
                    reader = System.Threading.Interlocked.CompareExchange<StopReader>(ref this.m_eveStopReader, reader3, reader2);
                }
                while (reader != reader2);
            }
            remove
            {
                StopReader reader2;
                StopReader reader = this.m_eveStopReader;
                do
                {
                    reader2 = reader;
                    StopReader reader3 = (StopReader)System.Delegate.Remove(reader2, value);
                    reader = System.Threading.Interlocked.CompareExchange<StopReader>(ref this.m_eveStopReader, reader3, reader2);
                }
                while (reader != reader2);
            }
        }

        /// <summary>
        /// Same compare-and-retry pattern as eStopReader, applied to the resume delegate.
        /// </summary>
        public event StopReader eResumeReader
        {
            add
            {
                StopReader reader2;
                StopReader reader = this.m_eveResumeReader;
                do
                {
                    reader2 = reader;
                    StopReader reader3 = (StopReader)System.Delegate.Combine(reader2, value);
                    reader = System.Threading.Interlocked.CompareExchange<StopReader>(ref this.m_eveResumeReader, reader3, reader2);
                }
                while (reader != reader2);
            }
            remove
            {
                StopReader reader2;
                StopReader reader = this.m_eveResumeReader;
                do
                {
                    reader2 = reader;
                    StopReader reader3 = (StopReader)System.Delegate.Remove(reader2, value);
                    reader = System.Threading.Interlocked.CompareExchange<StopReader>(ref this.m_eveResumeReader, reader3, reader2);
                }
                while (reader != reader2);
            }
        }

        /// <summary>
        /// Same compare-and-retry pattern, applied to the close delegate.
        /// </summary>
        public event StopReader eCloseApplication
        {
            add
            {
                StopReader reader2;
                StopReader reader = this.m_eveCloseApplication;
                do
                {
                    reader2 = reader;
                    StopReader reader3 = (StopReader)System.Delegate.Combine(reader2, value);
                    reader = System.Threading.Interlocked.CompareExchange<StopReader>(ref this.m_eveCloseApplication, reader3, reader2);
                }
                while (reader != reader2);
            }
            remove
            {
                StopReader reader2;
                StopReader reader = this.m_eveCloseApplication;
                do
                {
                    reader2 = reader;
                    StopReader reader3 = (StopReader)System.Delegate.Remove(reader2, value);
                    reader = System.Threading.Interlocked.CompareExchange<StopReader>(ref this.m_eveCloseApplication, reader3, reader2);
                }
                while (reader != reader2);
            }
        }

        static ExportReport()
        {
            m_objLogFile = log4net.LogManager.GetLogger("ExportReport");
        }

        /// <summary>
        /// InitializeComponent must run first because it creates the link label and grid that the
        /// next two lines fill.
        /// </summary>
        public ExportReport(System.Data.DataTable p_objDataTable, string p_strDestFoldPath)
        {
            this.CLASS_NAME = "ExportReport";
            this.components = null;
            this.InitializeComponent();
            this.lnkLblDestFoldPath.Text = p_strDestFoldPath;
            this.fillDataGrdView(p_objDataTable);
        }

        /// <summary>
        /// Runs the close handlers on the UI thread, only when the user answers Yes. Any exception,
        /// including one thrown by a handler, is logged and then swallowed.
        /// </summary>
        private void btnClose_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.CLOSE_APPLICATION_WARNING, Common.Choice.YESNO, Common.IconType.QUESTION) == DialogResult.Yes)
                {
                    if (this.m_eveCloseApplication != null) { this.m_eveCloseApplication(); }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnClose_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Hover effect: gives the button focus and swaps its colours to white text on an orange
        /// background (RGB 255,128,0). The matching MouseLeave handler swaps them back.
        /// </summary>
        private void btnClose_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnClose.Focus();
            this.btnClose.ForeColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
        }

        /// <summary>
        /// Moves focus to the button panel so the button does not keep focus after the pointer
        /// leaves.
        /// </summary>
        private void btnClose_MouseLeave(object sender, System.EventArgs e)
        {
            this.panel3.Focus();
            this.btnClose.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnClose.BackColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
        }

        /// <summary>
        /// Disables Pause at once so repeated clicks cannot start more workers. The stop handlers
        /// run in DoWork on a background thread. Because the worker is started from the UI thread,
        /// the completion handler runs back on the UI thread and swaps in Resume. With no
        /// subscriber, nothing happens and Pause stays enabled.
        /// </summary>
        private void btnPause_Click(object sender, System.EventArgs e)
        {
            BackgroundWorker worker = null;
            try
            {
                if ((this.m_eveStopReader != null))
                {
                    btnPause.Enabled = false;
                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(this.f_objStopBgWorker_DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.f_objStopBgWorker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void btnPause_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnPause.Focus();
            this.btnPause.ForeColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.btnPause.BackColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
        }

        private void btnPause_MouseLeave(object sender, System.EventArgs e)
        {
            this.panel3.Focus();
            this.btnPause.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnPause.BackColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
        }

        /// <summary>
        /// Unlike pause, this swaps the buttons back before the resume handlers run, instead of
        /// waiting for the worker to finish. The handlers then run in DoWork on a background
        /// thread.
        /// </summary>
        private void btnResume_Click(object sender, System.EventArgs e)
        {
            BackgroundWorker worker = null;
            try
            {
                if ((this.m_eveResumeReader != null))
                {
                    this.btnResume.Enabled = false;
                    this.btnResume.Visible = false;
                    this.btnPause.Visible = true;
                    this.btnPause.Enabled = true;
                    worker = new BackgroundWorker();
                    worker.DoWork += new DoWorkEventHandler(this.f_objResumeBgWorker_DoWork);
                    worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.f_objResumeBgWorker_RunWorkerCompleted);
                    worker.RunWorkerAsync();
                    this.btnPause.Visible = true;
                    this.btnPause.Enabled = true;
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void btnResume_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnResume.Focus();
            this.btnResume.ForeColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.btnResume.BackColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
        }

        private void btnResume_MouseLeave(object sender, System.EventArgs e)
        {
            this.panel3.Focus();
            this.btnResume.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnResume.BackColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
        }

        /// <summary>
        /// The success alert appears only if exportToCSV returns normally. Because exportToCSV
        /// rethrows after logging, a failed save is logged twice, once there and once here, and no
        /// alert is shown.
        /// </summary>
        private void btnSaveReport_Click(object sender, System.EventArgs e)
        {
            try
            {
                using (SaveFileDialog dialog = new SaveFileDialog())
                {
                    dialog.Filter = "CSV files .csv|*.csv";
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        this.exportToCSV(dialog.FileName);
                        Common.ShowAlert(ResourceFile.PRODUCT_NAME, Office365Export.Classes.ResourceFile.EXPORT_REPORT_SAVED_SUCCESSFULLY, Common.Choice.OK, Common.IconType.INFORMATION);
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnSaveReport_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void btnSaveReport_MouseEnter(object sender, System.EventArgs e)
        {
            this.btnSaveReport.Focus();
            this.btnSaveReport.ForeColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
            this.btnSaveReport.BackColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
        }

        private void btnSaveReport_MouseLeave(object sender, System.EventArgs e)
        {
            this.panel3.Focus();
            this.btnSaveReport.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnSaveReport.BackColor = System.Drawing.Color.FromArgb(0xff, 0xff, 0xff);
        }

        /// <summary>
        /// Builds the header from column Name values, not HeaderText, and skips Progress. Each grid
        /// row is then written by looking up cells in the same column order. For example, one user
        /// row gives the header "Office365UserID,Mails,Calendars,Tasks,Contacts," and the line
        /// "alice, 0, 0, 0, 0, ". The writer replaces any existing file at the path.
        /// </summary>
        private void exportToCSV(string p_strCSVFilePath)
        {
            ArrayList lstColumns = null;
            string strHeader = "";
            string strBody = "";
            try
            {
                using (StreamWriter sw = new StreamWriter(p_strCSVFilePath))
                {
                    lstColumns = new ArrayList();
                    foreach (DataGridViewColumn dC in dtGrdVwReport.Columns)
                    {
                        // Match on the column Name "Progress", so renaming that column would
                        // include it in the CSV.
                        if (dC.Name != "Progress")
                        {
                            strHeader += dC.Name + ",";
                            lstColumns.Add(dC.Name);
                        }
                    }
                    sw.WriteLine(strHeader);
                    foreach (DataGridViewRow row in this.dtGrdVwReport.Rows)
                    {
                        strBody = "";
                        foreach (string strColumns in lstColumns)
                        {
                            // Looking cells up by the collected names keeps each value under the
                            // header it belongs to.
                            strBody += row.Cells[strColumns.ToString()].Value.ToString() + ", ";
                        }
                        sw.WriteLine(strBody);
                        // Flushes after each row, so rows already written are on disk even if a
                        // later row throws.
                        sw.Flush();
                    }
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnSaveReport_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
                // Rethrowing stops btnSaveReport_Click before it shows the success alert.
                throw;
            }
        }

        /// <summary>
        /// Adds one read-only row per DataRow. The table must have an Office365UserID column; if it
        /// does not, the exception is logged and any rows added so far remain. An empty table
        /// leaves the grid empty.
        /// </summary>
        private void fillDataGrdView(System.Data.DataTable p_objDataTable)
        {
            try
            {
                foreach (DataRow dr in p_objDataTable.Rows)
                {
                    // Values follow the grid's column order: the user ID, then zero for Mails,
                    // Calendars, Tasks, Contacts and Progress.
                    this.dtGrdVwReport.Rows.Add(new object[] { dr["Office365UserID"].ToString(), 0, 0, 0, 0, 0 });
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->fillDataGrdView: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows an information alert with the given text. A null or empty message shows nothing.
        /// </summary>
        public void ShowPopupMessage(string p_strMessage)
        {
            try
            {
                if (!string.IsNullOrEmpty(p_strMessage))
                {
                    Common.ShowAlert(ResourceFile.PRODUCT_NAME, p_strMessage, Common.Choice.OK, Common.IconType.INFORMATION);
                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->ShowPopupMessage: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Disposes the component container, which holds toolTip1, before the base control is
        /// disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs on the worker thread, so the resume handlers run off the UI thread. The null check
        /// is repeated because subscribers may have changed since the click.
        /// </summary>
        private void f_objResumeBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Invoke the parent form's resume reader method
            if (this.m_eveResumeReader != null) { this.m_eveResumeReader(); }
        }

        /// <summary>
        /// Does nothing, because btnResume_Click has already swapped the buttons.
        /// </summary>
        private void f_objResumeBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Runs on the worker thread, so the stop handlers run off the UI thread.
        /// </summary>
        private void f_objStopBgWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            //Invoke the parent form's stop reader method
            if (this.m_eveStopReader != null) { this.m_eveStopReader(); }
        }

        /// <summary>
        /// Shows Resume only after every stop handler has returned. Pause stays hidden and disabled
        /// until the next resume.
        /// </summary>
        private void f_objStopBgWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                btnPause.Visible = false;
                btnResume.Visible = true;
                btnResume.Enabled = true;
            }
            catch (System.Exception)
            {
            }
        }
        /// <summary>
        /// Builds a four-row table: a fixed 66-pixel header image row, then the grid row (72
        /// percent), the folder and status labels row (14 percent) and the button row (14 percent).
        /// Pause, Resume and Save Report share one location, and Resume and Save Report start
        /// hidden. Layout is suspended while the controls are set up.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle style = new DataGridViewCellStyle();
            DataGridViewCellStyle style2 = new DataGridViewCellStyle();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.dtGrdVwReport = new DataGridView();
            this.panel2 = new Panel();
            this.lblMsg = new Label();
            this.lnkLblDestFoldPath = new LinkLabel();
            this.lblDestFoldPath = new DevComponents.DotNetBar.LabelX();
            this.lblStatus = new Label();
            this.panel3 = new Panel();
            this.btnPause = new Button();
            this.btnResume = new Button();
            this.btnSaveReport = new Button();
            this.btnClose = new Button();
            this.panelHeader = new Panel();
            this.dataGridViewProgressColumn1 = new DataGridViewProgressColumn();
            this.toolTip1 = new ToolTip(this.components);
            this.Office365UserID = new DataGridViewTextBoxColumn();
            this.Mails = new DataGridViewTextBoxColumn();
            this.Calendars = new DataGridViewTextBoxColumn();
            this.Tasks = new DataGridViewTextBoxColumn();
            this.Contacts = new DataGridViewTextBoxColumn();
            this.Progress = new DataGridViewProgressColumn();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.dtGrdVwReport).BeginInit();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            base.SuspendLayout();
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.panel3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.panelHeader, 0, 0);
            this.tableLayoutPanel1.Dock = DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new Padding(0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Absolute, 66f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 72f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
            this.tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 14f));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(800, 550);
            this.tableLayoutPanel1.TabIndex = 0;
            this.panel1.Controls.Add(this.dtGrdVwReport);
            this.panel1.Dock = DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0x42);
            this.panel1.Margin = new Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(800, 0x15c);
            this.panel1.TabIndex = 1;
            this.dtGrdVwReport.AllowUserToAddRows = false;
            this.dtGrdVwReport.AllowUserToDeleteRows = false;
            this.dtGrdVwReport.AllowUserToResizeRows = false;
            this.dtGrdVwReport.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.dtGrdVwReport.BackgroundColor = System.Drawing.Color.White;
            style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            style.BackColor = SystemColors.Control;
            style.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            style.ForeColor = SystemColors.WindowText;
            style.SelectionBackColor = SystemColors.Highlight;
            style.SelectionForeColor = SystemColors.HighlightText;
            style.WrapMode = DataGridViewTriState.True;
            this.dtGrdVwReport.ColumnHeadersDefaultCellStyle = style;
            this.dtGrdVwReport.ColumnHeadersHeight = 30;
            this.dtGrdVwReport.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dtGrdVwReport.Columns.AddRange(new DataGridViewColumn[] { this.Office365UserID, this.Mails, this.Calendars, this.Tasks, this.Contacts, this.Progress });
            this.dtGrdVwReport.Location = new System.Drawing.Point(0x25, 0x16);
            this.dtGrdVwReport.Name = "dtGrdVwReport";
            this.dtGrdVwReport.ReadOnly = true;
            this.dtGrdVwReport.RowHeadersVisible = false;
            style2.Alignment = DataGridViewContentAlignment.MiddleCenter;
            this.dtGrdVwReport.RowsDefaultCellStyle = style2;
            this.dtGrdVwReport.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dtGrdVwReport.Size = new System.Drawing.Size(0x2d2, 0x142);
            this.dtGrdVwReport.TabIndex = 0;
            this.panel2.Controls.Add(this.lblMsg);
            this.panel2.Controls.Add(this.lnkLblDestFoldPath);
            this.panel2.Controls.Add(this.lblDestFoldPath);
            this.panel2.Controls.Add(this.lblStatus);
            this.panel2.Dock = DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(0, 0x19e);
            this.panel2.Margin = new Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(800, 0x43);
            this.panel2.TabIndex = 2;
            this.lblMsg.AutoSize = true;
            this.lblMsg.Location = new System.Drawing.Point(0x27a, 0x12);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(0, 15);
            this.lblMsg.TabIndex = 2;
            this.lnkLblDestFoldPath.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lnkLblDestFoldPath.Location = new System.Drawing.Point(0x22, 0x2b);
            this.lnkLblDestFoldPath.Name = "lnkLblDestFoldPath";
            this.lnkLblDestFoldPath.Size = new System.Drawing.Size(0x2b5, 15);
            this.lnkLblDestFoldPath.TabIndex = 1;
            this.lnkLblDestFoldPath.TabStop = true;
            this.lnkLblDestFoldPath.Text = "linkLabel1";
            this.lnkLblDestFoldPath.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLblDestFoldPath_LinkClicked);
            this.lblDestFoldPath.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDestFoldPath.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblDestFoldPath.Location = new System.Drawing.Point(0x25, 0x12);
            this.lblDestFoldPath.Name = "lblDestFoldPath";
            this.lblDestFoldPath.Size = new System.Drawing.Size(0xeb, 0x17);
            this.lblDestFoldPath.TabIndex = 0;
            this.lblDestFoldPath.Text = "Destination Folder Path : ";
            this.lblStatus.AutoSize = true;
            this.lblStatus.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblStatus.Location = new System.Drawing.Point(0x247, 0x12);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(0x30, 15);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Text = "Status :";
            this.panel3.Controls.Add(this.btnPause);
            this.panel3.Controls.Add(this.btnResume);
            this.panel3.Controls.Add(this.btnSaveReport);
            this.panel3.Controls.Add(this.btnClose);
            this.panel3.Dock = DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0x1e1);
            this.panel3.Margin = new Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(800, 0x45);
            this.panel3.TabIndex = 3;
            this.btnPause.BackColor = SystemColors.Window;
            this.btnPause.FlatStyle = FlatStyle.Flat;
            this.btnPause.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnPause.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnPause.Location = new System.Drawing.Point(0x12c, 0x19);
            this.btnPause.Name = "btnPause";
            this.btnPause.Size = new System.Drawing.Size(0x5f, 0x1e);
            this.btnPause.TabIndex = 2;
            this.btnPause.Text = "&Pause";
            this.toolTip1.SetToolTip(this.btnPause, "Pause (Alt+P)");
            this.btnPause.UseVisualStyleBackColor = false;
            this.btnPause.Click += new System.EventHandler(btnPause_Click);
            this.btnPause.MouseEnter += new System.EventHandler(btnPause_MouseEnter);
            this.btnPause.MouseLeave += new System.EventHandler(btnPause_MouseLeave);
            this.btnResume.BackColor = SystemColors.Window;
            this.btnResume.FlatStyle = FlatStyle.Flat;
            this.btnResume.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnResume.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnResume.Location = new System.Drawing.Point(0x12c, 0x19);
            this.btnResume.Name = "btnResume";
            this.btnResume.Size = new System.Drawing.Size(0x5f, 0x1e);
            this.btnResume.TabIndex = 0;
            this.btnResume.Text = "&Resume";
            this.toolTip1.SetToolTip(this.btnResume, "Resume (Alt+R)");
            this.btnResume.UseVisualStyleBackColor = false;
            this.btnResume.Visible = false;
            this.btnResume.Click += new System.EventHandler(btnResume_Click);
            this.btnResume.MouseEnter += new System.EventHandler(btnResume_MouseEnter);
            this.btnResume.MouseLeave += new System.EventHandler(btnResume_MouseLeave);
            this.btnSaveReport.BackColor = SystemColors.Window;
            this.btnSaveReport.Enabled = false;
            this.btnSaveReport.FlatStyle = FlatStyle.Flat;
            this.btnSaveReport.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnSaveReport.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnSaveReport.Location = new System.Drawing.Point(0x12c, 0x19);
            this.btnSaveReport.Name = "btnSaveReport";
            this.btnSaveReport.Size = new System.Drawing.Size(0x5f, 0x1e);
            this.btnSaveReport.TabIndex = 4;
            this.btnSaveReport.Text = "&Save Report";
            this.toolTip1.SetToolTip(this.btnSaveReport, "Save Report (Alt+S)");
            this.btnSaveReport.UseVisualStyleBackColor = false;
            this.btnSaveReport.Visible = false;
            this.btnSaveReport.Click += new System.EventHandler(btnSaveReport_Click);
            this.btnSaveReport.MouseEnter += new System.EventHandler(btnSaveReport_MouseEnter);
            this.btnSaveReport.MouseLeave += new System.EventHandler(btnSaveReport_MouseLeave);
            this.btnClose.BackColor = SystemColors.Window;
            this.btnClose.FlatStyle = FlatStyle.Flat;
            this.btnClose.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.btnClose.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            this.btnClose.Location = new System.Drawing.Point(0x196, 0x19);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(0x5f, 0x1e);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "&Close";
            this.toolTip1.SetToolTip(this.btnClose, "Close (Alt+C)");
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Click += new System.EventHandler(btnClose_Click);
            this.btnClose.MouseEnter += new System.EventHandler(btnClose_MouseEnter);
            this.btnClose.MouseLeave += new System.EventHandler(btnClose_MouseLeave);
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Fill;
            this.panelHeader.Location = new System.Drawing.Point(0, 0);
            this.panelHeader.Margin = new Padding(0);
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(800, 0x42);
            this.panelHeader.TabIndex = 0;
            this.dataGridViewProgressColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewProgressColumn1.HeaderText = "Progress";
            this.dataGridViewProgressColumn1.Name = "dataGridViewProgressColumn1";
            this.Office365UserID.AutoSizeMode = DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.Office365UserID.HeaderText = "Office 365 User ID";
            this.Office365UserID.Name = "Office365UserID";
            this.Office365UserID.ReadOnly = true;
            this.Office365UserID.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Office365UserID.Width = 0x6a;
            this.Mails.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Mails.HeaderText = "Mails";
            this.Mails.MinimumWidth = 50;
            this.Mails.Name = "Mails";
            this.Mails.ReadOnly = true;
            this.Mails.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Calendars.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Calendars.HeaderText = "Calendars";
            this.Calendars.Name = "Calendars";
            this.Calendars.ReadOnly = true;
            this.Calendars.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Tasks.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Tasks.HeaderText = "Tasks";
            this.Tasks.Name = "Tasks";
            this.Tasks.ReadOnly = true;
            this.Tasks.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Contacts.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Contacts.HeaderText = "Contacts";
            this.Contacts.Name = "Contacts";
            this.Contacts.ReadOnly = true;
            this.Contacts.SortMode = DataGridViewColumnSortMode.NotSortable;
            this.Progress.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Progress.HeaderText = "Progress";
            this.Progress.Name = "Progress";
            this.Progress.ReadOnly = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(7f, 15f);
            base.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            base.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.Name = "ExportReport";
            base.Size = new System.Drawing.Size(800, 550);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            ((ISupportInitialize)this.dtGrdVwReport).EndInit();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Passes the label text to the shell, which opens it in the default handler for that path.
        /// If it cannot be opened, the exception is logged and nothing else happens.
        /// </summary>
        private void lnkLblDestFoldPath_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                Process.Start(this.lnkLblDestFoldPath.Text);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->lnkLblDestFoldPath_LinkClicked: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Raises the stop event directly on the calling thread, unlike the pause button, which
        /// uses a worker.
        /// </summary>
        private void stopReader()
        {
            //If the parent from has stop reader event, then stop the task export process
            if (this.m_eveStopReader != null) { this.m_eveStopReader(); }
        }

        /// <summary>
        /// Parameterless, void delegate type used by all three events.
        /// </summary>
        public delegate void StopReader();
    }
}
