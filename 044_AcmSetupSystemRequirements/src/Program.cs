/*
 * Sets up settings, registry access and log4net logging, then parses the command line and runs one
 * system check whose integer result becomes the process exit code. RegisterSettings has to run
 * first because the log folder is read from the registered ILocations. An argument parse error
 * returns -1, and a command line with neither option throws ArgumentException.
 */
using AcmConfig.ApplicationSettings;
using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger;
using CA.Core;
using CA.Core.Environments;
using CA.Core.RegistryAccess;
using CA.Core.Threading;
using System;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;

namespace AcmSetupSystemRequirements
{
    class Program
    {
        /// <summary>
        /// Each option name is the field's own name, produced by nameof.
        /// </summary>
        static readonly string IsConnectedToDomain = nameof(IsConnectedToDomain);
        static readonly string FileSystem = nameof(FileSystem);

        static void RegisterSettings()
        {
            SettingsService.Init();
            var productInformation = new AcmProductInformation((TelvonexProductType)3);
            ILocations locations = new AcmLocations(productInformation);

            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<ILocations>(locations);
        }

        static int Main(string[] args)
        {
            // Must come before the logging setup below, which reads ILocations through
            // SettingsService.Get.
            RegisterSettings();

            RegistryHelper.Initialize(true);
            Log4NetConfigurationTemplate.GetConfigurationTemplate($"log4net.config", TelvonexEnvironment.ProductDataPath)
                .Resolve(SettingsService.Get<ILocations>().InstallationDebugLogFolderPathCurrentVersion)
                .Activate();

            Log.Info($"Main - " + string.Join(" ", args));

            ExceptionHandler.ActivateExceptionListeners();

            CommandLineOptions commandLineOptions;

            try
            {
                commandLineOptions = GetCommandLineOptions(args);
            }
            catch (CommandLineOptionException ex)
            {
                Log.Error("Main {0}", ex);
                return -1;
            }

            // The options are tested in this order, so when both are given only the domain check
            // runs.
            if (commandLineOptions.IsDefined(IsConnectedToDomain))
                return Domain.IsUserConnected();
            else if (commandLineOptions.IsDefined(FileSystem))
                return RequirementValidator.ValidateFileSystem();

            // Reached when parsing succeeded but neither option was supplied.
            throw new ArgumentException("Specified argument is not supported.");
        }

        static CommandLineOptions GetCommandLineOptions(string[] args)
        {
            CommandLineOptions options = new CommandLineOptions(args);

            options.SetOpts(new[] { IsConnectedToDomain, FileSystem });

            options.Parse();

            return options;
        }
    }
}
