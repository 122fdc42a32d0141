namespace Office365Export.View
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The look the program's screens share: the flat, bold, orange push button of the wizard and dialogs.
    /// </summary>
    internal static class ViewStyle
    {
        internal static Button NewButton(string p_strName, string p_strText, int p_iX, int p_iY)
        {
            Button btn = new Button();
            btn.BackColor = SystemColors.Window;
            btn.FlatStyle = FlatStyle.Flat;
            btn.Font = new System.Drawing.Font("Segoe UI", 9f, FontStyle.Bold, GraphicsUnit.Point, 0);
            btn.ForeColor = System.Drawing.Color.FromArgb(0xff, 0x80, 0);
            btn.Location = new System.Drawing.Point(p_iX, p_iY);
            btn.Name = p_strName;
            btn.Size = new System.Drawing.Size(0x5f, 0x1e);
            btn.Text = p_strText;
            btn.UseVisualStyleBackColor = false;
            return btn;
        }
    }
}
