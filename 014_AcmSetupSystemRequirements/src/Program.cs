/*
 * Main sets up product settings, registry access and logging, then runs one requirement check
 * chosen by a command-line switch and returns its result as the process exit code. The domain
 * check yields 1 or 0, and the file-system check yields 0, -1 for FAT or -2 when the type can't be
 * determined. A parse error returns -1, and a run with no recognised switch throws.
 */
using System;

using Telvonex.Core.Logging;
using Telvonex.Log4NetLogger;

using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.RegistryAccess;

using AcmConfig.ApplicationSettings;

namespace AcmSetupSystemRequirements
{
    internal class Program
    {
        /// <summary>
        /// These names are both the switches passed to SetOpts and the keys Main tests with
        /// IsDefined.
        /// </summary>
        private static readonly string IsConnectedToDomain = "IsConnectedToDomain";
        private static readonly string FileSystem = "FileSystem";

        private static void RegisterSettings()
        {
            SettingsService.Init();

            var productInformation = new AcmProductInformation();
            ILocations locations =
                new AcmLocations(productInformation);

            // The ILocations registered here is read back through SettingsService.Get in Main to
            // resolve the log folder.
            SettingsService.Register<IProductInformation>(productInformation);
            SettingsService.Register<ILocations>(locations);
        }

        private static int Main(string[] args)
        {
            RegisterSettings();

            RegistryHelper.Initialize(true);

            // Settings and registry has to be registered before.
            Log4NetConfigurationTemplate.GetConfigurationTemplate(
                "log4net.config",
                TelvonexEnvironment.ProductDataPath)
                .Resolve(SettingsService.Get<ILocations>().InstallationDebugLogFolderPathCurrentVersion)
                .Activate();

            Log.Info($"Main - {String.Join(" ", args)}");

            ExceptionHandler.ActivateExceptionListeners();

            CommandLineOptions options;
            try
            {
                options = GetCommandLineOptions(args);
            }
            catch (CommandLineOptionException e)
            {
                Log.Error("Main {0}", e);
                return -1;
            }

            // The domain switch is tested first, so when both switches are given only the domain
            // check runs.
            if (options.IsDefined(IsConnectedToDomain))
            {
                return Domain.IsUserConnected();
            }
            if (options.IsDefined(FileSystem))
            {
                return RequirementValidator.ValidateFileSystem();
            }

            throw new ArgumentException("Specified argument is not supported.");
        }

        private static CommandLineOptions GetCommandLineOptions(string[] args)
        {
            var options = new CommandLineOptions(args);
            options.SetOpts(IsConnectedToDomain, FileSystem);
            options.Parse();
            return options;
        }
    }
}
