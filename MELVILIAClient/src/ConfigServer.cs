using MELVILIA.Config;
using System;
using System.Collections;
using System.Configuration;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Http;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceModel;
using System.Xml;

namespace MELVILIA.Client
{
    /// <summary>
    /// Регистрация клиентских каналов.
    /// </summary>
    public abstract class ConfigServer
    {

        /// <summary>
        /// Выполняет регистрацию каналов на сервере приложения или сервере сообщений
        /// </summary>
        public static void RegisterChannel()
        { RegisterChannel(false, null); }
        /// <summary>
        /// Выполняет регистрацию каналов на сервере приложения или сервере сообщений
        /// </summary>
        /// <param name="useClientConfig">true, если используется клiентский конфигурационный файл (ezvit_client.cfg.MELVILIA)</param>
        /// <param name="filenameConfig">Имя конфигурационного файла, в котором объявлены используемые каналы</param>
        /// <remarks>
        /// Конфигурационный файл может содержать следующие элементы
        /// - Params - параметры канала
        /// - Sinks - канальный приемник
        ///		name - имя канального приемника должно быть определено в текущей среде выполнения (см. Environment)
        /// </remarks>
        public static void RegisterChannel(bool useClientConfig, string filenameConfig)
        {
            // These channel parameters always come from the current configuration, even when cfg
            // below points at a different file. In this method cfg supplies only the sink list.
            Hashtable pars = new Hashtable();

            foreach (XmlNode nPar in Config.CurrentConfig.Config.GetNode("Client/Channel/Params/Param"))
            { pars[nPar.Attributes["name"].Value] = nPar.Attributes["value"].Value; }

            IClientChannelSinkProvider sinkProvider = null, sinkProviderLast = null;
            AppConfig cfg;
            if (useClientConfig)
            {
                cfg = new AppConfig(MELVILIAEnvironment.GetEzvitCfgMELVILIA());
                // The client configuration forces a fixed name, a priority of -1 and listen =
                // false, overriding any values read above.
                pars["name"] = "client-to-main-channel";
                pars["priority"] = "-1";
                pars["listen"] = "false";
            }
            else if (filenameConfig == null) cfg = Config.CurrentConfig.Config;
            else cfg = new AppConfig(filenameConfig, true);

            // Determine useWcfProxy AND wcfBinding
            bool useWcfProxy = true;
            string wcfBinding = "tcp";
            string wcfHttpProxy = null;
            // WCF is the default. Only "0" or "false" (in any case) turns it off, and an empty
            // value leaves it on.
            if (pars.ContainsKey("wcfProxy"))
            {
                string val = pars["wcfProxy"].ToString();
                if (!string.IsNullOrEmpty(val))
                    useWcfProxy = string.Compare(val, "0") != 0 && string.Compare(val, "false", StringComparison.InvariantCultureIgnoreCase) != 0;
            }
            if (useWcfProxy)
            {
                if (pars.ContainsKey("wcfBinding"))
                    wcfBinding = pars["wcfBinding"].ToString().ToLower();
                // An explicitly empty wcfBinding falls back to "tcp".
                if (string.IsNullOrEmpty(wcfBinding))
                    wcfBinding = "tcp";
                if (pars.ContainsKey("wcfHttpProxy"))
                    wcfHttpProxy = pars["wcfHttpProxy"].ToString().ToLower();
            }
            else if (!MELVILIAEnvironment.CurrEnvironment.Provider.OnlyLocal)
            {
                // Considering from app.config
                try
                {
                    System.Configuration.Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                    var appSettings = config?.GetSectionGroup("applicationSettings");
                    ClientSettingsSection clientSettings = null;
                    if (appSettings != null)
                    {
                        // Only the first ClientSettingsSection in applicationSettings is
                        // consulted.
                        foreach (var section in appSettings.Sections)
                        {
                            clientSettings = section as ClientSettingsSection;
                            if (clientSettings != null) break;
                        }
                    }
                    if (clientSettings != null)
                    {
                        SettingElement setting = clientSettings.Settings.Get("wcfProxy");
                        if (setting != null)
                        {
                            string val = setting?.Value?.ValueXml?.InnerText;
                            if (!string.IsNullOrEmpty(val))
                                useWcfProxy = string.Compare(val, "0") != 0 && string.Compare(val, "false", StringComparison.InvariantCultureIgnoreCase) != 0;
                            MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.RegisterChannel", $"wcfProxy = {val}, useWcfProxy = {useWcfProxy}");
                        }
                        if (useWcfProxy)
                        {
                            wcfBinding = clientSettings.Settings.Get("Protocol")?.Value?.ValueXml?.InnerText;
                            wcfHttpProxy = clientSettings.Settings.Get("wcfHttpProxy")?.Value?.ValueXml?.InnerText;
                        }
                    }
                }
                catch (Exception) { }
            }

            IChannel channel = null;

            // The environment records whether WCF was requested. This happens before the
            // connection attempt, so it can be true even when the code below falls back to
            // remoting.
            MELVILIAEnvironment.CurrEnvironment["useWcfProxy"] = useWcfProxy;
            if (useWcfProxy)
            {
                string server;
                // The server address is taken from remote_server first, then main_service, then
                // the provider's MainServiceAddr.
                if (MELVILIAEnvironment.CurrEnvironment.ContainsKey("remote_server"))
                    server = MELVILIAEnvironment.CurrEnvironment["remote_server"]?.ToString();
                else if (MELVILIAEnvironment.CurrEnvironment.ContainsKey("main_service"))
                    server = MELVILIAEnvironment.CurrEnvironment["main_service"]?.ToString();
                else
                    server = MELVILIAEnvironment.CurrEnvironment?.Provider?.MainServiceAddr;
                // With no server address the WCF path is abandoned in favour of the remoting
                // channel.
                if (string.IsNullOrEmpty(server))
                {
                    MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.RegisterChannel", "server = " + server);
                    useWcfProxy = false;
                }
                else
                {
                    try
                    {
                        MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.RegisterChannel", "server = " + server);
                        channel = SetupWcfProxy(wcfBinding, server, wcfHttpProxy, pars, sinkProvider);
                    }
                    catch (Exception ex)
                    {
                        MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.RegisterChannel", ex.Message ?? "");
                        // Any setup failure, including a failed SSL retry, falls back to the
                        // remoting channel instead of propagating.
                        useWcfProxy = false;
                    } // catch
                }
            }
            MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.RegisterChannel", $"Final useWcfProxy = {useWcfProxy}");
            if (!useWcfProxy)
            {
                // The sinks are chained in file order. The first one becomes the head passed to
                // the channel, and each later one is attached as Next of the previous tail. With
                // no Sink nodes the provider stays null.
                foreach (XmlNode nSink in cfg.GetNode("Client/Channel/Sinks/Sink"))
                {
                    IClientChannelSinkProvider sink = MELVILIAEnvironment.CurrEnvironment.Provider.GetObject(nSink.Attributes["name"].Value) as IClientChannelSinkProvider;

                    if (sinkProvider == null)
                    { sinkProvider = sink; }

                    if (sinkProviderLast == null)
                    { sinkProviderLast = sink; }
                    else
                    {
                        sinkProviderLast.Next = sink;
                        sinkProviderLast = sinkProviderLast.Next;
                    }
                } // foreach

                channel = MELVILIAEnvironment.CurrEnvironment.Provider.GetObject(typeof(IChannel), pars, sinkProvider, null) as IChannel;
            }
            // This is reached on both paths, so the WCF channel is registered through
            // ChannelServices like any other remoting channel.
            MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.RegisterChannel", $"Register channel {channel}"); ChannelServices.RegisterChannel(channel, false);
        }   // public static void RegisterChannel(bool useClientConfig, string filenameConfig)

