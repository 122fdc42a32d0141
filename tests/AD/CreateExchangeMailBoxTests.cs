/*
 * Tests CreateExchangeMailBox against a local LDAP directory: SlapdFixture runs the start script
 * once, and xUnit shares that fixture across every test of the class. Domain is "host:port" and
 * serves both as the lookup target and inside the expected LDAP URLs. The listing tests pin which
 * servers and stores are reported and how their short names map back to full paths. The creation
 * tests pin the error text returned alongside a false status flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using TORTEZA.ADExchangeManager;
using Xunit;

namespace Office365Export.Tests.AD
{
    // Starts the directory stand-in (stubs/ldap/start-slapd.sh; it does nothing when slapd already answers).
    public class SlapdFixture
    {
        public readonly string Domain = "127.0.0.1:" + (Environment.GetEnvironmentVariable("AD_LDAP_PORT") ?? "3890");
        public const string Admin = "cn=admin,DC=torteza,DC=test";
        public const string Password = "secret";

        /// <summary>
        /// xUnit needs a public parameterless constructor. This one delegates, so the compiler
        /// fills source with this file's build-time path through CallerFilePath.
        /// </summary>
        public SlapdFixture() : this(null) { }

        private SlapdFixture(string dummy, [System.Runtime.CompilerServices.CallerFilePath] string source = "")
        {
            // The test output folder is searched first. The folder of this source file is the
            // fallback when the build output lies outside the checkout.
            string dir = FindRepo(AppDomain.CurrentDomain.BaseDirectory) ?? FindRepo(Path.GetDirectoryName(source));
            Assert.True(dir != null, "stubs/ldap/start-slapd.sh not found");
            // The script path is quoted so that a checkout path with spaces stays a single bash
            // argument.
            ProcessStartInfo psi = new ProcessStartInfo("bash", "\"" + Path.Combine(dir, "stubs", "ldap", "start-slapd.sh") + "\"") { UseShellExecute = false };
            using (Process p = Process.Start(psi))
            {
                p.WaitForExit(60000);
                // A nonzero exit fails the fixture, and with it every test in the class.
                Assert.True(p.ExitCode == 0, "start-slapd.sh failed");
            }
        }

        private static string FindRepo(string dir)
        {
            // Walks up one parent at a time, e.g. /r/bin/tests → /r/bin → /r. GetDirectoryName of
            // the root gives null, which ends the loop with no match.
            while (!string.IsNullOrEmpty(dir) && !File.Exists(Path.Combine(dir, "stubs", "ldap", "start-slapd.sh")))
                dir = Path.GetDirectoryName(dir);
            return string.IsNullOrEmpty(dir) ? null : dir;
        }
    }

    public class CreateExchangeMailBoxTests : IClassFixture<SlapdFixture>
    {
        private const string Server1 = "/o=TORTEZA/ou=First Administrative Group/cn=Configuration/cn=Servers/cn=EXCH01";
        private readonly SlapdFixture m_objDir;
        private readonly CreateExchangeMailBox m_objManager = new CreateExchangeMailBox();

        public CreateExchangeMailBoxTests(SlapdFixture dir) { m_objDir = dir; }

        [Fact]
        public void ListsServersWithTheirMailboxStoresOnly()
        {
            Dictionary<string, ArrayList> paths = m_objManager.GetExchangeServerPathsAndMailsStorePaths(SlapdFixture.Admin, SlapdFixture.Password, m_objDir.Domain);

            // EXCH02 has no storage group, so it is left out; the public folder store is not a mailbox store
            Assert.Equal(new[] { Server1 }, paths.Keys);
            // Lowercasing and sorting make the checks independent of the letter case and order in
            // which the listing returns the stores.
            List<string> stores = new List<string>();
            foreach (object o in paths[Server1])
                stores.Add(o.ToString().ToLowerInvariant());
            stores.Sort();
            Assert.Equal(2, stores.Count);
            Assert.StartsWith("ldap://" + m_objDir.Domain + "/cn=mailbox database,cn=first storage group,", stores[0]);
            Assert.StartsWith("ldap://" + m_objDir.Domain + "/cn=sales database,cn=second storage group,", stores[1]);
        }

        [Fact]
        public void ShortNamesMapBackToTheFullPaths()
        {
            Dictionary<string, ArrayList> paths = m_objManager.GetExchangeServerPathsAndMailsStorePaths(SlapdFixture.Admin, SlapdFixture.Password, m_objDir.Domain);
            m_objManager.GetShortAndFullExchServPathAndMailStorePath(paths, m_objDir.Domain,
                out Dictionary<string, string> servers, out Dictionary<string, Dictionary<string, string>> stores);

            // The short form drops "/o=", "/ou=" and "/cn=Configuration/cn=Servers" from Server1:
            // "/o=TORTEZA/ou=First Administrative Group/cn=Configuration/cn=Servers/cn=EXCH01" is
            // looked up as "TORTEZA/First Administrative Group/cn=EXCH01".
            string server = m_objManager.GetFullExchServerPathFromShortExchServerPath(servers, "TORTEZA/First Administrative Group/cn=EXCH01");
            Assert.Equal(Server1, server);
            // Store short names are keyed under the full server path and read "storage
            // group/store".
            Assert.Equal(new[] { "First Storage Group/Mailbox Database", "Second Storage Group/Sales Database" }, new SortedSet<string>(stores[server].Keys));
            string store = m_objManager.GetFullMailStorePathFromShortMailStorePath(stores, "Second Storage Group/Sales Database", server);
            Assert.Contains("Sales Database,", store);
            // An unknown short store name yields null, not an exception.
            Assert.Null(m_objManager.GetFullMailStorePathFromShortMailStorePath(stores, "First Storage Group/No Such Store", server));
        }

        [Fact]
        public void WrongPasswordListsNothing()
        {
            // A failed bind yields an empty dictionary rather than an exception.
            Assert.Empty(m_objManager.GetExchangeServerPathsAndMailsStorePaths(SlapdFixture.Admin, "wrong", m_objDir.Domain));
        }

        [Fact]
        public void UserWithAMailboxIsRefused()
        {
            bool status;
            // Anna Smith already holds a mailbox in the directory data, so the call stops before
            // writing anything.
            string error = m_objManager.CreateMailBoxForUser(SlapdFixture.Admin, SlapdFixture.Password,
                "LDAP://" + m_objDir.Domain + "/CN=Anna Smith,CN=Users,DC=torteza,DC=test", "asmith", "asmith@torteza.test",
                "LDAP://" + m_objDir.Domain + "/CN=Mailbox Database,CN=First Storage Group,CN=InformationStore,CN=EXCH01,CN=Servers,CN=First Administrative Group,CN=Administrative Groups,CN=TORTEZA,CN=Microsoft Exchange,CN=Services,CN=Configuration,DC=torteza,DC=test",
                Server1, out status);
            Assert.False(status);
            Assert.EndsWith("Due To:'Mailbox already exists.'", error);
        }

        [Fact]
        public void MailIdWithoutDomainIsRefusedBeforeAnyLdapCall()
        {
            bool status;
            // Both LDAP hosts are unreachable, so this refusal proves the address check runs
            // before any directory connection is made.
            string error = m_objManager.CreateMailBoxForUser(SlapdFixture.Admin, SlapdFixture.Password,
                "LDAP://no.such.host/CN=x", "jdoe", "jdoe@localhost", "LDAP://no.such.host/CN=y", Server1, out status);
            Assert.False(status);
            Assert.EndsWith("Due To:'MailID is not proper'", error);
        }

        // Mono's DirectoryEntry.CommitChanges casts each changed single value to string: mDBUseDefaults (bool) and
        // msExchMailboxGuid (byte[]) stop it before the modify request is sent, so nothing is half-written.
        [Fact]
        public void OnMonoMailboxEnableStopsAtCommitChangesAndWritesNothing()
        {
            // On other runtimes the test returns at once and counts as passed.
            if (Type.GetType("Mono.Runtime") == null)
                return;
            string user = "LDAP://" + m_objDir.Domain + "/CN=John Doe,CN=Users,DC=torteza,DC=test";
            string store = "LDAP://" + m_objDir.Domain + "/CN=Mailbox Database,CN=First Storage Group,CN=InformationStore,CN=EXCH01,CN=Servers,CN=First Administrative Group,CN=Administrative Groups,CN=TORTEZA,CN=Microsoft Exchange,CN=Services,CN=Configuration,DC=torteza,DC=test";
            // A second attempt shows that the first left the user unchanged.
            for (int i = 0; i < 2; i++)
            {
                bool status;
                string error = m_objManager.CreateMailBoxForUser(SlapdFixture.Admin, SlapdFixture.Password, user, "jdoe", "jdoe@torteza.test", store, Server1, out status);
                Assert.False(status);
                Assert.EndsWith("Due To:'Specified cast is not valid.'", error); // not "Mailbox already exists."
            }
        }
    }
}
