using System.Threading;
using System.Security.Principal;

namespace MELVILIA.Security
{
    /// <summary>
    /// Базовый класс <see cref="IUserProvider"/>
    /// </summary>
    public abstract class BaseUserProvider : IUserProvider
    {

        #region IUserProvider Members

        ///<summary>
        ///Метод аутентификации <see cref="SecurityPrincipal"/>
        ///</summary>
        public abstract SecurityPrincipal GetPrincipal(string user_name, string password, string type);

        /// <summary>
        /// Метод аутентификации <see cref="SecurityPrincipal"/>
        /// Значения <paramref name="ipaddress"/> и <paramref name="client_info"/> можно использовать для записи в
        /// логи, например
        /// </summary>
        public virtual SecurityPrincipal GetPrincipal(string user_name, string password, string type, string ipaddress, string client_info)
        {
                     // Ignores ipaddress and client_info and delegates to the three-argument
                     // overload, so providers that need them must override this one.
                     return GetPrincipal(user_name, password, type);
        }

        public bool SetPrincipalToCurrnetThread(string user_name, string password, string type, string ipaddress, string client_info)
        {
            // An exception from GetPrincipal, such as a SecurityException on failed sign-in,
            // propagates to the caller; only the thread assignment is turned into false.
            SecurityPrincipal principal = GetPrincipal(user_name, password, type, ipaddress, client_info);
            try
            {
                Thread.CurrentPrincipal = principal;
            }
            catch
            {
                // Any failure to set Thread.CurrentPrincipal, for example a missing
                // ControlPrincipal permission, is reported as false with no detail.
                return false;
            }

            return true;
        }
        #endregion
    }
}
