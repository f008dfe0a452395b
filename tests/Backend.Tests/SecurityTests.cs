using System.Collections.Generic;
using System.Security.Principal;
using System.Threading;
using MELVILIA.Security;
using SecurityExample;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Sign-in through a provider derived from BaseUserProvider (the example's).
    /// </summary>
    public class SecurityTests
    {
        [Fact]
        public void SetPrincipalToCurrnetThread_SignsInOrRefusesWithSecurityException()
        {
            IUserProvider provider = new TableUserProvider(new Dictionary<string, KeyValuePair<string, long>>
            {
                { "operator", new KeyValuePair<string, long>("secret", 7) },
            });
            IPrincipal before = Thread.CurrentPrincipal;
            try
            {
                SecurityException refused = Assert.Throws<SecurityException>(
                    () => provider.SetPrincipalToCurrnetThread("operator", "wrong", "Password", "127.0.0.1", "test"));
                Assert.Equal("InvalidLogin", refused.Code);
                Assert.Same(before, Thread.CurrentPrincipal);

                Assert.True(provider.SetPrincipalToCurrnetThread("operator", "secret", "Password", "127.0.0.1", "test"));
                SecurityIdentity identity = Assert.IsType<SecurityIdentity>(Thread.CurrentPrincipal.Identity);
                Assert.Equal("operator", identity.Name);
                Assert.Equal(7, identity.UserID);
                Assert.True(identity.IsAuthenticated);
                Assert.Equal("Password", identity.AuthenticationType);
            }
            finally
            {
                Thread.CurrentPrincipal = before;
            }
        }
    }
}
