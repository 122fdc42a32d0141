using System.Drawing;
using System.Windows.Forms;

namespace SysFramework.Tools.SysDataGridView
{
    /// <summary>
    /// The framework's data grid: a DataGridView that accepts dropped files (SysBatchBrowse's list) and shows
    /// Icon values of its image columns (the file icons) as images.
    /// </summary>
    public class SysDataGridView : DataGridView
    {
        public SysDataGridView()
        {
            this.AllowDrop = true;
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            Icon objIcon = e.Value as Icon;
            if (objIcon != null && e.ColumnIndex >= 0 && this.Columns[e.ColumnIndex] is DataGridViewImageColumn)
            {
                e.Value = objIcon.ToBitmap();
                e.FormattingApplied = true;
            }
            base.OnCellFormatting(e);
        }
    }
}
