/*
 * Removes the plugin. It unregisters the Windows service, only logging a ServiceException, then
 * deletes the program files folder and the whole program data folder, including databases and
 * logs.
 */
namespace SmartSearchCore
{
    public class Uninstaller : IUninstaller
    {
        private readonly ILogger<Uninstaller> logger;
        private readonly IWindowsService windowsService;

        #region Constructor

        public Uninstaller(ILogger<Uninstaller> logger, IWindowsService windowsService)
        {
            this.logger = logger;
            this.windowsService = windowsService;
        }
        #endregion

        #region IUninstaller implementation

        /// <summary>
        /// Uninstall service.
        /// </summary>
        /// <returns>0 on success.</returns>
        public int Uninstall()
        {
            logger.LogInformation($"Uninstall...");

            UninstallWindowsService();

            // If a delete still fails after its retries, the exception leaves Uninstall, and
            // Commander maps it to exit code 5.
            Utils.TryDeleteDirectory(Constants.PluginProgramFilesPath, logger);
            Utils.TryDeleteDirectory(Constants.PluginProgramDataPath, logger);

            logger.LogInformation($"Uninstall complete!");
            // Returns 0 whenever no exception escapes; a failed service removal does not change
            // the result.
            return 0;
        }

        #endregion

        #region Private methods

        private void UninstallWindowsService()
        {
            logger.LogInformation("Uninstall Windows service");

            try
            {
                windowsService.Uninstall();
            }
            catch (ServiceException e)
            {
                logger.LogWarning($"Uninstall Windows service failed: {e}");
            }
        }
        #endregion
    }
}
