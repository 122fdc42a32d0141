/*
 * A grid column whose cell template paints its integer value as a green bar over a white track,
 * clamped to 0..100 and labelled with the percentage. The base text cell draws only the background
 * and border; the bar and its text are drawn afterwards.
 */
namespace Office365Export.View
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Grid column whose cells show an int 0..100 as a progress bar with its percentage.
    /// </summary>
    public class DataGridViewProgressColumn : DataGridViewColumn
    {
        /// <summary>
        /// The progress cell is the column's template, so each row's cell in this column is a
        /// DataGridViewProgressCell.
        /// </summary>
        public DataGridViewProgressColumn() : base(new DataGridViewProgressCell())
        {
        }
    }

    /// <summary>
    /// Cell of a DataGridViewProgressColumn.
    /// </summary>
    public class DataGridViewProgressCell : DataGridViewTextBoxCell
    {
        public DataGridViewProgressCell()
        {
            this.ValueType = typeof(int);
        }

        /// <summary>
        /// New rows start at 0, shown as an empty bar labelled "0%".
        /// </summary>
        public override object DefaultNewRowValue
        {
            get { return 0; }
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            int iPercent = 0;
            try
            {
                // Values are clamped, so 150 paints as 100% and -5 as 0%. A value Convert.ToInt32
                // can't handle, such as "abc", falls to 0 through the catch.
                if (value != null && value != DBNull.Value)
                    iPercent = Math.Max(0, Math.Min(100, Convert.ToInt32(value)));
            }
            catch (Exception)
            {
                iPercent = 0;
            }

            // background and borders only, the bar and its text are drawn here
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, "", errorText, cellStyle, advancedBorderStyle,
                paintParts & ~DataGridViewPaintParts.ContentForeground);

            // The bar is inset 3 pixels at the top left, so a 100x22 cell gives a 93x15 bar.
            // DrawRectangle covers Width+1 pixels, so the outline still ends inside the cell. A
            // cell too small for a bar shows only its background.
            Rectangle rcBar = new Rectangle(cellBounds.X + 3, cellBounds.Y + 3, cellBounds.Width - 7, cellBounds.Height - 7);
            if (rcBar.Width <= 0 || rcBar.Height <= 0)
                return;
            graphics.FillRectangle(Brushes.White, rcBar);
            // The fraction is truncated, so 37% of a 93-pixel bar fills 34 pixels.
            int iFill = (int)(rcBar.Width * (iPercent / 100.0));
            if (iFill > 0)
            {
                using (Brush brBar = new SolidBrush(Color.FromArgb(0x4c, 0xaf, 0x50)))
                    graphics.FillRectangle(brBar, rcBar.X, rcBar.Y, iFill, rcBar.Height);
            }
            graphics.DrawRectangle(Pens.Gray, rcBar);
            TextRenderer.DrawText(graphics, iPercent.ToString() + "%", cellStyle.Font, rcBar, Color.Black,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
