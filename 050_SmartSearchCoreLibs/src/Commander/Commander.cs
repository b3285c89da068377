/*
 * Turns command-line arguments into an action and runs it, giving the process an integer exit code
 * from ExitCodes. Parse reads only the first argument, and Run dispatches on the result to the
 * installer, uninstaller, Windows service, storage backup or configuration sheet generator it was
 * given. Backup and sheet generation take their target path from environment variables rather than
 * from args, which Run never reads. Every exception from a handler is caught and becomes an exit
 * code, so callers see failures only as return values.
 */
using System;
using System.Linq;
using SmartSearchCore.Libs.Install;
using SmartSearchCore.Libs.Logger;
using SmartSearchCore.Libs.Service;
using SmartSearchCore.Libs.ServerConfigurationSheet;
using SmartSearchCore.Libs.Storage;
using SmartSearchCore.Libs.Uninstall;
using SmartSearchCore.Libs.Utils;

namespace SmartSearchCore.Libs.Commander
{
    public class Commander : ICommander
    {
        private readonly ILogger<Commander> logger;
        private readonly IWindowsService windowsService;
        private readonly IInstaller installer;
        private readonly IUninstaller uninstaller;
        private readonly IStorage storage;
        private readonly ServerConfigurationSheet.IServerConfigurationSheet serverConfigurationSheet;

        public Commander(ILogger<Commander> logger, IWindowsService windowsService, IInstaller installer, IUninstaller uninstaller, IStorage storage, ServerConfigurationSheet.IServerConfigurationSheet serverConfigurationSheet)
        {
            this.logger = logger;
            this.windowsService = windowsService;
            this.installer = installer;
            this.uninstaller = uninstaller;
            this.storage = storage;
            this.serverConfigurationSheet = serverConfigurationSheet;
        }

        /// <summary>
        /// Only args[0] is considered, trimmed and matched against the enum names
        /// case-insensitively, so " install " and "INSTALL" both give Install.
        /// </summary>
        public Command Parse(string[] args)
        {
            // A null first element or an empty array becomes "", which Enum.Parse rejects, so the
            // result is Unknown.
            var commandText = args.Length > 0 && args[0] != null ? args[0].Trim() : string.Empty;

            try
            {
                // Enum.Parse also accepts numeric text: "3" gives Stop, and an undefined number
                // such as "99" gives a value that Run's default branch reports as an unknown
                // command.
                return (Command)Enum.Parse(typeof(Command), commandText, true);
            }
            catch (Exception)
            {
                return Command.Unknown;
            }
        }

        public int Run(Command command, string[] args)
        {
            logger.LogDebug($"Run command: {command}");

            // Handler exceptions map to exit codes: ServiceException to 3, InstallException to 4
            // (Installer wraps its failures in one), anything else to 5. The specific catches must
            // stay ahead of catch (Exception) or they would never be reached.
            try
            {
                switch (command)
                {
                    case Command.Install:
                        LogEnvironmentVariables();
                        return installer.Install();

                    case Command.Uninstall:
                        LogEnvironmentVariables();
                        return uninstaller.Uninstall();

                    case Command.Start:
                        LogEnvironmentVariables();
                        windowsService.Start();
                        return ExitCodes.Success;

                    case Command.Stop:
                        LogEnvironmentVariables();
                        windowsService.Stop();
                        return ExitCodes.Success;

                    case Command.Status:
                        // Status is a read-only query and is the only known command that skips
                        // logging the environment variables. A running service gives 0, a stopped
                        // one gives 1.
                        return windowsService.IsRunning() ? ExitCodes.Success : ExitCodes.NotRunning;

                    case Command.Backup:
                        LogEnvironmentVariables();
                        // The backup target comes from the environment, not from args. If the
                        // variable is unset or empty, the command returns ExitCodes.NotRunning (1)
                        // and storage is not called.
                        var backupPath = Environment.GetEnvironmentVariable("RALNONO_BACKUP_PATH");

                        if (string.IsNullOrEmpty(backupPath))
                        {
                            return ExitCodes.NotRunning;
                        }

                        return storage.Backup(backupPath);

                    case Command.GenerateConfigurationSheetContent:
                        LogEnvironmentVariables();
                        // If the variable is unset or empty, the command returns
                        // ConfigurationSheet.MissingArgument (7) before any generation work
                        // starts.
                        var configurationSheetFilePath = Environment.GetEnvironmentVariable("RALNONO_CONFIGURATION_SHEET_CONTENT_FILE_PATH");

                        if (string.IsNullOrEmpty(configurationSheetFilePath))
                        {
                            return ExitCodes.ConfigurationSheet.MissingArgument;
                        }

                        return serverConfigurationSheet.Generate(configurationSheetFilePath);

                    case Command.Unknown:
                    default:
                        logger.LogError($"Unknown command: {command}");
                        return ExitCodes.UnknownCommand;
                }
            }
            catch (ServiceException serviceEx)
            {
                logger.LogError($"Unexpected service error {serviceEx}");
                return ExitCodes.ServiceFailure;
            }
            catch (InstallException installEx)
            {
                logger.LogError($"Unexpected install error {installEx}");
                return ExitCodes.InstallFailure;
            }
            catch (Exception e)
            {
                logger.LogError($"Unexpected error {e}");
                return ExitCodes.UnexpectedFailure;
            }
        }

        /// <summary>
        /// Writes one debug line listing the selected variables as comma-separated Key=Value pairs,
        /// e.g. "A=1,B=2".
        /// </summary>
        private void LogEnvironmentVariables()
        {
            logger.LogDebug("Environment variables: " + string.Join(",",
                                                                    EnvironmentVariables.GetRalnonoEnvironmentVariables<Commander>(logger)
                                                                                        .Select(entry => $"{entry.Key}={entry.Value}")
                                                                                        .ToList()));
        }
    }
}
