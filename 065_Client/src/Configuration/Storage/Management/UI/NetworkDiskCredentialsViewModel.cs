/*
 * Backs the credentials dialog for a network share, holding the path, an optional user name and
 * password, and the result of testing the share on a server. The caller sets ServerId,
 * OriginalNetworkPath and NetworkPath before showing it, and reads DiskInfo, the path and the
 * credentials afterwards. On OK it drops any connection to the original path, asks the server for
 * disk info under a progress dialog, and accepts only a share that exists and can be accessed.
 */
using WindowsClientApi.Video.Recording;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Configuration.Cameras.Record.UI;
using Client.Properties;
using WindowsClientApi.Services.StorageManagement;
using System.Windows;

namespace Client.Configuration.Storage.Management.UI;

public class NetworkDiskCredentialsViewModel : DialogViewModelBase
{
    private readonly IProgressService progressService;
    private readonly IStorageFacade storageFacade;
    private readonly IViewService viewService;

    public NetworkDiskCredentialsViewModel(IViewService viewService, IStorageFacade storageFacade,
        IProgressService progressService)
    {
        this.viewService = viewService;
        this.storageFacade = storageFacade;
        this.progressService = progressService;

        // The condition lambda always returns true, so the share-path syntax rule applies on every
        // validation.
        RegisterValidators(() => NetworkPath, () => true,
            new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
    }

    public static string Title => Resources.CredentialsDialog_Title;

    public ServerId ServerId { get; set; }

    public string? OriginalNetworkPath
    {
        get => Get<string?>();
        set => Set(value);
    }

    public string NetworkPath
    {
        get => Get<string>();
        set => Set(value);
    }

    public string? UserName
    {
        get => Get<string?>();
        set => Set(value);
    }

    public string? Password
    {
        get => Get<string?>();
        set => Set(value);
    }

    /// <summary>
    /// Set by the connection test from the server's reply and read by the caller after OK; it is
    /// null until a test returns a result.
    /// </summary>
    public DiskInfoDto? DiskInfo { get; private set; }

    protected override async Task<bool> OnOkAsync()
    {
        return await TestConnectionToNetworkDiskAsync();
    }

    private async Task<bool> TestConnectionToNetworkDiskAsync()
    {
        // User name and password must be both blank or both filled, so a user name with no
        // password returns false without any message. Blank values are sent as null.
        if (string.IsNullOrWhiteSpace(UserName) != string.IsNullOrWhiteSpace(Password))
            return false;

        try
        {
            DiskInfo = await progressService.ShowProgressWithTelemetryAsync(this, async (model, ct) =>
            {
                model.Title = Resources.RecordingStorageSettings_Title;
                model.Message = Resources.RecordingStorageSettings_GetStorageInfo;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetStorageInfo);

                // Drops the connection under OriginalNetworkPath before connecting with the
                // entered credentials. The caller must set that path, because the null-forgiving
                // operator hides a null.
                await CancelNasConnectionAsync(ServerId);

                return await storageFacade.GetNetworkDiskInfoAsync(ServerId,
                    NetworkPath, string.IsNullOrWhiteSpace(UserName) ? null : UserName,
                    string.IsNullOrWhiteSpace(Password) ? null : Password, ct);
            }, UserInteractionTelemetryResources.RetrievingRecordingStorageInformation);
        }
        catch (OperationCanceledException)
        {
            // User cancelled progress
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to verify NAS connection: {ex}");
        }

        // A cancelled or failed test does not assign DiskInfo, so OK is refused silently while it
        // is still null.
        if (DiskInfo is null)
        {
            return false;
        }

        // Existence is checked before access, so a missing share reports as not accessible rather
        // than as a permissions problem.
        if (!DiskInfo.DiskExists)
        {
            viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_Failed_LocationNotAccessible,
                Title, MessageBoxButton.OK, MessageBoxImage.Error,
                UserInteractionTelemetryResources.FailedToAddStoragePath);
            return false;
        }

        if (!DiskInfo.HasDiskAccess)
        {
            viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_Failed_AccessPermissions,
                Title, MessageBoxButton.OK, MessageBoxImage.Information,
                UserInteractionTelemetryResources.NoAccessPermissionToAddStoragePath);
            return false;
        }

        return true;
    }

    private async Task CancelNasConnectionAsync(ServerId serverId)
    {
        Log.Debug("Cancel old connection before reconnecting with new credentials");
        await storageFacade.CancelNasConnectionAsync(serverId, OriginalNetworkPath!);
    }
}
