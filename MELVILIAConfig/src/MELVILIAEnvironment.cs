namespace MELVILIA.Config
{
    /// <summary>
    /// The environment of this process and shortcuts to its provider.
    /// </summary>
    public static class MELVILIAEnvironment
    {
        private static readonly IDMFEnvironment _CurrEnvironment = new DMFEnvironment();

        public static IDMFEnvironment CurrEnvironment
        {
            get { return _CurrEnvironment; }
        }

        /// <summary>
        /// Set once the client runs through the core proxy instead of its own channel.
        /// </summary>
        public static bool UseCoreProxy { get; set; }

        public static T GetObject<T>()
        {
            return (T)CurrEnvironment.Provider.GetObject(typeof(T));
        }

        /// <summary>
        /// Points later remote objects at the service's endpoint.
        /// </summary>
        public static void SwitchToService(ServiceDescription sd)
        {
            CurrEnvironment["host"] = sd.Address.Host;
            CurrEnvironment["port"] = sd.Address.PortCV;
            CurrEnvironment["remote_server"] = sd.Address.Host + ":" + sd.Address.PortCV;
        }

        /// <summary>
        /// The client configuration file, relative to the program folder.
        /// </summary>
        public static string GetEzvitCfgMELVILIA()
        {
            return "ezvit_client.cfg.MELVILIA";
        }
    }
}
