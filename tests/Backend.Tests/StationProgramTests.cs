using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using MELVILIA.Config;
using Microsoft.Win32;
using station;
using ZvitStationIntf;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// StationGuiProgram.Main's guards, and the station rules that its modes rest on, in this
    /// process.
    /// </summary>
    public class StationProgramTests
    {
        private static readonly string BaseDir = AppDomain.CurrentDomain.BaseDirectory;

        [Fact]
        public void Main_RefusesTheServerFolder_AndEndsWhenTheServerIsUnreachable()
        {
            // config\station.client.config comes before station.exe.config.
            Directory.CreateDirectory(Path.Combine(BaseDir, "config"));
            string address = "127.0.0.1:" + StationLayout.FreePort();
            File.WriteAllText(Path.Combine(BaseDir, "config", "station.client.config"),
                File.ReadAllText(Path.Combine(BaseDir, "station.exe.config")).Replace("127.0.0.1:9996", address));
            string serverConfig = Path.Combine(BaseDir, "config", "global.xml");
            File.WriteAllText(serverConfig, "<global />");
            try
            {
                Assert.Equal(new[] { "Неможливо виконати запуск Станции з каталога Сервера" }, RunMain());
            }
            finally
            {
                File.Delete(serverConfig);
            }

            // Mono's remoting reports a refused connection as a RemotingException, not the
            // SocketException that Main turns into ErrConnectToServer, so the general handler shows it.
            Assert.Contains("Connection refused", RunMain().Single());
        }

        [Fact]
        public void CheckFiles_AcceptsOnlyMatchingFilesInsideTheirFolders()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string appData = Path.Combine(dir, "appdata");
            Directory.CreateDirectory(Path.Combine(appData, "CRT", "ROOT"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "123456789");
            File.WriteAllText(Path.Combine(appData, "CRT", "ROOT", "c.crt"), "123456789");
            try
            {
                Assert.True(CheckFiles(dir, null, Listed("a.txt", "", 0xCBF43926)));
                Assert.False(CheckFiles(dir, null, Listed("a.txt", "", 0xCBF43927)));
                Assert.False(CheckFiles(dir, null, Listed("b.txt", "", 0xCBF43926)));
                Assert.False(CheckFiles(appData, null, Listed("a.txt", ".." + Path.DirectorySeparatorChar, 0xCBF43926)));
                // CRT\ files are looked for under APPDATA.
                Assert.True(CheckFiles(dir, appData, Listed("c.crt", "CRT\\ROOT\\", 0xCBF43926)));
                Assert.False(CheckFiles(dir, null, Listed("c.crt", "CRT\\ROOT\\", 0xCBF43926)));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StationTo64_CopiesTheWow6432NodeStationOfThisFolder()
        {
            // A station directly under IntellectService, then one under an instance key.
            foreach (string parent in new[] { "", "Instance" + Guid.NewGuid().ToString("N") + @"\" })
            {
                string key = parent + "BusinessDocStation_{" + Guid.NewGuid() + "}";
                string top = key.Split('\\')[0];
                using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(@"software\Wow6432Node\IntellectService\" + key))
                {
                    rk.SetValue("PATH", BaseDir);
                    rk.SetValue("Port", 9996, RegistryValueKind.DWord);
                    rk.CreateSubKey("Options").SetValue("Mode", "auto");
                }
                try
                {
                    Type stationTo64 = typeof(StationGuiProgram).Assembly.GetType("station.StationTo64");
                    Assert.True((bool)stationTo64.GetMethod("CheckAndCopyRegister").Invoke(null, null));

                    using (RegistryKey copy = Registry.LocalMachine.OpenSubKey(@"software\IntellectService\" + key))
                    {
                        Assert.Equal(BaseDir, copy.GetValue("PATH"));
                        Assert.Equal(RegistryValueKind.DWord, copy.GetValueKind("Port"));
                        Assert.Equal("auto", copy.OpenSubKey("Options").GetValue("Mode"));
                    }
                }
                finally
                {
                    Registry.LocalMachine.DeleteSubKeyTree(@"software\Wow6432Node\IntellectService\" + top, false);
                    Registry.LocalMachine.DeleteSubKeyTree(@"software\IntellectService\" + top, false);
                }
            }
        }

        [Fact]
        public void OnTimer_GoesToTheErrorStateWhenAStepThrows()
        {
            CurrentConfig.LoadConfig(AppConfig.IFacesConfigFile);
            MELVILIAEnvironment.CurrEnvironment["remote_server"] = "127.0.0.1:" + StationLayout.FreePort();
            StationHandler handler = new StationHandler(StationHandler.SetupType.Init, BaseDir, "", false, false);
            // Neither file list is up to date, so the step asks the unreachable server for a free service.
            handler.OpTypeS = StationHandler.OpType.OpSetupGetToTempRun;
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer())
            {
                Assert.Single(ShownMessages(() => handler.OnTimer(timer, () => { }, (text, isError) => { })));
            }
            Assert.Equal(StationHandler.OpType.OpError, handler.OpTypeS);
        }

        [Fact]
        public void Crc32_OfAFileMatchesTheStandardCheckAndTheByteSum()
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "123456789");
                using (FileStream fs = File.OpenRead(file))
                {
                    Assert.Equal(0xCBF43926u, new Crc32().ComputeChecksum(fs));
                }

                // Longer than the 1000-byte blocks in which the stream is read.
                byte[] bytes = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
                File.WriteAllBytes(file, bytes);
                using (FileStream fs = File.OpenRead(file))
                {
                    Assert.Equal(new Crc32().ComputeChecksum(bytes), new Crc32().ComputeChecksum(fs));
                }

                // CRC322 folds its byte in with the same table step.
                MethodInfo fold = typeof(StationGuiProgram).Assembly.GetType("station.CRC322").GetMethod("s_Crc32");
                Assert.Equal(new Crc32().ComputeChecksum(new byte[] { 0x41 }), ~(uint)(long)fold.Invoke(null, new object[] { 0xFFFFFFFFL, 0x41, 1L }));
            }
            finally
            {
                File.Delete(file);
            }
        }

        private static SetupFileList Listed(string name, string path, uint crc)
        {
            SetupFileList list = new SetupFileList();
            SetupFileInfo info = new SetupFileInfo();
            info.Name = name;
            info.Path = path;
            info.crc32 = crc;
            list.Add(info);
            return list;
        }

        private static bool CheckFiles(string dir, string appData, SetupFileList files)
        {
            MethodInfo check = typeof(StationHandler).GetMethod("CheckFiles", BindingFlags.NonPublic | BindingFlags.Static);
            return (bool)check.Invoke(null, new object[] { files, dir, appData });
        }

        /// <summary>
        /// Runs Main with no argument; returns the texts of its message boxes and checks the exit
        /// code -1.
        /// </summary>
        private static List<string> RunMain()
        {
            int rc = 0;
            List<string> texts = ShownMessages(() =>
            {
                StationGuiProgram.ExitCode = 0;
                rc = StationGuiProgram.Main(new string[0]);
            });
            Assert.Equal(-1, rc);
            return texts;
        }

        /// <summary>
        /// Runs the action, closing each message box it shows; returns their texts.
        /// </summary>
        private static List<string> ShownMessages(Action action)
        {
            List<string> texts = new List<string>();
            HashSet<Form> seen = new HashSet<Form>();
            bool done = false;
            Thread watcher = new Thread(() =>
            {
                while (!done)
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        if (text != null && seen.Add(f))
                        {
                            texts.Add((string)text.GetValue(f));
                            f.BeginInvoke((Action)f.Close);
                        }
                    }
                    Thread.Sleep(100);
                }
            });
            watcher.Start();
            try
            {
                action();
            }
            finally
            {
                done = true;
                watcher.Join();
            }
            return texts;
        }
    }
}
