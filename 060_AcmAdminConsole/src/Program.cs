/*
 * Runs the admin console: Main registers the shared settings services, sets up logging and
 * registry access, parses the command line, then carries out each requested action in a fixed
 * order. Help is answered first and ends the run; after it come backup, wait-and-start, service
 * start, stop and restart, and then the setting options, which pass through ServiceSettings and
 * Operations into the registry accessor held by ConsoleRegistry. The first failing action ends the
 * run with ReturnError, and the actions already done stay done. When no action option is present,
 * the usage text is printed instead.
 */
namespace AcmAdminConsole
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Remoting;
    using System.Text.RegularExpressions;

    using AcmAdminConsole.RegistryAccess;
    using AcmConfig.ApplicationSettings;
    using AcmConfig.RegistryAccess;
    using Telvonex.Log4NetLogger;
    using CA.Core;
    using CA.Core.ApplicationSettings;
    using CA.Core.Diagnostics;
    using CA.Core.Environments;
    using CA.Core.RegistryAccess;
    using WindowsClientApi.Common.IpcRemoteFacades.Acm;

    internal class Program
    {
        #region Constants

        /// <summary>
        /// Main returns these as the process exit code: 0 when every requested action succeeded, -1
        /// on the first failure.
        /// </summary>
        private const int ReturnOk = 0;
        private const int ReturnError = -1;
        /// <summary>
        /// Milliseconds, so 30 seconds: how long waitAndStartProcess waits for the running process
        /// to exit before giving up.
        /// </summary>
        private const int ProcessTimeout = 30000;

        #region Command Constants

        /// <summary>
        /// Any one of the three help aliases prints usage and ends the run before any other option
        /// is looked at.
        /// </summary>
        private const string ShortHelpCommand = "h";
        private const string LongHelpCommand = "help";
        private const string OtherHelpCommand = "?";

        private const string ShortBackupCommand = "b";
        private const string LongBackupCommand = "backup";

        private const string ShortStartCommand = "s";
        private const string LongStartCommand = "start";

        /// <summary>
        /// Stop's short form is "q"; "s" already belongs to start.
        /// </summary>
        private const string ShortStopCommand = "q";
        private const string LongStopCommand = "stop";

        private const string ShortRestartCommand = "r";
        private const string LongRestartCommand = "restart";

        /// <summary>
        /// Main handles these exactly like start, stop and restart, so they drive the same service.
        /// </summary>
        private const string StartDatabaseCommand = "startdatabase";
        private const string StopDatabaseCommand = "stopdatabase";
        private const string RestartDatabaseCommand = "restartdatabase";

        /// <summary>
        /// The options from here on carry a value; GetCommandLineOptions registers each of them
        /// with a trailing "=", and Main reads the value with GetOptionArg.
        /// </summary>
        private const string TelemetryCommand = "telemetry";
        private const string PortCommand = "port";
        private const string ServerFriendlyNameCommand = "name";
        /// <summary>
        /// These three switches take no value and each writes the proxy type; if several are given,
        /// the last one Main handles wins, so giving all three leaves the Internet Options type
        /// stored.
        /// </summary>
        private const string DisableProxyCommand = "disableproxy";
        private const string ManualProxyCommand = "manualproxy";
        private const string InternetOptionProxyCommand = "internetoptionproxy";
        private const string ProxyAddressCommand = "proxyaddress";
        private const string ProxyPortCommand = "proxyport";
        private const string ProxyUsernameCommand = "proxyusername";
        private const string ProxyPasswordCommand = "proxypassword";
        private const string BypassProxyCommand = "bypassproxy";
        private const string BypassProxyAddressesCommand = "bypassproxyaddresses";
        private const string BackupCountCommand = "backupcount";
        private const string BackupDirCommand = "backupdir";

        /// <summary>
        /// Its value has the form "path|argument"; Main splits it on the bar.
        /// </summary>
        private const string WaitAndStartProcess = "waitAndStartProcess";
        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Get the command line options
        /// </summary>
        /// <param name="args">command line arguments</param>
        /// <returns>command line options</returns>
        private static CommandLineOptions GetCommandLineOptions(string[] args)
        {
            // The known options must be set with SetOpts before Parse runs.
            var options = new CommandLineOptions(args);

            // Add the command line options
            options.SetOpts(new string[] { 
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
                    StartDatabaseCommand,
                    StopDatabaseCommand,
                    RestartDatabaseCommand,
                    TelemetryCommand + "=",
                    PortCommand + "=",
                    ServerFriendlyNameCommand + "=",
                    WaitAndStartProcess + "=",
                    DisableProxyCommand,
                    ManualProxyCommand,
                    InternetOptionProxyCommand,
                    ProxyAddressCommand + "=",
                    ProxyPortCommand + "=",
                    ProxyUsernameCommand + "=",
                    ProxyPasswordCommand + "=",
                    BypassProxyCommand + "=",
                    BypassProxyAddressesCommand + "=",
                    BackupCountCommand + "=",
                    BackupDirCommand + "=",
                    });

            // Main catches CommandLineOptionException around this method, prints the message and
            // exits with ReturnError before any action runs.
            options.Parse();

            return options;
        }

        /// <summary>
        /// Show command line usage
        /// </summary>
        private static void Usage()
        {
            // Version information of the running executable; its file name feeds the caption and
            // its LegalCopyright the last line.
            FileVersionInfo fileVersion =
                FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location);

            // Usage_Caption is a format string whose {0} gets the executable name without
            // extension, e.g. "C:\App\Tool.exe" gives "Tool".
            Console.WriteLine(
                string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Properties.Resources.Usage_Caption,
                    Path.GetFileNameWithoutExtension(fileVersion.FileName)));
            Console.WriteLine();

            // Regex.Unescape turns escape sequences kept in the resource text, such as \t or \n,
            // into the real characters before printing.
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Help));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Backup));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Start));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Stop));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Restart));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Port));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_Name));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_UseDisableProxy));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_UseManualProxy));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_UseInternetOptionProxy));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_ProxyAddress));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_ProxyPort));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_BypassProxy));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_ProxyBypassAddresses));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_IncreaseMediaProfile));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_BackupCount));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_BackupDir));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_WebServices));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_SSL));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_MetadataExchange));
            Console.WriteLine(Regex.Unescape(Properties.Resources.Usage_WebServicePort));

            Console.WriteLine();
            Console.WriteLine(fileVersion.LegalCopyright);
        }

        /// <summary>
        /// Prints an error message
        /// </summary>
        /// <param name="message">Message to print</param>
        private static void ErrorMessage(string message)
        {
            // Goes to standard error, so it stays apart from usage text written to standard
            // output.
            Console.Error.WriteLine("Error: " + message);
        }

        /// <summary>
        /// SettingsService.Init runs before any Register call; Main calls this method first because
        /// later code reads these entries back with SettingsService.Get: ILocations here,
        /// IAcmServerIpcInterfaces in Backup and IProductInformation in Service.
        /// </summary>
        private static void RegisterSettings()
        {
            SettingsService.Init();

            // The same product information object is handed to the locations and registered on its
            // own.
            var productInformation = new AcmProductInformation(TelvonexProductType.AcmAdminConsole);
            ILocations locations = new AcmLocations(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<IServerAdminSettings>(new ServerRegistryAccessor(true));
            SettingsService.Register<IAcmServerIpcInterfaces>(new AcmServerIpcInterfaces());
            // The type argument is inferred from the variable's declared type ILocations, which is
            // the key Main later passes to Get.
            SettingsService.Register(locations);
        }

        private static int Main(string[] args)
        {
            RegisterSettings();
            // Only valid after RegisterSettings has registered the locations.
            var locations = SettingsService.Get<ILocations>();

            // Builds the logging configuration from "log4net.config" in the product data path,
            // then points it at the current version's debug log folder and activates it, so
            // logging is live before the exception listeners and every later step.
            var configuration = 
                Log4NetConfigurationTemplate.GetConfigurationTemplate(
                    "log4net.config", TelvonexEnvironment.ProductDataPath);

            configuration
                .Resolve(locations.ServerDebugLogFolderPathCurrentVersion)
                .Activate();
            ExceptionHandler.ActivateExceptionListeners();

            // ConsoleRegistry.Server stays null until Initialize runs, and every Operations setter
            // goes through it, so this must come before any setting option is handled.
            RegistryHelper.Initialize(true);
            ConsoleRegistry.Initialize();

            CommandLineOptions line;

            try
            {
                line = GetCommandLineOptions(args);
            }
            catch (CommandLineOptionException e)
            {
                ErrorMessage(e.Message);
                return ReturnError;
            }

            // Each action branch clears this; it stays true when no action was given, e.g. an
            // empty command line, which then prints usage and still returns ReturnOk.
            bool performUsage = true;

            if (line.IsDefined(ShortHelpCommand) ||
                line.IsDefined(LongHelpCommand) ||
                line.IsDefined(OtherHelpCommand))
            {
                Usage();
                return ReturnOk;
            }

            // Only a RemotingException is turned into an error exit; the short message is followed
            // by the full exception text.
            if (line.IsDefined(LongBackupCommand) || line.IsDefined(ShortBackupCommand))
            {
                performUsage = false;
                try
                {
                    Backup.Execute();
                }
                catch (RemotingException e)
                {
                    ErrorMessage("Backup failed. Could not contact ADM server");
                    ErrorMessage(e.ToString());
                    return ReturnError;
                }
            }

            //// Wait and start a process
            if (line.IsDefined(WaitAndStartProcess))
            {
                // Needs exactly two parts: "C:\App\Tool.exe|-x" gives path "C:\App\Tool.exe" and
                // argument "-x", while "a|b|c" has three parts and is rejected. This branch leaves
                // performUsage unchanged, so with no other action the usage text is printed after
                // the process is started.
                string[] param = line.GetOptionArg(WaitAndStartProcess).Split('|');
                if (param.Length != 2)
                {
                    ErrorMessage("Invalid argument length.");
                    return ReturnError;
                }

                var filePath = param[0];
                var fileName = param[1];

                // Processes are matched by file name without extension, "C:\App\Tool.exe" giving
                // "Tool"; only the first match is waited on.
                var process =
                    Process.GetProcessesByName(Path.GetFileNameWithoutExtension(filePath)).FirstOrDefault();

                // With no such process running, the start goes ahead at once; otherwise it waits
                // up to ProcessTimeout, and if the process is still running, nothing is started
                // and the run ends with an error.
                if (process != null && !process.WaitForExit(ProcessTimeout))
                {
                    ErrorMessage("The process is not ending.");
                    return ReturnError;
                }

                // The second part of the value becomes the command-line arguments of the new
                // process, which starts with a hidden window.
                var processStartInfo =
                    new ProcessStartInfo()
                    {
                        FileName = filePath,
                        Arguments = fileName,
                        WindowStyle = ProcessWindowStyle.Hidden
                    };

                var newProcess = new Process { StartInfo = processStartInfo };
                // Start does not wait for the new process; Main goes straight on to the next
                // option.
                newProcess.Start();
            }

            // Start, stop and restart are checked in this order, so "s" together with "q" first
            // starts the service and then stops it.
            if (line.IsDefined(ShortStartCommand) || line.IsDefined(LongStartCommand) || line.IsDefined(StartDatabaseCommand))
            {
                performUsage = false;
                if (!Service.Start())
                {
                    ErrorMessage("Could not start service.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(ShortStopCommand) || line.IsDefined(LongStopCommand) || line.IsDefined(StopDatabaseCommand))
            {
                performUsage = false;
                if (!Service.Stop())
                {
                    ErrorMessage("Could not stop service.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(ShortRestartCommand) || line.IsDefined(LongRestartCommand) || line.IsDefined(RestartDatabaseCommand))
            {
                performUsage = false;
                // Restart stops the service first and starts it only if the stop succeeded.
                if (!Service.Restart())
                {
                    ErrorMessage("Could not restart service.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(TelemetryCommand))
            {
                performUsage = false;
                // The value is parsed with bool.TryParse, so "true" or "False" pass, while "1" or
                // "yes" fail and end the run.
                if (!ServiceSettings.SetTelemetry(line.GetOptionArg(TelemetryCommand)))
                {
                    ErrorMessage("Could not set Telemetry.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(PortCommand))
            {
                performUsage = false;
                // The value must parse as an int; "abc" fails, and nothing is written.
                if (!ServiceSettings.SetPort(line.GetOptionArg(PortCommand)))
                {
                    ErrorMessage("Could not set port.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(ServerFriendlyNameCommand))
            {
                performUsage = false;
                // SetName always reports success, so this branch cannot fail.
                if (!ServiceSettings.SetName(line.GetOptionArg(ServerFriendlyNameCommand)))
                {
                    ErrorMessage("Could not set name.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(DisableProxyCommand))
            {
                performUsage = false;
                // Operations stores the proxy type as its integer value.
                Operations.SetProxyType(Telvonex.Net.ProxyType.None);
            }

            if (line.IsDefined(ManualProxyCommand))
            {
                performUsage = false;
                Operations.SetProxyType(Telvonex.Net.ProxyType.Manual);
            }

            if (line.IsDefined(InternetOptionProxyCommand))
            {
                performUsage = false;
                Operations.SetProxyType(Telvonex.Net.ProxyType.IE);
            }

            if (line.IsDefined(ProxyAddressCommand))
            {
                performUsage = false;
                // The address is stored as given and this always reports success.
                if (!ServiceSettings.SetProxyAddress(line.GetOptionArg(ProxyAddressCommand)))
                {
                    ErrorMessage("Could not set proxy address.");
                    return ReturnError;
                }
            }

            // Earlier settings stay written when a later one fails: with "port=8080" and
            // "proxyport=x", the port is saved, then the run ends with ReturnError.
            if (line.IsDefined(ProxyPortCommand))
            {
                performUsage = false;
                // An empty value leaves the stored proxy port untouched and still counts as
                // success; a non-numeric value fails.
                if (!ServiceSettings.SetProxyPort(line.GetOptionArg(ProxyPortCommand)))
                {
                    ErrorMessage("Could not set proxy port.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(ProxyUsernameCommand))
            {
                performUsage = false;
                if (!ServiceSettings.SetProxyUsername(line.GetOptionArg(ProxyUsernameCommand)))
                {
                    ErrorMessage("Could not set proxy username.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(ProxyPasswordCommand))
            {
                performUsage = false;
                // The password is handed to the registry setter as given; only the setter decides
                // how it is stored.
                if (!ServiceSettings.SetProxyPassword(line.GetOptionArg(ProxyPasswordCommand)))
                {
                    ErrorMessage("Could not set proxy password.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(BypassProxyCommand))
            {
                performUsage = false;
                // Parsed with bool.TryParse like telemetry; it sets whether local addresses bypass
                // the proxy.
                if (!ServiceSettings.SetBypassProxy(line.GetOptionArg(BypassProxyCommand)))
                {
                    ErrorMessage("Could not set bypass proxy.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(BypassProxyAddressesCommand))
            {
                performUsage = false;
                // The whole value is stored as one string; this always reports success.
                if (!ServiceSettings.SetBypassList(line.GetOptionArg(BypassProxyAddressesCommand)))
                {
                    ErrorMessage("Could not set bypass proxy address list.");
                    return ReturnError;
                }
            }

            if (line.IsDefined(BackupCountCommand))
            {
                performUsage = false;
                // A value that is not an int ends the run with ReturnError and, unlike the
                // branches above, prints no message.
                if (!ServiceSettings.SetBackupCount(line.GetOptionArg(BackupCountCommand)))
                {
                    return ReturnError;
                }
            }

            if (line.IsDefined(BackupDirCommand))
            {
                performUsage = false;
                // SetBackupDir always returns true, so this branch cannot fail.
                if (!ServiceSettings.SetBackupDir(line.GetOptionArg(BackupDirCommand)))
                {
                    return ReturnError;
                }
            }

            // Reached only after every requested action succeeded; usage is shown only when none
            // of the action branches ran.
            if (performUsage)
            {
                Usage();
            }

            return ReturnOk;
        }

        #endregion
    }
}
