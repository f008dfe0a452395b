/*
 * Holds the identity of one user for the IIdentity contract: name, authentication type,
 * authenticated flag and numeric user ID are fixed by the constructor and exposed read-only, while
 * Params carries any extra values. Fields are protected, so only subclasses can change them after
 * construction.
 */
using System.Collections.Generic;
using System.Security.Principal;

namespace MELVILIA.Security
{
    /// <summary>
    /// Идентификатор аутентификации пользователя
    /// </summary>
    public class SecurityIdentity : IIdentity
    {
        /// <summary> 
        /// Параметры 
        /// </summary>
        public Dictionary<string, object> Params
        {
            // Returns the same dictionary instance every time, so callers add or remove entries on
            // it directly. It starts empty.
            get { return prParams; }
        }

        /// <summary> 
        /// Тип аутентификации 
        /// </summary>
        protected string prAuthenticationType = "";

        /// <summary> 
        /// Тип аутентификации 
        /// </summary>
        public string AuthenticationType
        {
            get
            {
                return prAuthenticationType;
            }
        }

        /// <summary> 
        /// Признак аутентификации 
        /// </summary>
        protected bool prIsAuthenticated = false;

        /// <summary> 
        /// Признак аутентификации 
        /// </summary>
        public bool IsAuthenticated
        {
            get
            {
                return prIsAuthenticated;
            }
        }

        /// <summary> 
        /// Имя 
        /// </summary>
        protected string prName = "";

        /// <summary> 
        /// Имя 
        /// </summary>
        public string Name
        {
            get
            {
                return prName;
            }
        }

        /// <summary> 
        /// ИД 
        /// </summary>
        protected long prUserID = -1;

        /// <summary> 
        /// ИД 
        /// </summary>
        public long UserID
        {
            get
            {
                return prUserID;
            }
        }

        /// <summary>
        /// Created once per instance and never replaced inside this class.
        /// </summary>
        protected Dictionary<string, object> prParams = new Dictionary<string, object>();

        /// <summary>
        /// The only constructor, so the "" and -1 defaults are always overwritten. Values are
        /// stored as given with no checks, so a null name or type passes through to Name and
        /// AuthenticationType.
        /// </summary>
        public SecurityIdentity(string name, string type, bool isauthenticated, long userid)
        {
            this.prName = name;
            this.prAuthenticationType = type;
            this.prIsAuthenticated = isauthenticated;
            this.prUserID = userid;
        }
    }
}
