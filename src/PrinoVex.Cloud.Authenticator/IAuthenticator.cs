/*
 * Contract for getting an access token string and for an admin-role check.
 */
using System;

namespace PrinoVex.Cloud.Authenticator
{
    public interface IAuthenticator
    {
        String Authenticate();
        bool IsAdminUser();

    }
}
