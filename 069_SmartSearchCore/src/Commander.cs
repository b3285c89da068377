/*
 * Turns the first command-line argument into a Command and carries it out through the installer,
 * uninstaller, storage and Windows service objects passed to the constructor. Main calls Parse and
 * then Run. Run turns each outcome into an integer process exit code and catches every exception,
 * mapping it to one of the ExitCodes failure values, so nothing escapes to the caller.
 */
using System;

namespace SmartSearchCore
{
    public class Commander : ICommander
    {
        private ILogger<Commander> logger;
        private readonly IWindowsService windowsService;
        private readonly IInstaller installer;
        private readonly IUninstaller uninstaller;
        private readonly IStorage storage;

        #region Constructor

        public Commander(
            ILogger<Commander> logger,
            IWindowsService windowsService,
            IInstaller installer,
            IUninstaller uninstaller,
            IStorage storage)
        {
            this.logger = logger;
            this.windowsService = windowsService;
            this.installer = installer;
            this.uninstaller = uninstaller;
            this.storage = storage;
        }

        #endregion

        #region ICommander implementation

        /// <summary>
        /// Parse command from console.
        /// </summary>
        public Command Parse(string[] args)
        {
            // Only the first argument counts. A missing or null one becomes the empty string,
            // which Enum.Parse rejects, so Parse returns Unknown.
            var s = args.Length > 0 && args[0] != null
                ? args[0].Trim()
                : string.Empty;

            try
            {
                // Matching ignores case, so " install " and "INSTALL" both give Install once
                // trimmed.
                return (Command)Enum.Parse(typeof(Command), s, true);
            }
            catch (Exception)
            {
                return Command.Unknown;
            }
        }

        /// <summary>
        /// Run command.
        /// </summary>
        /// <returns>0 on success.</returns>
        public int Run(Command command, string[] args)
        {
            logger.LogDebug($"Run command: {command}");

            try
            {
                switch (command)
                {
                    case Command.Install:
                        return installer.Install();

                    case Command.Uninstall:
                        // Remove runs first because it reads the main database under the program
                        // data folder, and Uninstall deletes that folder.
                        storage.Remove();
                        return uninstaller.Uninstall();

                    case Command.Start:
                        // Move database
                        storage.Move();
                        // Move logs and swallows its own errors, so the service is started even
                        // when the tracks database could not be moved.
                        windowsService.Start();
                        return 0;

                    case Command.Stop:
                        windowsService.Stop();
                        return 0;

                    case Command.Status:
                        // The two results match ExitCodes.Success and ExitCodes.NotRunning.
                        return windowsService.IsRunning() ? 0 : 1;

                    case Command.Backup:
                        var backupPath = Environment.GetEnvironmentVariable(Constants.AcsBackupPathEnvVar);
                        // An unset or empty ACS_BACKUP_PATH gives 1 without touching the database.
                        // Otherwise the exit code is the 0 or 1 returned by Storage.Backup.
                        return string.IsNullOrEmpty(backupPath) ? 1 : storage.Backup(backupPath);

                    default:
                        logger.LogError($"Unknown command: {command}");
                        return ExitCodes.UnknownCommand;
                }
            }
            catch (ServiceException e)
            {
                logger.LogError($"Unexpected service error {e}");
                // These come from WindowsService when a process call fails, times out or writes to
                // standard error. They map to 3, install failures to 4 and anything else to 5.
                return ExitCodes.ServiceFailure;
            }
            catch (InstallException e)
            {
                logger.LogError($"Unexpected install error {e}");
                return ExitCodes.InstallFailure;
            }
            catch (Exception e)
            {
                logger.LogError($"Unexpected error {e}");
                return ExitCodes.UnexpectedFailure;
            }
        }

        #endregion
    }
}
