/*
 * Builds a SecurityIdentity from the constructor arguments and exposes it through Identity as
 * IIdentity.
 */
using System;
using System.Security.Principal;

namespace MELVILIA.Security
{
    /// <summary>
    /// Субъект аутентификации
    /// </summary>
    public class SecurityPrincipal : IPrincipal
    {
        #region Public Methods

        public virtual bool IsInRole(string role)
        {
            throw new Exception("The method or operation is not implemented.");
        }
        #endregion

        #region Public Properties

        public IIdentity Identity
        {
            get
            {
                return prIdentity;
            }
        }

        protected SecurityIdentity prIdentity;

        public SecurityPrincipal(string name, string type, bool isauthenticated, long userid)
        {
            // Created once here. Callers needing UserID or Params must cast Identity back to
            // SecurityIdentity.
            prIdentity = new SecurityIdentity(name, type, isauthenticated, userid);
        }

        #endregion
    }
}
