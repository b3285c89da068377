/*
 * Command-line tool that starts, stops or restarts the server and database Windows services,
 * changes stored server settings, and can request a certificate authority reset. Main registers
 * settings, builds the dependency container, configures logging and initializes ConsoleRegistry
 * before parsing any option, because the later steps resolve from these. Options are handled in a
 * fixed order in Main, not in the order typed, and several may be combined. The first failure
 * returns -1 and skips every later step. Help short-circuits everything, and when no action option
 * is given the usage text is printed.
 */
namespace AcsServiceControlConsole;

using System;
using System.Globalization;
using System.IO;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using AcsConfig.ApplicationSettings;
using AcsServiceControlConsole.Private;
using Telvonex.DependencyInjection;
using Telvonex.Log4NetLogger;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.FeatureToggling;
using CA.Core.FileSystem;
using CA.Core.OS;
using CA.Core.RegistryAccess;
using CA.Core.ServerProcess;
using AcsServiceControlConsole.Properties;
using static CA.Core.TelvonexProductType;

using AcsConfigRegistryAccess = AcsConfig.RegistryAccess;
using Telvonex.Core.Logging;

sealed class Program
{
    /// <summary>
    /// Exit codes returned by Main: 0 on success or after printing usage, -1 when any step fails.
    /// </summary>
    private const int ReturnOk = 0;
    private const int ReturnError = -1;

    /// <summary>
    /// Short and long spellings are both registered and both checked in Main, so "h", "help" and
    /// "?" behave alike.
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
    private const string ReverseProxyPortCommand = "reverseproxyport";
    private const string ReverseProxyPortInternalCommand = "reverseproxyportinternal";
    private const string ServerFriendlyNameCommand = "name";

    private const string BackupCountCommand = "backupcount";
    private const string BackupDirCommand = "backupdir";

    private const string RebootRequiredCommand = "rebootrequired";

    private const string IsFirewallConfiguredCommand = "isfirewallconfigured";

    private const string StartDatabaseCommand = "startdatabase";
    private const string StopDatabaseCommand = "stopdatabase";
    private const string RestartDatabaseCommand = "restartdatabase";
    private const string ResetCertificateAuthorityCommand = "resetcertificateauthority";

    /// <summary>
    /// Parsed once when the type is initialized and reused by Usage, which fills it with the
    /// executable's name.
    /// </summary>
    private static readonly CompositeFormat UsageCaptionFormat = CompositeFormat.Parse(Resources.Usage_Caption);

    /// <summary>
    /// Set by InitializeDependencyInjection in Main. Usage resolves from it, so Usage must not run
    /// before that.
    /// </summary>
    private static IContainer container;

    private static CommandLineOptions GetCommandLineOptions(string[] args)
    {
        var options = new CommandLineOptions(args);
        // A trailing "=" marks the options whose value Main later reads with GetOptionArg. Names
        // without it are plain flags.
        options.SetOpts(
           [
            ShortHelpCommand, LongHelpCommand, OtherHelpCommand,
            ShortBackupCommand, LongBackupCommand,
            ShortStartCommand, LongStartCommand,
            ShortStopCommand, LongStopCommand,
            ShortRestartCommand, LongRestartCommand,
            PortCommand + "=",
            ReverseProxyPortCommand + "=",
            ReverseProxyPortInternalCommand + "=",
            ServerFriendlyNameCommand + "=",
            BackupCountCommand + "=",
            BackupDirCommand + "=",
            RebootRequiredCommand + "=",
            IsFirewallConfiguredCommand + "=",  //bool
            StartDatabaseCommand,
            StopDatabaseCommand,
            RestartDatabaseCommand,
            ResetCertificateAuthorityCommand
           ]);

        // Parse may throw CommandLineOptionException, which Main reports and turns into
        // ReturnError.
        options.Parse();
        return options;
    }

    private static void Usage()
    {
        var executablePath = Environment.ProcessPath;
        if (!container.Resolve<IFileVersionUtilities>().TryGetInfoForFile(executablePath, out var fileVersionInfo))
        {
            ErrorMessage($"Failed to retrieve the file version information for '{executablePath}'.");
        }

        Console.WriteLine(string.Format(CultureInfo.CurrentCulture, UsageCaptionFormat, Path.GetFileNameWithoutExtension(fileVersionInfo?.FileName ?? string.Empty)));
        Console.WriteLine();

        // Regex.Unescape turns escape sequences in the resource text, such as \t or \n, into real
        // characters before printing.
        Console.WriteLine(Regex.Unescape(Resources.Usage_Help));
        Console.WriteLine(Regex.Unescape(Resources.Usage_Backup));
        Console.WriteLine(Regex.Unescape(Resources.Usage_Start));
        Console.WriteLine(Regex.Unescape(Resources.Usage_Stop));
        Console.WriteLine(Regex.Unescape(Resources.Usage_Restart));
        Console.WriteLine(Regex.Unescape(Resources.Usage_Port));
        Console.WriteLine(Regex.Unescape(Resources.Usage_Name));
        Console.WriteLine(Regex.Unescape(Resources.Usage_IncreaseMediaProfile));
        Console.WriteLine(Regex.Unescape(Resources.Usage_BackupCount));
        Console.WriteLine(Regex.Unescape(Resources.Usage_BackupDir));
        Console.WriteLine(Regex.Unescape(Resources.Usage_IsFirewallConfigured));
        Console.WriteLine();

        Console.WriteLine(fileVersionInfo?.LegalCopyright ?? string.Empty);
    }

