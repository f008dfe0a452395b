using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Backend.Tests
{
    /// <summary>
    /// station.exe in each mode against the setup-server stand-in.
    /// </summary>
    public class StationJobsTests
    {
        [Fact]
        public void NoMode_UpdatesThroughTheChainWhenOutdated_ElseRunsEzvit()
        {
            using (StationLayout layout = new StationLayout())
            {
                File.WriteAllText(Path.Combine(layout.Station, "ezvitInfo.exe"), "old");
                Directory.CreateDirectory(Path.Combine(layout.Station, "Fonts"));
                layout.StartServer(layout.Files);

                Assert.Equal(0, layout.Run());
                Assert.False(File.Exists(Path.Combine(layout.Station, "ezvitInfo.exe")));
                Assert.False(Directory.Exists(Path.Combine(layout.Station, "Fonts")));
                Assert.Contains("-port", File.ReadAllLines(layout.EzvitLog).Single());
                Assert.True(File.Exists(Path.Combine(layout.Home, "Desktop", "Ezvit.lnk")));

                // linkstation.xml is deleted once its links are made, so the server must drop it
                // too for the station to be up to date.
                File.Delete(Path.Combine(layout.Files, "station", "linkstation.xml"));
                Assert.Equal(0, layout.Run());
                Assert.DoesNotContain("-port", File.ReadAllLines(layout.EzvitLog).Last());
            }
        }

        [Fact]
        public void Crs_DownloadsTheSetupFilesToTheTempFolder()
        {
            using (StationLayout layout = new StationLayout())
            {
                // A 1C server shows FormSplash and keeps the copy in %TEMP%\zvit9sttupdate.
                layout.StartServer(layout.Files, true);

                Assert.Equal(0, layout.Run("crs", layout.Station));
                string temp = Path.Combine(layout.Temp, "zvit9sttupdate");
                Assert.Equal(File.ReadAllBytes(Path.Combine(layout.Files, "setup", "station.exe")), File.ReadAllBytes(Path.Combine(temp, "station.exe")));
                Assert.False(File.Exists(layout.EzvitLog));
            }
        }

        [Fact]
        public void Rcrs_CopiesToTempThenRunsTheCopyInRs()
        {
            using (StationLayout layout = new StationLayout())
            {
                layout.StartServer(layout.Files);

                // The arguments after the folder reach ezvit once.
                Assert.Equal(0, layout.Run("rcrs", layout.Station, "passed-on"));
                Assert.True(File.Exists(Path.Combine(layout.Station, "TEMP", "station.exe")));
                Assert.EndsWith("ezvit ran: passed-on RunStationExe", File.ReadAllLines(layout.EzvitLog).Single());
            }
        }

        [Fact]
        public void Rs_RunsSThenEzvitWithTheDesktopLinks()
        {
            using (StationLayout layout = new StationLayout())
            {
                layout.StartServer(layout.Files);

                Assert.Equal(0, layout.Run("rs", layout.Station, "passed-on"));
                Assert.EndsWith("ezvit ran: passed-on RunStationExe", File.ReadAllLines(layout.EzvitLog).Single());
                string link = File.ReadAllText(Path.Combine(layout.Home, "Desktop", "Ezvit.lnk"));
                Assert.Contains(Path.Combine(layout.Station, "ezvit.exe").Replace('/', '\\'), link.Replace('/', '\\'));
                Assert.False(File.Exists(Path.Combine(layout.Station, "linkstation.xml")));
            }
        }

        [Fact]
        public void S_SwitchesToTheServiceOfTheGivenPortAndFetchesTheStationFiles()
        {
            using (StationLayout layout = new StationLayout())
            {
                layout.StartServer(layout.Files);
                string other = Path.Combine(layout.Root, "other");
                StationLayout.CopyDir(layout.Files + "/setup", other + "/setup");
                StationLayout.CopyDir(layout.Files + "/station", other + "/station");
                File.WriteAllText(Path.Combine(other, "station", "only-on-the-service.txt"), "service");
                // station.exe.config names the first server already, so it stays pointed there.
                int otherPort = layout.StartServer(other);

                Assert.Equal(0, layout.Run("s", layout.Station, "-port", otherPort.ToString()));
                Assert.Equal("service", File.ReadAllText(Path.Combine(layout.Station, "only-on-the-service.txt")));
                Assert.True(File.Exists(Path.Combine(layout.AppData, "ZvitStation", "CRT", "ROOT", "root.crt")));
                Assert.False(File.Exists(layout.EzvitLog));
            }
        }
    }
}
