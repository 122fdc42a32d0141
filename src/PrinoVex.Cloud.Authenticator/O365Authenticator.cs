/*
 * Asks Microsoft Graph for a user's group and role memberships using the token from Authenticate,
 * and reports whether any directory role matches the administrator names. Authenticate must run
 * first, because AuthToken and the static authResult stay null until it does. Each IsAdminUser
 * overload builds a new Graph client per call, fetches memberOf synchronously, keeps only
 * DirectoryRole entries and tests each one's type and upper-cased display name.
 */
using Microsoft.Graph;
using Microsoft.Identity.Client;
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace PrinoVex.Cloud.Authenticator
{
    public partial class O365Authenticator : IAuthenticator
    {
        public String AuthToken { get; private set; }
        private readonly AuthConfig _authConfig;
        /// <summary>
        /// Static, so it is shared by every instance: each Authenticate call replaces it, and
        /// IsAdminUser() reads its account name whichever instance signed in.
        /// </summary>
        public static AuthenticationResult authResult = null;
        public O365Authenticator(AuthConfig AuthConfig)
        {
            // Keeps the caller's config by reference, so setters called on it after construction
            // still take effect when Authenticate runs.
            _authConfig = AuthConfig ?? throw new ArgumentNullException("AuthConfig");
        }

        public bool IsAdminUser()
        {
            var client = GetGraphServiceClient(AuthToken);            
            var userMemberOfRequest = client.Users[authResult.Account.Username].MemberOf.Request();
            // Runs the request on a pool thread and blocks on Result until Graph answers.
            var memberOf = Task.Run(() => userMemberOfRequest.GetAsync()).Result;
            // Upper-casing makes the name test case-insensitive, so "Global Administrator" matches
            // "GLOBAL ADMINISTRATOR".
            var adminRole = memberOf.Where(membership => membership is DirectoryRole)
                                           .Cast<DirectoryRole>()
                                           .ToList()
                                           .FirstOrDefault(role => role.ODataType.Equals("#microsoft.graph.directoryRole") &&
                                                                   role.DisplayName.ToUpper().Equals("COMPANY ADMINISTRATOR") || role.DisplayName.ToUpper().Equals("GLOBAL ADMINISTRATOR")
                                           );
            if (adminRole != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Same check for any named user, made with the signed-in caller's token instead of the
        /// account name in authResult.
        /// </summary>
        public bool IsAdminUser(String Username)
        {
            var client = GetGraphServiceClient(AuthToken);
            var userMemberOfRequest = client.Users[Username].MemberOf.Request();
            var memberOf = Task.Run(() => userMemberOfRequest.GetAsync()).Result;
            var adminRole = memberOf.Where(membership => membership is DirectoryRole)
                                           .Cast<DirectoryRole>()
                                           .ToList()
                                           .FirstOrDefault(role => role.ODataType.Equals("#microsoft.graph.directoryRole") &&
                                                                   role.DisplayName.ToUpper().Equals("COMPANY ADMINISTRATOR") || role.DisplayName.ToUpper().Equals("GLOBAL ADMINISTRATOR")
                                           );
            if (adminRole != null)
                return true;
            else
                return false;
        }

        /// <summary>
        /// The delegate runs for each outgoing request and adds a bearer header with the token
        /// captured here, so this client does not pick up a token obtained later.
        /// </summary>
        private GraphServiceClient GetGraphServiceClient(String AuthToken)
        {
            DelegateAuthenticationProvider authProvider = new DelegateAuthenticationProvider(
               async (requestMessage) =>
               {
                    requestMessage.Headers.Authorization = new AuthenticationHeaderValue("bearer", AuthToken);
               });
            return new GraphServiceClient(Constants.ServerGraphResource+"/"+ Constants.ServerGraphResourceVersion, authProvider);
        }
    }
}
