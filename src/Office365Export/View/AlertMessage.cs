/*
 * A fixed-size, topmost dialog that shows a product name in a coloured header, a system icon, a
 * message, an optional clickable link and Yes/No/OK buttons. The caller creates it, fills it
 * through SetFields and shows it. Each button carries a DialogResult, so a click closes a modal
 * showing with that answer. A clicked link is handed to the shell.
 */
namespace Office365Export.View
{
    using System;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using Office365Export.Classes;

    /// <summary>
    /// The program's message box (behind Common.ShowAlert): product name, icon, message, optional link and
    /// the buttons of the choice; DialogResult holds the answer.
    /// </summary>
    public class AlertMessage : Form
    {
        private string CLASS_NAME;
        /// <summary>
        /// One logger shared by all instances, set in the static constructor.
        /// </summary>
        public static log4net.ILog m_objLogFile;
        private Panel panelHeader;
        private Label lblProductName;
        private PictureBox picBoxIcon;
        public Label lblMessage;
        public LinkLabel lnkLblLink;
        private FlowLayoutPanel panelButtons;
        public Button btnYes;
        public Button btnNo;
        public Button btnOK;

        static AlertMessage()
        {
            m_objLogFile = log4net.LogManager.GetLogger("AlertMessage");
        }

        public AlertMessage()
        {
            this.CLASS_NAME = "AlertMessage";
            this.InitializeComponent();
        }

        /// <summary>
        /// Fills the box from the alert's parameters.
        /// </summary>
        public void SetFields(AlertParams p_objAlertParams)
        {
            try
            {
                this.lblProductName.Text = p_objAlertParams.ProductName;
                this.lblMessage.Text = p_objAlertParams.Message;
                this.lnkLblLink.Text = p_objAlertParams.LinkValue;
                this.lnkLblLink.Visible = !String.IsNullOrEmpty(p_objAlertParams.LinkValue);

                // Any icon type other than ERROR, WARNING or QUESTION gets the information icon.
                switch (p_objAlertParams.ObjIconType)
                {
                    case Common.IconType.ERROR: this.picBoxIcon.Image = SystemIcons.Error.ToBitmap(); break;
                    case Common.IconType.WARNING: this.picBoxIcon.Image = SystemIcons.Warning.ToBitmap(); break;
                    case Common.IconType.QUESTION: this.picBoxIcon.Image = SystemIcons.Question.ToBitmap(); break;
                    default: this.picBoxIcon.Image = SystemIcons.Information.ToBitmap(); break;
                }

                // YESNO shows Yes and No, YES or NO shows only that button, and OK shows only OK.
                this.btnYes.Visible = p_objAlertParams.ChoiceBtn == Common.Choice.YESNO || p_objAlertParams.ChoiceBtn == Common.Choice.YES;
                this.btnNo.Visible = p_objAlertParams.ChoiceBtn == Common.Choice.YESNO || p_objAlertParams.ChoiceBtn == Common.Choice.NO;
                this.btnOK.Visible = p_objAlertParams.ChoiceBtn == Common.Choice.OK;
                // Enter presses the first visible button in the order OK, Yes, No; for YESNO that
                // is Yes.
                if (this.btnOK.Visible)
                    this.AcceptButton = this.btnOK;
                else if (this.btnYes.Visible)
                    this.AcceptButton = this.btnYes;
                else
                    this.AcceptButton = this.btnNo;
            }
            catch (Exception ex)
            {
                // On failure the error is only logged; fields set before the exception keep their
                // new values.
                m_objLogFile.Error(CLASS_NAME + "->SetFields: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        private void lnkLblLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // The link text itself goes to Process.Start; if that throws, the error is logged
                // and the dialog stays open.
                Process.Start(this.lnkLblLink.Text);
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->lnkLblLink_LinkClicked: " + ex.Message);
            }
        }

        private Button NewButton(string p_strName, string p_strText, DialogResult p_objResult)
        {
            // The position is passed as 0,0 because the FlowLayoutPanel places its buttons itself.
            // The DialogResult makes the button close a modal dialog with that value.
            Button btn = ViewStyle.NewButton(p_strName, p_strText, 0, 0);
            btn.DialogResult = p_objResult;
            return btn;
        }

        /// <summary>
        /// Buttons are added to a right-to-left flow panel in the order OK, No, Yes, so OK sits
        /// rightmost and Yes appears left of No.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelHeader = new Panel();
            this.lblProductName = new Label();
            this.picBoxIcon = new PictureBox();
            this.lblMessage = new Label();
            this.lnkLblLink = new LinkLabel();
            this.panelButtons = new FlowLayoutPanel();
            this.btnOK = NewButton("btnOK", "&OK", DialogResult.OK);
            this.btnNo = NewButton("btnNo", "&No", DialogResult.No);
            this.btnYes = NewButton("btnYes", "&Yes", DialogResult.Yes);
            this.SuspendLayout();
            this.panelHeader.BackColor = System.Drawing.Color.FromArgb(0x2b, 0x57, 0x9a);
            this.panelHeader.Controls.Add(this.lblProductName);
            this.panelHeader.Dock = DockStyle.Top;
            this.panelHeader.Name = "panelHeader";
            this.panelHeader.Size = new System.Drawing.Size(460, 30);
            this.lblProductName.Dock = DockStyle.Fill;
            this.lblProductName.Font = new System.Drawing.Font("Segoe UI", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.lblProductName.ForeColor = System.Drawing.Color.White;
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Padding = new Padding(6, 0, 0, 0);
            this.lblProductName.TextAlign = ContentAlignment.MiddleLeft;
            this.picBoxIcon.Location = new System.Drawing.Point(16, 48);
            this.picBoxIcon.Name = "picBoxIcon";
            this.picBoxIcon.Size = new System.Drawing.Size(32, 32);
            this.picBoxIcon.SizeMode = PictureBoxSizeMode.CenterImage;
            this.lblMessage.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.lblMessage.Location = new System.Drawing.Point(60, 40);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new System.Drawing.Size(385, 56);
            this.lblMessage.TextAlign = ContentAlignment.MiddleLeft;
            this.lnkLblLink.Location = new System.Drawing.Point(60, 98);
            this.lnkLblLink.Name = "lnkLblLink";
            this.lnkLblLink.Size = new System.Drawing.Size(385, 18);
            this.lnkLblLink.Visible = false;
            this.lnkLblLink.LinkClicked += new LinkLabelLinkClickedEventHandler(this.lnkLblLink_LinkClicked);
            this.panelButtons.Controls.Add(this.btnOK);
            this.panelButtons.Controls.Add(this.btnNo);
            this.panelButtons.Controls.Add(this.btnYes);
            this.panelButtons.Dock = DockStyle.Bottom;
            this.panelButtons.FlowDirection = FlowDirection.RightToLeft;
            this.panelButtons.Name = "panelButtons";
            this.panelButtons.Padding = new Padding(0, 4, 8, 0);
            this.panelButtons.Size = new System.Drawing.Size(460, 44);
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(460, 164);
            this.Controls.Add(this.lblMessage);
            this.Controls.Add(this.lnkLblLink);
            this.Controls.Add(this.picBoxIcon);
            this.Controls.Add(this.panelButtons);
            this.Controls.Add(this.panelHeader);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlertMessage";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.ResumeLayout(false);
        }
    }
}
