using System;
using System.IO;
using System.Linq;
using System.Net;
using MELVILIA.Config;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// Reading the configuration files and the application information.
    /// </summary>
    public class ConfigTests
    {
        [Fact]
        public void CurrentConfig_ReadsTheInterfacesAndChannelOfIfacesConfig()
        {
            CurrentConfig.LoadConfig(AppConfig.IFacesConfigFile);

            Assert.True(CurrentConfig.Configured);
            Assert.Equal((SecurityProtocolType)0, ServicePointManager.SecurityProtocol & SecurityProtocolType.Ssl3);
            Assert.Equal("StationSetup.rem", CurrentConfig.Config.GetValue("Interfaces/Interface[@name='ZvitStationIntf.IStationSetup']", "uri"));
            Assert.Equal("", CurrentConfig.Config.GetValue("Interfaces/Interface", "missing"));
            Assert.Equal("", CurrentConfig.Config.GetValue("Nothing", "uri"));
            Assert.Equal(new[] { "SrvDispatch.rem" },
                CurrentConfig.Config.GetNode("Interfaces/Interface", "name", "MELVILIA.Config.ISrvDispatch").Select(n => n.Attributes["uri"].Value));
            Assert.Equal("tcp", CurrentConfig.Config.GetNode("Client/Channel/Params/Param")[0].Attributes["value"].Value);
        }

        [Fact]
        public void AppConfig_AndClientConfig_FindTheMelviliaSectionUnderAConfigurationRoot()
        {
            string xml = "<configuration><MELVILIA><Item name='a' v='1' /><Item name='b' v='2' /></MELVILIA></configuration>";
            string file = Path.GetTempFileName();
            string clientFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "MELVILIA.AppServer.client.config");
            Directory.CreateDirectory(Path.GetDirectoryName(clientFile));
            File.WriteAllText(file, xml);
            File.WriteAllText(clientFile, xml);
            try
            {
                Assert.Equal("2", new AppConfig(file, true).GetValue("Item[@name='b']", "v"));
                Assert.Equal("a", new ClientConfig().GetNode("Item", "v", "1").Single().Attributes["name"].Value);
                Assert.Equal(2, new ClientConfig().GetNode("Item").Count);

                // No MELVILIA section, or no client file, finds nothing.
                File.WriteAllText(file, "<configuration />");
                Assert.Empty(new AppConfig(file, true).GetNode("Item", "v", "1"));
                Assert.Equal(0, new AppConfig(file, true).GetNode("Item").Count);
                File.Delete(clientFile);
                Assert.Empty(new ClientConfig().GetNode("Item", "v", "1"));
                Assert.Equal(0, new ClientConfig().GetNode("Item").Count);
            }
            finally
            {
                File.Delete(file);
                File.Delete(clientFile);
            }
        }

        [Fact]
        public void ApplicationInfo_RoundTripsKeyValueLines()
        {
            ApplicationInfo info = new ApplicationInfo();
            info["url"] = "tcp://host:1/x?a=b";
            info["name"] = "";

            ApplicationInfo read = ApplicationInfo.FromString(info.ToString() + "no separator\n=no key\n");

            Assert.Equal(info, read);
        }
    }
}
