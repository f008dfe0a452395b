/*
 * Example of the security library: a user provider derived from BaseUserProvider signs a user in
 * and sets the thread principal; a wrong password ends in a SecurityException.
 * Usage: SecurityExample.exe [user] [password]
 */
using System;
using System.Collections.Generic;
using System.Threading;
using MELVILIA.Security;

namespace SecurityExample
{
    /// <summary>
    /// Signs in the users of a table of name → (password, id).
    /// </summary>
    public class TableUserProvider : BaseUserProvider
    {
        private readonly Dictionary<string, KeyValuePair<string, long>> _Users;

        public TableUserProvider(Dictionary<string, KeyValuePair<string, long>> users)
        {
            _Users = users;
        }

        public override SecurityPrincipal GetPrincipal(string user_name, string password, string type)
        {
            KeyValuePair<string, long> user;
            if (!_Users.TryGetValue(user_name, out user) || user.Key != password)
            {
                throw new SecurityException("InvalidLogin", "Wrong user name or password: " + user_name);
            }
            return new SecurityPrincipal(user_name, type, true, user.Value);
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            IUserProvider provider = new TableUserProvider(new Dictionary<string, KeyValuePair<string, long>>
            {
                { "operator", new KeyValuePair<string, long>("secret", 7) },
            });
            string user = args.Length > 0 ? args[0] : "operator";
            string password = args.Length > 1 ? args[1] : "secret";
            try
            {
                bool set = provider.SetPrincipalToCurrnetThread(user, password, "Password", "127.0.0.1", "SecurityExample");
                SecurityIdentity identity = (SecurityIdentity)Thread.CurrentPrincipal.Identity;
                Console.WriteLine("Principal set: {0}; user {1} (id {2}), authenticated {3} by {4}",
                    set, identity.Name, identity.UserID, identity.IsAuthenticated, identity.AuthenticationType);
                return 0;
            }
            catch (SecurityException ex)
            {
                Console.WriteLine("SecurityException {0}: {1}", ex.Code, ex.Message);
                return 1;
            }
        }
    }
}
