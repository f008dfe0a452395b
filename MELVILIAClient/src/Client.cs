using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using MELVILIA.Client;
using MELVILIA.Config;

namespace MELVILIA.Sink.Client
{
    /// <summary>
    /// Runs the client through a core proxy: a local process whose address the environment holds
    /// under "core_proxy".
    /// </summary>
    public static class Client
    {
        /// <summary>
        /// Registers the client channel and points the environment at the core proxy. Throws when no
        /// core proxy is there, so the caller registers its own channel with ConfigServer.
        /// </summary>
        public static void Start()
        {
            object coreProxy;
            if (!MELVILIAEnvironment.CurrEnvironment.TryGetValue("core_proxy", out coreProxy) || coreProxy == null)
            {
                throw new RemotingException("No core proxy is running");
            }
            ConfigServer.RegisterChannel();
            MELVILIAEnvironment.CurrEnvironment["remote_server"] = coreProxy;
        }

        /// <summary>
        /// Unregisters every client channel that was registered in this domain.
        /// </summary>
        public static void StopAndClear()
        {
            foreach (IChannel channel in ChannelServices.RegisteredChannels)
            {
                if (channel is IChannelSender || channel is MELVILIA.Client.WcfChannel.WcfClientChannel)
                {
                    ChannelServices.UnregisterChannel(channel);
                }
            }
            MELVILIAEnvironment.UseCoreProxy = false;
        }
    }
}
