// Tests of the widgets as built into Office365Export.exe; they need a display (xvfb-run).
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SysFramework.Widgets.SysBatchBrowse;
using SysFramework.Widgets.SysMessageAlert;
using Xunit;

namespace Office365Export.Tests.UI
{
    /// <summary>
    /// In the UI collection because these tests open forms and must not run beside other
    /// collections.
    /// </summary>
    [Collection("UI")]
    public class WidgetsTests
    {
        [Fact]
        public void SysMessageAlert_ShowDialog_ShowsTheBrandsAlertAndReturnsTheButtonPressed()
        {
            string strCaption = null;
            // Fires 700 ms later, inside the modal loop that ShowDialog runs; it records the
            // alert's type name and caption, then presses the No button.
            UiHelper.After(700, delegate
            {
                foreach (Form objForm in new System.Collections.Generic.List<Form>(System.Linq.Enumerable.Cast<Form>(Application.OpenForms)))
                {
                    if (objForm is SysMessageAlert)
                    {
                        strCaption = objForm.GetType().Name + "|" + objForm.Text;
                        // The text includes the mnemonic ampersand, matching the button's Text.
                        UiHelper.Find<Button>(objForm, "&No").PerformClick();
                    }
                }
            });
            // ShowDialog blocks until the timer's click closes the alert.
            DialogResult objResult = SysMessageAlert.ShowDialog(BRAND_NAME.PRINOVEX, Choice.YESNO, "Caption", "Go on?", MessageAlertType.QUESTION);
            Assert.Equal("PrinoVex_SysMessageAlert|Caption", strCaption);
            Assert.Equal(DialogResult.No, objResult);
        }

        [Fact]
        public void SysMessageAlert_ShowDialog_UnknownBrandShowsNothing()
        {
            // For this cast value, ShowDialog is expected to return None without showing a form,
            // so there is nothing to answer.
            Assert.Equal(DialogResult.None, SysMessageAlert.ShowDialog((BRAND_NAME)42, Choice.OK, "Caption", "Text", MessageAlertType.ERROR));
        }

        [Fact]
        public void SysBatchBrowse_DropAndRemove_KeepsPathListInStepWithGrid()
        {
            string strDir = Path.Combine(Path.GetTempPath(), "ui-tests-" + Guid.NewGuid().ToString("N"));
            // full holds a file one level down; empty holds only an empty sub-folder, which is why
            // it is refused.
            Directory.CreateDirectory(Path.Combine(strDir, "full", "sub"));
            Directory.CreateDirectory(Path.Combine(strDir, "empty", "sub"));
            File.WriteAllText(Path.Combine(strDir, "full", "sub", "x.txt"), "x");
            // 3000 bytes, shown below as 2 KB: 3000 / 1024 = 2.93, cut to a whole number.
            File.WriteAllText(Path.Combine(strDir, "a.txt"), new string('a', 3000));
            File.WriteAllText(Path.Combine(strDir, "b.txt"), "b");
            try
            {
                using (SysBatchBrowse objBrowse = new SysBatchBrowse())
                {
                    // With a null text, Find returns the first grid in the control tree.
                    DataGridView objGrid = UiHelper.Find<DataGridView>(objBrowse, null);
                    // a duplicate and an empty folder (only empty sub-folders) are not added
                    UiHelper.Drop(objGrid, Path.Combine(strDir, "a.txt"), Path.Combine(strDir, "b.txt"), Path.Combine(strDir, "full"),
                        Path.Combine(strDir, "empty"), Path.Combine(strDir, "a.txt"));
                    // Drop order is kept, with the second a.txt and the empty folder left out.
                    Assert.Equal(new object[] { Path.Combine(strDir, "a.txt"), Path.Combine(strDir, "b.txt"), Path.Combine(strDir, "full") },
                        objBrowse.m_arlPathLists.ToArray());
                    // The third cell of the first row, a.txt, holds its size.
                    Assert.Equal("2 KB", objGrid.Rows[0].Cells[2].Value);

                    // Clearing first leaves only row 1 (b.txt) selected, so only it is removed.
                    objGrid.ClearSelection();
                    objGrid.Rows[1].Selected = true;
                    UiHelper.Find<Button>(objBrowse, "Remove").PerformClick();
                    Assert.Equal(2, objGrid.Rows.Count);
                    // The path list loses the same entry as the grid.
                    Assert.Equal(new object[] { Path.Combine(strDir, "a.txt"), Path.Combine(strDir, "full") }, objBrowse.m_arlPathLists.ToArray());

                    UiHelper.Find<Button>(objBrowse, "Remove All").PerformClick();
                    Assert.Empty(objBrowse.m_arlPathLists);
                    Assert.Equal(0, objGrid.Rows.Count);
                }
            }
            finally
            {
                Directory.Delete(strDir, true);
            }
        }
    }
}
