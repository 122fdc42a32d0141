/*
 * Builds the modal alert box that the SysMessageAlert base shows, with the branding supplied by
 * each subclass. The constructor lays out a brand strip, an icon, the message label and a button
 * row; each ShowAlertMessage call fills them, rebuilds the buttons for the Choice and blocks until
 * the box closes. A subclass supplies only a name and a colour, which are read when the controls
 * are built and each time the alert is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Widgets.SysMessageAlert
{
    /// <summary>
    /// The branded alert boxes that SysMessageAlert.ShowDialog looks up by name: a brand strip with the
    /// brand's name and colour, the kind's icon, the message and the buttons of the Choice.
    /// </summary>
    public abstract class BrandedSysMessageAlert : SysMessageAlert
    {
        private Panel m_pnlBrand;
        private Label m_lblBrand;
        private PictureBox m_picIcon;
        private Label m_lblMessage;
        private FlowLayoutPanel m_pnlButtons;

        /// <summary>
        /// The name is shown at the start of the strip, before the product name.
        /// </summary>
        protected abstract string BrandText { get; }
        /// <summary>
        /// The colour is used as the strip's background and as the text colour of every button.
        /// </summary>
        protected abstract Color BrandColor { get; }

        protected BrandedSysMessageAlert()
        {
            // This runs in the base constructor and reads BrandColor through a virtual call, so a
            // subclass must return its colour without relying on its own constructor having run.
            InitializeLayout();
        }

        protected override DialogResult ShowAlertMessage(Choice p_enmAlertType, string p_strProductName, string p_strMesageText, MessageAlertType p_enmMessageType)
        {
            this.Text = p_strProductName;
            m_lblBrand.Text = BrandText + "  |  " + p_strProductName;
            m_lblMessage.Text = p_strMesageText;
            // The Image is a new bitmap made from the shared system icon, chosen by the message
            // kind.
            m_picIcon.Image = IconOf(p_enmMessageType).ToBitmap();
            // The buttons are rebuilt on each call, so a reused box shows only the buttons of the
            // current Choice.
            AddButtons(p_enmAlertType);
            this.ShowDialog();
            // A button's DialogResult closes the box and becomes its result; closing it by other
            // means gives whatever DialogResult the form holds, normally Cancel.
            return this.DialogResult;
        }

        private static Icon IconOf(MessageAlertType p_enmMessageType)
        {
            switch (p_enmMessageType)
            {
                case MessageAlertType.ERROR: return SystemIcons.Error;
                case MessageAlertType.WARNING: return SystemIcons.Warning;
                case MessageAlertType.QUESTION: return SystemIcons.Question;
                default: return SystemIcons.Information;
            }
        }

        private void AddButtons(Choice p_enmAlertType)
        {
            // Clear removes the old buttons from the panel but does not dispose them.
            m_pnlButtons.Controls.Clear();
            switch (p_enmAlertType)
            {
                case Choice.YESNO:
                    // right to left: No, then Yes
                    AddButton("&No", DialogResult.No, false);
                    AddButton("&Yes", DialogResult.Yes, true);
                    break;
                case Choice.YES:
                    AddButton("&Yes", DialogResult.Yes, true);
                    break;
                case Choice.NO:
                    AddButton("&No", DialogResult.No, true);
                    break;
                // Choice.OK and any value not listed get a single OK button.
                default:
                    AddButton("&OK", DialogResult.OK, true);
                    break;
            }
        }

        private void AddButton(string p_strText, DialogResult p_enmResult, bool p_blDefault)
        {
            Button l_btn = new Button();
            // The name comes from the result, for example btnYes or btnNo.
            l_btn.Name = "btn" + p_enmResult.ToString();
            l_btn.Text = p_strText;
            l_btn.DialogResult = p_enmResult;
            l_btn.Size = new Size(88, 28);
            l_btn.FlatStyle = FlatStyle.Flat;
            l_btn.ForeColor = BrandColor;
            l_btn.BackColor = SystemColors.Window;
            m_pnlButtons.Controls.Add(l_btn);
            // For YESNO the Yes button is added last and becomes the AcceptButton, so Enter
            // answers Yes.
            if (p_blDefault)
                this.AcceptButton = l_btn;
        }

        private void InitializeLayout()
        {
            this.SuspendLayout();
            m_pnlBrand = new Panel();
            m_pnlBrand.Dock = DockStyle.Top;
            m_pnlBrand.Height = 28;
            // The strip's colour is set only here, in the constructor.
            m_pnlBrand.BackColor = BrandColor;
            m_lblBrand = new Label();
            m_lblBrand.Dock = DockStyle.Fill;
            m_lblBrand.ForeColor = Color.White;
            m_lblBrand.Font = new Font("Verdana", 9f, FontStyle.Bold);
            m_lblBrand.TextAlign = ContentAlignment.MiddleLeft;
            m_pnlBrand.Controls.Add(m_lblBrand);

            m_picIcon = new PictureBox();
            m_picIcon.Location = new Point(16, 44);
            m_picIcon.Size = new Size(32, 32);
            m_picIcon.SizeMode = PictureBoxSizeMode.CenterImage;

            m_lblMessage = new Label();
            m_lblMessage.Location = new Point(60, 40);
            m_lblMessage.Size = new Size(430, 52);
            m_lblMessage.Font = new Font("Verdana", 8.25f);
            m_lblMessage.TextAlign = ContentAlignment.MiddleLeft;

            m_pnlButtons = new FlowLayoutPanel();
            m_pnlButtons.Dock = DockStyle.Bottom;
            m_pnlButtons.Height = 40;
            // Right-to-left flow puts the first button added at the right edge and each later one
            // to its left, which is why No is added before Yes.
            m_pnlButtons.FlowDirection = FlowDirection.RightToLeft;
            m_pnlButtons.Padding = new Padding(0, 4, 8, 0);

            // The brand panel is added last, so it is laid out before the other docked controls.
            this.Controls.Add(m_lblMessage);
            this.Controls.Add(m_picIcon);
            this.Controls.Add(m_pnlButtons);
            this.Controls.Add(m_pnlBrand);
            this.BackColor = Color.White;
            // The client area is 510 by 140: the message sits at y 40 to 92, under the 28-pixel
            // strip and above the 40-pixel button row.
            this.ClientSize = new Size(510, 140);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }

    /// <summary>PrinoVex's alert box.</summary>
    public class PrinoVex_SysMessageAlert : BrandedSysMessageAlert
    {
        protected override string BrandText { get { return "PrinoVex"; } }
        /// <summary>
        /// The brand colour is a fixed RGB value returned each time the property is read.
        /// </summary>
        protected override Color BrandColor { get { return Color.FromArgb(0xff, 0x80, 0); } }
    }

    /// <summary>QUARENOR's alert box.</summary>
    public class QUARENOR_SysMessageAlert : BrandedSysMessageAlert
    {
        protected override string BrandText { get { return "QUARENOR"; } }
        protected override Color BrandColor { get { return Color.FromArgb(0x1f, 0x6f, 0x3f); } }
    }

    /// <summary>SynoMex's alert box.</summary>
    public class SynoMex_SysMessageAlert : BrandedSysMessageAlert
    {
        protected override string BrandText { get { return "SynoMex"; } }
        protected override Color BrandColor { get { return Color.FromArgb(0x2b, 0x57, 0x9a); } }
    }
}
