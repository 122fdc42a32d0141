/*
 * Holds the client ID, scopes, user email and domain for an authenticator, filled through chained
 * setters that each check their input and return the same instance. The email setter also sets the
 * domain, so a later SetDomainName call overrides it and an earlier one is overwritten. Build
 * returns the instance as is, so any value never set stays null.
 */
using System;
using System.Collections.Generic;

namespace PrinoVex.Cloud.Authenticator
{
    public class AuthConfig
    {
        public string ClientID { get; private set; }
        public string UserEmailAddress { get; private set; }
        public List<string> Scopes { get; private set; }
        public string DomainName { get; private set; }

        public AuthConfig SetClientID(string ClientID)
        {
            // An empty string counts as missing here, so "" also throws ArgumentNullException.
            if (String.IsNullOrEmpty(ClientID)) { throw new ArgumentNullException("ClientID"); }

            this.ClientID = ClientID;

            return this;
        }

        public AuthConfig SetScopes(List<string> Scopes)
        {
            if (Scopes == null) { throw new ArgumentNullException("Scopes"); }

            this.Scopes = Scopes;

            return this;
        }

        public AuthConfig SetDomainName(string DomainName)
        {
            if (String.IsNullOrEmpty(DomainName)) { throw new ArgumentNullException("DomainName"); }

            this.DomainName = DomainName;

            return this;
        }

        public AuthConfig SetUserEmailAddress(string UserEmailAddress,bool extractDomainName=false)
        {
            if (String.IsNullOrEmpty(UserEmailAddress)) { throw new ArgumentNullException("UserEmailAddress"); }

            string extractedDomain = UserEmailAddress.Substring(UserEmailAddress.LastIndexOf('@') + 1);
            SetDomainName(extractedDomain);
            

            this.UserEmailAddress = UserEmailAddress;

            return this;
        }

        public AuthConfig Build()
        {
            return this;
        }

        
    }
}
