/*
 * Keeps a station installation up to date and launches it, driven by a timer-ticked state machine.
 * The constructor picks the starting state and reads where certificate files live. Each OnTimer
 * tick either waits for the current background worker, or starts the next worker or process and
 * records which state comes next. Workers share one InfoPrms object: they fetch the setup and
 * station file lists from the IStationSetup service, compare files by CRC32, download mismatches,
 * or copy the temp folder into the station directory, and they report failures only through
 * ErrMsg. Launching ezvit.exe first turns linkstation.xml into desktop shortcuts, and each
 * shortcut is logged so it is never made twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Diagnostics;
using ZvitStationIntf;
using MELVILIA.Config;
using MELVILIA.Client;
using System.Windows.Forms;
using System.Xml;
using station.Properties;



namespace station
{
    public class StationHandler
    {   

        /// <summary>
        /// Executable name used when the station relaunches itself, either from its base directory
        /// or from the temp directory returned by GetTempDir.
        /// </summary>
        public const string EXE = "station.exe";
        
        private const string EZVIT_EXE = "ezvit.exe";
        private const string EZVITINFO_EXE = "ezvitinfo.exe";
        /// <summary>
        /// Folder name under the system temp path used when the setup service reports Is1C.
        /// GetTempDir also treats a base directory containing this name as already being the temp
        /// directory.
        /// </summary>
        private const string STATION_TMP_OLD = "zvit9sttupdate";
        /// <summary>
        /// Subfolder of the base directory that holds the downloaded setup files. If the base
        /// directory path already contains this text, GetTempDir returns the base directory itself.
        /// </summary>
        private const string STATION_TMP = "TEMP";
        /// <summary>
        /// Log of created shortcut paths, one per line, kept in the station root by SaveLinkLog.
        /// </summary>
        private const string UNLINK = "unlink.txt ";
        /// <summary>
        /// Log of created shortcuts as LinkPath=...;Exefile=...;Fileargs=... lines. LoadLinkLog
        /// reads it back so the same target and arguments never get a second shortcut.
        /// </summary>
        private const string ATLINK = "atlink.txt ";

        #region private properties

        #region crt dir caching
        
        /// <summary>
        /// Folder that receives files whose relative path starts with CRT\. It is set by
        /// LoadLocalGlobalConfig and stays null if that method throws; CopyFiles and CheckFiles
        /// then fall back to the station directory.
        /// </summary>
        private string _AppData = null;
        
        /// <summary>
        /// Single parameter object handed to every worker thread; OnTimer reads its results only
        /// after the worker has finished.
        /// </summary>
        public StationHandler.InfoPrms Info;
        /// <summary>
        /// Current state of the OnTimer state machine. Each case sets the state that runs once its
        /// worker finishes, unless the worker reports an error.
        /// </summary>
        public StationHandler.OpType OpTypeS;
        /// <summary>
        /// Worker started by the last OnTimer step, or null when none is pending; OnTimer polls it
        /// with Join(0) instead of blocking the UI thread.
        /// </summary>
        public Thread CurTh;
        /// <summary>
        /// Set to true just before closeHandler is invoked, so the form can tell an intended close
        /// from a user close.
        /// </summary>
        public Boolean CanClose;
        /// <summary>
        /// Command-line remainder, passed on to the relaunched station.exe and to ezvit.exe. In the
        /// Station state it is also scanned for a port option.
        /// </summary>
        public string RestArgv;
        public delegate void CloseHandler();
        /// <summary>
        /// Reports progress text to the UI; isError marks text that starts with the error caption.
        /// </summary>
        public delegate void StatusHandler(string text, Boolean isError);
        /// <summary>
        /// When true, relaunches of station.exe receive the EZVITINFO key with the value "1" so the
        /// flag carries over to the new process.
        /// </summary>
        public Boolean eZvitInfoKilled = false;
        #endregion

        /// <summary>
        /// States of OnTimer. The Setup/Init path runs Info, then either Check or GetToTemp. The
        /// Station path runs Info, GetFromTemp, StationGet, then Close.
        /// </summary>
        public enum OpType
        {
            None,
            OpError,
            OpSetupInfo,
            OpSetupCheck,
            OpSetupGetToTempRun,
            OpSetupGetToTemp,
            OpSetupGetFromTemp,
            OpSetupRun,
            OpStationInfo,
            OpStationCheck,
            OpStationGet,
            OpStationRun,
            OpClose
        }

        /// <summary>
        /// Chooses the first state and the branch after OpSetupInfo. Init checks files before
        /// running anything; Setup downloads setup files to the temp directory; Station installs
        /// from the temp directory.
        /// </summary>
        public enum SetupType
        {
            Init,
            Setup,
            Station            
        }

        #endregion
        /// <summary>
        /// Shared between the UI thread and one worker at a time. Workers write the file lists,
        /// check flags and ErrMsg, and OnTimer reads them after the worker ends.
        /// </summary>
        public class InfoPrms
        {
            #region Setup Files

            /// <summary>
            /// Set by FilesCheck only when every setup file in the temp directory exists with a
            /// matching CRC32.
            /// </summary>
            public Boolean CheckSetupFiles;
            public SetupFileList SetupFiles;

            #endregion

            #region Station Files
            
            /// <summary>
            /// Set by FilesCheck only when the setup files matched and every station file matched
            /// too; it is never true while CheckSetupFiles is false.
            /// </summary>
            public Boolean CheckStationFiles;
            public SetupFileList StationFiles;

            #endregion

            #region Common

            /// <summary>
            /// Error text from the last worker. OnTimer shows it with the error caption, clears it
            /// and switches to OpError.
            /// </summary>
            public String ErrMsg;
            public SetupType SType;
            public String StationDir;

            #endregion

        }

        /// <summary>
        /// Shared by CreateLinkOnDesctop and CheckLink. CreateLinkOnDesctop assigns a new shell
        /// object before it calls CheckLink, which uses it.
        /// </summary>
        private static IWshRuntimeLibrary.IWshShell _WshShell = null;

        /// <summary>
        /// One shortcut description, filled either from a cs element of linkstation.xml or from a
        /// line of the atlink log; LinkPath is only filled from the log.
        /// </summary>
        private struct LinkStruct
        {
            public string Name { get; set; }
            public string Exefile { get; set; }
            public string Fileargs { get; set; }
            public string Workpath { get; set; }
            public string Iconpath { get; set; }
            public string LinkPath { get; set; }
        }

        #region public methods

        #region init

        /// <summary>
        /// Quotes are removed from stationDir because it may arrive quoted from the command line.
        /// Info.StationDir has to be set before LoadLocalGlobalConfig, which reads it to find the
        /// config folder. The is1C argument is not read here; the temp directory choice comes from
        /// the setup service in GetTempDir.
        /// </summary>
        public StationHandler(SetupType st, string stationDir, string restArgv, Boolean is1C, Boolean eZvitInfo)
        {
            Info = new InfoPrms();
            Info.SType = st;
            Info.StationDir = stationDir.Replace("\"", "");
            CanClose = false;
            eZvitInfoKilled = eZvitInfo;
            switch (st)
            {
                case SetupType.Init:
                    OpTypeS = OpType.OpSetupInfo;
                    break;
                case SetupType.Setup:
                    OpTypeS = OpType.OpSetupInfo;
                    break;
                case SetupType.Station:
                    OpTypeS = OpType.OpStationInfo;
                    break;
            }
            RestArgv = restArgv;
            CurTh = null;
            LoadLocalGlobalConfig();
        }
        #endregion

        #region onTimer

        /// <summary>
        /// Called on each tick of timer1. The timer stays disabled while a step runs, so ticks
        /// never overlap, and the finally block turns it back on. Actions in the switch happen on
        /// the tick after the previous worker ends, so each step sees the previous worker's results
        /// in Info.
        /// </summary>
        public void OnTimer(System.Windows.Forms.Timer timer1, CloseHandler closeHandler, StatusHandler statusHandler)
        {

            timer1.Enabled = false;
            try
            {

                #region check thread execution                

                if (CurTh != null)
                {
                    // Join(0) only tests whether the worker has ended. If it is still running the
                    // method returns, and the finally block re-arms the timer for another poll.
                    if ( CurTh.Join(0) )
                    {

                        CurTh = null;
                        if ( !string.IsNullOrEmpty(Info.ErrMsg) )
                        {
                            statusHandler(Resources.ErrCaption + Info.ErrMsg, true);
                            Info.ErrMsg = string.Empty;
                            // An error overrides whatever state the previous step had queued, so
                            // the next tick goes to OpError instead.
                            OpTypeS = OpType.OpError;
                        }                            
                        else
                        {
                            statusHandler(string.Empty, false);
                        }
                    }
                    else
                    {
                        return;
                    }
                }
                #endregion

                switch (OpTypeS)
                {

                    #region OpClose

                    case OpType.OpClose:
                        CanClose = true;
                        closeHandler();
                        break;

                    #endregion

                    #region OpError

                    case OpType.OpError:
                        // The failure exit code is set first. The 30-second idle worker then keeps
                        // the error status visible, because OnTimer keeps returning until that
                        // worker ends and only then reaches OpClose.
                        StationGuiProgram.ExitCode = -1;

                        CurTh = new Thread(EmptyWorkCycle);
                        CurTh.IsBackground = true;
                        CurTh.Start(Info);

                        OpTypeS = OpType.OpClose;
                        break;

                    #endregion

                    #region OpSetupInfo

                    case OpType.OpSetupInfo:

                        CurTh = new Thread(GetInfo);
                        CurTh.IsBackground = true;
                        statusHandler(Resources.SttConnect, false);
                        CurTh.Start(Info);
                        // The state is set right after the worker starts, but OnTimer only acts on
                        // it once GetInfo has finished filling the file lists.
                        if (this.Info.SType == SetupType.Setup)
                        {
                            OpTypeS = OpType.OpSetupGetToTemp;
                        }
                        else
                        {
                            OpTypeS = OpType.OpSetupCheck;
                        }
                        break;

                    #endregion

                    #region OpSetupCheck

                    case OpType.OpSetupCheck:

                        CurTh = new Thread(FilesCheck);
                        CurTh.IsBackground = true;
                        statusHandler(Resources.SttConnect, false);
                        CurTh.Start(Info);
                        // The next state reads the check flags, so it must only run after
                        // FilesCheck has finished; the Join(0) poll guarantees that.
                        OpTypeS = OpType.OpSetupGetToTempRun;
                        break;
                     
                    #endregion

                    #region OpSetupGetRun

                    case OpType.OpSetupGetToTempRun:

                        // Station files are only marked checked when setup files also matched, so
                        // this order means everything is current: run ezvit directly. If only the
                        // setup files match, run the setup copy from the temp directory. Otherwise
                        // relaunch station.exe from the base directory with the copy-and-run key.
                        if (Info.CheckStationFiles)
                        {
                            OpTypeS = OpType.OpStationRun;
                        }
                        else if (Info.CheckSetupFiles)
                        {
                            OpTypeS = OpType.OpSetupRun;
                        }
                        else
                        {

                            String currDir = AppDomain.CurrentDomain.BaseDirectory;

                            // A free service found by the dispatcher passes its port to the child
                            // process as " -port N ", which the child's OpStationInfo step reads
                            // back.
                            ServiceDescription sd = MELVILIAEnvironment.GetObject<ISrvDispatch>().FindFreeService();

                            String port = string.Empty;

                            ProcessStartInfo i = new ProcessStartInfo();
                            if (sd != null)
                            {
                                port = String.Format(@" -port {0} ", sd.Address.PortCV);
                            }
                            
                            // BaseDirectory normally ends with a separator. It is dropped because
                            // a backslash just before the closing quote would be read as an
                            // escaped quote by the usual Windows argument parsing.
                            if ( (currDir[currDir.Length - 1] == System.IO.Path.AltDirectorySeparatorChar) ||
                                 (currDir[currDir.Length - 1] == System.IO.Path.DirectorySeparatorChar))
                            {
                                currDir = currDir.Remove(currDir.Length - 1);
                            }
                            string rcrsExe = Path.Combine(currDir, StationHandler.EXE);

                            // Example: with a base directory of C:\App\, the flag off and no free
                            // service, the arguments are the copy-and-run key, "C:\App", then
                            // RestArgv, with only extra spaces between them.
                            string rcrsArgs = StationGuiProgram.RUN_COPY_RUN_SETUP_KEY + " " + "\"" + currDir + "\" " + (eZvitInfoKilled ? StationGuiProgram.EZVITINFO + " \"1\"" : string.Empty) + " " + port + " " + RestArgv;
                          
                            i.FileName = rcrsExe;
                            i.Arguments = rcrsArgs;
                            i.UseShellExecute = true;


                            // The process handle is released at once; this instance does not wait
                            // for the child and closes right after.
                            using (Process p = Process.Start(i))
                            {
                            }

                            CanClose = true;
                            closeHandler();
                            
                        }
                        break;

                    #endregion

                    #region OpSetupGetToTemp

                    case OpType.OpSetupGetToTemp:

                        CurTh = new Thread( GetToTemp );
                        CurTh.IsBackground = true;
                        statusHandler( Resources.SttDowload, false );
                        CurTh.Start(Info);

                        // OpClose runs only after GetToTemp has ended; if the download failed, the
                        // error path replaces it with OpError.
                        OpTypeS = OpType.OpClose;
                        break;

                    #endregion

                    #region OpSetupRun

                    // Same command-line building as the no-match branch, but the executable is the
                    // station.exe copy in the temp directory and the key is RUN_SETUP_KEY. The
                    // quoted argument is still the original base directory, so the child knows
                    // where it came from.
                    case OpType.OpSetupRun:


                        String currDirBase = AppDomain.CurrentDomain.BaseDirectory;

                        ServiceDescription sd1 = MELVILIAEnvironment.GetObject<ISrvDispatch>().FindFreeService();

                        String port1 = string.Empty;

                        ProcessStartInfo i1 = new ProcessStartInfo();
                        if (sd1 != null)
                        {
                            port1 = String.Format(@" -port {0} ", sd1.Address.PortCV);
                        }                        
                        
                        if ((currDirBase[currDirBase.Length - 1] == System.IO.Path.AltDirectorySeparatorChar) ||
                             (currDirBase[currDirBase.Length - 1] == System.IO.Path.DirectorySeparatorChar))
                        {
                            currDirBase = currDirBase.Remove(currDirBase.Length - 1);
                        }

                        string rsExe = Path.Combine(GetTempDir(), StationHandler.EXE);

                        string rsArgs = StationGuiProgram.RUN_SETUP_KEY + " " + "\"" + currDirBase + "\" " + (eZvitInfoKilled ? StationGuiProgram.EZVITINFO + " \"1\" " : string.Empty) + port1 + RestArgv;

                        i1.FileName = rsExe;
                        i1.Arguments = rsArgs;
                        i1.UseShellExecute = true;

                        using (Process p = Process.Start(i1))
                        {
                        }

                        CanClose = true;
                        closeHandler();

                        break;

                    #endregion

                    #region OpStationInfo

                    case OpType.OpStationInfo:

                        // Tokens are matched without regard to case, with quotes and dashes
                        // stripped, so -port, --PORT and "port" all match. The next token must
                        // parse as an integer, otherwise the scan stops. Example: remote_server
                        // host:9000 and "-port 8080" give the endpoint host:8080.
                        String[] attrs = RestArgv.Split(' ');
                        for (int i = 0; i < attrs.Length; i++)
                        {
                            string currAttr = attrs[i];
                            if ( currAttr != null )
                            {
                                currAttr = currAttr.ToLower().Trim('"','-');
                                if (currAttr == "port")
                                {
                                    if (i == (attrs.Length - 1) )
                                        break;
    
                                    if (attrs[i + 1] != null)
                                    {
                                        int iPort;
                                        if ( !int.TryParse(attrs[i + 1].Trim('"'), out iPort) )
                                            break;
    
                                        Object remoteServer = MELVILIAEnvironment.CurrEnvironment["remote_server"];
                                        ServiceDescription sd = new ServiceDescription
                                            (new ZEndPoint( remoteServer.ToString().Split(':')[0], iPort), null, ServicePurpose.FreeService);
                                        // The environment switches to the service on the given
                                        // port before GetInfo runs, so the file lists come from
                                        // that service. A failure to register the channel is
                                        // ignored.
                                        MELVILIAEnvironment.SwitchToService(sd);
                                        try
                                        {
                                            ConfigServer.RegisterChannel(false, null);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                        }

                        CurTh = new Thread(GetInfo);
                        CurTh.IsBackground = true;
                        statusHandler(Resources.SttConnect, false);
                        CurTh.Start(Info);
                        // After the lists arrive, the temp copy is moved into the station
                        // directory first, then station files are downloaded, then the process
                        // closes.
                        OpTypeS = OpType.OpSetupGetFromTemp;

                        break;

                    #endregion

                    #region OpSetupGetFromTemp

                    case OpType.OpSetupGetFromTemp :

                        // Copies what the Setup run left in the temp directory into StationDir
                        // before GetStation compares and downloads the station files there.
                        CurTh = new Thread(GetFromTemp);
                        CurTh.IsBackground = true;
                        statusHandler(Resources.SttConnect, false);
                        CurTh.Start(Info);
                        OpTypeS = OpType.OpStationGet;

                        break;

                    #endregion

                    #region OpStationGet

                    case OpType.OpStationGet:

                        CurTh = new Thread(GetStation);
                        CurTh.IsBackground = true;
                        statusHandler(Resources.SttDowload, false);
                        CurTh.Start(Info);

                        OpTypeS = OpType.OpClose;
                        break;

                    #endregion

                    #region OpStationRun

                    case OpType.OpStationRun:
                        
                        // ezvit.exe is started from StationDir with the original arguments, and
                        // this process closes immediately afterwards.
                        RunEzvit( Info.StationDir, RestArgv );
                        CanClose = true;
                        closeHandler();
                        
                        break;

                    #endregion
                }
            }
            catch (Exception e)
            {
                // An unexpected exception is shown in full and turns into the error path; the
                // timer is re-enabled so OpError runs on the next tick.
                System.Windows.Forms.MessageBox.Show(e.ToString());
                OpTypeS = OpType.OpError;
                timer1.Enabled = true;
            }
            finally
            {                 
                timer1.Enabled = true;
            }
        }

        #endregion

        #endregion

        #region private methods

        #region CONFIG

        /// <summary>
        /// Finds the folder for CRT files. The root is StationDir, or the base directory if
        /// StationDir is empty. The text of items/APPDATA in config\global_client.config under that
        /// root is used with environment variables expanded, and the folder is created if possible.
        /// A missing file, missing node or empty text means the root itself. Every exception is
        /// swallowed.
        /// </summary>
        private void LoadLocalGlobalConfig()
        {
            try
            {
                string rootDir;
                if (string.IsNullOrEmpty(Info.StationDir))
                {
                    rootDir = AppDomain.CurrentDomain.BaseDirectory;
                }
                else
                {
                    rootDir = Info.StationDir;
                }

                string configFile = Path.Combine(rootDir, @"config\global_client.config");
                if (File.Exists(configFile))
                {
                    XmlDocument doc = new XmlDocument();
                    // With no resolver, external resources referenced by the document are not
                    // fetched while it loads.
                    doc.XmlResolver = null;
                    doc.Load(configFile);
                    XmlNode node = doc.SelectSingleNode("items/APPDATA");
                    if (node == null || node.FirstChild == null || string.IsNullOrEmpty(node.FirstChild.Value))
                    {
                        _AppData = rootDir;
                    }
                    else
                    {
                        _AppData = Environment.ExpandEnvironmentVariables(node.FirstChild.Value);
                        if (!Directory.Exists(_AppData))
                        {
                            try
                            {
                                Directory.CreateDirectory(_AppData);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                else
                {
                    _AppData = rootDir;
                }
            }
            catch
            {
            }
        }

        #endregion

        #region FILES

        /// <summary>
        /// Gives OnTimer a worker that lasts about 30 seconds, so the error message stays on screen
        /// before the form closes.
        /// </summary>
        private static void EmptyWorkCycle(object p)
         {
            for (long i = 0; i < 30; i++)
                System.Threading.Thread.Sleep(1000);
        }
        
        /// <summary>
        /// Fetches both file lists from the IStationSetup service. On failure ErrMsg is set and the
        /// lists keep their previous values.
        /// </summary>
        private static void GetInfo (object p)
        {
            InfoPrms prms = p as InfoPrms;

            try
            {
                IStationSetup ss = MELVILIAEnvironment.GetObject<IStationSetup>();
                prms.SetupFiles = ss.GetSetupFilesNew();
                prms.StationFiles = ss.GetStationFilesNew();
            }
            catch (Exception e)
            {
                prms.ErrMsg = e.Message;
            }
        }
        
        /// <summary>
        /// Downloads or refreshes the setup files into the temp directory. CRT files also go there,
        /// because no separate folder is passed.
        /// </summary>
        private static void GetToTemp(object p)
        {
            InfoPrms prms = p as InfoPrms;

            try
            {
                CopyFiles (prms.SetupFiles, GetTempDir(), null);
            }
            catch (Exception e)
            {
                prms.ErrMsg = e.Message;
            }
        }
        
        private static void GetFromTemp(object p)
        {
            InfoPrms prms = p as InfoPrms;

            try
            {
                // Only top-level files are copied, and existing files in StationDir are
                // overwritten. Subfolders of the temp directory are left alone.
                String[] sFiles = Directory.GetFiles(GetTempDir());
                foreach (String s in sFiles)
                {
                    String dName = Path.GetFileName(s);
                    String dDest = Path.Combine(prms.StationDir, dName);
                    File.Copy(s, dDest, true);
                }
            }
            catch (Exception e)
            {
                prms.ErrMsg = e.Message;
            }
        }

        /// <summary>
        /// Instance method because it needs _AppData. Station files go into StationDir, and files
        /// under CRT\ go into the AppData folder.
        /// </summary>
        private void GetStation(object p)
        {
            InfoPrms prms = p as InfoPrms;

            try
            {
                CopyFiles (prms.StationFiles, prms.StationDir, _AppData);
            }
            catch (Exception e)
            {
                prms.ErrMsg = e.Message;
            }
        }
        
        /// <summary>
        /// Compares setup files against the temp directory first. If they don't all match it
        /// returns with both flags left false, so station files are checked only after a full setup
        /// match. A thrown exception sets ErrMsg, which OnTimer turns into OpError.
        /// </summary>
        private void FilesCheck(object p)
        {

            InfoPrms prms = p as InfoPrms;

            try
            {
                if (CheckFiles(prms.SetupFiles, GetTempDir(), null))
                {
                    prms.CheckSetupFiles = true;
                }
                else
                {
                    return;
                }

                if (CheckFiles(prms.StationFiles, prms.StationDir, _AppData))
                {
                    prms.CheckStationFiles = true;
                }
            }
            catch (Exception e)
            {
                prms.ErrMsg = e.Message;
            }
        }

        /// <summary>
        /// Picks the folder used for setup files and creates it if possible, ignoring any failure.
        /// Example: a base directory of C:\App\ gives C:\App\TEMP. A relaunched copy running from
        /// C:\App\TEMP\ contains TEMP, so it gets its own directory back. The Contains test is
        /// case-sensitive.
        /// </summary>
        public static String GetTempDir()
        {

            IStationSetup stationSetup = MELVILIAEnvironment.GetObject<IStationSetup>();
            Boolean is1C = stationSetup.Is1C;
            

                String res;

                if (is1C)
                {
                    res = Path.Combine(System.IO.Path.GetTempPath(), STATION_TMP_OLD);
                }
                else if (AppDomain.CurrentDomain.BaseDirectory.Contains(STATION_TMP) || AppDomain.CurrentDomain.BaseDirectory.Contains(STATION_TMP_OLD))
                {
                    res = AppDomain.CurrentDomain.BaseDirectory;
                }
                else
                {
                    res = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, STATION_TMP);
                }



                if (!Directory.Exists(res))
                {
                    try
                    {
                        Directory.CreateDirectory(res);
                    }
                    catch
                    {                        
                    }

                }

                return res;
        }

        /// <summary>
        /// Brings dstDir in line with the list. A file is downloaded when it is missing or its
        /// CRC32 differs from the list value, and each download gets up to three tries with a hash
        /// check after each. Paths are resolved the same way as in CheckFiles. A path that would
        /// land outside its base folder throws before anything is written there.
        /// </summary>
        private static void CopyFiles(SetupFileList files, String dstDir, String appDataDir )
        {

            IStationSetup env = MELVILIAEnvironment.CurrEnvironment.Provider.GetObject(typeof(IStationSetup)) as IStationSetup;

            if (!System.IO.Directory.Exists(dstDir))
            {
                System.IO.Directory.CreateDirectory(dstDir);
            }

            if (string.IsNullOrEmpty(appDataDir))
            {
                appDataDir = dstDir;
            }
            else if (!System.IO.Directory.Exists(appDataDir))
            {
                System.IO.Directory.CreateDirectory(appDataDir);
            }

            
            foreach (SetupFileInfo info in files)
            {
                
                String currDir = dstDir;
                String baseDir = dstDir;

                if (!string.IsNullOrEmpty(info.Path))
                {
                    // The case-insensitive prefix CRT\ sends the file to appDataDir, and that
                    // folder also becomes the limit for the inside-path check.
                    if (info.Path.ToUpper().StartsWith(@"CRT\"))
                    {
                        currDir = appDataDir;
                        baseDir = appDataDir;
                    }

                    currDir = Path.Combine(currDir, info.Path);
                    // The check runs after Path.Combine, so both .. segments and rooted paths,
                    // which Path.Combine lets replace the base, are caught.
                    if (!IsPathInside(baseDir, currDir))
                    {
                        throw new Exception("Неприпустимий шлях файлу: '" + info.Path + "'");
                    }
                    if (!Directory.Exists(currDir))
                    {
                        Directory.CreateDirectory(currDir);
                    }
                }

                String fullPath = Path.Combine(currDir, info.Name);
                if (!IsPathInside(baseDir, fullPath))
                {
                    throw new Exception("Неприпустимий шлях файлу: '" + info.Name + "'");
                }
                // A file whose full path contains BOOM\ is never replaced once it exists, whatever
                // its hash.
                if ((fullPath.ToUpper().IndexOf(@"BOOM\") >= 0) && (System.IO.File.Exists(fullPath)))
                {
                    continue;
                }
                
                bool download = false;

                if ( File.Exists(fullPath) )
                {
                    using ( FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read) )
                    {
                        

                        Crc32 crc32 = new Crc32();
                        uint fhash = crc32.ComputeChecksum(fs);
                        if (info.crc32 != fhash )
                        {
                            download = true;
                        }
                    }
                }
                else
                {
                    download = true;
                }

                if (download)
                {                                        

                    bool fileReceived = false;
                    try
                    {
                        // Each try requests the file again and overwrites it. The loop exits as
                        // soon as the written file's CRC32 matches, so it makes at most three
                        // requests.
                        for (int i = 0; i < 3; i++)
                        {
                            byte[] buff = env.GetFile(info.Name, info.Path);
                            using (System.IO.FileStream fs = new System.IO.FileStream(fullPath, FileMode.Create, FileAccess.Write))
                            {
                                fs.Write(buff, 0, buff.Length);
                            }

                            fileReceived = CheckHash(fullPath, info.crc32);
                            if (fileReceived)
                                break;
                        }
                    }
                    catch (System.Exception e)
                    {
                        // A not-found error is tolerated only for files under the CRT\, TMPL, HELP
                        // or ROOTCERT prefixes: that file is skipped and the loop continues. Any
                        // other error stops the whole copy.
                        if ((e is System.IO.FileNotFoundException || e is System.IO.DirectoryNotFoundException) &&
                         (info.Path.ToUpper().StartsWith(@"CRT\") || (info.Path.ToUpper().StartsWith(@"TMPL") || (info.Path.ToUpper().StartsWith(@"HELP")) || info.Path.ToUpper().StartsWith(@"ROOTCERT"))))
                            continue;
                        else
                            throw;
                    }

                    // Reached when all three tries wrote a file whose hash still differs. The
                    // message names the local path.
                    if (!fileReceived)
                        throw new Exception("Не вдалось виконати оновлення станції. Помилка завантаження файлів з серверу. " +
                            "Файл:'" + fullPath + "'");
                }
                

            }

        }

        /// <summary>
        /// Read-only counterpart of CopyFiles with the same path rules. It returns false on the
        /// first missing folder, missing file, hash mismatch or path outside its base. Existing
        /// BOOM\ files count as matching. An empty list returns true once the folders exist.
        /// </summary>
        private static Boolean CheckFiles(SetupFileList files, String dstDir, String appDataDir)
        {

            if (!System.IO.Directory.Exists(dstDir))
            {
                return false;
            }

            if (string.IsNullOrEmpty(appDataDir))
            {
                appDataDir = dstDir;
            }
            else if (!System.IO.Directory.Exists(appDataDir))
            {
                return false;
            }

            
            foreach (SetupFileInfo info in files)
            {

                String currDir = dstDir;
                String baseDir = dstDir;

                if (!string.IsNullOrEmpty(info.Path))
                {
                    if (info.Path.ToUpper().StartsWith(@"CRT\"))
                    {
                        currDir = appDataDir;
                        baseDir = appDataDir;
                    }

                    currDir = Path.Combine(currDir, info.Path);
                    if (!IsPathInside(baseDir, currDir))
                    {
                        return false;
                    }
                    if (!Directory.Exists(currDir))
                    {
                        return false;
                    }
                }

                String fullPath = Path.Combine(currDir, info.Name);
                if (!IsPathInside(baseDir, fullPath))
                {
                    return false;
                }
                if ((fullPath.ToUpper().IndexOf(@"BOOM\") >= 0) && (System.IO.File.Exists(fullPath)))
                {
                    continue;
                }

                if ( File.Exists (fullPath) )
                {
                    using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read))
                    {

                        Crc32 crc32 = new Crc32();
                        uint fhash = crc32.ComputeChecksum(fs);
                        if (info.crc32 != fhash )
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Both paths are made absolute and given exactly one trailing separator before an ordinal,
        /// case-insensitive prefix test. Example: a base of C:\App and a path of C:\App2\f become
        /// C:\App\ and C:\App2\f\, which do not match. A path equal to the base counts as inside.
        /// </summary>
        private static bool IsPathInside(string baseDir, string path)
        {
            char[] seps = new char[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            string root = Path.GetFullPath(baseDir).TrimEnd(seps) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path).TrimEnd(seps) + Path.DirectorySeparatorChar;
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns false when the file is missing; otherwise it compares the file's CRC32 with the
        /// expected value.
        /// </summary>
        private static bool CheckHash(string fname, uint hash)
        {
            bool result = false;

            if (File.Exists(fname))
            {
                using (System.IO.FileStream fs = new System.IO.FileStream(fname, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    Crc32 crc32 = new Crc32();
                    uint fhash = crc32.ComputeChecksum(fs);
                    result = (hash == fhash);
                }
            }

            return result;
        }

        #endregion

        #region STATION

        /// <summary>
        /// Shortcuts are created before launch. ezvit.exe gets restArgv followed by a quoted
        /// RunStationExe argument, and the process handle is closed without waiting.
        /// </summary>
        public static void RunEzvit(String stationDir, String restArgv)
        {
            String fullPath = Path.Combine(stationDir, EZVIT_EXE);
            CreateLinkByList(stationDir);
            ProcessStartInfo i = new ProcessStartInfo();
            i.FileName = fullPath;
            i.Arguments = restArgv + " \"RunStationExe\"";
            i.UseShellExecute = true;
            Process.Start(i).Close();

        }

        /// <summary>
        /// Each cs element of linkstation.xml becomes one desktop shortcut. Example: root C:\St\,
        /// workpath bin and exefile a.exe give the target C:\St\bin\a.exe with working directory
        /// C:\St\bin. An empty workpath gives the target C:\St\a.exe and no working directory. A
        /// failed shortcut is skipped. The list file is deleted after the loop, so it is processed
        /// once; if reading it throws, it stays in place.
        /// </summary>
        private static void CreateLinkByList(string pathRoot)
        {
            try
            {
                string linkListFile = Path.Combine(pathRoot, "linkstation.xml");
                if (File.Exists(linkListFile))
                {
                    List<LinkStruct> linkList = new List<LinkStruct>();
                    using (XmlTextReader reader = new XmlTextReader(linkListFile))
                    {
                        reader.XmlResolver = null;
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element && reader.Name == @"cs")
                            {
                                LinkStruct linkStruct = new LinkStruct();
                                // ReadSubtree limits reading to this cs element, so child elements
                                // from the next entry cannot leak in. An element missing from the
                                // entry leaves its property null.
                                XmlReader subTree = reader.ReadSubtree();
                                while (subTree.Read())
                                {
                                    switch (subTree.Name)
                                    {
                                        case "name": linkStruct.Name = subTree.ReadString(); break;
                                        case "exefile": linkStruct.Exefile = subTree.ReadString(); break;
                                        case "fileargs": linkStruct.Fileargs = subTree.ReadString(); break;
                                        case "workpath": linkStruct.Workpath = subTree.ReadString(); break;
                                        case "iconpath": linkStruct.Iconpath = subTree.ReadString(); break;
                                    }
                                }
                                linkList.Add(linkStruct);
                            }
                        }
                    }
                    foreach (LinkStruct linkStruct in linkList)
                    {
                        try
                        {
                            string workDir = pathRoot.TrimEnd('\\');
                            if (linkStruct.Workpath != string.Empty)
                            {
                                workDir = workDir + @"\" + linkStruct.Workpath.TrimEnd('\\');
                            }
                            CreateLinkOnDesctop(workDir.TrimEnd('\\') + @"\" + linkStruct.Exefile,
                                                 linkStruct.Fileargs,
                                                 workDir.TrimEnd('\\') + @"\" + linkStruct.Iconpath,
                                                 linkStruct.Name == "" ? linkStruct.Exefile : linkStruct.Name,
                                                 linkStruct.Workpath == "" ? string.Empty : workDir.TrimEnd('\\'),
                                                 pathRoot);
                        }
                        catch
                        {
                        }
                    }
                    File.Delete(linkListFile);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Nothing is created when a shortcut with the same target and arguments is already on a
        /// desktop, or when the atlink log already lists that pair, so a shortcut the user deleted
        /// is not recreated. A name clash adds a counter, and i is incremented before use, so the
        /// first alternative is "Name (2).lnk".
        /// </summary>
        private static void CreateLinkOnDesctop(string Exefile, string Fileargs, string Iconpath, string Name, string Workpath, string pathRoot)
        {
            _WshShell = new IWshRuntimeLibrary.WshShellClass();


            if (CheckLink(Exefile, Fileargs, pathRoot))
            {
                return;
            }

            List<LinkStruct> linkL = LoadLinkLog(pathRoot);
            foreach (LinkStruct l in linkL)
            {
                if (l.Exefile.ToUpper() == Exefile.ToUpper() && l.Fileargs.ToUpper() == Fileargs.ToUpper())
                {
                    return;
                }
            }

            string desctop_path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory).TrimEnd('\\');

            string linkPath = string.Format(@"{0}\{1}.lnk", desctop_path, Name);

            if (File.Exists(linkPath))
            {
                bool nameTaken = true;
                int i = 1;
                while (nameTaken)
                {
                    i++;
                    linkPath = string.Format(@"{0}\{1} ({2}).lnk", desctop_path, Name, i);
                    if (!File.Exists(linkPath))
                    {
                        nameTaken = false;
                    }
                }
            }


            IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)_WshShell.CreateShortcut(linkPath);
            shortcut.TargetPath = Exefile;
            shortcut.Arguments = Fileargs;
            shortcut.WorkingDirectory = Workpath;
            shortcut.IconLocation = Iconpath;
            shortcut.Save();
            SaveLinkLog(linkPath, Exefile, Fileargs, pathRoot);

        }

        /// <summary>
        /// Scans the all-users desktop, where errors are ignored, and then the current user's
        /// desktop, where errors reach the caller. Targets and arguments are compared without
        /// regard to case. Every match is logged, not just the first, so existing shortcuts end up
        /// in the log too.
        /// </summary>
        private static bool CheckLink(string Exefile, string Fileargs, string pathRoot)
        {
            bool found = false;
            try
            {
                object str = "AllUsersDesktop";
                foreach (string file in Directory.GetFiles(_WshShell.SpecialFolders.Item(ref str).ToString(), "*lnk", SearchOption.TopDirectoryOnly))
                {
                    IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)_WshShell.CreateShortcut(file);
                    if (Exefile.ToUpper() == shortcut.TargetPath.ToUpper() && shortcut.Arguments.ToUpper() == Fileargs.ToUpper())
                    {
                        found = true;
                        SaveLinkLog(file, Exefile, Fileargs, pathRoot);
                    }
                }
            }
            catch
            {
            }
            string desctop_path = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory).TrimEnd('\\');
            foreach (string file in Directory.GetFiles(desctop_path, "*lnk", SearchOption.TopDirectoryOnly))
            {
                IWshRuntimeLibrary.IWshShortcut shortcut = (IWshRuntimeLibrary.IWshShortcut)_WshShell.CreateShortcut(file);
                if (Exefile.ToUpper() == shortcut.TargetPath.ToUpper() && shortcut.Arguments.ToUpper() == Fileargs.ToUpper())
                {
                    found = true;
                    SaveLinkLog(file, Exefile, Fileargs, pathRoot);
                }
            }
            return found;
        }

        /// <summary>
        /// Appends only when the exe and argument pair is not logged yet. Both logs are written in
        /// code page 1251 under pathRoot.
        /// </summary>
        private static void SaveLinkLog(string linkPath, string Exefile, string Fileargs, string pathRoot)
        {
            List<LinkStruct> linkL = LoadLinkLog(pathRoot);
            foreach (LinkStruct l in linkL)
            {
                if (l.Exefile.ToUpper() == Exefile.ToUpper() && l.Fileargs.ToUpper() == Fileargs.ToUpper())
                {
                    return;
                }
            }
            using (StreamWriter writer = new StreamWriter(Path.Combine(pathRoot, UNLINK), true, Encoding.GetEncoding(1251)))
            {
                writer.WriteLine(linkPath);
            }
            using (StreamWriter writer = new StreamWriter(Path.Combine(pathRoot, ATLINK), true, Encoding.GetEncoding(1251)))
            {
                writer.WriteLine("LinkPath=" + linkPath + ";Exefile=" + Exefile + ";Fileargs=" + Fileargs);
            }
        }

        /// <summary>
        /// Each line is split on ; and then on the first = only, so values may contain = but not ;.
        /// Unknown keys are ignored, and a missing log gives an empty list.
        /// </summary>
        private static List<LinkStruct> LoadLinkLog(string pathRoot)
        {
            List<LinkStruct> linkL = new List<LinkStruct>();
            string atlinkPath = Path.Combine(pathRoot, ATLINK);
            if (File.Exists(atlinkPath))
            {
                string[] lines = File.ReadAllLines(atlinkPath, Encoding.GetEncoding(1251));
                if (lines.Length > 0)
                {
                    foreach (string line in lines)
                    {
                        LinkStruct link = new LinkStruct();
                        foreach (string param in line.Split(';'))
                        {
                            string[] keyval = param.Split(new char[] { '=' }, 2);
                            if (keyval.Length == 2)
                            {
                                switch (keyval[0])
                                {
                                    case "LinkPath": link.LinkPath = keyval[1]; break;
                                    case "Exefile": link.Exefile = keyval[1]; break;
                                    case "Fileargs": link.Fileargs = keyval[1]; break;
                                }
                            }
                        }
                        linkL.Add(link);
                    }
                }
            }
            return linkL;
        }
        
        #endregion

        /// <summary>
        /// Probes write access by writing and then deleting a one-byte file named from a new GUID.
        /// It returns true only if both steps succeed, and any exception gives false.
        /// </summary>
        public static Boolean CanWriteToDir(String dir)
        {
            Boolean res = false;
            String fullName = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".dat");
            try
            {
                System.IO.File.WriteAllBytes(fullName, new byte[1]);
                System.IO.File.Delete(fullName);
                res = true;
            }
            catch
            {
            }
            return res;
        }

        #endregion

    }
}
