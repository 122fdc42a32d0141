using PrinoVex.Cloud.Authenticator;
using Xunit;

namespace Office365Export.Tests.Auth
{
    // O365Authenticator.IsAdminUser: asks Graph for the user's directory roles (the Graph stand-in,
    // stubs/graph/start-graph.sh, started by .ci/run, answers from the sample store's accounts.txt).
    public class O365AuthenticatorTests
    {
        [Fact]
        public void IsAdminUserTellsTheAdministratorFromTheUser()
        {
            O365Authenticator authenticator = new O365Authenticator(new AuthConfig());

            Assert.True(authenticator.IsAdminUser("admin@prinovex-demo.onmicrosoft.com"));
            Assert.False(authenticator.IsAdminUser("user@prinovex-demo.onmicrosoft.com"));
        }
    }
}
