/*
 * Adds the user's settings files to the report inside a UserSettings subfolder. Only settings that
 * implement IUserSettings are saved first. Then .xml files from the current version's user app
 * settings folder and .config files from the Windows user's local settings folder are copied into
 * that subfolder. If any step fails, a short error file is left in the report folder and the
 * exception is passed on.
 */
namespace Client.Application.DiagnosticsReport.Private.Process.Plugins
{
  using System;
  using System.IO;
  using System.Text.RegularExpressions;
  using System.Threading;
  using System.Threading.Tasks;
  using Telvonex.Core.Logging;
  using Telvonex.SystemReport;
  using Telvonex.SystemReport.Utilities;
  using CA.Core.ApplicationSettings;
  using CA.Core.SystemReport.Attributes;
  using Client.Common.Settings;

  [ClientInformation]
  internal class UserSettingsPlugin : ISystemReportPlugin
  {
    private const string UserSettingsName = "UserSettings";
    private const string UserSettingsErrorFileName = "user_settings_error.txt";
    private const string FailureMessage = "Could not create report of user settings";

    private readonly ISettingsService settingsService;
    private readonly ILocations locations;
    private readonly IFileSystemOperations fileSystemOperations;

    /// <summary>
    /// Neither pattern is anchored, and each needs at least one character before the dot, so a name
    /// that is only ".xml" does not match.
    /// </summary>
    private readonly Regex xmlFilter = new Regex(".+\\.xml");
    private readonly Regex configFilter = new Regex(".+\\.config");

    public UserSettingsPlugin(ISettingsService settingsService, ILocations locations, IFileSystemOperations fileSystemOperations)
    {
      this.settingsService = settingsService;
      this.locations = locations;
      this.fileSystemOperations = fileSystemOperations;
    }

    public async Task AddToReportAsync(ReportParameters reportParameters, CancellationToken ct)
    {
      // Saving before copying lets the copied files reflect the current values of settings that
      // implement IUserSettings.
      this.settingsService.Save(s => s is IUserSettings);

      await this.AddUserSettingsAsync(reportParameters.DestinationFolder, ct);
    }

    private async Task AddUserSettingsAsync(string destinationFolder, CancellationToken ct)
    {
      var destination = Path.Combine(destinationFolder, UserSettingsName);

      try
      {
        // Create UserSettings folder to copy directories/files to.
        this.fileSystemOperations.CreateDirectoryIfNotExists(destination);

        var userAppDataSettingsPath = this.locations.UserAppSettingsFolderPathCurrentVersion;
        var appDataSettingsPath = this.locations.CurrentWinUserLocalSettingsFolderPathWithVersionNumber;

        // Full path to the user settings
        var pathToMappings = userAppDataSettingsPath;

        // Full path to the local app settings location
        var pathToLocalMappings = appDataSettingsPath;

        // Copy both paths with files
        await this.fileSystemOperations.CopyFilesAsync(pathToMappings, destination, this.xmlFilter, ct: ct);
        await this.fileSystemOperations.CopyFilesAsync(pathToLocalMappings, destination, this.configFilter, ct: ct);
      }
      catch (Exception ex) when (ex.IsNotFatal())
      {
        // The error file goes in the report folder itself, not the UserSettings subfolder, so it
        // can be written even when creating that subfolder failed. Rethrowing then lets the caller
        // see the failure.
        var errorFilePath = Path.Combine(destinationFolder, UserSettingsErrorFileName);

        Log.Debug($"Error writing client settings to system report, creating file {errorFilePath}");

        this.fileSystemOperations.TryCreateTextFile(errorFilePath, FailureMessage);
        throw;
      }
    }
  }
}
