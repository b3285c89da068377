/*
 * Runs the administration console: it registers product settings, builds the dependency container,
 * configures logging and the registry accessor, then parses the command line and acts on each
 * recognised option in a fixed order. Help short-circuits everything else; otherwise backup,
 * process restart, service control and setting changes run one after another, and the first
 * failing step returns -1 while steps already done stay done. If no action option was given, the
 * usage text is printed and the exit code is 0.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using AcsAdminConsole.Properties;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.RegistryAccess;
using AcsConfig;
using AcsConfig.ApplicationSettings;
using AcsConfig.RegistryAccess;
using Telvonex.Core.Logging;

namespace AcsAdminConsole
{
	class Program
	{
		/// <summary>
		/// Process exit codes returned from Main: 0 on success or help, -1 on the first failure.
		/// </summary>
		const int ReturnOk    =  0;
		const int ReturnError = -1;

		/// <summary>
		/// Milliseconds that the waitAndStartProcess option waits for a running copy of the target
		/// program to exit.
		/// </summary>
		const int ProcessTimeout = 30000;

		const string ShortHelpCommand    = "h";
		const string LongHelpCommand     = "help";
		const string OtherHelpCommand    = "?";
		const string ShortBackupCommand  = "b";
		const string LongBackupCommand   = "backup";
		const string ShortStartCommand   = "s";
		const string LongStartCommand    = "start";
		const string ShortStopCommand    = "q";
		const string LongStopCommand     = "stop";
		const string ShortRestartCommand = "r";
		const string LongRestartCommand  = "restart";
		const string PortCommand         = "port";

		const string ServerFriendlyNameCommand = "name";

		const string DisableProxyCommand = "disableproxy";

		const string InternetOptionCommand = "internetoptionproxy";

		const string ManualProxyCommand = "manualproxy";

		const string ProxyAddressCommand = "proxyaddress";

		const string ProxyPortCommand = "proxyport";

		const string BypassProxyCommand = "bypassproxy";

		const string BypassProxyAddressesCommand = "bypassproxyaddresses";

		const string BackupCountCommand = "backupcount";

		const string BackupDirCommand = "backupdir";

		const string UseWebServicesCommand = "usewebservices";

		const string UseSslCommand = "usessl";

		const string UseMetadataExchangeCommand = "usemetadataexchange";

		const string WebServicePortCommand = "webserviceport";

		const string WaitAndStartProcess = "waitAndStartProcess";

		const string DeploymentAgentProxyCommand = "deploymentagentproxy";

		/// <summary>
		/// Assigned once in Main and used there to resolve the settings service.
		/// </summary>
		static IContainer container = null;

		/// <summary>
		/// Builds the parser over args and restricts it to the listed option names; Parse can throw
		/// CommandLineOptionException, which Main catches and reports.
		/// </summary>
		static CommandLineOptions GetCommandLineOptions(string[] args)
		{
			var    commandLineOptions = new CommandLineOptions(args);
			// Entries with a trailing '=' are the options whose value Main reads with
			// GetOptionArg; the bare entries are flags that Main only tests with IsDefined.
			string[] permittedArgs = {   ShortHelpCommand,    LongHelpCommand,    OtherHelpCommand,
			                             ShortBackupCommand,  LongBackupCommand,
			                             ShortStartCommand,   LongStartCommand,
			                             ShortStopCommand,    LongStopCommand,
			                             ShortRestartCommand, LongRestartCommand,
										 PortCommand + "=",
										 ServerFriendlyNameCommand + "=",
										 WaitAndStartProcess + "=",
										 DisableProxyCommand,
										 ManualProxyCommand,
										 InternetOptionCommand,
										 ProxyAddressCommand + "=",
										 ProxyPortCommand + "=",
			                             BypassProxyCommand + "=",
			                             BypassProxyAddressesCommand + "=",
			                             BackupCountCommand + "=",
			                             BackupDirCommand + "=",
			                             UseWebServicesCommand + "=",
			                             UseSslCommand + "=",
			                             UseMetadataExchangeCommand + "=",
			                             WebServicePortCommand + "=",
			                             DeploymentAgentProxyCommand + "="};

			commandLineOptions.SetOpts(permittedArgs);
			commandLineOptions.Parse();

			return commandLineOptions;
		}

		static void Usage()
		{
			// The program name in the caption comes from the executable's file name, so renaming
			// the executable changes the text shown.
			var    versionInfo  = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);
			string programName  = Path.GetFileNameWithoutExtension(versionInfo.FileName);
			string usageCaption = string.Format(CultureInfo.CurrentCulture, Resources.Usage_Caption, programName);

			Console.WriteLine(usageCaption);
			Console.WriteLine();

			string helpMessage = Resources.Usage_Help;
			string backupMessage = Resources.Usage_Backup;
			string startMessage = Resources.Usage_Start;
			string stopMessage = Resources.Usage_Stop;
			string restartMessage = Resources.Usage_Restart;
			string portMessage = Resources.Usage_Port;
			string nameMessage = Resources.Usage_Name;
			string useDisableProxy = Resources.Usage_UseDisableProxy;
			string useManualProxy = Resources.Usage_UseManualProxy;
			string proxyAddress = Resources.Usage_ProxyAddress;
			string proxyPort = Resources.Usage_ProxyPort;
			string useInternetOptionProxy = Resources.Usage_UseInternetOptionProxy;
			string bypassProxy = Resources.Usage_BypassProxy;
			string proxyBypassAddresses = Resources.Usage_ProxyBypassAddresses;
			string increaseMediaProfile = Resources.Usage_IncreaseMediaProfile;
			string backupCount = Resources.Usage_BackupCount;
			string backupDir = Resources.Usage_BackupDir;
			string webServices = Resources.Usage_WebServices;
			string ssl = Resources.Usage_SSL;
			string metadataExchange = Resources.Usage_MetadataExchange;
			string webServicePort = Resources.Usage_WebServicePort;
			string deploymentAgentProxy = Resources.Usage_DeploymentAgentProxy;


			// Regex.Unescape turns escape sequences written in the resource strings, such as \n or
			// \t, into the actual characters before printing.
			Console.WriteLine(Regex.Unescape(helpMessage));
			Console.WriteLine(Regex.Unescape(backupMessage));
			Console.WriteLine(Regex.Unescape(startMessage));
			Console.WriteLine(Regex.Unescape(stopMessage));
			Console.WriteLine(Regex.Unescape(restartMessage));
			Console.WriteLine(Regex.Unescape(portMessage));
			Console.WriteLine(Regex.Unescape(nameMessage));
			Console.WriteLine(Regex.Unescape(useDisableProxy));
			Console.WriteLine(Regex.Unescape(useManualProxy));
			Console.WriteLine(Regex.Unescape(proxyAddress));
			Console.WriteLine(Regex.Unescape(proxyPort));
			Console.WriteLine(Regex.Unescape(useInternetOptionProxy));
			Console.WriteLine(Regex.Unescape(bypassProxy));
			Console.WriteLine(Regex.Unescape(proxyBypassAddresses));
			Console.WriteLine(Regex.Unescape(increaseMediaProfile));
			Console.WriteLine(Regex.Unescape(backupCount));
			Console.WriteLine(Regex.Unescape(backupDir));
			Console.WriteLine(Regex.Unescape(webServices));
			Console.WriteLine(Regex.Unescape(ssl));
			Console.WriteLine(Regex.Unescape(metadataExchange));
			Console.WriteLine(Regex.Unescape(webServicePort));
			Console.WriteLine(Regex.Unescape(deploymentAgentProxy));
			Console.WriteLine();
			Console.WriteLine(versionInfo.LegalCopyright);
		}

		/// <summary>
		/// Reports a failure in two places: as a warning in the log and as an "Error: " line on
		/// standard error.
		/// </summary>
		static void ErrorMessage(string message)
		{
			Log.Warn(message);
			Console.Error.WriteLine($"Error: {message}");
		}

		/// <summary>
		/// Registers the product information, server settings accessor, file locations and IPC
		/// interfaces in SettingsService; the locations object is derived from the product
		/// information, and Main and ConsoleRegistry.Initialize read these entries back later.
		/// </summary>
		static void RegisterSettings()
		{
			SettingsService.Init();

			var serverProductInformation = new AcsProductInformation(TelvonexProductType.ACS);
			ILocations serverLocations   = AcsLocationsSelector.GetAcsLocationsType(serverProductInformation);

			SettingsService.Register<IProductInformation>(serverProductInformation);
			SettingsService.Register<IServerAdminSettings>(new ServerRegistryAccessor(serverProductInformation, true));
			SettingsService.Register(serverLocations);
			SettingsService.Register<WindowsClientApi.Common.IpcRemoteFacades.Acs.IAcsServerIpcInterfaces>(new WindowsClientApi.Common.IpcRemoteFacades.Acs.AcsServerIpcInterfaces());
		}

		static int Main(string[] args)
		{

			// Must come first: the locations lookup below and ConsoleRegistry.Initialize both read
			// entries registered here.
			RegisterSettings();
			RegistryHelper.Initialize(true);
			var     locations = SettingsService.Get<ILocations>();
			
			container = InitializeDependencyInjection();
			// Resolved before any option is parsed, so the container is built even for a help
			// request.
			var serviceSettingsService = container.Resolve<IServiceSettingsService>();
			
			LoggingConfigurator.SetupExceptionDecoratorFunc();
			// Activates log4net from the log4net.config template in the product data path,
			// resolved against the current version's server debug log folder.
			Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath)
				.Resolve(locations.ServerDebugLogFolderPathCurrentVersion)
				.Activate();
			
			// Creates the registry accessor that every OperationsService registry setter writes
			// through; no setting can be changed before this call.
			RegistryAccess.ConsoleRegistry.Initialize();

			CommandLineOptions commandLineOptions;

			try
			{
				commandLineOptions = GetCommandLineOptions(args);
			}
			catch (CommandLineOptionException e)
			{
				ErrorMessage(e.Message);
				return ReturnError;
			}

			// Cleared by every action option except waitAndStartProcess; if it is still true at
			// the end, the usage text is printed.
			bool showHelp = true;

			// Help wins over all other options: with h plus port=80, for example, only the usage
			// text is printed and nothing is changed.
			if (commandLineOptions.IsDefined(ShortHelpCommand)
			 || commandLineOptions.IsDefined(LongHelpCommand)
			 || commandLineOptions.IsDefined(OtherHelpCommand))
			{
				Usage();
				return ReturnOk;
			}

			if (commandLineOptions.IsDefined(ShortBackupCommand) || commandLineOptions.IsDefined(LongBackupCommand))
			{
				showHelp = false;

				try
				{
					// Only a RemotingException is turned into an error exit; other exceptions from
					// the backup call are not caught here.
					IpcOperations.Backup();
				}
				catch (System.Runtime.Remoting.RemotingException e)
				{
					ErrorMessage("Backup failed. Could not contact ACS server. " + e.Message);
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(WaitAndStartProcess))
			{
				// The value holds the program path and its arguments separated by '|', e.g.
				// C:\Tools\app.exe|/quiet gives path C:\Tools\app.exe and arguments /quiet; a
				// value with no '|' or with more than one splits into a count other than 2 and
				// fails.
				var optionArgument = commandLineOptions.GetOptionArg(WaitAndStartProcess).Split('|');

				if (optionArgument.Length != 2)
				{
					ErrorMessage("Invalid argument length.");
					return ReturnError;
				}

				string pathToApplication = optionArgument[0];
				string arguments         = optionArgument[1];

				// Processes are matched by file name without extension, so app.exe is looked up as
				// app, and only the first match is waited for.
				var acsAppProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(pathToApplication)).FirstOrDefault();

				if (acsAppProcess != null)
				{
					// WaitForExit returns false when the process is still running after
					// ProcessTimeout, 30 seconds.
					var acsProcessIsEnding = acsAppProcess.WaitForExit(ProcessTimeout);

					if (!acsProcessIsEnding)
					{
						ErrorMessage("The process is not ending.");
						return ReturnError;
					}
				}
				
				// The target is started with a hidden window, and this branch neither waits for it
				// nor checks its exit.
				var startInfo = new ProcessStartInfo
				{
					FileName    = pathToApplication,
					Arguments   = arguments,
					WindowStyle = ProcessWindowStyle.Hidden
				};

				var newAcsAppProcess = new Process { StartInfo = startInfo };

				newAcsAppProcess.Start();
			}

			// Start, stop and restart are tested separately, so giving more than one runs them in
			// that order, e.g. s and q together start and then stop the service.
			if (commandLineOptions.IsDefined(ShortStartCommand) || commandLineOptions.IsDefined(LongStartCommand))
			{
				showHelp = false;

				if (!Service.Start())
				{
					ErrorMessage("Could not start service.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(ShortStopCommand) || commandLineOptions.IsDefined(LongStopCommand))
			{
				showHelp = false;

				if (!Service.Stop())
				{
					ErrorMessage("Could not stop service.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(ShortRestartCommand) || commandLineOptions.IsDefined(LongRestartCommand))
			{
				showHelp = false;

				// Runs after any start and stop above; Restart itself stops, waits for the stopped
				// state and starts again.
				if (!Service.Restart())
				{
					ErrorMessage("Could not restart service.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(PortCommand))
			{
				showHelp = false;

				// The value after port= is parsed as an integer by SetPort; non-numeric text makes
				// it return false.
				if (!serviceSettingsService.SetPort(commandLineOptions.GetOptionArg(PortCommand)))
				{
					ErrorMessage("Could not set port.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(ServerFriendlyNameCommand))
			{
				showHelp = false;

				if (!serviceSettingsService.SetName(commandLineOptions.GetOptionArg(ServerFriendlyNameCommand)))
				{
					ErrorMessage("Could not set name.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(DisableProxyCommand))
			{
				showHelp = false;
                

				// The three proxy mode flags are applied in the order none, manual, IE, each
				// passing its ProxyType to the same setter.
				if (!serviceSettingsService.SetProxyType(Telvonex.Net.ProxyType.None))
				{
					ErrorMessage("Could not disable Proxy.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(ManualProxyCommand))
			{
				showHelp = false;

				if (!serviceSettingsService.SetProxyType(Telvonex.Net.ProxyType.Manual))
				{
					ErrorMessage("Could not set manual proxy to ProxyType.Manual");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(InternetOptionCommand))
			{
				showHelp = false;

				if (!serviceSettingsService.SetProxyType(Telvonex.Net.ProxyType.IE))
				{
					ErrorMessage("Could not set manual proxy to ProxyType.IE");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(ProxyAddressCommand))
			{
				showHelp = false;

				// The address text is stored as given, without any format check.
				if (!serviceSettingsService.SetProxyAddress(commandLineOptions.GetOptionArg(ProxyAddressCommand)))
				{
					ErrorMessage("Could not set proxy address.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(ProxyPortCommand))
			{
				showHelp = false;
                
				if (!serviceSettingsService.SetProxyPort(commandLineOptions.GetOptionArg(ProxyPortCommand)))
				{
					ErrorMessage("Could not set proxy port.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(DeploymentAgentProxyCommand))
			{
				showHelp = false;

				string proxyConfiguration = commandLineOptions.GetOptionArg(DeploymentAgentProxyCommand);
				
				// A failure here is reported but does not end the run: later options are still
				// applied and the exit code can still be 0.
				if (!serviceSettingsService.SetDeploymentAgentProxy(proxyConfiguration))
				{
					Log.Warn("Could not set Deployment Agent proxy settings.");
					ErrorMessage("Could not set Deployment Agent proxy settings.");
				}
			}

			if (commandLineOptions.IsDefined(BypassProxyCommand))
			{
				showHelp = false;

				if (!serviceSettingsService.SetBypassProxy(commandLineOptions.GetOptionArg(BypassProxyCommand)))
				{
					ErrorMessage("Could not set bypass proxy.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(BypassProxyAddressesCommand))
			{
				showHelp = false;

				if (!serviceSettingsService.SetBypassList(commandLineOptions.GetOptionArg(BypassProxyAddressesCommand)))
				{
					ErrorMessage("Could not set bypass proxy address list.");
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(BackupCountCommand))
			{
				showHelp = false;
				// A false result ends the run with -1 without an error message; for the backup
				// count that happens when the value is not an integer.
				if (!serviceSettingsService.SetBackupCount(commandLineOptions.GetOptionArg(BackupCountCommand)))
				{
					return ReturnError;
				}
			}

			if (commandLineOptions.IsDefined(BackupDirCommand))
			{
				showHelp = false;
				if (!serviceSettingsService.SetBackupDir(commandLineOptions.GetOptionArg(BackupDirCommand)))
				{
					return ReturnError;
				}
			}
			
			if (commandLineOptions.IsDefined(UseWebServicesCommand))
			{
				showHelp = false;
				if (!serviceSettingsService.SetUseWebServices(commandLineOptions.GetOptionArg(UseWebServicesCommand)))
				{
					ErrorMessage("Could not set use web services.");
					return ReturnError;
				}
			}
			
			if (commandLineOptions.IsDefined(UseSslCommand))
			{
				showHelp = false;
				if (!serviceSettingsService.SetUseSsl(commandLineOptions.GetOptionArg(UseSslCommand)))
				{
					ErrorMessage("Could not set use ssl.");
					return ReturnError;
				}
			}
			
			if (commandLineOptions.IsDefined(UseMetadataExchangeCommand))
			{
				showHelp = false;
				if (!serviceSettingsService.SetUseMetadataExchange(commandLineOptions.GetOptionArg(UseMetadataExchangeCommand)))
				{
					ErrorMessage("Could not set use meta exchange");
					return ReturnError;
				}
			}
			
			if (commandLineOptions.IsDefined(WebServicePortCommand))
			{
				showHelp = false;
				if (!serviceSettingsService.SetWebServicePort(commandLineOptions.GetOptionArg(WebServicePortCommand)))
				{
					ErrorMessage("Could not set web service port.");
					return ReturnError;
				}
			}
			
			// Reached only when no option failed; prints usage when no action option was found,
			// e.g. when args is empty.
			if (showHelp)
			{
				Usage();
			}

			return ReturnOk;
		}

		static IContainer InitializeDependencyInjection()
		{
			Log.Info("Initializing AutoFac.");
			var builder = new ContainerBuilder();
			// The open generic IStoppablePartialResult<> is left out of the type scan below.
			builder.ExcludedTypes(typeof(CA.Core.Threading.IStoppablePartialResult<>));
			// Types are registered by scanning the assemblies with these names rather than one by
			// one.
			builder.RegisterAllTypesInAssemblies("CA.Core", "AcsConfig", "AcsAdminConsole");
			return builder.Build();
		}
	}
}
