/*
 * Command-line tool that answers one setup requirement question per run and reports the answer as
 * the process exit code. Main first registers product settings so the log folder can be resolved
 * from ILocations. It then starts logging and exception listeners, parses the arguments and hands
 * off to Domain or RequirementValidator for the first handled flag. A parse failure returns -1,
 * and a run with none of the three handled flags throws ArgumentException.
 */
using System;
using System.Linq;
using AcsConfig.ApplicationSettings;
using Telvonex.Core.Logging;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Diagnostics;
using CA.Core.Environments;
using CA.Core.RegistryAccess;
using Telvonex.Log4NetLogger;

namespace SetupSystemRequirements
{
	class Program
	{
		#region Constants

		private const string GraphicDriverDate = "GraphicDriverDate";
		private const string IsConnectedToDomain = "IsConnectedToDomain";
		private const string FileSystem = "FileSystem";
		private const string WindowsMediaFormat = "WindowsMediaFormat";

		#endregion

        #region Methods

        /// <summary>
        /// Must run before anything calls SettingsService.Get, because Main resolves the log folder
        /// from the ILocations registered here.
        /// </summary>
        static void RegisterSettings()
        {
            SettingsService.Init();

			var productInfo = new AcsProductInformation(TelvonexProductType.CameraStation);
			ILocations locations = new AcsLocations(productInfo, new DynamicPaths());

            SettingsService.Register<IProductInformation>(productInfo);
			SettingsService.Register<ILocations>(locations);
        }

        /// <summary>
        /// Entry point for setup requirements.
        /// </summary>
        /// <returns>0 no errors, -1 A custom action error occurred.</returns>
        static int Main(string[] args)
        {
            RegisterSettings();
            RegistryHelper.Initialize(true);

            var log4Net = Log4NetConfigurationTemplate.GetConfigurationTemplate("log4net.config",TelvonexEnvironment.ProductDataPath)
                .Resolve(SettingsService.Get<ILocations>().InstallationDebugLogFolderPathCurrentVersion);

            // Logging is active only from here on, so every Log call in Main comes after this
            // line.
            log4Net.Activate();

			Log.Info("Main - " + string.Join(" ", args));
            ExceptionHandler.ActivateExceptionListeners();   
     
            CommandLineOptions commandLineOptions;
			
            try
            {
                commandLineOptions = GetCommandLineOptions(args);
            }
            catch (CommandLineOptionException exception)
            {
				Log.Error("Main {0}", exception);
                return -1;
            }

			// Flags are tested in this fixed order and the first one defined decides the exit
			// code, so passing several runs only the earliest check.
			if (commandLineOptions.IsDefined(IsConnectedToDomain))
			{
				return Domain.IsUserConnected();
			}
			if (commandLineOptions.IsDefined(FileSystem))
			{
				return RequirementValidator.ValidateFileSystem();
			}
			if (commandLineOptions.IsDefined(WindowsMediaFormat))
			{
				return RequirementValidator.ValidateHasWindowsMediaFormat();
			}

            // Reached when parsing succeeded but none of the three handled flags was given, for
            // example when only GraphicDriverDate is passed.
            throw new ArgumentException("Specified argument is not supported.");
        }

        /// <summary>
        /// Setting the command line options.
        /// </summary>
        private static CommandLineOptions GetCommandLineOptions(string[] args)
        {
			var commandLineOptions = new CommandLineOptions(args);

			commandLineOptions.SetOpts(
				GraphicDriverDate + "=",
				IsConnectedToDomain,
				FileSystem,
				WindowsMediaFormat);

            commandLineOptions.Parse();

            return commandLineOptions;
        }

        #endregion
    }
}
