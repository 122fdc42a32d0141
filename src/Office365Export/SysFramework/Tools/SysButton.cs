using System.Windows.Forms;

namespace SysFramework.Tools.SysButton
{
    /// <summary>
    /// The framework's push button (SysBatchBrowse's Add File / Add Folder / Remove / Remove All).
    /// </summary>
    public class SysButton : Button
    {
        public SysButton()
        {
            this.FlatStyle = FlatStyle.Flat;
        }
    }
}
