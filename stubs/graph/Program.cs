// Stand-in for the Microsoft Graph service - not the vendor's server. It answers the one request that
// PrinoVex.Cloud.Authenticator sends, GET /v1.0/users/{upn}/memberOf, over HTTPS on 127.0.0.1 with the
// certificate given, from the accounts.txt of the mailbox store named by O365_STUB_STORE: an "admin" account
// holds the directory role "Global Administrator", a "user" account none, an unknown address is not found.
// The bearer token is not checked. Started and stopped by start-graph.sh beside this file.
// Usage: mono bin/GraphService.exe <server.pfx> [port]
using System;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GraphService
{
    internal static class Program
    {
        private const string STORE_VARIABLE = "O365_STUB_STORE";
        /// <summary>
        /// The optional query part is matched but never read, so $select, $filter or $top change
        /// nothing here, while Graph applies them.
        /// </summary>
        private static readonly Regex s_objMemberOf = new Regex("^/v1\\.0/users/([^/?]+)/memberOf/?(\\?.*)?$", RegexOptions.IgnoreCase);
        private static X509Certificate2 m_objCertificate;

        private static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("Usage: GraphService.exe <server.pfx> [port]");
                return 2;
            }
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(STORE_VARIABLE)))
            {
                Console.Error.WriteLine("The mailbox store is not set (environment variable " + STORE_VARIABLE + ").");
                return 2;
            }
            m_objCertificate = new X509Certificate2(args[0], "");
            int l_intPort = args.Length > 1 ? int.Parse(args[1]) : 443;
            TcpListener l_objListener = new TcpListener(IPAddress.Loopback, l_intPort);
            l_objListener.Start();
            Console.WriteLine("Graph stand-in listening on https://127.0.0.1:" + l_intPort + "/ (store " + Environment.GetEnvironmentVariable(STORE_VARIABLE) + ")");
            while (true)
            {
                TcpClient l_objClient = l_objListener.AcceptTcpClient();
                ThreadPool.QueueUserWorkItem(o => Serve(l_objClient));
            }
        }

        #region Request handling
        private static void Serve(TcpClient p_objClient)
        {
            try
            {
                using (p_objClient)
                using (SslStream l_objSsl = new SslStream(p_objClient.GetStream(), false))
                {
                    l_objSsl.AuthenticateAsServer(m_objCertificate, false, SslProtocols.Tls12, false);
                    string l_strRequestLine = ReadHead(l_objSsl);
                    if (l_strRequestLine == null) return;
                    string[] l_arrParts = l_strRequestLine.Split(' ');
                    int l_intStatus;
                    string l_strBody;
                    Answer(l_arrParts[0], l_arrParts.Length > 1 ? l_arrParts[1] : "", out l_intStatus, out l_strBody);
                    Console.WriteLine(l_strRequestLine + " -> " + l_intStatus);
                    byte[] l_arrBody = Encoding.UTF8.GetBytes(l_strBody);
                    string l_strHead = "HTTP/1.1 " + l_intStatus + " " + (l_intStatus == 200 ? "OK" : l_intStatus == 404 ? "Not Found" : "Bad Request") + "\r\n" +
                                       "Content-Type: application/json\r\nContent-Length: " + l_arrBody.Length + "\r\nConnection: close\r\n\r\n";
                    byte[] l_arrHead = Encoding.ASCII.GetBytes(l_strHead);
                    l_objSsl.Write(l_arrHead, 0, l_arrHead.Length);
                    l_objSsl.Write(l_arrBody, 0, l_arrBody.Length);
                    l_objSsl.Flush();
                }
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("Request failed: " + ex.Message);
            }
        }

        /// <summary>Reads the request head and returns its first line (null when the client sent nothing).</summary>
        private static string ReadHead(Stream p_objStream)
        {
            StringBuilder l_objHead = new StringBuilder();
            int l_intByte;
            while ((l_intByte = p_objStream.ReadByte()) >= 0)
            {
                l_objHead.Append((char)l_intByte);
                if (l_objHead.Length >= 4 && l_objHead.ToString(l_objHead.Length - 4, 4) == "\r\n\r\n") break;
            }
            string l_strHead = l_objHead.ToString();
            int l_intEnd = l_strHead.IndexOf("\r\n", StringComparison.Ordinal);
            return l_intEnd > 0 ? l_strHead.Substring(0, l_intEnd) : null;
        }

        private static void Answer(string p_strMethod, string p_strPath, out int p_intStatus, out string p_strBody)
        {
            Match l_objMatch = s_objMemberOf.Match(p_strPath);
            // Any other method or path gets 400 here, whereas Graph serves many other endpoints.
            if (p_strMethod != "GET" || !l_objMatch.Success)
            {
                p_intStatus = 400;
                p_strBody = Error("BadRequest", "Unsupported request: " + p_strMethod + " " + p_strPath);
                return;
            }
            string l_strUser = Uri.UnescapeDataString(l_objMatch.Groups[1].Value);
            string l_strKind = AccountKind(l_strUser);
            if (l_strKind == null)
            {
                p_intStatus = 404;
                p_strBody = Error("Request_ResourceNotFound", "Resource '" + l_strUser + "' does not exist.");
                return;
            }
            p_intStatus = 200;
            // The role object carries only its type and displayName, without the id and
            // roleTemplateId Graph returns, and no group memberships are listed for either kind.
            string l_strRoles = l_strKind.Equals("admin", StringComparison.OrdinalIgnoreCase)
                ? "{\"@odata.type\":\"#microsoft.graph.directoryRole\",\"displayName\":\"Global Administrator\"}" : "";
            // The whole list comes back in one response, never split into pages with an
            // @odata.nextLink as Graph does for longer lists.
            p_strBody = "{\"@odata.context\":\"https://graph.microsoft.com/v1.0/$metadata#directoryObjects\",\"value\":[" + l_strRoles + "]}";
        }

        private static string Error(string p_strCode, string p_strMessage)
        {
            return "{\"error\":{\"code\":\"" + p_strCode + "\",\"message\":\"" + p_strMessage.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"}}";
        }
        #endregion

        #region Mailbox store
        /// <summary>The kind ("admin" or "user") of the store's account with this address; null when there is none.</summary>
        private static string AccountKind(string p_strAddress)
        {
            string l_strFile = Path.Combine(Environment.GetEnvironmentVariable(STORE_VARIABLE), "accounts.txt");
            if (!File.Exists(l_strFile)) return null;
            foreach (string l_strLine in File.ReadAllLines(l_strFile))
            {
                if (l_strLine.Trim().Length == 0 || l_strLine.TrimStart().StartsWith("#")) continue;
                string[] l_arrParts = l_strLine.Split('|');
                if (l_arrParts.Length >= 3 && l_arrParts[0].Trim().Equals(p_strAddress, StringComparison.OrdinalIgnoreCase))
                    return l_arrParts[2].Trim();
            }
            return null;
        }
        #endregion
    }
}
