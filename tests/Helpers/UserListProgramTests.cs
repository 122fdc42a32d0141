/*
 * Runs SysGetOffice365UserList.exe as a separate mono process, the way the program does: the
 * password goes through standard input and O365_STUB_STORE points at the sample mailbox store.
 * Each test then reads the file the process leaves in bin/.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Office365Export.Tests.Helpers
{
    // SysGetOffice365UserList.exe, run as the program runs it, against the sample store
    public class UserListProgramTests
    {
        /// <summary>
        /// The tests run from bin/tests, so the parent folder is bin/, where the executable and its
        /// output file lie.
        /// </summary>
        private static readonly string m_strBin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
        private static readonly string m_strCsv = Path.Combine(m_strBin, "Office365UserList.csv");

        private static string[] Run(string p_strUser, string p_strPassword)
        {
            // Deleting first stops a file from an earlier run from passing as this run's result.
            File.Delete(m_strCsv);
            ProcessStartInfo objInfo = new ProcessStartInfo("mono", "SysGetOffice365UserList.exe GetOffice365UserList \"" + p_strUser + "\"")
            {
                WorkingDirectory = m_strBin,
                UseShellExecute = false,
                RedirectStandardInput = true
            };
            objInfo.EnvironmentVariables["O365_STUB_STORE"] = Path.Combine(m_strBin, "..", "stubs", "mailbox");
            using (Process objProcess = Process.Start(objInfo))
            {
                // Closing the input after one line lets the program's ReadLine return and the
                // process exit.
                objProcess.StandardInput.WriteLine(p_strPassword);   // as the program hands the password on
                objProcess.StandardInput.Close();
                objProcess.WaitForExit();
            }
            // A missing file counts as an empty list, as does an empty one.
            return File.Exists(m_strCsv) ? File.ReadAllLines(m_strCsv) : new string[0];
        }

        [Fact]
        public void AdministratorGetsEveryAccountOfTheStore()
        {
            // Assert.Equal compares in order, so the accounts must appear in this sequence.
            Assert.Equal(new[] { "admin@prinovex-demo.onmicrosoft.com", "user@prinovex-demo.onmicrosoft.com" },
                Run("admin@prinovex-demo.onmicrosoft.com", "Admin#2026"));
        }

        [Fact]
        public void UserCredentialOrWrongPasswordLeavesTheListEmpty()
        {
            // Each Run deletes the file again, so the two checks are independent.
            Assert.Empty(Run("user@prinovex-demo.onmicrosoft.com", "User#2026"));
            Assert.Empty(Run("admin@prinovex-demo.onmicrosoft.com", "wrong"));
        }
    }
}