    private static void ErrorMessage(string message)
    {
        // Errors go both to the log as warnings and to standard error with an "Error: " prefix.
        Log.Warn(message);
        Console.Error.WriteLine("Error: " + message);
    }

    private static void RegisterSettings(IProductInformation productInformation, IDatabaseInformation databaseInformation)
    {
        // SettingsService is initialized before anything is registered. The container's ILocations
        // provider and the later SettingsService.Get call in Main read these registrations.
        SettingsService.Init();

        // The locations object is chosen from the product information. It is registered under its
        // own type and also handed to the server default values.
        var locations = AcsLocationsSelector.GetAcsLocationsType(productInformation);
        SettingsService.Register(productInformation);
        SettingsService.Register<IServerDefaultValues>(new AcsConfig.ApplicationSettings.AcsServerDefaultValues(locations));
        SettingsService.Register<IServerAdminSettings>(new AcsConfigRegistryAccess.ServerRegistryAccessor(productInformation, true));
        SettingsService.Register(databaseInformation);
        SettingsService.Register(locations);
    }

    private static int Main(string[] args)
    {
        // Both service controllers are created up front by service name. The database name comes
        // from the database information and the server name from the product name.
        var productInformation = new AcsProductInformation(AccessControl);
        var databaseInformation = new AcsDatabaseInformation();
        var databaseService = new ServiceController(databaseInformation.DatabaseServiceName);
        var serverService = new ServiceController(productInformation.ProductName);

        // Applies development feature toggles from the full process command line, whose first
        // element is the program path, rather than from args.
        DevelopmentFeaturesConfiguration.Apply(Environment.GetCommandLineArgs(), AccessControl);

        RegisterSettings(productInformation, databaseInformation);
        RegistryHelper.Initialize(runInService: true);

        var locations = SettingsService.Get<ILocations>();

        // Must come after RegisterSettings, because the container's ILocations provider reads
        // SettingsService.
        container = InitializeDependencyInjection();

        var serviceSettingsService = container.Resolve<IServiceSettingsService>();

        LoggingConfigurator.SetupExceptionDecoratorFunc();

        // Logging is built from the log4net.config template at the configured path, resolved
        // against this version's service control log folder, then activated.
        Log4NetConfigurationTemplate
            .GetConfigurationTemplate("log4net.config", locations.Log4NetConfigPath)
            .Resolve(locations.ServiceControlLogsFolderPathCurrentVersion)
            .Activate();

        // Creates the Server accessor used by OperationsService. This must happen before any
        // setting option below is handled.
        RegistryAccess.ConsoleRegistry.Initialize(productInformation);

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

        // Stays true only if no action option below is found. A command line with no recognized
        // action therefore prints usage and still returns ReturnOk.
        var showUsage = true;
        // Help is checked first and returns at once, so when it is combined with other options
        // none of them run.
        if (options.IsDefined(ShortHelpCommand) || options.IsDefined(LongHelpCommand) || options.IsDefined(OtherHelpCommand))
        {
            Usage();
            return ReturnOk;
        }

        // Service.Start only requests the start and does not wait for the service to reach
        // Running.
        if (options.IsDefined(ShortStartCommand) || options.IsDefined(LongStartCommand))
        {
            showUsage = false;
            if (!Service.Start(serverService))
            {
                ErrorMessage("Could not start '" + serverService.DisplayName + "'.");
                return ReturnError;
            }
        }

        if (options.IsDefined(ShortStopCommand) || options.IsDefined(LongStopCommand))
        {
            showUsage = false;
            if (!Service.Stop(serverService))
            {
                ErrorMessage("Could not stop '" + serverService.DisplayName + "'.");
                return ReturnError;
            }
        }

        // Restart stops the service, polls for about 30 seconds until it reports Stopped, then
        // starts it again.
        if (options.IsDefined(ShortRestartCommand) || options.IsDefined(LongRestartCommand))
        {
            showUsage = false;
            if (!Service.Restart(serverService))
            {
                ErrorMessage("Could not restart '" + serverService.DisplayName + "'.");
                return ReturnError;
            }
        }

        if (options.IsDefined(StartDatabaseCommand))
        {
            showUsage = false;
            if (!Service.Start(databaseService))
            {
                ErrorMessage("Could not start '" + databaseService.DisplayName + "'.");
                return ReturnError;
            }
        }

        if (options.IsDefined(StopDatabaseCommand))
        {
            showUsage = false;
            if (!Service.Stop(databaseService))
            {
                ErrorMessage("Could not stop '" + databaseService.DisplayName + "'.");
                return ReturnError;
            }
        }

        if (options.IsDefined(RestartDatabaseCommand))
        {
            showUsage = false;
            // The server status is read before the database restart. Afterwards the server is
            // started only if it was neither Stopped nor StopPending at that moment. For example,
            // a server that was Running or Paused gets Service.Start once the database restart
            // succeeds.
            var serverServiceStatus = serverService.Status;
            if (!Service.Restart(databaseService))
            {
                ErrorMessage("Could not restart '" + databaseService.DisplayName + "'.");
                return ReturnError;
            }

            if (serverServiceStatus != ServiceControllerStatus.Stopped && serverServiceStatus != ServiceControllerStatus.StopPending &&
                !Service.Start(serverService))
            {
                ErrorMessage($"Could not start '{serverService.DisplayName}'" +
                             $" after '{databaseService.DisplayName}' was restarted.");
                return ReturnError;
            }
        }

        // Setting options run after all service actions. A command line with both restart and port
        // therefore restarts the service before the new port is stored.
        if (options.IsDefined(PortCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetPort(options.GetOptionArg(PortCommand)))
            {
                ErrorMessage("Could not set port.");
                return ReturnError;
            }
        }

        if (options.IsDefined(ReverseProxyPortCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetReverseProxyPort(options.GetOptionArg(ReverseProxyPortCommand)))
            {
                ErrorMessage("Could not set Reverse Proxy port.");
                return ReturnError;
            }
        }

        if (options.IsDefined(ReverseProxyPortInternalCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetReverseProxyPortInternal(options.GetOptionArg(ReverseProxyPortInternalCommand)))
            {
                ErrorMessage("Could not set Reverse Proxy Port Internal.");
                return ReturnError;
            }
        }

        if (options.IsDefined(ServerFriendlyNameCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetName(options.GetOptionArg(ServerFriendlyNameCommand)))
            {
                ErrorMessage("Could not set name.");
                return ReturnError;
            }
        }

        if (options.IsDefined(RebootRequiredCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetRebootRequired(options.GetOptionArg(RebootRequiredCommand)))
            {
                ErrorMessage("Could not set reboot required.");
                return ReturnError;
            }
        }

        // Failures of the backup count and backup directory options return ReturnError without
        // printing an error message.
        if (options.IsDefined(BackupCountCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetBackupCount(options.GetOptionArg(BackupCountCommand)))
            {
                return ReturnError;
            }
        }

        if (options.IsDefined(BackupDirCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetBackupDir(options.GetOptionArg(BackupDirCommand)))
            {
                return ReturnError;
            }
        }

        if (options.IsDefined(IsFirewallConfiguredCommand))
        {
            showUsage = false;
            if (!serviceSettingsService.SetIsFirewallConfigured(options.GetOptionArg(IsFirewallConfiguredCommand)))
            {
                ErrorMessage("Could not set isFirewallConfigured.");
                return ReturnError;
            }
        }

        // The reset is requested by setting a machine-wide environment variable and then
        // restarting the server, so the service starts again after the variable is in place. The
        // variable stays set even if the restart fails.
        if (options.IsDefined(ResetCertificateAuthorityCommand))
        {
            showUsage = false;
            Log.Info("Resetting root CA");
            container.Resolve<IEnvironmentVariableService>().SetEnvironmentVariable("ACS_PRO_RESET_CA_ROOT", "true", EnvironmentVariableTarget.Machine);

            if (!Service.Restart(serverService))
            {
                ErrorMessage("Could not restart '" + serverService.DisplayName + "'.");
                return ReturnError;
            }
        }

        // Reached only when every requested step succeeded. Usage is printed only if no action
        // option was given.
        if (showUsage)
        {
            Usage();
        }

        return ReturnOk;
    }

    private static IContainer InitializeDependencyInjection()
    {
        Log.Info("Initializing AutoFac.");

        var containerBuilder = new ContainerBuilder();
        // Registers the types from these four named assemblies, which is how
        // IServiceSettingsService and the other interfaces resolved in Main get their
        // implementations.
        containerBuilder.RegisterAllTypesInAssemblies(["CA.Core", "AcsConfig", "AcsServiceControlConsole", "DatabaseManagement"]);
        // ILocations is supplied through a delegate that reads SettingsService, so
        // RegisterSettings must have run before ILocations is resolved.
        containerBuilder.RegisterProvider(() => SettingsService.Get<ILocations>());

        return containerBuilder.Build();
    }
}
