// Stand-in for PowerShell's System.Management.Automation (not served for net48 in a form that runs here)
// together with Office 365's MSOnline module: PSObject, PSCredential and the members that
// SysGetOffice365UserList and the login presenter call.
using System.Collections.Generic;
using System.Security;

namespace System.Management.Automation
{
    public class PSCredential
    {
        public PSCredential(string userName, SecureString password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; private set; }
        public SecureString Password { get; private set; }

        /// <summary>
        /// Unlike the real PSCredential, this stub adds an internal plain-text reader; the real
        /// class hands out the password through GetNetworkCredential().
        /// </summary>
        internal string GetPlainPassword()
        {
            IntPtr ptr = Runtime.InteropServices.Marshal.SecureStringToGlobalAllocUnicode(Password);
            try { return Runtime.InteropServices.Marshal.PtrToStringUni(ptr); }
            finally { Runtime.InteropServices.Marshal.ZeroFreeGlobalAllocUnicode(ptr); }
        }
    }

    /// <summary>
    /// The real PSPropertyInfo is abstract, so it cannot be built from a name and a value as it is
    /// here.
    /// </summary>
    public class PSPropertyInfo
    {
        public PSPropertyInfo(string name, object value) { Name = name; Value = value; }
        public string Name { get; private set; }
        public object Value { get; set; }
    }

    public class PSMemberInfoCollection
    {
        private readonly Dictionary<string, PSPropertyInfo> m_objProperties = new Dictionary<string, PSPropertyInfo>(StringComparer.OrdinalIgnoreCase);

        public PSPropertyInfo this[string name]
        {
            get { PSPropertyInfo p; return m_objProperties.TryGetValue(name, out p) ? p : null; }
        }

        internal void Add(PSPropertyInfo p) { m_objProperties[p.Name] = p; }
    }

    public class PSObject
    {
        public PSObject() { Properties = new PSMemberInfoCollection(); }
        public PSMemberInfoCollection Properties { get; private set; }
    }
}
