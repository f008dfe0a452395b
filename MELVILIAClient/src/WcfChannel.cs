using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.ServiceModel;

namespace MELVILIA.Client.WcfChannel
{
    /// <summary>
    /// Contract of the server's WCF remoting proxy at "&lt;scheme&gt;://server/wcfremoteproxy".
    /// </summary>
    [ServiceContract]
    public interface IWcfRemotingProxy
    {
        /// <summary>
        /// Answers when the proxy is reachable; the first call over a new channel.
        /// </summary>
        [OperationContract]
        void Test();
    }

    /// <summary>
    /// Channel factory for one endpoint address.
    /// </summary>
    public class RetryChannelFactory<T> : ChannelFactory<T>
    {
        public RetryChannelFactory(System.ServiceModel.Channels.Binding binding, string uri)
            : base(binding, new EndpointAddress(uri))
        {
        }
    }

    /// <summary>
    /// Client channel over a WCF remoting proxy, registered with ChannelServices like a remoting
    /// channel; name and priority come from the channel properties.
    /// </summary>
    public class WcfClientChannel : IChannel
    {
        private readonly string _Name;
        private readonly int _Priority = 1;

        public WcfClientChannel(IWcfRemotingProxy proxy, string remoteServer, IDictionary properties, IClientChannelSinkProvider sinkProvider)
        {
            Proxy = proxy;
            RemoteServer = remoteServer;
            SinkProvider = sinkProvider;
            _Name = properties.Contains("name") ? properties["name"].ToString() : "wcf client " + remoteServer;
            if (properties.Contains("priority"))
            {
                _Priority = Convert.ToInt32(properties["priority"]);
            }
        }

        public IWcfRemotingProxy Proxy { get; private set; }

        public string RemoteServer { get; private set; }

        public IClientChannelSinkProvider SinkProvider { get; private set; }

        public string ChannelName
        {
            get { return _Name; }
        }

        public int ChannelPriority
        {
            get { return _Priority; }
        }

        /// <summary>
        /// Splits "scheme://host:port/object" into the channel URL and the object URI.
        /// </summary>
        public string Parse(string url, out string objectURI)
        {
            objectURI = null;
            int start = url.IndexOf("://", StringComparison.Ordinal);
            if (start < 0)
            {
                return null;
            }
            int slash = url.IndexOf('/', start + 3);
            if (slash < 0)
            {
                return url;
            }
            objectURI = url.Substring(slash + 1);
            return url.Substring(0, slash);
        }
    }
}
