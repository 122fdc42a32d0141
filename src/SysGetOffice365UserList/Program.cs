/*
 * Fetches the list of Office 365 user principal names through PowerShell and writes it to a text
 * file beside the executable. Main checks the arguments and reads the password from standard
 * input, then hands it as a SecureString to ExcutePowershellCommands. That method runs
 * Connect-MsolService and then Get-MsolUser in one runspace and returns the second command's
 * output, or null on any error. exportToCSV then writes one name per line.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;

namespace SysGetOffice365UserList
{
    class Program
    {
        public static log4net.ILog m_objLogFile = log4net.LogManager.GetLogger("SysGetOffice365UserList");
        private static string CLASS_NAME = "SysGetOffice365UserList";

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Main(string[] args)
        {

            // the password is read from the standard input, so that it is not seen in the command line
            string strPassword = null;
            // The checks short-circuit from left to right, so standard input is read only after
            // both arguments pass. An empty password line ends the run without writing anything.
            if (args.Length == 2 && !string.IsNullOrEmpty(args[0].ToString()) && args[0].ToString() == "GetOffice365UserList" && !string.IsNullOrEmpty(args[1].ToString()) && !string.IsNullOrEmpty(strPassword = Console.In.ReadLine()))
            {
                SecureString psWord = new SecureString();   
                foreach (char c in strPassword)
                {
                    psWord.AppendChar(c);
                   
                }
                // The first argument is only the command keyword; the second is the login name for
                // the credential.
                Collection<PSObject> objResultUserList = ExcutePowershellCommands(args[1].ToString(), psWord);
                // The file goes to the executable's own folder, not the working directory.
                string strCsvFilePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Office365UserList.csv");
                exportToCSV(strCsvFilePath, objResultUserList);
            }
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        static Collection<PSObject> ExcutePowershellCommands(string p_UserName, SecureString p_Password)
        {
            Collection<PSObject> objResults = null;
            try
            {
                var iss = InitialSessionState.CreateDefault();
                // Importing MSOnline into the session state makes Connect-MsolService and
                // Get-MsolUser resolvable inside the runspace.
                iss.ImportPSModule(new[] { "MSOnline" });

                PSCredential objPSCredential = new PSCredential(p_UserName, p_Password);

                Command objConnectCmd = new Command("Connect-MsolService");
                objConnectCmd.Parameters.Add(new CommandParameter("Credential", objPSCredential));

                Command objGetUserCmd = new Command("Get-MsolUser");

                using (var runspace = RunspaceFactory.CreateRunspace(iss))
                {
                    runspace.Open();
                    // Both commands run as separate pipelines of the same runspace, in this order,
                    // so Get-MsolUser runs after the connection attempt.
                    foreach (Command objCommand in new[] { objConnectCmd, objGetUserCmd })
                    {
                        var pipeline = runspace.CreatePipeline();
                        pipeline.Commands.Add(objCommand);

                        var results = pipeline.Invoke();
                        var errors = pipeline.Error.ReadToEnd();
                        // Any error record from either command returns null. The using block still
                        // disposes the runspace.
                        if (errors.Count > 0 && objCommand == objConnectCmd)
                        {
                            return null;
                        }
                        if (errors.Count > 0 && objCommand == objGetUserCmd)
                        {
                            return null;
                        }
                        else
                        {
                            // Connect's output is stored first and then overwritten by
                            // Get-MsolUser's, so only the user list is returned.
                            objResults = results;
                        }
                    }
                    runspace.Close();

                }
                

            }
            catch (Exception ex)
            {
                // After a logged exception, the method returns objResults as it stood, which is
                // null unless Get-MsolUser had already succeeded.
                m_objLogFile.Error(CLASS_NAME + "->ExcutePowershellCommands: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);

            }

            return objResults;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void exportToCSV(string p_strCSVFilePath, Collection<PSObject> p_objUserList)
        {
            try
            {
                using (var swriter = new StreamWriter(p_strCSVFilePath))
                {

                    // No header and no quoting: each line is one UserPrincipalName.
                    foreach (PSObject user in p_objUserList)
                    {
                        var strUserPrincipalName = user.Properties["UserPrincipalName"].Value.ToString();
                        swriter.WriteLine(strUserPrincipalName);
                    }

                }
            }
            catch (Exception ex)
            {
                m_objLogFile.Error(CLASS_NAME + "->exportToCSV: " + ex.Message);
                m_objLogFile.Error("StackTrace: " + ex.StackTrace);

            }


        }
    }
}
