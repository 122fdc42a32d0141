// Example for PrinoVex.Cloud.Authenticator: shows AuthConfig's rules, then runs
// O365Authenticator.Authenticate, which signs in through MSAL; MSAL can't reach a token under Mono, so the
// program prints MSAL's own failure. Then it asks Graph whether the address is an administrator
// (IsAdminUser; the Graph stand-in: stubs/graph/start-graph.sh).
// Usage: mono bin/Authenticator.Example.exe [user@domain] [client-id]
using System;
using System.Collections.Generic;
using PrinoVex.Cloud.Authenticator;

namespace Authenticator.Example
{
    /// <summary>
    /// Program's steps run in order, and a failure in one does not stop the next: the AuthConfig
    /// checks, then building the config, then Authenticate, then IsAdminUser.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // Both arguments are optional. A missing user or client ID falls back to the fixed
            // default on its line, so the program also runs with no arguments.
            string l_strUser = args.Length > 0 ? args[0] : "admin@contoso.onmicrosoft.com";
            string l_strClientId = args.Length > 1 ? args[1] : "00000000-0000-0000-0000-000000000000";

            Console.WriteLine("AuthConfig rules:");
            // Each check builds its own new AuthConfig, so nothing set or refused here reaches the
            // configuration built below.
            Try("SetClientID(\"\")", () => new AuthConfig().SetClientID(""));
            Try("SetScopes(null)", () => new AuthConfig().SetScopes(null));
            Try("SetDomainName(null)", () => new AuthConfig().SetDomainName(null));
            Try("SetUserEmailAddress(\"\")", () => new AuthConfig().SetUserEmailAddress(""));

            // The setters chain, and Build ends the chain. Its result is the object that is
            // printed and then handed to O365Authenticator.
            AuthConfig l_objConfig = new AuthConfig()
                .SetClientID(l_strClientId)
                .SetScopes(new List<string> { "User.Read", "Directory.Read.All" })
                .SetUserEmailAddress(l_strUser, true)
                .Build();
            Console.WriteLine("  built: ClientID=" + l_objConfig.ClientID + " UserEmailAddress=" + l_objConfig.UserEmailAddress +
                              " DomainName=" + l_objConfig.DomainName + " Scopes=" + string.Join(",", l_objConfig.Scopes));

            Console.WriteLine("Authenticate (MSAL, interactive):");
            O365Authenticator l_objAuthenticator = new O365Authenticator(l_objConfig);
            // This is the exit code. It stays 0 only if neither Authenticate nor IsAdminUser
            // throws, and either failure sets it to 1.
            int l_intResult = 0;
            try
            {
                string l_strToken = l_objAuthenticator.Authenticate();
                // A null token is printed as length 0 instead of throwing.
                Console.WriteLine("  token received (" + (l_strToken ?? "").Length + " chars)");
            }
            catch (Exception ex)
            {
                Exception l_objInner = Innermost(ex);
                Console.WriteLine("  failed: " + l_objInner.GetType().FullName + ": " + l_objInner.Message);
                // Only the unwrapped exception's stack trace is scanned. Just the first line that
                // names the Microsoft.Identity.Client namespace is printed, and a null trace
                // prints nothing.
                foreach (string l_strLine in (l_objInner.StackTrace ?? "").Split('\n'))
                {
                    // the frame inside MSAL where the sign-in stopped
                    if (l_strLine.Contains("Microsoft.Identity.Client."))
                    {
                        // For a frame such as "  at Microsoft.Identity.Client.A.B () [0x0001] in
                        // ...", Split('[')[0] drops the offset part and Trim removes the
                        // indentation. Substring(2) then drops "at", leaving "
                        // Microsoft.Identity.Client.A.B ()".
                        Console.WriteLine("  in MSAL:" + l_strLine.Split('[')[0].Trim().Substring(2));
                        break;
                    }
                }
                l_intResult = 1;
            }

            // This runs on the same authenticator even when Authenticate threw above.
            Console.WriteLine("IsAdminUser (Graph, users/{upn}/memberOf):");
            try
            {
                Console.WriteLine("  IsAdminUser(" + l_strUser + ") = " + l_objAuthenticator.IsAdminUser(l_strUser));
            }
            catch (Exception ex)
            {
                Exception l_objInner = Innermost(ex);
                Console.WriteLine("  failed: " + l_objInner.GetType().FullName + ": " + l_objInner.Message);
                l_intResult = 1;
            }
            return l_intResult;
        }

        /// <summary>
        /// Follows InnerException (the first inner exception) only while the current one is an
        /// AggregateException that has one. Any other exception, or an AggregateException with no
        /// inner, is returned as it is.
        /// </summary>
        private static Exception Innermost(Exception p_objError)
        {
            while (p_objError is AggregateException && p_objError.InnerException != null)
                p_objError = p_objError.InnerException;
            return p_objError;
        }

        /// <summary>
        /// Runs one setter call and prints "accepted" if it returns. An ArgumentException or any
        /// subclass, such as ArgumentNullException, is printed with its ParamName. Any other
        /// exception is not caught here and ends Main.
        /// </summary>
        private static void Try(string p_strWhat, Func<AuthConfig> p_objCall)
        {
            try
            {
                p_objCall();
                Console.WriteLine("  " + p_strWhat + " -> accepted");
            }
            catch (ArgumentException ex)
            {
                Console.WriteLine("  " + p_strWhat + " -> refused: " + ex.GetType().Name + " (" + ((ArgumentException)ex).ParamName + ")");
            }
        }
    }
}
