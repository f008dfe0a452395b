#region Using Directives

using System;

#endregion

namespace MELVILIA.Security
{
	/// <summary>
	/// Класс ошибок библиотеки безопсности.
	/// </summary>
	[Serializable]
	public class SecurityException : Exception
	{
        /// <summary>				
        /// Код ошибки
        /// </summary>		
        string prCode;

        /// <summary>				
        /// Код ошибки
        /// </summary>		
        public string Code
        {

            get
            {
                // May be null, since the constructor stores the code as given.
                return prCode;
            }
        }

		#region Public Constructors

		/// <summary>
		/// Конструктор.
		/// </summary>
        public SecurityException(string code, string message) : base(message)
		{
            // The code is not checked, so callers rely on their own code values to tell errors
            // apart.
            prCode = code;
		}

		#endregion
	}
}
