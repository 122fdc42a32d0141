/*
 * Pins AuthConfig's setter rules: each Set method returns the config so calls can chain. A missing
 * value throws ArgumentNullException whose ParamName is the property's name. SetUserEmailAddress
 * also derives DomainName from the address.
 */
using System;
using System.Collections.Generic;
using PrinoVex.Cloud.Authenticator;
using Xunit;

namespace Office365Export.Tests.Auth
{
    // AuthConfig: the sign-in settings and the rules each setter enforces.
    public class AuthConfigTests
    {
        [Fact]
        public void FluentChainCollectsSettingsAndTakesDomainFromAddress()
        {
            AuthConfig config = new AuthConfig()
                .SetClientID("client-1")
                .SetScopes(new List<string> { "User.Read" })
                .SetUserEmailAddress("Admin@Contoso.onmicrosoft.com", true)
                .Build();

            Assert.Equal("client-1", config.ClientID);
            Assert.Equal(new[] { "User.Read" }, config.Scopes);
            Assert.Equal("Admin@Contoso.onmicrosoft.com", config.UserEmailAddress);
            Assert.Equal("Contoso.onmicrosoft.com", config.DomainName);
        }

        [Fact]
        public void EmptyClientIdIsRefused()
        {
            // An empty string is refused just as null is.
            var ex = Assert.Throws<ArgumentNullException>(() => new AuthConfig().SetClientID(""));
            Assert.Equal("ClientID", ex.ParamName);
        }

        [Fact]
        public void MissingScopesAreRefused()
        {
            var ex = Assert.Throws<ArgumentNullException>(() => new AuthConfig().SetScopes(null));
            Assert.Equal("Scopes", ex.ParamName);
        }

        [Fact]
        public void EmptyAddressIsRefused()
        {
            var ex = Assert.Throws<ArgumentNullException>(() => new AuthConfig().SetUserEmailAddress(null));
            Assert.Equal("UserEmailAddress", ex.ParamName);
        }

        [Fact]
        public void AddressWithoutDomainIsRefusedAndNotKept()
        {
            AuthConfig config = new AuthConfig();
            // "user@" has an empty domain part. It is refused, and the address is not stored, so
            // UserEmailAddress keeps its earlier value (null here).
            var ex = Assert.Throws<ArgumentNullException>(() => config.SetUserEmailAddress("user@"));
            Assert.Equal("DomainName", ex.ParamName);
            Assert.Null(config.UserEmailAddress);
        }

        [Fact]
        public void DomainIsTakenAfterTheLastAt()
        {
            // The split is at the last '@': "\"a@b\"@mail.example.org" gives "mail.example.org",
            // not "b\"@mail.example.org".
            AuthConfig config = new AuthConfig().SetUserEmailAddress("\"a@b\"@mail.example.org");
            Assert.Equal("mail.example.org", config.DomainName);
        }
    }
}
