/*
 * Program entry point that starts the main form only when exactly two arguments are given and no
 * other copy of the same process is running. Any exception during startup is swallowed.
 */
using System;
using System.Windows.Forms;

namespace Office365Export
{
    internal static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                // With any other argument count the program exits without showing a window;
                // args[0] is the license type and args[1] the activation code that MainForm
                // checks.
                if (args.Length == 2)
                {
                    //To check whether another instance of the application is already running.
                    if (CheckIfAppRunning() == true)
                    {
                        Classes.Common.ShowAlert("PrinoVex Office 365 Export", "Another instance of application is already running. Please close the previous instance and try it again.", Classes.Common.Choice.OK, Classes.Common.IconType.INFORMATION);
                        return;
                    }                    
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new MainForm(args[0], args[1]));
                }
            }
            catch (Exception)
            {
            }
        }

        #region Check if the applicaiton is running
        private static bool CheckIfAppRunning()
        {

            bool m_bCheckflag = false;
            try
            {
                string m_strProcessName = System.Diagnostics.Process.GetCurrentProcess().ProcessName;

                // The list includes the current process, so a length above one means another copy
                // is running; two running copies give 2 and return true.
                System.Diagnostics.Process[] processes = System.Diagnostics.Process.GetProcessesByName(m_strProcessName);
                if (processes.Length > 1)
                    m_bCheckflag = true;
                else
                    m_bCheckflag = false;
            }
            catch (Exception)
            {
            }
            // If the process lookup throws, the flag stays false and startup continues.
            return m_bCheckflag;
        }
        #endregion
    }
}
