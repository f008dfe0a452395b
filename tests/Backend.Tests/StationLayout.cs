using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

namespace Backend.Tests
{
    /// <summary>
    /// A station install and a setup-server folder in a temporary directory, as stubs/run-station.sh
    /// lays them out, with the setup-server stand-in started on free ports.
    /// </summary>
    public sealed class StationLayout : IDisposable
    {
        public static readonly string Repo = FindRepo();
        public readonly string Root = Path.Combine(Path.GetTempPath(), "station-test-" + Guid.NewGuid().ToString("N"));

        public StationLayout()
        {
            CopyDir(Bin("station"), Path.Combine(Files, "setup"));
            CopyDir(Path.Combine(Repo, "stubs", "SetupServer", "files", "station"), Path.Combine(Files, "station"));
            File.Copy(Path.Combine(Bin("stubs/ezvit"), "ezvit.exe"), Path.Combine(Files, "station", "ezvit.exe"));
            CopyDir(Bin("station"), Station);
            CopyDir(Path.Combine(Files, "station", "config"), Path.Combine(Station, "config"));
            Directory.CreateDirectory(AppData);
            Directory.CreateDirectory(Path.Combine(Home, "Desktop"));
            Directory.CreateDirectory(Temp);
        }

        public string Files { get { return Path.Combine(Root, "files"); } }
        public string Station { get { return Path.Combine(Root, "station"); } }
        public string AppData { get { return Path.Combine(Root, "appdata"); } }
        public string Home { get { return Path.Combine(Root, "home"); } }
        public string Temp { get { return Path.Combine(Root, "tmp"); } }
        public string EzvitLog { get { return Path.Combine(Station, "ezvit.log"); } }

        public static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts the setup-server stand-in on a free port serving the folder, and points
        /// station.exe.config at it.
        /// </summary>
        public int StartServer(string folder, bool is1C = false)
        {
            int port = FreePort();
            Mono(Path.Combine(Bin("stubs/SetupServer"), "SetupServer.exe"), port + " \"" + folder + "\" " + is1C + " false", Root);
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port))
                    {
                        break;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            // The station and the copy of it that the server hands out.
            foreach (string config in new[] { Path.Combine(Station, "station.exe.config"), Path.Combine(folder, "setup", "station.exe.config") })
            {
                File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:9996", "127.0.0.1:" + port));
            }
            return port;
        }

        /// <summary>
        /// Runs station.exe from the station folder and waits for it and for the station processes
        /// it relaunched.
        /// </summary>
        public int Run(params string[] args)
        {
            Process station = Mono(Path.Combine(Station, "station.exe"), string.Join(" ", args.Select(a => "\"" + a + "\"")), Station);
            Assert.True(station.WaitForExit(120000), "station.exe did not end");
            for (int i = 0; i < 1200 && StationProcesses().Any(); i++)
            {
                Thread.Sleep(100);
            }
            return station.ExitCode;
        }

        public static string Bin(string project)
        {
            return Path.Combine(Repo, project, "bin", "Debug", "net48");
        }

        public static void CopyDir(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
            {
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)), true);
            }
            foreach (string dir in Directory.GetDirectories(from))
            {
                CopyDir(dir, Path.Combine(to, Path.GetFileName(dir)));
            }
        }

        public void Dispose()
        {
            // The servers, and any station still showing a message box.
            Process.Start("pkill", "-f " + Root).WaitForExit();
            try
            {
                Directory.Delete(Root, true);
            }
            catch (IOException)
            {
            }
        }

        private Process Mono(string exe, string args, string dir)
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
            info.UseShellExecute = false;
            info.WorkingDirectory = dir;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["APPDATA"] = AppData;
            info.EnvironmentVariables["HOME"] = Home;
            info.EnvironmentVariables["TMPDIR"] = Temp;
            info.EnvironmentVariables.Remove("XDG_DESKTOP_DIR");
            return Process.Start(info);
        }

        private IEnumerable<string> StationProcesses()
        {
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                string cmdline;
                try
                {
                    cmdline = File.ReadAllText(Path.Combine(dir, "cmdline"));
                }
                catch (Exception)
                {
                    continue;
                }
                if (cmdline.Contains(Root) && cmdline.Contains("station.exe"))
                {
                    yield return cmdline;
                }
            }
        }

        private static string FindRepo()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Backend.sln")))
            {
                dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
            }
            return dir;
        }
    }
}
