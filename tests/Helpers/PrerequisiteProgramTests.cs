using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Office365Export.Tests.Helpers
{
    // SysCheckPrerequisite.exe on the Redemption stand-in and Mono's registry
    public class PrerequisiteProgramTests
    {
        private static string[] Run(string p_strArgs)
        {
            // The program's executable sits one directory above the test assembly.
            string strBin = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            // Trim avoids a trailing space when no argument is given.
            ProcessStartInfo objInfo = new ProcessStartInfo("mono", ("SysCheckPrerequisite.exe " + p_strArgs).Trim())
            {
                WorkingDirectory = strBin,
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            using (Process objProcess = Process.Start(objInfo))
            {
                string strOut = objProcess.StandardOutput.ReadToEnd();
                objProcess.WaitForExit();
                // Stripping \r and splitting on \n leaves an empty last element after the final
                // newline, and a single "" when nothing is printed.
                return strOut.Replace("\r", "").Split('\n');
            }
        }

        [Fact]
        public void PrintsRedemptionAndProfileChecksOrOutlookBitnessAndVersion()
        {
            // no argument: Redemption loads (True), no Outlook profile is configured here (False)
            Assert.Equal(new[] { "True", "False", "" }, Run(""));
            // IsOutlook64Bit: no Outlook in the registry: not 64-bit, empty version
            Assert.Equal(new[] { "False", "", "" }, Run("IsOutlook64Bit"));
            // any other argument prints nothing
            Assert.Equal(new[] { "" }, Run("foo"));
        }
    }
}
