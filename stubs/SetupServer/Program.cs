/*
 * Stand-in for the setup server, which cannot be had here. Serves IStationSetup and ISrvDispatch
 * over .NET Remoting TCP on 127.0.0.1, at the object URIs of the station's ifaces.config, from a
 * folder of files: setup\ holds the files the station downloads to its temp folder, station\ the
 * files of the station folder (a CRT\ subfolder goes to APPDATA). Each file is listed with its
 * CRC32. FindFreeService answers a second channel on a free port of this machine that serves the
 * same objects. Members the station never calls answer defaults.
 * Usage: SetupServer.exe [port] [folder] [is1C] [inZvit]; App.config gives the defaults.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;
using MELVILIA.Config;
using ZvitStationIntf;

namespace SetupServer
{
    public static class Program
    {
        public static string Folder;
        public static bool Is1C;
        public static bool InZvit;
        public static int ServicePort;

        public static int Main(string[] args)
        {
            int port = int.Parse(Arg(args, 0, "Port"));
            Folder = Path.GetFullPath(Arg(args, 1, "Folder"));
            Is1C = bool.Parse(Arg(args, 2, "Is1C"));
            InZvit = bool.Parse(Arg(args, 3, "InZvit"));

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            ServicePort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            Listen("main", port);
            Listen("service", ServicePort);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(StationSetup), "StationSetup.rem", WellKnownObjectMode.Singleton);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(SrvDispatch), "SrvDispatch.rem", WellKnownObjectMode.Singleton);

            Console.WriteLine("Setup server on 127.0.0.1:{0} (service port {1}), files from {2}", port, ServicePort, Folder);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static string Arg(string[] args, int index, string setting)
        {
            return args.Length > index ? args[index] : ConfigurationManager.AppSettings[setting];
        }

        private static void Listen(string name, int port)
        {
            Dictionary<string, object> props = new Dictionary<string, object>();
            props["name"] = name;
            props["port"] = port;
            props["bindTo"] = "127.0.0.1";
            ChannelServices.RegisterChannel(new TcpServerChannel(props, null), false);
        }
    }

    public class StationSetup : MarshalByRefObject, IStationSetup
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public SetupFileList GetSetupFiles() { return List("setup"); }
        public SetupFileList GetStationFiles() { return List("station"); }
        public SetupFileList GetSetupFilesNew() { return List("setup"); }
        public SetupFileList GetStationFilesNew() { return List("station"); }
        public List<APMonitorFile> GetAPMonitorFiles(List<string> fileNames) { return new List<APMonitorFile>(); }
        public bool Is1C { get { return Program.Is1C; } }
        public bool InZvit { get { return Program.InZvit; } }

        /// <summary>
        /// Reads the file from setup\ or else station\; path is the folder as listed, with
        /// backslashes.
        /// </summary>
        public byte[] GetFile(string name, string path)
        {
            string relative = Path.Combine((path ?? string.Empty).Replace('\\', Path.DirectorySeparatorChar), name);
            string file = Path.Combine(Program.Folder, "setup", relative);
            if (!File.Exists(file))
            {
                file = Path.Combine(Program.Folder, "station", relative);
            }
            return File.ReadAllBytes(file);
        }

        private static SetupFileList List(string part)
        {
            SetupFileList list = new SetupFileList();
            string root = Path.Combine(Program.Folder, part);
            if (!Directory.Exists(root))
            {
                return list;
            }
            foreach (string file in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
            {
                string dir = Path.GetDirectoryName(file).Substring(root.Length).Trim(Path.DirectorySeparatorChar);
                SetupFileInfo info = new SetupFileInfo();
                info.Name = Path.GetFileName(file);
                info.Path = dir.Length == 0 ? string.Empty : dir.Replace(Path.DirectorySeparatorChar, '\\') + "\\";
                using (FileStream fs = File.OpenRead(file))
                {
                    info.crc32 = new station.Crc32().ComputeChecksum(fs);
                }
                list.Add(info);
            }
            return list;
        }
    }

    public class SrvDispatch : MarshalByRefObject, ISrvDispatch
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ServiceDescription FindFreeService()
        {
            return new ServiceDescription(new ZEndPoint("127.0.0.1", Program.ServicePort), "service", ServicePurpose.FreeService);
        }

        public ServiceStartResult StartNewAutoprocService(out ServiceDescription servDescr) { servDescr = null; return ServiceStartResult.NoFreePort; }
        public void FreeAutoProcService(ServiceDescription serviceDescription) { }
        public void RegisterService(ServiceDescription serviceDescription) { }
        public void RegisterService(ServiceDescription serviceDescription, Process serviceProcess) { }
        public void RegisterClient(Guid id, ZEndPoint address) { }
        public void UnregisterClient(Guid id) { }
        public ServiceDescription GetDispatcher() { return null; }
        public bool MoveConnectionInfo() { return false; }
        public bool CheckServiceIsStarted(int port) { return false; }
        public void TerminateChildServices() { }
        public void ActivateSignaling() { }
        public ChildServiceAction SignalAndRcvAction(int port) { return ChildServiceAction.NoAction; }
        public void StopSignalling() { }
        public void UpdateStationId(Guid stationPermanentId, Guid blockedResorceId) { }
        public void StopService() { }
        public byte[] Config { get; set; }
        public List<ServiceDescription> GetDescriptions() { return new List<ServiceDescription>(); }
        public int GetNewPortByPrev(int port) { return port; }
        public ServiceDescription FindFreeServiceForRareUse() { return null; }
        public SendMailParams SendParams { get; set; }
        public bool IsServiceStoped() { return false; }
        public void SendToAllChildServices(ChildServiceAction action) { }
    }
}
