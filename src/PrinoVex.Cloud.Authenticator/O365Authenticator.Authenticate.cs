/*
 * Signs the user in interactively through a public client app built from the configured client ID
 * and scopes. It keeps both the access token and the full result, which IsAdminUser() later reads
 * for the account name.
 */
using Microsoft.Identity.Client;
using System;
using System.Threading.Tasks;

namespace PrinoVex.Cloud.Authenticator
{
    public partial class O365Authenticator : IAuthenticator
    {
        public String Authenticate()
        {
            IPublicClientApplication pca = PublicClientApplicationBuilder.CreateWithApplicationOptions(new PublicClientApplicationOptions { ClientId = _authConfig.ClientID }).WithRedirectUri("http://localhost").Build();
                    
            // Runs the flow on a pool thread and blocks until it ends; a failure surfaces from
            // Wait as an AggregateException.
            Task.Run(() =>
            {
                authResult =  pca.AcquireTokenInteractive(_authConfig.Scopes)
                                        .ExecuteAsync().Result;
            }).Wait();

            AuthToken = authResult.AccessToken;
            return AuthToken;
        }
    }
}
