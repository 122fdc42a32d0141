/*
 * A console example that looks up a directory's Exchange servers and their mailbox stores under
 * the configured admin login, then mailbox-enables the account at UserDN. It sends the paths the
 * manager returns into GetShortAndFullExchServPathAndMailStorePath, which yields a server
 * dictionary and a per-server store dictionary keyed by the server dictionary's values. The first
 * server/store pair printed is resolved again through the manager and passed, with the same login,
 * to CreateMailBoxForUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using TORTEZA.ADExchangeManager;

namespace ADExchangeManager.Example
{
    // Lists the Exchange servers and mailbox stores of a directory, then mailbox-enables one user.
    // Settings come from ADExchangeManager.Example.exe.config; the first argument, if given, replaces DomainName.
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Basic configuration sends log4net output to the console, so the manager's log lines
            // show beside the listing.
            log4net.Config.BasicConfigurator.Configure();
            string m_strDomain = args.Length > 0 ? args[0] : ConfigurationManager.AppSettings["DomainName"];
            string m_strUser = ConfigurationManager.AppSettings["AdminUserName"];
            string m_strPassword = ConfigurationManager.AppSettings["AdminPassword"];

            CreateExchangeMailBox m_objManager = new CreateExchangeMailBox();
            Dictionary<string, ArrayList> m_objPaths = m_objManager.GetExchangeServerPathsAndMailsStorePaths(m_strUser, m_strPassword, m_strDomain);
            m_objManager.GetShortAndFullExchServPathAndMailStorePath(m_objPaths, m_strDomain,
                out Dictionary<string, string> m_objServers, out Dictionary<string, Dictionary<string, string>> m_objStores);

            Console.WriteLine("Exchange servers of " + m_strDomain + ": " + m_objServers.Count);
            string m_strServer = null, m_strStore = null;
            foreach (KeyValuePair<string, string> server in m_objServers)
            {
                Console.WriteLine("  server " + server.Key + "  (" + server.Value + ")");
                // A server with no entry in the store dictionary is still printed but contributes
                // no store.
                if (!m_objStores.ContainsKey(server.Value))
                    continue;
                foreach (KeyValuePair<string, string> store in m_objStores[server.Value])
                {
                    Console.WriteLine("    mailbox store " + store.Key + "  (" + store.Value + ")");
                    // Only the first store of the first server that has one is chosen; every later
                    // pair is only printed.
                    if (m_strServer == null)
                    {
                        m_strServer = m_objManager.GetFullExchServerPathFromShortExchServerPath(m_objServers, server.Key);
                        m_strStore = m_objManager.GetFullMailStorePathFromShortMailStorePath(m_objStores, store.Key, m_strServer);
                    }
                }
            }
            // Still null means no server had any store, so the program exits with code 1 before
            // trying to create a mailbox.
            if (m_strServer == null)
            {
                Console.WriteLine("No mailbox store found.");
                return 1;
            }

            string m_strUserPath = "LDAP://" + m_strDomain + "/" + ConfigurationManager.AppSettings["UserDN"];
            bool m_bStatus;
            // Success comes back through the out flag, and the returned string is printed only
            // when that flag is false.
            string m_strError = m_objManager.CreateMailBoxForUser(m_strUser, m_strPassword, m_strUserPath,
                ConfigurationManager.AppSettings["MailNickName"], ConfigurationManager.AppSettings["MailID"], m_strStore, m_strServer, out m_bStatus);
            Console.WriteLine("Mailbox-enable " + m_strUserPath + " on " + m_strStore + ": " + (m_bStatus ? "done" : "failed: " + m_strError));
            return 0;
        }
    }
}
