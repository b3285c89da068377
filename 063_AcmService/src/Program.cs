/*
 * Starts the server process: it registers application settings, turns on logging, builds the
 * dependency-injection container from a fixed list of assemblies, then runs the server as a
 * console program or as a Windows service. Main fixes the order. Settings come first, because
 * logging reads the debug log folder from them. The container follows and becomes the default
 * resolver, so the database configuration can be resolved. The command line may then override the
 * main database path before the kernel configuration is parsed from it. The built container stays
 * in a static field for the life of the process.
 */
using System;
using System.Reflection;
using System.ServiceModel;
using System.ServiceProcess;
using Castle.Windsor.Configuration.Interpreters;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection;
using AcmConfig.ApplicationSettings;
using AcmConfig.RegistryAccess;
using CA.Core.Environments;
using CA.Core.ApplicationSettings;
using CA.Core.FeatureToggling;
using CA.Core.Reflection;
using Server.Common;
using Server.Common.CastleHandling;
using Server.Common.DatabaseHandling;
using Server.Common.IpcChannel;
using Server.Common.DatabaseHandling.Upgrading;
using Server.Services.ServerReport;
using Server.Services.ServerReport.Private;
using IpcInterfaceHelpers = WindowsClientApi.Common.IpcRemoteFacades.Acm.AcmServerIpcInterfaces;


namespace AcmService
{
    static class Program
    {
        /// <summary>
        /// Threshold for SubscribeToConstructionTimeout; waits longer than 30 seconds are also
        /// logged as errors.
        /// </summary>
        private static readonly TimeSpan ConstructionTimeoutLimit = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Names of the assemblies whose types RegisterTypes registers in a single call, after the
        /// exclusion rules have been set.
        /// </summary>
        private static readonly string[] UsedAssemblyNames =  {
                                                                "CA.Core",
                                                                "Telvonex.Firmware",
                                                                "Telvonex.Remoting",
                                                                "Telvonex.MediaStreaming",
                                                                "Telvonex.Net",
                                                                "Telvonex.Vapix",
                                                                "Telvonex.Web",
                                                                "Telvonex.Onvif",
                                                                "AdmConfig",
                                                                "Server",
                                                                "WindowsClientApi",
                                                                "AcmService",
                                                                "Telvonex.PrirorioApi"
                                                          };

        private static IContainer container;

        /// <summary>
        /// Exclusions are added before the bulk registration so that they apply to it. The Acm
        /// services and sheets are then registered by hand, and the remoting types only when the
        /// process runs as system server.
        /// </summary>
        private static void RegisterTypes(ContainerBuilder builder)
        {
            builder.ExcludedTypes(typeof(CA.Core.Threading.IStoppablePartialResult<>), typeof(Server.Video.Recording.Private.Adapters.Facades.RemoteApi.StatusIpcFacade));
            builder.AddIsExcluded(t => t.HasAttribute(typeof(    AcsOnlyAttribute)));
            // Drops service contracts from the client API assembly unless they carry AcmAttribute;
            // contracts in other assemblies are not affected by this rule.
            builder.AddIsExcluded(t => t.HasAttribute(typeof(ServiceContractAttribute)) && !t.HasAttribute(typeof(WindowsClientApi.Common.AcmAttribute)) && t.Assembly == typeof(WindowsClientApi.Common.AcmAttribute).Assembly);

            builder.RegisterAllTypesInAssemblies(UsedAssemblyNames);
            builder.Register<AcmUpgradeStatusWriterService>();
            builder.Register<AcmServerConfigurationSheet>();
            builder.Register<AcmServerReportService>();
            builder.Register<AcmConfigurationSheetService>();

            // The SystemServer switch is accepted with or without a leading double dash and at any
            // position. GetCommandLineArgs begins with the program name, so the loop runs at least
            // once and the feature flag alone is enough. The break keeps RemotingTypes.Register
            // from running more than once.
            foreach (string arg in Environment.GetCommandLineArgs())
            {
                if(DevelopmentFeatures.IsSystemServer || arg == "SystemServer" || arg == "--SystemServer")
                {
                    RemotingTypes.Register(builder);
                    break;
                }
            }
        }

