/*
 * Command-line entry point that administers the server. It registers the shared settings services,
 * sets up logging and registry access, parses the options, then handles each recognised option in
 * a fixed order. Help prints usage and exits at once. Each failing handler ends the run with
 * ReturnError and leaves earlier changes applied. Service control goes through Service, backups
 * through Backup, and setting changes through ServiceSettings, which parses the text and calls
 * Operations. If no action branch cleared haveCommand, usage is printed at the end.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting;
using System.Text.RegularExpressions;
using AcmConfig.ApplicationSettings;
using WellKnownObjects.IpcInterfaceHelpers.Acm;
using Telvonex.Net;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.RegistryAccess;
using CommandLineOptions = CA.Core.CommandLineOptions;
using AcmAdminConsole.Properties;
using AcmAdminConsole.RegistryAccess;

namespace AcmAdminConsole
{
    internal class Program
    {
        /// <summary>
        /// Process exit codes returned from Main: 0 for success, -1 for failure.
        /// </summary>
        private const int ReturnOk = 0;
        private const int ReturnError = -1;
        /// <summary>
        /// Milliseconds passed to WaitForExit, so waitAndStartProcess waits at most 30 seconds for
        /// the running process to end.
        /// </summary>
        private const int ProcessTimeout = 30000;

        /// <summary>
        /// Option names as matched by CommandLineOptions; help has three aliases, and most actions
        /// have a short and a long form.
        /// </summary>
        private const string ShortHelpCommand = "h";
        private const string LongHelpCommand = "help";
        private const string OtherHelpCommand = "?";

        private const string ShortBackupCommand = "b";
        private const string LongBackupCommand = "backup";

        private const string ShortStartCommand = "s";
        private const string LongStartCommand = "start";

        private const string ShortStopCommand = "q";
        private const string LongStopCommand = "stop";

        private const string ShortRestartCommand = "r";
        private const string LongRestartCommand = "restart";

        private const string PortCommand = "port";
        private const string ServerFriendlyNameCommand = "name";

        private const string DisableProxyCommand = "disableproxy";
        private const string ManualProxyCommand = "manualproxy";
        private const string ProxyAddressCommand = "proxyaddress";
        private const string ProxyPortCommand = "proxyport";
        private const string BypassProxyCommand = "bypassproxy";
        private const string BypassProxyAddressesCommand = "bypassproxyaddresses";

        private const string BackupCountCommand = "backupcount";
        private const string BackupDirCommand = "backupdir";

        private const string WaitAndStartProcess = "waitAndStartProcess";

        /// <summary>
        /// Builds the parser with the full option list and parses at once; Main catches
        /// CommandLineOptionException from this call and exits with ReturnError.
        /// </summary>
        private static CommandLineOptions GetCommandLineOptions(string[] args)
        {
            var options = new CommandLineOptions(args);
            // Entries ending in '=' are the ones whose value Main later reads with GetOptionArg;
            // the bare entries are only tested with IsDefined.
            var opts = new[]
            {
                ShortHelpCommand,
                LongHelpCommand,
                OtherHelpCommand,

                ShortBackupCommand,
                LongBackupCommand,

                ShortStartCommand,
                LongStartCommand,

                ShortStopCommand,
                LongStopCommand,

                ShortRestartCommand,
                LongRestartCommand,

                PortCommand + "=",
                ServerFriendlyNameCommand + "=",
                WaitAndStartProcess + "=",

                DisableProxyCommand,
                ManualProxyCommand,
                ProxyAddressCommand + "=",
                ProxyPortCommand + "=",
                BypassProxyCommand + "=",
                BypassProxyAddressesCommand + "=",

                BackupCountCommand + "=",
                BackupDirCommand + "="
            };
            options.SetOpts(opts);
            options.Parse();
            return options;
        }

        /// <summary>
        /// Prints the help text, with the caption formatted from the running executable's file name
        /// without extension, e.g. AcmAdminConsole for AcmAdminConsole.exe.
        /// </summary>
        private static void Usage()
        {
            var info = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, Resources.Usage_Caption, Path.GetFileNameWithoutExtension(info.FileName)));
            Console.WriteLine();
            // Regex.Unescape makes escape sequences in the resource text, such as \t or \n, print
            // as real tabs and line breaks.
            Console.WriteLine(Regex.Unescape(Resources.Usage_Help));
            Console.WriteLine(Regex.Unescape(Resources.Usage_Backup));
            Console.WriteLine(Regex.Unescape(Resources.Usage_Start));
            Console.WriteLine(Regex.Unescape(Resources.Usage_Stop));
            Console.WriteLine(Regex.Unescape(Resources.Usage_Restart));
            Console.WriteLine(Regex.Unescape(Resources.Usage_Port));
            Console.WriteLine(Regex.Unescape(Resources.Usage_Name));
            Console.WriteLine(Regex.Unescape(Resources.Usage_UseDisableProxy));
            Console.WriteLine(Regex.Unescape(Resources.Usage_UseManualProxy));
            Console.WriteLine(Regex.Unescape(Resources.Usage_ProxyAddress));
            Console.WriteLine(Regex.Unescape(Resources.Usage_ProxyPort));
            Console.WriteLine(Regex.Unescape(Resources.Usage_BypassProxy));
            Console.WriteLine(Regex.Unescape(Resources.Usage_ProxyBypassAddresses));
            Console.WriteLine(Regex.Unescape(Resources.Usage_IncreaseMediaProfile));
            Console.WriteLine(Regex.Unescape(Resources.Usage_BackupCount));
            Console.WriteLine(Regex.Unescape(Resources.Usage_BackupDir));
            Console.WriteLine(Regex.Unescape(Resources.Usage_WebServices));
            Console.WriteLine(Regex.Unescape(Resources.Usage_SSL));
            Console.WriteLine(Regex.Unescape(Resources.Usage_MetadataExchange));
            Console.WriteLine(Regex.Unescape(Resources.Usage_WebServicePort));
            Console.WriteLine();
            Console.WriteLine(info.LegalCopyright);
        }

        private static void ErrorMessage(string message)
        {
            // Errors go to standard error with an 'Error: ' prefix, apart from the usage text on
            // standard output.
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Must run before any SettingsService.Get call: Main reads ILocations right after it,
        /// Backup reads IAcmServerIpcInterfaces and Service reads IProductInformation from these
        /// registrations.
        /// </summary>
        private static void RegisterSettings()
        {
            SettingsService.Init();
            var productInformation = new AcmProductInformation();
            var locations = new AcmLocations(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<IServerAdminSettings>(new AcmConfig.RegistryAccess.ServerRegistryAccessor(true));
            SettingsService.Register<IAcmServerIpcInterfaces>(new AcmServerIpcInterfaces());
            SettingsService.Register<ILocations>(locations);
        }

        private static int Main(string[] args)
        {
            // Settings come first because the logging setup below needs ILocations for the debug
            // log folder.
            RegisterSettings();
            var locations = SettingsService.Get<ILocations>();
            var configurationProvider = Telvonex.Log4NetLogger.Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config", TelvonexEnvironment.ProductDataPath).Resolve(locations.ServerDebugLogFolderPathCurrentVersion);
            configurationProvider.Activate();
            ExceptionHandler.ActivateExceptionListeners();
             
            // RegistryHelper is initialised before ConsoleRegistry creates the accessor that
            // Operations writes through.
            RegistryHelper.Initialize(true);
            ConsoleRegistry.Initialize();

            CommandLineOptions options;
            try
            {
                options = GetCommandLineOptions(args);
            }
            catch (CommandLineOptionException ex)
            {
                ErrorMessage(ex.Message);
                return ReturnError;
            }

            // Starts true and is cleared by each action branch that sets it false below; if it is
            // still true at the end, usage is printed.
            var haveCommand = true;

            // Help wins over everything: if help and port are both given, only usage is printed
            // and nothing is changed.
            if (options.IsDefined(ShortHelpCommand) || options.IsDefined(LongHelpCommand) || options.IsDefined(OtherHelpCommand))
            {
                Usage();
                return ReturnOk;
            }

            // A RemotingException from the remote call ends the run with ReturnError; a null proxy
            // is reported inside Backup.Execute, and the run goes on to the next option.
            if (options.IsDefined(LongBackupCommand) || options.IsDefined(ShortBackupCommand))
            {
                haveCommand = false;

                try
                {
                    Backup.Execute();
                }
                catch (RemotingException ex)
                {
                    ErrorMessage("Backup failed. Could not contact ACM server");
                    ErrorMessage(ex.ToString());
                    return ReturnError;
                }
            }

            if (options.IsDefined(WaitAndStartProcess))
            {
                // The value must hold exactly one '|' between the executable path and its
                // arguments. For example, C:\Tools\App.exe|-x gives path C:\Tools\App.exe and
                // arguments -x. App.exe| is valid with empty arguments, while a value with no '|'
                // or with several fails.
                var parts = options.GetOptionArg(WaitAndStartProcess).Split('|');
                if (parts.Length != 2)
                {
                    ErrorMessage("Invalid argument length.");
                    return -1;
                }

                var fullPath = parts[0];
                var arguments = parts[1];

                // Only the first running process whose name matches the file name without
                // extension is waited for; if none is running, the new process starts at once.
                var waitProcess = Process.GetProcessesByName(Path.GetFileNameWithoutExtension(fullPath)).FirstOrDefault();
                // WaitForExit returns false after ProcessTimeout if the process is still alive,
                // and the run then ends without starting anything.
                if ((waitProcess != null) && !waitProcess.WaitForExit(ProcessTimeout))
                {
                    ErrorMessage("The process is not ending.");
                    return -1;
                }

                var processInfo = new ProcessStartInfo { FileName = fullPath, Arguments = arguments, WindowStyle = ProcessWindowStyle.Hidden };
                var process = new Process { StartInfo = processInfo };
                process.Start();
            }

            // Handlers run in code order, not command-line order: giving both stop and start runs
            // start first and then stop, which leaves the service stopped.
            if (options.IsDefined(ShortStartCommand) || options.IsDefined(LongStartCommand))
            {
                haveCommand = false;
                if (!Service.Start())
                {
                    ErrorMessage("Could not start service.");
                    return ReturnError;
                }
            }

            if (options.IsDefined(ShortStopCommand) || options.IsDefined(LongStopCommand))
            {
                haveCommand = false;
                if (!Service.Stop())
                {
                    ErrorMessage("Could not stop service.");
                    return ReturnError;
                }
            }

            // Restart stops and then starts; if stopping fails, no start is attempted.
            if (options.IsDefined(ShortRestartCommand) || options.IsDefined(LongRestartCommand))
            {
                haveCommand = false;
                if (!Service.Restart())
                {
                    ErrorMessage("Could not restart service.");
                    return ReturnError;
                }
            }

            if (options.IsDefined(PortCommand))
            {
                haveCommand = false;
                // SetPort returns false for text that isn't a number, such as 'abc', which ends
                // the run before any later option is applied.
                if (!ServiceSettings.SetPort(options.GetOptionArg(PortCommand)))
                {
                    ErrorMessage("Could not set port.");
                    return ReturnError;
                }
            }

            if (options.IsDefined(ServerFriendlyNameCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetName(options.GetOptionArg(ServerFriendlyNameCommand)))
                {
                    ErrorMessage("Could not set name.");
                    return ReturnError;
                }
            }

            // If disableproxy and manualproxy are both given, the manual setting stays, because it
            // is written second.
            if (options.IsDefined(DisableProxyCommand))
            {
                haveCommand = false;
                Operations.SetProxyType(ProxyType.DontUseProxyServer);
            }

            if (options.IsDefined(ManualProxyCommand))
            {
                haveCommand = false;
                Operations.SetProxyType(ProxyType.UseManualProxyServer);
            }

            if (options.IsDefined(ProxyAddressCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetProxyAddress(options.GetOptionArg(ProxyAddressCommand)))
                {
                    ErrorMessage("Could not set proxy address.");
                    return ReturnError;
                }
            }

            // An empty proxyport value succeeds and leaves the stored port unchanged.
            if (options.IsDefined(ProxyPortCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetProxyPort(options.GetOptionArg(ProxyPortCommand)))
                {
                    ErrorMessage("Could not set proxy port.");
                    return ReturnError;
                }
            }

            // The value must parse as a bool, so 'true' or 'False' work and '1' fails.
            if (options.IsDefined(BypassProxyCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetBypassProxy(options.GetOptionArg(BypassProxyCommand)))
                {
                    ErrorMessage("Could not set bypass proxy.");
                    return ReturnError;
                }
            }

            if (options.IsDefined(BypassProxyAddressesCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetBypassList(options.GetOptionArg(BypassProxyAddressesCommand)))
                {
                    ErrorMessage("Could not set bypass proxy address list.");
                    return ReturnError;
                }
            }

            // A bad backup count or directory ends the run with ReturnError but prints no message.
            if (options.IsDefined(BackupCountCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetBackupCount(options.GetOptionArg(BackupCountCommand)))
                    return ReturnError;
            }

            if (options.IsDefined(BackupDirCommand))
            {
                haveCommand = false;
                if (!ServiceSettings.SetBackupDir(options.GetOptionArg(BackupDirCommand)))
                    return ReturnError;
            }

            // if no command was given, show the usage
            if (haveCommand)
            {
                Usage();
            }

            return ReturnOk;
        }

    }
}
