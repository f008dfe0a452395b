using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.ServiceModel;
using MELVILIA.Client;
using MELVILIA.Client.WcfChannel;
using MELVILIA.Config;
using MELVILIA.Sink.Client;
using ZvitStationIntf;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// ConfigServer.RegisterChannel on its two paths, with the channel parameters of ifaces.config
    /// as station.exe loads them.
    /// </summary>
    public class ConfigServerTests
    {
        [Fact]
        public void RegisterChannelToMain_UsesTheWcfProxyWhenItAnswersTest()
        {
            string server = "127.0.0.1:" + StationLayout.FreePort();
            ServiceHost host = new ServiceHost(typeof(AnsweringProxy));
            host.AddServiceEndpoint(typeof(IWcfRemotingProxy), new NetTcpBinding(SecurityMode.None), "net.tcp://" + server + "/wcfremoteproxy");
            host.Open();
            try
            {
                CurrentConfig.LoadConfig(AppConfig.IFacesConfigFile);
                MELVILIAEnvironment.CurrEnvironment["remote_server"] = server;
                AnsweringProxy.Calls = 0;

                ConfigServer.RegisterChannelToMain(null, server);

                WcfClientChannel channel = ChannelServices.RegisteredChannels.OfType<WcfClientChannel>().Single();
                Assert.Equal(1, AnsweringProxy.Calls);
                Assert.Equal(server, channel.RemoteServer);
                Assert.Equal("tcp", channel.ChannelName);
                Assert.Equal(server, MELVILIAEnvironment.CurrEnvironment.Provider.MainServiceAddr);
                Assert.Equal(true, MELVILIAEnvironment.CurrEnvironment["useWcfProxy"]);
            }
            finally
            {
                Client.StopAndClear();
                host.Close();
            }
            Assert.Empty(ChannelServices.RegisteredChannels.OfType<WcfClientChannel>());
        }

        [Fact]
        public void RegisterChannel_FallsBackToRemotingAndReachesTheSetupServer()
        {
            using (StationLayout layout = new StationLayout())
            {
                int port = layout.StartServer(layout.Files);
                CurrentConfig.LoadConfig(AppConfig.IFacesConfigFile);
                MELVILIAEnvironment.CurrEnvironment["remote_server"] = "127.0.0.1:" + port;
                try
                {
                    ConfigServer.RegisterChannel();

                    Assert.Equal("tcp", ChannelServices.RegisteredChannels.OfType<TcpClientChannel>().Single().ChannelName);
                    Assert.Empty(ChannelServices.RegisteredChannels.OfType<WcfClientChannel>());
                    SetupFileList files = MELVILIAEnvironment.GetObject<IStationSetup>().GetStationFilesNew();
                    Assert.Contains(files.Cast<SetupFileInfo>(), f => f.Name == "linkstation.xml" && f.Path == "");
                }
                finally
                {
                    Client.StopAndClear();
                }
            }
        }

        public class AnsweringProxy : IWcfRemotingProxy
        {
            public static int Calls;

            public void Test()
            {
                Calls++;
            }
        }
    }
}