        /// <summary>
        /// Must run before ActivateLogging and before anything reads these settings, and
        /// SettingsService.Init is called before the registrations. The same AcmLocations instance
        /// backs ILocations and the default values, so both use one set of locations.
        /// </summary>
        private static void RegisterSettings()
        {
            SettingsService.Init();

            var productInfo = new AcmProductInformation();
            var locations   = new AcmLocations(productInfo);

            SettingsService.Register<IProductInformation>(productInfo);
            SettingsService.Register<IServerAdminSettings>(new ServerRegistryAccessor(true));
            SettingsService.Register<ILocations>(locations);
            SettingsService.Register<IServerDefaultValues>(new AcmServerDefaultValues(locations));
            SettingsService.Register<IWcfSettings>(new AcmWcfSettings());

            // The port name and the backup interface name are both taken from the Acm server IPC
            // interface helpers.
            var ipcChannelConfiguration       = new IpcChannelConfiguration(new IpcInterfaceHelpers().PortName);
            var databaseBackupConfiguration   = new DatabaseBackupFacadeConfiguration(IpcInterfaceHelpers.BackupInterfaceName);

            SettingsService.Register<IIpcChannelConfiguration>(ipcChannelConfiguration);
            SettingsService.Register<IDatabaseBackupFacadeConfiguration>(databaseBackupConfiguration);
        }

        static void Main(string[] args)
        {
            RegisterSettings();
            ActivateLogging(args);

            var builder = new ContainerBuilder();
            // The callback receives a type name and an elapsed time; see
            // SubscribeToConstructionTimeout for how these are logged.
            builder.SubscribeToConstructionTimeout(SubscribeToConstructionTimeout);

            RegisterTypes(builder);
            container = builder.Build();
            // Must be set before the Resolve call below, which goes through the static
            // ServiceResolver and not through the container field.
            ServiceResolver.SetDefaultResolver(container);

            var options = ServerController.GetCommandLineOptions(args);

            var databaseConfiguration = ServiceResolver.Resolve<IDatabaseConfigurationService>();

            // Only a database option that also carries a value overrides the path; a bare option
            // leaves the configured path. The override has to happen before
            // GetMainDatabaseConfiguration reads it on the next statement.
            if (options.IsDefined("database") && options.HasArgument("database"))
                databaseConfiguration.MainDatabaseFilePath = options.GetOptionArg("database");

            XmlInterpreter kernelConfigInterpreter = KernelConfigHandling.GetParsedKernelConfig(options, databaseConfiguration.GetMainDatabaseConfiguration());

            // Interactive sessions run the server as a console program. Otherwise it is run as a
            // Windows service, and ServiceBase.Run blocks until the service stops. startAsConsoleApp
            // asks for the console program where no session counts as interactive (Mono).
            if(Environment.UserInteractive || options.IsDefined("startAsConsoleApp"))
            {
                ServerController.StartAsExecutable(kernelConfigInterpreter, args);
            }
            else
            {
                var servicesToRun = new ServiceBase[] {
                                                          new Service(kernelConfigInterpreter)
                                                      };
                Log.Debug("Register and starting service");
                // More than one ServiceBase can run in this process, but now we only start service.
                ServiceBase.Run(servicesToRun);
                Log.Debug("Service exited");
            }
        }

        /// <summary>
        /// A name option changes the log name only in interactive runs; as a service the log is
        /// named after the AppDomain's friendly name. The command line is parsed here separately
        /// because Main parses it only after logging is active.
        /// </summary>
        private static void ActivateLogging(string[] args)
        {
            if(Environment.UserInteractive)
            {
                var options = ServerController.GetCommandLineOptions(args);
                string name;

                if (options.IsDefined("name") && options.HasArgument("name"))
                {
                    name = options.GetOptionArg("name");
                }
                else
                {
                    name = AppDomain.CurrentDomain.FriendlyName;
                }

                ActivateLogging(name);
                
            }
            else
            {
                ActivateLogging(AppDomain.CurrentDomain.FriendlyName);
            }
        }

        private static void ActivateLogging(string processName)
        {
            const string configFilename = "log4net.config";
            var location = SettingsService.Get<ILocations>().ServerDebugLogFolderPathCurrentVersion;
            // The log4net template from the product data path is filled with the process name, the
            // current version's debug log folder and a size string, then activated.
            Telvonex.Log4NetLogger.Log4NetConfigurationTemplate.GetConfigurationTemplate(configFilename, TelvonexEnvironment.ProductDataPath).Resolve(processName, location, "80MB").Activate();
        }

        /// <summary>
        /// Each call logs a warning; a call whose elapsed time exceeds ConstructionTimeoutLimit
        /// also logs an error. For example 10 s gives only the warning and 45 s gives both, while
        /// exactly 30 s gives only the warning because the test is strict.
        /// </summary>
        private static void SubscribeToConstructionTimeout(string name, TimeSpan time)
        {
            Log.Warn("Waiting for {0} to be activated. Elapsed time so far: {1}", name, time);
            if (time > ConstructionTimeoutLimit)
            {
                Log.Error("Construction timeout occured. TypeName: {0}, ElapsedTime: {1}", name, time);
            }
        }
    }
}
