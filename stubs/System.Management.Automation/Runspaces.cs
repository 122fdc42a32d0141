// Stand-in for PowerShell's runspaces (System.Management.Automation.Runspaces): a runspace runs the commands
// the code sends (Connect-MsolService with a credential, Get-MsolUser) against the mailbox store named by the
// environment variable O365_STUB_STORE (its accounts.txt: "address | password | admin or user").
// Only an administrator's credential connects; the users are the store's accounts.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace System.Management.Automation.Runspaces
{
    public class InitialSessionState
    {
        internal readonly List<string> m_objModules = new List<string>();

        public static InitialSessionState CreateDefault() { return new InitialSessionState(); }

        /// <summary>
        /// This stub only records the module names and never loads or checks a module, unlike
        /// PowerShell, which imports the modules when a runspace opens and reports modules it
        /// cannot find.
        /// </summary>
        public void ImportPSModule(string[] name) { m_objModules.AddRange(name); }
    }

    public class CommandParameter
    {
        public CommandParameter(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class CommandParameterCollection : Collection<CommandParameter> { }

    public class Command
    {
        public Command(string command) { CommandText = command; Parameters = new CommandParameterCollection(); }
        public string CommandText { get; private set; }
        public CommandParameterCollection Parameters { get; private set; }
    }

    public class CommandCollection : Collection<Command> { }

    public class PipelineReader<T>
    {
        private readonly List<T> m_objItems = new List<T>();
        internal void Write(T item) { m_objItems.Add(item); }
        public Collection<T> ReadToEnd()
        {
            Collection<T> objAll = new Collection<T>(new List<T>(m_objItems));
            m_objItems.Clear();
            return objAll;
        }
    }

    public static class RunspaceFactory
    {
        public static Runspace CreateRunspace(InitialSessionState initialSessionState) { return new Runspace(initialSessionState); }
    }

    public class Runspace : IDisposable
    {
        private readonly InitialSessionState m_objState;
        private bool m_blOpen;
        internal string m_strConnectedAdmin;

        internal Runspace(InitialSessionState state) { m_objState = state; }

        /// <summary>
        /// Open and Close only set a flag here, with no session state loaded or released, unlike
        /// PowerShell.
        /// </summary>
        public void Open() { m_blOpen = true; }
        public void Close() { m_blOpen = false; }
        public void Dispose() { Close(); }

        public Pipeline CreatePipeline()
        {
            if (!m_blOpen) throw new InvalidOperationException("The runspace is not open.");
            return new Pipeline(this);
        }

        internal bool HasModule(string name) { return m_objState.m_objModules.Any(m => string.Equals(m, name, StringComparison.OrdinalIgnoreCase)); }
    }

    public class Pipeline
    {
        private readonly Runspace m_objRunspace;

        internal Pipeline(Runspace runspace)
        {
            m_objRunspace = runspace;
            Commands = new CommandCollection();
            Error = new PipelineReader<object>();
        }

        public CommandCollection Commands { get; private set; }
        public PipelineReader<object> Error { get; private set; }

        public Collection<PSObject> Invoke()
        {
            Collection<PSObject> objOutput = new Collection<PSObject>();
            foreach (Command objCommand in Commands)
            {
                // Each command here runs on its own and adds to one shared output, unlike a real
                // pipeline, where each command's output is piped into the next command. A command
                // name that is not recognized is only written to Error here, while PowerShell's
                // Pipeline.Invoke throws a CommandNotFoundException.
                if (!m_objRunspace.HasModule("MSOnline"))
                {
                    Error.Write("The term '" + objCommand.CommandText + "' is not recognized: the MSOnline module is not imported.");
                }
                else if (string.Equals(objCommand.CommandText, "Connect-MsolService", StringComparison.OrdinalIgnoreCase))
                {
                    ConnectMsolService(objCommand);
                }
                else if (string.Equals(objCommand.CommandText, "Get-MsolUser", StringComparison.OrdinalIgnoreCase))
                {
                    GetMsolUser(objOutput);
                }
                else
                {
                    Error.Write("The term '" + objCommand.CommandText + "' is not recognized as the name of a cmdlet.");
                }
            }
            return objOutput;
        }

        private void ConnectMsolService(Command p_objCommand)
        {
            CommandParameter objParam = p_objCommand.Parameters.FirstOrDefault(p => string.Equals(p.Name, "Credential", StringComparison.OrdinalIgnoreCase));
            PSCredential objCredential = objParam == null ? null : objParam.Value as PSCredential;
            if (objCredential == null)
            {
                Error.Write("Connect-MsolService: no credential was given.");
                return;
            }
            string strPassword = objCredential.GetPlainPassword();
            string[] strAccount = ReadAccounts().FirstOrDefault(a => string.Equals(a[0], objCredential.UserName, StringComparison.OrdinalIgnoreCase));
            if (strAccount == null || strAccount[1] != strPassword)
            {
                Error.Write("Connect-MsolService: Authentication Error: Bad username or password.");
            }
            else if (!string.Equals(strAccount[2], "admin", StringComparison.OrdinalIgnoreCase))
            {
                Error.Write("Connect-MsolService: Access Denied. You do not have permissions to call this cmdlet.");
            }
            else
            {
                m_objRunspace.m_strConnectedAdmin = strAccount[0];
            }
        }

        private void GetMsolUser(Collection<PSObject> p_objOutput)
        {
            if (m_objRunspace.m_strConnectedAdmin == null)
            {
                Error.Write("Get-MsolUser: You must call the Connect-MsolService cmdlet before calling any other cmdlets.");
                return;
            }
            // without -All, Get-MsolUser returns at most 500 users
            foreach (string[] strAccount in ReadAccounts().Take(500))
            {
                PSObject objUser = new PSObject();
                objUser.Properties.Add(new PSPropertyInfo("UserPrincipalName", strAccount[0]));
                p_objOutput.Add(objUser);
            }
        }

        private static List<string[]> ReadAccounts()
        {
            List<string[]> objAccounts = new List<string[]>();
            string strStore = Environment.GetEnvironmentVariable("O365_STUB_STORE");
            if (string.IsNullOrEmpty(strStore)) return objAccounts;
            string strFile = Path.Combine(strStore, "accounts.txt");
            if (!File.Exists(strFile)) return objAccounts;
            foreach (string strLine in File.ReadAllLines(strFile))
            {
                if (strLine.Trim().Length == 0 || strLine.TrimStart().StartsWith("#")) continue;
                string[] strParts = strLine.Split('|').Select(s => s.Trim()).ToArray();
                if (strParts.Length >= 3) objAccounts.Add(strParts);
            }
            return objAccounts;
        }
    }
}
