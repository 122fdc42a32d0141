// Stand-in for DevComponents.DotNetBar's MetroForm (DotNetBar is not served by any registry here).
// Over a plain Windows Forms Form it draws its own caption strip: the TitleText on the left and, on the
// right, the title-bar buttons the program uses: Help (the form's "?" help button, raises
// HelpButtonClicked when HelpButton is true), the "Help button" (HelpButtonText/HelpButtonVisible,
// raises HelpButtonClick), the "Settings button" (SettingsButtonText/SettingsButtonVisible, raises
// SettingsButtonClick) and Close (closes the form, as the caption's close box does).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Metro
{
    public class MetroForm : Form
    {
        private const int CAPTION_HEIGHT = 30;

        private readonly Panel m_pnlCaption;
        private readonly Label m_lblTitle;
        private readonly FlowLayoutPanel m_pnlButtons;
        private readonly Button m_btnHelpQuery;
        private readonly Button m_btnHelp;
        private readonly Button m_btnSettings;
        private readonly Button m_btnClose;
        private bool m_blCaptionAdded;

        /// <summary>Raised by the caption's help button (HelpButtonText).</summary>
        public event EventHandler HelpButtonClick;

        /// <summary>Raised by the caption's settings button (SettingsButtonText).</summary>
        public event EventHandler SettingsButtonClick;

        public MetroForm()
        {
            m_pnlCaption = new Panel();
            m_pnlCaption.Name = "pnlMetroCaption";
            m_pnlCaption.Dock = DockStyle.Top;
            m_pnlCaption.Height = CAPTION_HEIGHT;
            m_pnlCaption.BackColor = Color.FromArgb(0x2b, 0x57, 0x9a);

            m_lblTitle = new Label();
            m_lblTitle.Name = "lblMetroTitle";
            m_lblTitle.Dock = DockStyle.Fill;
            m_lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            m_lblTitle.ForeColor = Color.White;
            m_lblTitle.Font = new Font("Segoe UI", 10f, FontStyle.Bold);
            m_lblTitle.Padding = new Padding(6, 0, 0, 0);

            m_pnlButtons = new FlowLayoutPanel();
            m_pnlButtons.Name = "pnlMetroButtons";
            m_pnlButtons.Dock = DockStyle.Right;
            m_pnlButtons.AutoSize = true;
            m_pnlButtons.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            m_pnlButtons.WrapContents = false;
            m_pnlButtons.Padding = new Padding(0, 2, 2, 0);

            m_btnHelpQuery = CreateCaptionButton("btnMetroHelpQuery", "?");
            m_btnHelpQuery.Click += delegate { OnHelpButtonClicked(new CancelEventArgs()); };
            m_btnHelpQuery.Visible = false;

            m_btnHelp = CreateCaptionButton("btnMetroHelp", "");
            m_btnHelp.Click += delegate { OnHelpButtonClick(EventArgs.Empty); };
            m_btnHelp.Visible = false;

            m_btnSettings = CreateCaptionButton("btnMetroSettings", "");
            m_btnSettings.Click += delegate { OnSettingsButtonClick(EventArgs.Empty); };
            m_btnSettings.Visible = false;

            m_btnClose = CreateCaptionButton("btnMetroClose", "X");
            m_btnClose.Click += delegate { Close(); };

            m_pnlButtons.Controls.Add(m_btnHelpQuery);
            m_pnlButtons.Controls.Add(m_btnHelp);
            m_pnlButtons.Controls.Add(m_btnSettings);
            m_pnlButtons.Controls.Add(m_btnClose);

            m_pnlCaption.Controls.Add(m_lblTitle);
            m_pnlCaption.Controls.Add(m_pnlButtons);

            this.Controls.Add(m_pnlCaption);
            m_blCaptionAdded = true;
        }

        private static Button CreateCaptionButton(string p_strName, string p_strText)
        {
            Button btn = new Button();
            btn.Name = p_strName;
            btn.Text = p_strText;
            btn.AutoSize = true;
            btn.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btn.MinimumSize = new Size(26, 24);
            btn.FlatStyle = FlatStyle.Flat;
            btn.FlatAppearance.BorderSize = 0;
            btn.ForeColor = Color.White;
            btn.BackColor = Color.FromArgb(0x2b, 0x57, 0x9a);
            btn.Font = new Font("Segoe UI", 9f, FontStyle.Bold);
            btn.Margin = new Padding(1, 0, 1, 0);
            btn.TabStop = false;
            return btn;
        }

        #region Properties

        /// <summary>Text shown in the caption strip.</summary>
        public string TitleText
        {
            get { return m_lblTitle.Text; }
            set { m_lblTitle.Text = value; }
        }

        public string HelpButtonText
        {
            get { return m_btnHelp.Text; }
            set { m_btnHelp.Text = value; }
        }

        public bool HelpButtonVisible
        {
            get { return m_btnHelp.Visible; }
            set { m_btnHelp.Visible = value; }
        }

        public string SettingsButtonText
        {
            get { return m_btnSettings.Text; }
            set { m_btnSettings.Text = value; }
        }

        public bool SettingsButtonVisible
        {
            get { return m_btnSettings.Visible; }
            set { m_btnSettings.Visible = value; }
        }

        /// <summary>The form's "?" button is shown in the caption strip when HelpButton is true.</summary>
        public new bool HelpButton
        {
            get { return base.HelpButton; }
            set
            {
                base.HelpButton = value;
                m_btnHelpQuery.Visible = value;
            }
        }

        #endregion

        protected virtual void OnHelpButtonClick(EventArgs e)
        {
            if (HelpButtonClick != null)
                HelpButtonClick(this, e);
        }

        protected virtual void OnSettingsButtonClick(EventArgs e)
        {
            if (SettingsButtonClick != null)
                SettingsButtonClick(this, e);
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            // the caption strip is docked first, so a control docked to Fill takes the rest
            if (m_blCaptionAdded && e.Control != m_pnlCaption)
                m_pnlCaption.SendToBack();
        }

        protected override void OnLoad(EventArgs e)
        {
            // the caption strip takes no room from the form's own client area
            this.ClientSize = new Size(this.ClientSize.Width, this.ClientSize.Height + CAPTION_HEIGHT);
            base.OnLoad(e);
        }
    }
}
