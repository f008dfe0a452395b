namespace MELVILIA.Security
{
    /// <summary>
    /// Провайдер пользователей. 
    /// </summary>
    public interface IUserProvider
    {
        /// <summary>
        /// Метод AAA
        /// </summary> 
        SecurityPrincipal GetPrincipal(string user_name, string password, string type);

        /// <summary>
        /// Метод AAA
        /// Значения <paramref name="ipaddress"/> и <paramref name="client_info"/> можно использовать для записи в
        /// логи, например 
        /// </summary>
        SecurityPrincipal GetPrincipal(string user_name, string password, string type, string ipaddress, string client_info);

        /// <summary>
        /// Метод AAA
        /// Значения <paramref name="ipaddress"/> и <paramref name="client_info"/> можно использовать для записи в
        /// логи, например 
        /// Возвращает значение указывающее на удачный/неудачный результат аутентификации.
        /// </summary>
        bool SetPrincipalToCurrnetThread(string user_name, string password, string type, string ipaddress, string client_info);
    }
}
