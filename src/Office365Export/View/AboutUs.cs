/*
 * Shows a fixed-size About dialog. The constructor lays out a header image, four text lines and an
 * OK button that closes it with DialogResult.OK. SetFields fills the texts from its AboutUsParams,
 * and a click on the web site line opens that text. Errors in both are logged, not thrown.
 */
namespace Office365Export.View
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// About Us: the product's name, version, web site and copyright year.
    /// </summary>
    public class AboutUs : DevComponents.DotNetBar.Metro.MetroForm
    {
        private string CLASS_NAME;
        public static log4net.ILog m_objLogFile;
        private Panel panelHeader;
        public Label lblProductName;
        public Label lblVersion;
        public LinkLabel lnkLblWebSite;
        public Label lblCopyright;
        public Button btnOK;

        static AboutUs()
        {
            m_objLogFile = log4net.LogManager.GetLogger("AboutUs");
        }

        public AboutUs()
        {
            this.CLASS_NAME = "AboutUs";
            this.InitializeComponent();
        }

        public void SetFields(SysFramework.Tools.AboutUsParams p_objParams)
        {
            try
            {
                this.Text = "About " + p_objParams.ProductName;
                this.TitleText = "About Us";
                this.lblProductName.Text = p_objParams.ProductName;
                this.lblVersion.Text = "Version " + p_objParams.ProductVersion;
                this.lnkLblWebSite.Text = p_objParams.ProductWebSite;
                this.lblCopyright.Text = "Copyright \u00a9 " + p_objParams.Year + " PrinoVex. All rights reserved.";
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->SetFields: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void lnkLblWebSite_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The label text itself is started, so the link opens only what SetFields put
                // there. A failure is only logged.
                Process.Start(this.lnkLblWebSite.Text);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->lnkLblWebSite_LinkClicked: " + ex.Message);
            }
        }

        /// <summary>
        /// The header is docked on top, 66 (0x42) px high. The form height is the OK button's
        /// bottom plus 15, so it follows where ViewStyle.NewButton places the button.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblProductName = new Label();
            this.lblVersion = new Label();
            this.lnkLblWebSite = new LinkLabel();
            this.lblCopyright = new Label();
            this.btnOK = ViewStyle.NewButton("btnOK", "&OK", 305, 220);
            this.SuspendLayout();
            this.panelHeader.BackgroundImage = Office365Export.Properties.Resources.header_office365_export_big;
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(420, 0x42);
            this.lblProductName.Font = new System.Drawing.Font("Segoe UI", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblProductName.Location = new System.Drawing.Point(20, 110);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(380, 26);
            this.lblVersion.Location = new System.Drawing.Point(20, 140);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(380, 20);
            this.lnkLblWebSite.Location = new System.Drawing.Point(20, 164);
            this.lnkLblWebSite.Name = "lnkLblWebSite";
            this.lnkLblWebSite.Size = new System.Drawing.Size(380, 20);
            this.lnkLblWebSite.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLblWebSite_LinkClicked);
            this.lblCopyright.Location = new System.Drawing.Point(20, 188);
            this.lblCopyright.Name = "lblCopyright";
            this.lblCopyright.Size = new System.Drawing.Size(380, 20);
            this.btnOK.DialogResult = DialogResult.OK;
            this.AcceptButton = this.btnOK;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(420, this.btnOK.Bottom + 15);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblCopyright);
            this.Controls.Add(this.lnkLblWebSite);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutUs";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
