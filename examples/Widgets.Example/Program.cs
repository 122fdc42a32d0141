// Example of the widgets as built into Office365Export.exe:
// SysBatchBrowse gets two files and a folder dropped on its list, one of them is removed with its Remove
// button, then a PrinoVex SysMessageAlert asks a question and the answer is printed.
//   mono bin/Widgets.Example.exe            the alert waits for a click
//   mono bin/Widgets.Example.exe <shotDir>  screenshots (ImageMagick's import) go to <shotDir> and the
//                                           alert is answered "Yes" by the example itself
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SysFramework.Widgets.SysBatchBrowse;
using SysFramework.Widgets.SysMessageAlert;

namespace Widgets.Example
{
    /// <summary>
    /// The static fields are shared by Main, the timer callbacks and the helpers. All of them run
    /// on the UI thread, because After uses a Windows Forms timer.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// Null means interactive mode: Shot returns at once and no timer answers the alert.
        /// </summary>
        private static string m_strShotDir;
        private static Form m_objForm;
        private static SysBatchBrowse m_objBrowse;

        [STAThread]
        private static int Main(string[] args)
        {
            m_strShotDir = args.Length > 0 ? args[0] : null;
            if (m_strShotDir != null)
                Directory.CreateDirectory(m_strShotDir);

            Application.EnableVisualStyles();
            m_objForm = new Form();
            m_objForm.Text = "SysBatchBrowse example";
            m_objForm.ClientSize = new System.Drawing.Size(760, 320);
            m_objForm.StartPosition = FormStartPosition.CenterScreen;
            m_objBrowse = new SysBatchBrowse();
            m_objBrowse.Dock = DockStyle.Fill;
            m_objForm.Controls.Add(m_objBrowse);
            // The steps start 500 ms after the form is first shown, so the grid exists on screen
            // before paths are dropped on it. RunSteps then runs inside the message loop that
            // Application.Run starts.
            m_objForm.Shown += delegate { After(500, RunSteps); };
            Application.Run(m_objForm);
            // This is reached only after RunSteps closes the form, which ends Application.Run.
            return 0;
        }

        private static void RunSteps()
        {
            // two files and a (non-empty) folder, as a user would drop them on the list
            string strDir = Path.Combine(Path.GetTempPath(), "widgets-example");
            // Creating Reports also creates widgets-example, so the writes below have their
            // folder. Each run overwrites the files.
            Directory.CreateDirectory(Path.Combine(strDir, "Reports"));
            File.WriteAllText(Path.Combine(strDir, "Mailbox-list.txt"), "user1@contoso.com\nuser2@contoso.com\n");
            File.WriteAllText(Path.Combine(strDir, "Export-notes.log"), new string('x', 4096));
            File.WriteAllText(Path.Combine(strDir, "Reports", "report.csv"), "Folder Path,Total\n");
            string[] arrPaths = { Path.Combine(strDir, "Mailbox-list.txt"), Path.Combine(strDir, "Export-notes.log"), Path.Combine(strDir, "Reports") };

            // With null text, Find returns the first DataGridView met depth-first under the
            // widget.
            DataGridView objGrid = Find<DataGridView>(m_objBrowse, null);
            DropFiles(objGrid, arrPaths);
            // The widget's own list is read directly, to show what it recorded for the three
            // dropped paths.
            Print("added", m_objBrowse.m_arlPathLists);

            // select the second row and press Remove
            objGrid.ClearSelection();
            // This needs at least two rows from the drop, since Rows[1] is the second.
            objGrid.Rows[1].Selected = true;
            Find<Button>(m_objBrowse, "Remove").PerformClick();
            Print("after Remove", m_objBrowse.m_arlPathLists);

            Shot("sysbatchbrowse.png");

            // ShowDialog blocks this method, so the answer timer must be started before it. The
            // timer ticks on the dialog's message loop 1 s later.
            if (m_strShotDir != null)
                After(1000, AnswerAlert);
            DialogResult objAnswer = SysMessageAlert.ShowDialog(BRAND_NAME.PRINOVEX, Choice.YESNO, "PrinoVex Widgets Example",
                "Export the " + m_objBrowse.m_arlPathLists.Count + " items left in the list?", MessageAlertType.QUESTION);
            Console.WriteLine("SysMessageAlert answer: " + objAnswer);
            // Closing the form ends Application.Run, so Main returns 0.
            m_objForm.Close();
        }

        /// <summary>
        /// Clicks Yes on the first open SysMessageAlert. If none is open yet, the tick does nothing
        /// and the dialog waits for a real click.
        /// </summary>
        private static void AnswerAlert()
        {
            foreach (Form objOpen in Application.OpenForms)
            {
                if (objOpen is SysMessageAlert)
                {
                    Shot("sysmessagealert.png");
                    // The match is on the raw Text, so it includes the '&' mnemonic marker.
                    Find<Button>(objOpen, "&Yes").PerformClick();
                    return;
                }
            }
        }

        #region Helpers

        /// <summary>Raises the grid's drop with the given paths (what dropping them from a file manager does).</summary>
        private static void DropFiles(DataGridView p_objGrid, string[] p_arrPaths)
        {
            DataObject objData = new DataObject(DataFormats.FileDrop, p_arrPaths);
            DragEventArgs objArgs = new DragEventArgs(objData, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // OnDragDrop is protected on Control, so it is reached by reflection. The invoke
            // dispatches to the grid's override and raises its DragDrop handlers, as a real drop
            // would.
            MethodInfo objOnDragDrop = typeof(Control).GetMethod("OnDragDrop", BindingFlags.Instance | BindingFlags.NonPublic);
            objOnDragDrop.Invoke(p_objGrid, new object[] { objArgs });
        }

        /// <summary>
        /// Depth-first search: each child is tested before its own children, so the first match in
        /// control order wins. Null text matches any T, and null is returned when nothing matches.
        /// </summary>
        private static T Find<T>(Control p_objParent, string p_strText) where T : Control
        {
            foreach (Control objChild in p_objParent.Controls)
            {
                if (objChild is T && (p_strText == null || objChild.Text == p_strText))
                    return (T)objChild;
                T objFound = Find<T>(objChild, p_strText);
                if (objFound != null)
                    return objFound;
            }
            return null;
        }

        private static void Print(string p_strWhen, ArrayList p_arlPaths)
        {
            Console.WriteLine("SysBatchBrowse list " + p_strWhen + " (" + p_arlPaths.Count + "):");
            foreach (object objPath in p_arlPaths)
                Console.WriteLine("  " + objPath);
        }

        private static void Shot(string p_strName)
        {
            if (m_strShotDir == null)
                return;
            // Pumps messages five times, 100 ms apart, so pending paints are drawn before the
            // capture.
            for (int i = 0; i < 5; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            string strFile = Path.Combine(m_strShotDir, p_strName);
            // Captures the whole root window with import. It waits for the process to exit, so the
            // file is written before its path is printed.
            using (Process objImport = Process.Start("import", "-window root \"" + strFile + "\""))
                objImport.WaitForExit();
            Console.WriteLine("screenshot: " + strFile);
        }

        /// <summary>
        /// A one-shot delay. The Tick handler stops and disposes the timer before running the
        /// action, so the action runs once even if it blocks, as RunSteps does in ShowDialog.
        /// </summary>
        private static void After(int p_iMilliseconds, Action p_objAction)
        {
            Timer objTimer = new Timer();
            objTimer.Interval = p_iMilliseconds;
            objTimer.Tick += delegate { objTimer.Stop(); objTimer.Dispose(); p_objAction(); };
            objTimer.Start();
        }

        #endregion
    }
}
