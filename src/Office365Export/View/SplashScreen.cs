/*
 * A borderless, centred start-up window that shows the product title and closes itself
 * m_iShowMilliseconds after it first appears, because its timer starts in OnShown.
 */
namespace Office365Export.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Office365Export.Classes;

    /// <summary>
    /// Start-up screen: the product's name and header; it closes itself after a moment.
    /// </summary>
    public class SplashScreen : Form
    {
        private string CLASS_NAME;
        public static log4net.ILog m_objLogFile;
        /// <summary>
        /// Read once, in InitializeComponent, so a change after a form is built does not affect
        /// that form; 1500 means 1.5 seconds.
        /// </summary>
        public static int m_iShowMilliseconds = 1500;
        private Panel panelHeader;
        private Label lblProductName;
        private Label lblLoading;
        private Timer timerClose;

        static SplashScreen()
        {
            m_objLogFile = log4net.LogManager.GetLogger("SplashScreen");
        }

        public SplashScreen()
        {
            this.CLASS_NAME = "SplashScreen";
            this.InitializeComponent();
            try
            {
                // If the title cannot be read, the error is logged and the label stays empty.
                this.lblProductName.Text = ResourceFile.PRODUCT_TITLE;
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->Constructor: " + ex.Message);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            this.timerClose.Start();
        }

        private void timerClose_Tick(object sender, EventArgs e)
        {
            // Stopping first keeps the timer from ticking again while the form closes.
            this.timerClose.Stop();
            this.Close();
        }

        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblProductName = new Label();
            this.lblLoading = new Label();
            this.timerClose = new Timer();
            this.SuspendLayout();
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(480, 0x42);
            this.lblProductName.Font = new System.Drawing.Font("Segoe UI", 15.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblProductName.ForeColor = System.Drawing.Color.FromArgb(0x2b, 0x57, 0x9a);
            this.lblProductName.Location = new System.Drawing.Point(0, 90);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(480, 40);
            this.lblProductName.TextAlign = ContentAlignment.MiddleCenter;
            this.lblLoading.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblLoading.Location = new System.Drawing.Point(0, 140);
            this.lblLoading.Name = "lblLoading";
            this.lblLoading.Size = new System.Drawing.Size(480, 24);
            this.lblLoading.Text = "Loading...";
            this.lblLoading.TextAlign = ContentAlignment.MiddleCenter;
            this.timerClose.Interval = m_iShowMilliseconds;
            this.timerClose.Tick += new EventHandler(this.timerClose_Tick);
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(480, 200);
            this.Controls.Add(this.lblLoading);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.panelHeader);
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "SplashScreen";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
