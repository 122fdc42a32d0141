/*
 * Asks for a date range. The pickers start one month back and today, and the flag only picks the
 * note's wording. OK accepts only when From's date is not after To's: it sets
 * m_IsDateFilterSelected and closes with DialogResult.OK. Cancel clears the flag and closes with
 * Cancel. The pickers stay public for reading the chosen dates.
 */
namespace Office365Export.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using Office365Export.Classes;

    /// <summary>
    /// Date range dialog of the filter options (From/To); m_IsDateFilterSelected is true when a valid range was
    /// accepted. The flag of the constructor says whether the range is for mails (sent date) or for
    /// calendars/tasks (start date): it chooses the note shown.
    /// </summary>
    public class DateFilter : DevComponents.DotNetBar.Metro.MetroForm
    {
        private string CLASS_NAME;
        public static log4net.ILog m_objLogFile;
        public bool m_IsDateFilterSelected;
        private Label lblFrom;
        private Label lblTo;
        public DateTimePicker dtPickerFrom;
        public DateTimePicker dtPickerTo;
        public Label lblNotes;
        public Button btnOK;
        public Button btnCancel;

        static DateFilter()
        {
            m_objLogFile = log4net.LogManager.GetLogger("DateFilter");
        }

        public DateFilter(bool p_IsMailFilter)
        {
            this.CLASS_NAME = "DateFilter";
            this.m_IsDateFilterSelected = false;
            this.InitializeComponent();
            this.lblNotes.Text = p_IsMailFilter ? "Applicable only on Sent Date." : "Applicable only on Start Date.";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Only the dates are compared, so times are ignored and equal dates pass as a
                // one-day range. A reversed range shows an alert and leaves the dialog open, with
                // the flag unchanged.
                if (this.dtPickerFrom.Value.Date > this.dtPickerTo.Value.Date)
                {
                    Common.ShowAlert(ResourceFile.PRODUCT_NAME, ResourceFile.INVALID_DATE_RANGE, Common.Choice.OK, Common.IconType.INFORMATION);
                    return;
                }
                this.m_IsDateFilterSelected = true;
                this.DialogResult = DialogResult.OK;
                this.Close();
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->btnOK_Click: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Runs for the Cancel button and, through CancelButton, for Esc.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.m_IsDateFilterSelected = false;
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// OK is the AcceptButton, so Enter runs the same range check as a click.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblFrom = new Label();
            this.lblTo = new Label();
            this.dtPickerFrom = new DateTimePicker();
            this.dtPickerTo = new DateTimePicker();
            this.lblNotes = new Label();
            this.btnOK = ViewStyle.NewButton("btnOK", "&OK", 150, 120);
            this.btnCancel = ViewStyle.NewButton("btnCancel", "&Cancel", 255, 120);
            this.SuspendLayout();
            this.lblFrom.Location = new System.Drawing.Point(20, 44);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(60, 20);
            this.lblFrom.Text = "From :";
            this.dtPickerFrom.Format = DateTimePickerFormat.Short;
            this.dtPickerFrom.Location = new System.Drawing.Point(85, 40);
            this.dtPickerFrom.Name = "dtPickerFrom";
            this.dtPickerFrom.Size = new System.Drawing.Size(130, 23);
            this.dtPickerFrom.Value = DateTime.Today.AddMonths(-1);
            this.lblTo.Location = new System.Drawing.Point(225, 44);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(30, 20);
            this.lblTo.Text = "To :";
            this.dtPickerTo.Format = DateTimePickerFormat.Short;
            this.dtPickerTo.Location = new System.Drawing.Point(260, 40);
            this.dtPickerTo.Name = "dtPickerTo";
            this.dtPickerTo.Size = new System.Drawing.Size(130, 23);
            this.dtPickerTo.Value = DateTime.Today;
            this.lblNotes.ForeColor = System.Drawing.Color.Red;
            this.lblNotes.Location = new System.Drawing.Point(20, 80);
            this.lblNotes.Name = "lblNotes";
            this.lblNotes.Size = new System.Drawing.Size(370, 20);
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(410, this.btnOK.Bottom + 15);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.dtPickerFrom);
            this.Controls.Add(this.lblTo);
            this.Controls.Add(this.dtPickerTo);
            this.Controls.Add(this.lblNotes);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DateFilter";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
        }
    }
}
