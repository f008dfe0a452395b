/*
 * Starts the station client: it clears leftover files, refuses to run on a deprecated OS, from a
 * server folder or beside a running ezvit, connects to the reporting server, then picks a mode
 * from the first argument. Modes chain through relaunches of station.exe. rcrs starts crs,
 * elevated when the target folder is not writable, and after success starts a copy from the temp
 * folder with rs. rs starts s the same way and then runs ezvit. The crs, s and default modes end
 * in a splash form chosen by whether the server reports 1C, and the named mutex zvit9stationupdate
 * makes the s and default modes wait for each other across processes.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Text;
using ZvitStationIntf;
using MELVILIA.Client;
using MELVILIA.Sink.Client;
using station;
using System.Runtime.Remoting;
using System.Security.Cryptography;
using MELVILIA.Config;
using MELVILIA.Common;
using MELVILIA.Transport;
using System.Net.Sockets;

namespace station
{
	public static class StationGuiProgram
	{
		/// <summary>
		/// First-argument keys; each expects the target folder as the second argument, and further
		/// arguments are passed on quoted.
		/// </summary>
		public const string SETUP_KEY="s";
		public const string RUN_SETUP_KEY="rs";
		public const string COPY_RUN_SETUP_KEY="crs";
		public const string RUN_COPY_RUN_SETUP_KEY="rcrs";
	    /// <summary>
	    /// Marker in the third argument; when followed by "1" and the server is not 1C, the crs and
	    /// s modes pass true as the kill flag to FormSplashNew.
	    /// </summary>
	    public const string EZVITINFO = "EINFO";
		/// <summary>
		/// Process exit code returned by Main; stays 0 unless a check or failure sets it to -1.
		/// </summary>
		public static int ExitCode{ get; set; }
			
		[STAThread]
		public static int Main(string[] argv)
		{
			AppDomainUtils.DeleteUnusedFiles("ezvitInfo.exe", "ezvitInfoService.dll", "ezvitInfoStation.dll", "ezvitInfoService.XmlSerializers.dll", "ezvitInfo.XmlSerializers.dll",
			    "ZvitInfoIntf.dll", "ZvitFinAn.dll", "miveno1c.dll", @"Assistant\assistant.exe", "assistant.exe", @"consultant\miveno-consultant.exe", "miveno-consultant.exe",
			    @"32\LigaSrv.dll", @"32\MELVILIA.Native.dll", @"32\tx23_css.dll",
			    @"32\tx23_doc.dll", @"32\tx23_dox.dll", @"32\tx23_htm.dll", @"32\tx23_pdf.dll", @"32\tx23_rtf.dll", @"32\tx23_xml.dll", 
			    @"32\TXDrawing.dll", @"32\txpdf.dll", @"64\LigaSrv.dll", @"64\MELVILIA.Native.dll", @"64\tx23_css.dll",
			    @"64\tx23_doc.dll", @"64\tx23_dox.dll", @"64\tx23_htm.dll", @"64\tx23_pdf.dll", @"64\tx23_rtf.dll", @"64\tx23_xml.dll",
			    @"64\TXDrawing.dll", @"64\txpdf.dll", @"uk\TextControl.resx");

		AppDomainUtils.DeleteUnusedFolders("Fonts", "Assistant", "consultant");

            // Set only once this process holds the mutex, so the finally block releases it only
            // then; ReleaseMutex throws when the calling thread does not own the mutex.
            Mutex appMutex = null;
            bool wasAcquired = false;
            
            // Filled from the server's setup object; inZvit decides whether the underlying error
            // text is added to the connection-error message.
            bool is1C = false;
            bool inZvit = false;

            if (WinApi.IsOSDeprecated())
            {
                MessageBox.Show("Ви використовуєте застарілу версію операційної системи. Робота програми для таких версій більше не підтримується",
                    "Попередження",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                ExitCode = -1;
                return ExitCode;
            }
            if (IsServerDir())
            {
                MessageBox.Show("Неможливо виконати запуск Станции з каталога Сервера");
                ExitCode = -1;
                return ExitCode;
            }

            if (IsRunEzvit())
            {
                MessageBox.Show("Станція вже запущена. \r\nОдночасно ви можете працювати тільки з одним примірником програми.");
                ExitCode = -1;
                return ExitCode;
            }

            // IsStationRun counts this process too, so true means another station from the same
            // folder tree runs; with no arguments this launch exits with code 0.
            if (IsStationRun() && argv.Length == 0)
                return ExitCode;

			try
			{
				// Shared between station processes by name: opened if another process created it,
				// otherwise created unowned. If both fail, appMutex stays null and the later
				// WaitOne throws, which the s and default modes turn into exit code -1.
				appMutex = Mutex.OpenExisting("zvit9stationupdate");
			}
			catch
			{
				try
				{
					appMutex = new Mutex(false, "zvit9stationupdate");
				}
				catch(Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}

			try
			{
			    StationTo64.CheckAndCopyRegister();

				IStationSetup stationSetup;

                // Done before the UI starts; the result goes to FormSplashNew, and the EINFO
                // arguments can also set it to true.
                bool isKillEzvitInfo = KillEzvitInfo();
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
                
				// Both handlers only show the exception text, so unhandled errors surface as
				// message boxes.
				Application.ThreadException +=new ThreadExceptionEventHandler(Application_ThreadException);
				AppDomain.CurrentDomain.UnhandledException +=new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
				
                /**************************** Підключення до сервера + базовий оснащення  *********************/
                CurrentConfig.LoadConfig(AppConfig.IFacesConfigFile);


				MELVILIAEnvironment.CurrEnvironment["remote_server"] = Config.RemoteServer;
                MELVILIAEnvironment.CurrEnvironment.Provider.OnlyLocal = false;
                //перевіряємо наявність host та iiop
				var cfgServer = Config.RemoteServer.Split(':');
				if (cfgServer.Length>1){
					MELVILIAEnvironment.CurrEnvironment["host"] = cfgServer[0];
					MELVILIAEnvironment.CurrEnvironment["port"] = Convert.ToInt32(cfgServer[1]);
				}
				var tcpRegister = false;
				// Tries Client.Start first and falls back to ConfigServer.RegisterChannel;
				// failures of both are ignored, leaving connection errors to the server calls
				// below.
				try
				{
					Client.Start();
					MELVILIAEnvironment.UseCoreProxy = true;
					tcpRegister = true;
				}
				catch
				{
					//nothing :)
				}
				if (!tcpRegister)
				{
					try
					{
						ConfigServer.RegisterChannel();
						tcpRegister = true;
					}
					catch
					{
						//nothing :)
					}
				}

                stationSetup = MELVILIAEnvironment.GetObject<ZvitStationIntf.IStationSetup>();

                try
                {
                    // A SocketException while reading Is1C ends the run with -1 after stopping the
                    // client; any other exception is swallowed and leaves is1C false.
                    is1C = stationSetup.Is1C;

                }
                catch (Exception ex)
                {
                    if (ex is System.Net.Sockets.SocketException)
                    {
                        MessageBox.Show(String.Format(Properties.Resources.ErrConnectToServer, Config.RemoteServer),
                        "Помилка",
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        try
                        {
                            Client.StopAndClear();
                        }
                        catch
                        {
                        }
                        ExitCode = -1;
                        return ExitCode;
                    }
                }
                // Not guarded like Is1C, so a failure here goes to the outer RetryException or
                // general handler.
                inZvit = stationSetup.InZvit;
				// Sets the private static default icon of Form by reflection, so every form
				// without its own icon shows the 1C or the standard icon (Mono names the field default_icon).
				(typeof(Form).GetField("defaultIcon", BindingFlags.Static | BindingFlags.NonPublic) ?? typeof(Form).GetField("default_icon", BindingFlags.Static | BindingFlags.NonPublic)).SetValue(null, is1C ? Properties.Resources._1CZVIT : Properties.Resources.new_soti);

				StringBuilder sParams = new StringBuilder();

			// crs: quotes argv[2] onward into sParams and runs the Setup splash for the folder in
			// argv[1].
			if (argv.Length>1 && argv[0]==COPY_RUN_SETUP_KEY){
				for(int i=2; i<argv.Length; i++)
				{
					// Any quoted item adds at least two characters, so the space goes only between
					// items, e.g. a and b give "a" "b".
					if(sParams.Length>1)
					{
						sParams.Append(" ");
					}
					sParams.Append("\"");
					sParams.Append(argv[i]);
					sParams.Append("\"");
				}

                if(!is1C && argv.Length>3 && argv[2]==EZVITINFO && argv[3]=="1"){
                    isKillEzvitInfo = true;
                }
					
                if (is1C)
                {
                    Application.Run(new FormSplash(StationHandler.SetupType.Setup, argv[1], sParams.ToString(), is1C));
                }
                else
                {
                    Application.Run(new FormSplashNew(StationHandler.SetupType.Setup, argv[1], sParams.ToString(), is1C, isKillEzvitInfo));
                }
				
			}else if (argv.Length>1 && argv[0]==RUN_COPY_RUN_SETUP_KEY)
			{
				//Копирование в корень и запускаем на исполнение!
				ProcessStartInfo info = new ProcessStartInfo();
				// rcrs: runs station.exe from this assembly's folder with crs and the quoted
				// target folder, waits for it, and on exit code 0 starts the station.exe in the
				// temp folder with rs; no form is shown here.
				StringBuilder args = new StringBuilder();
				args.Append(COPY_RUN_SETUP_KEY);
				args.Append(" ");
				args.Append("\"");
				args.Append(argv[1]);
				args.Append("\"");
				for(int i=2; i<argv.Length; i++)
				{
					if(sParams.Length>1)
					{
						sParams.Append(" ");
					}
					sParams.Append("\"");
					sParams.Append(argv[i]);
					sParams.Append("\"");
				}

				if(sParams.Length>1)
				{
					args.Append(" ");
				}
				args.Append(sParams);

				info.FileName = Path.Combine(Path.GetDirectoryName(typeof(StationGuiProgram).Assembly.Location), StationHandler.EXE);
				info.Arguments = args.ToString();
				info.UseShellExecute = true;

				// runas makes the shell ask for elevation when the target folder is not writable;
				// the verb only applies because UseShellExecute is true.
				if(!StationHandler.CanWriteToDir(argv[1]))
				{
					info.Verb = "runas";
				}

				using (Process prc = Process.Start(info))
				{
					// Blocks until the crs process ends, so the rs launch happens only after it
					// exits with 0.
					prc.WaitForExit();
					if(prc.ExitCode==0)
					{
						//Запуск звітів (без обновлення)
						info = new ProcessStartInfo();
						args = new StringBuilder();
						args.Append(RUN_SETUP_KEY);
						args.Append(" ");
						args.Append("\"");
						args.Append(argv[1]);
						args.Append("\"");
						sParams.Clear(); // built above already; appending again would pass every argument twice
						for(int i=2; i<argv.Length; i++)
						{
							if(sParams.Length>1)
							{
								sParams.Append(" ");
							}
							sParams.Append("\"");
							sParams.Append(argv[i]);
							sParams.Append("\"");
						}

						if(sParams.Length>1)
						{
							args.Append(" ");
						}
						args.Append(sParams);

						// Started from the temp folder and not waited for.
						info.FileName = Path.Combine(StationHandler.GetTempDir(), StationHandler.EXE);
						info.Arguments = args.ToString();
						info.UseShellExecute = true;

						using (Process.Start(info))
						{
						}
					}
				}

				try
				{
					Client.StopAndClear();
				}
				catch (Exception ex)
				{

				}
                
				// Returning inside try still runs the finally block, which stops the client again;
				// the mutex was never taken in this mode, so it is not released.
				return 0;
			}else if (argv.Length>1 && argv[0]==RUN_SETUP_KEY )
			{
				// Копирование в корень и запускаем на исполнение!
				ProcessStartInfo info = new ProcessStartInfo();
				StringBuilder args = new StringBuilder();
				// rs: same relaunch but with s, and on exit code 0 StationHandler.RunEzvit gets
				// the target folder and the quoted parameters.
				args.Append(SETUP_KEY);
				args.Append(" ");
				args.Append("\"");
				args.Append(argv[1]);
				args.Append("\"");
				for(int i=2; i<argv.Length; i++)
				{
					if(sParams.Length>1)
					{
						sParams.Append(" ");
					}
					sParams.Append("\"");
					sParams.Append(argv[i]);
					sParams.Append("\"");
				}

				if(sParams.Length>1)
				{
					args.Append(" ");
				}
				args.Append(sParams);

				info.FileName = Path.Combine(Path.GetDirectoryName(typeof(StationGuiProgram).Assembly.Location), StationHandler.EXE);
				info.Arguments = args.ToString();
				info.UseShellExecute = true;
                
				if(!StationHandler.CanWriteToDir(argv[1]))
				{
					info.Verb = "runas";
				}

				using (Process prc = Process.Start(info))
				{
					prc.WaitForExit();
					if(prc.ExitCode==0)
					{
						StationHandler.RunEzvit(argv[1], sParams.ToString());
					}
				}

				return 0;
			}else if (argv.Length > 1 && argv[0] == SETUP_KEY)
			{
				try
				{
					// Waits with no timeout while another station process holds the mutex; an
					// abandoned-mutex exception or a null mutex ends the run with -1.
					appMutex.WaitOne();
					wasAcquired = true;
				}
				catch
				{
					ExitCode = -1;
					return ExitCode;
				}

				for(int i=2; i<argv.Length; i++)
				{
					if(sParams.Length>1)
					{
						sParams.Append(" ");
					}
					sParams.Append("\"");
					sParams.Append(argv[i]);
					sParams.Append("\"");
				}

                if (!is1C && argv.Length > 3 && argv[2] == EZVITINFO && argv[3] == "1")
                {
                    isKillEzvitInfo = true;
                }
                
                if (is1C)
                {
                    // s runs the splash in Station mode: FormSplash for a 1C server, otherwise
                    // FormSplashNew with the kill flag.
                    Application.Run(new FormSplash(StationHandler.SetupType.Station, argv[1], sParams.ToString(), is1C));
                }
                else
                {
                    Application.Run(new FormSplashNew(StationHandler.SetupType.Station, argv[1], sParams.ToString(), is1C, isKillEzvitInfo));
                }
			}else{
				try
				{
					appMutex.WaitOne();
					wasAcquired = true;
				}
				catch
				{
					ExitCode = -1;
					return ExitCode;
				}

				// Default mode quotes every argument, including the first, and starts the splash
				// in Init mode for this executable's own folder.
				for(int i=0; i<argv.Length; i++)
				{
					if(sParams.Length>1)
					{
						sParams.Append(" ");
					}
					sParams.Append("\"");
					sParams.Append(argv[i]);
					sParams.Append("\"");
				}

                if (is1C)
                {
                    Application.Run(new FormSplash(StationHandler.SetupType.Init, AppDomain.CurrentDomain.BaseDirectory, sParams.ToString(), is1C));
                }
                else
                {
                    Application.Run(new FormSplashNew(StationHandler.SetupType.Init, AppDomain.CurrentDomain.BaseDirectory, sParams.ToString(), is1C, isKillEzvitInfo));
                }
			}
			}catch(RetryException err)
			{
				// Server-connection message, with the root cause text appended only when InZvit
				// was read as true; a socket timeout replaces it with a wrong-connection-string
				// message.
				string retryMessage = string.Format(Properties.Resources.ServerConnError, Config.RemoteServer) + (inZvit ? "\n" + err.GetBaseException().Message : string.Empty);
                var socketEx = err.GetBaseException() as SocketException;
                if (socketEx != null && socketEx.SocketErrorCode == SocketError.TimedOut )
                {
			        retryMessage = String.Format("Неправильно вказана строка підключення до серверу: {0}",
			            Config.RemoteServer);
                }
				MessageBox.Show(retryMessage,
					"Помилка з'єднання",
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
				ExitCode = -1;
			}
			catch(Exception err)
			{
				MessageBox.Show(err.ToString());
				ExitCode = -1;
			}
			finally
			{
				try
				{
					// Runs on every exit path from the try, including its returns; errors from
					// stopping are ignored.
					Client.StopAndClear();
				}
				catch (Exception ex)
				{

				}

                if (wasAcquired)
                {
					appMutex.ReleaseMutex();
                }
			}

			return ExitCode;
		}
		
        /// <summary>
        /// Treats the base folder as a server install when config\global.xml exists there.
        /// </summary>
        private static bool IsServerDir()
        {
            if (File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"config\global.xml")))
            {
                return true;
            }

            return false;
        }

		/// <summary>
		/// Kills at most one process named ezvitInfo whose main module is EZVITINFO.EXE and reports
		/// whether it did; processes whose module cannot be read are skipped.
		/// </summary>
		private static bool KillEzvitInfo()
		{
			bool res = false;
			Process[] processes = Process.GetProcessesByName("ezvitInfo");
			string moduleName = string.Empty;

			foreach (Process prc in processes)
			{
				try
				{
					moduleName = prc.MainModule.ModuleName.ToUpper();
				}
				catch
				{
				}

				if (moduleName == "EZVITINFO.EXE")
				{
					prc.Kill();
					res = true;
					break;
				}
			}

			return res;
		}
	    /// <summary>
	    /// True when more than one process named station runs from this folder, a folder inside it
	    /// or one containing it, counting this process. Paths compare case-insensitively without
	    /// trailing backslashes, e.g. C:\Zvit\ and C:\Zvit\Bin match; unreadable processes are
	    /// skipped.
	    /// </summary>
	    public static bool IsStationRun()
	    {
			bool res = false;
			string exePath = AppDomain.CurrentDomain.BaseDirectory;
			Process[] allProcesses = Process.GetProcessesByName("station");
			int count = 0;
			foreach (Process prc in allProcesses)
			{
				try
				{
					string path = Path.GetDirectoryName(prc.MainModule.FileName);
					if (exePath.TrimEnd('\\').ToUpper().Contains(path.TrimEnd('\\').ToUpper()) ||
					  path.TrimEnd('\\').ToUpper().Contains(exePath.TrimEnd('\\').ToUpper()))
					{
						count++;
					}
				}
				catch
				{
					//nothing :)
				}
			}
			if (count > 1)
			{
				res = true;
			}
			return res;
		}

	    /// <summary>
	    /// True when any ezvit process runs from exactly this folder, compared case-insensitively
	    /// without trailing backslashes; unreadable processes are skipped.
	    /// </summary>
	    public static bool IsRunEzvit()
	    {
			bool res = false;
			string exePath = AppDomain.CurrentDomain.BaseDirectory;
			Process[] allProcesses = Process.GetProcessesByName("ezvit");
			if (allProcesses.Length > 0)
			{
				foreach (Process prc in allProcesses)
				{
					try
					{
						string path = Path.GetDirectoryName(prc.MainModule.FileName);
						if (exePath.TrimEnd('\\').ToUpper() == path.TrimEnd('\\').ToUpper())
						{
							res = true;
						}
					}
					catch
					{
						//nothing :)
					}
				}
			}
			return res;
	    }

		private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			MessageBox.Show(e.ExceptionObject.ToString());
		}

		private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
		{
			MessageBox.Show(e.Exception.ToString());
		}

	}

}