		public static void RegisterChannelToMain(string filenameConfig, string mainServiceAddr)
		{
			RegisterChannel(false, filenameConfig);
			// The address is assigned only after registration, so RegisterChannel above sees the
			// previous MainServiceAddr when it resolves the WCF server.
			MELVILIAEnvironment.CurrEnvironment.Provider.MainServiceAddr = mainServiceAddr;
		}

        /// <summary>
        /// Connects a WCF proxy to "&lt;binding scheme&gt;://&lt;remoteServer&gt;/wcfremoteproxy"
        /// and wraps it in a remoting channel. A communication failure on the first attempt closes
        /// the factory and retries once with isSsl = true; any other failure, or a failure on the
        /// SSL attempt, is rethrown.
        /// </summary>
        private static IChannel SetupWcfProxy(string binding, string remoteServer, string httpProxy, IDictionary properties, IClientChannelSinkProvider sinkProvider, bool isSsl = false)
        {
            // On the SSL retry an "http" binding becomes "https", so the retry uses the https case
            // below. A "tcp" binding stays "tcp" and switches to transport security instead.
            if (isSsl && binding == "http") binding = "https";

            System.ServiceModel.Channels.Binding bindingObj;
            string uri;

            switch (binding)
            {
                // Unknown names throw here. RegisterChannel catches this and falls back to a
                // remoting channel, so a misspelled wcfBinding silently disables WCF.
                default: throw new Exception("Unknown wcf proxy binding: " + binding);
                case "tcp":
                    uri = "net.tcp://";
                    bindingObj = new NetTcpBinding(isSsl ? SecurityMode.Transport : SecurityMode.None)
                    {
                        MaxReceivedMessageSize = 0x7fffffff,
                    };
                    ((NetTcpBinding)bindingObj).Security.Transport.ClientCredentialType = TcpClientCredentialType.None;
                    ((NetTcpBinding)bindingObj).Security.Message.ClientCredentialType = MessageCredentialType.None;
                    ((NetTcpBinding)bindingObj).ReliableSession?.InactivityTimeout = TimeSpan.FromMinutes(1440);
                    break;
                case "http":
                    uri = "http://";
                    var httpBinding = new NetHttpBinding(BasicHttpSecurityMode.None)
                    {
                        MaxReceivedMessageSize = 0x7fffffff,
                        MessageEncoding = NetHttpMessageEncoding.Binary,
                    };
                    if (!string.IsNullOrEmpty(httpProxy))
                    {
                        httpBinding.ProxyAddress = new Uri(httpProxy);
                        httpBinding.UseDefaultWebProxy = false;
                    }
                    bindingObj = httpBinding;
                    break;
                case "https":
                    uri = "https://";
                    bindingObj = new NetHttpsBinding(BasicHttpsSecurityMode.Transport)
                    {
                        MaxReceivedMessageSize = 0x7fffffff,
                        MessageEncoding = NetHttpMessageEncoding.Binary,
                    };
                    ((NetHttpsBinding)bindingObj).Security.Transport.ClientCredentialType = HttpClientCredentialType.None;
                    break;
            }
            uri = uri + remoteServer + "/wcfremoteproxy";
            bindingObj.ReceiveTimeout = TimeSpan.FromMinutes(1440);
            bindingObj.SendTimeout = TimeSpan.FromMinutes(1440);
            var factory = new WcfChannel.RetryChannelFactory<WcfChannel.IWcfRemotingProxy>(bindingObj, uri);
            var proxy = factory.CreateChannel();
            // This fills in a channel name only when the configured parameters gave none. The
            // dictionary is the caller's pars table, so the key stays in it after this call.
            if (!properties.Contains("name")) properties.Add("name", "wcf client " + uri);
            try
            {
                // This is the first real call over the proxy, so connection and security
                // mismatches surface here rather than later.
                proxy.Test();
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.SetupWcfProxy", " " + ex.Message + " " + ex.StackTrace);
                if (!isSsl)
                {
                    try { factory.Close(); } catch { }
                    // Once the factory is closed its proxy is unusable. The retry builds a new
                    // factory and passes isSsl = true, which ends the recursion after one step.
                    return SetupWcfProxy(binding, remoteServer, httpProxy, properties, sinkProvider, true);
                }
                throw;
            }
            catch (Exception ex)
            {
                MELVILIA.Config.Logger.LogTrace("Client.ConfigServer.SetupWcfProxy", " " + ex.Message + " " + ex.StackTrace);
                throw;
            }
            return new WcfChannel.WcfClientChannel(proxy, remoteServer, properties, sinkProvider);
        }
    }
}
