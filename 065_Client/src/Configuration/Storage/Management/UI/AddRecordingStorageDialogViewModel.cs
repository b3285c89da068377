/*
 * Lets the user pick a server and then either one of its local disks not yet registered as
 * recording storage or a network share path, and on OK leaves the choice in StorageToAdd. On load
 * and on every server change it checks the manage-system permission, fetches the server's
 * accessible storages under a progress dialog, drops those already in the database and remembers
 * the network shares the server reports. OK rechecks permission, then takes the selected disk, or
 * normalizes the share path, rejects a known share and runs the credentials dialog, which tests
 * the share. OnLoadedAsync subscribes to server changes and OnUnloaded unsubscribes. A value
 * converter turns byte counts into display text.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.Validation;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Cameras.Record.UI;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Storage.Management.Data;
using Client.Configuration.Storage.Management.StorageIdentity;
using Client.Configuration.Storage.Management.StorageIdentity.Data;
using Client.Configuration.Storage.Management.StorageIdentity.Private;
using Client.Properties;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using System.Windows;
using System.Windows.Data;

namespace Client.Configuration.Storage.Management.UI;

public class AddRecordingStorageDialogViewModel : DialogViewModelBase
{
    private readonly IViewService viewService;
    private readonly IStorageInformationService storageInformationService;
    private readonly IStorageIdentityService storageIdentityService;
    private readonly IProgressService progressService;
    private readonly IUserPermissionService userPermissionService;
    private readonly Func<NetworkDiskCredentialsViewModel> networkDiskCredentialsViewModelProvider;

    /// <summary>
    /// Network shares the selected server reports, used by IsNasAlreadyAdded. It is reset to empty
    /// whenever the permission or database lookup fails, so no share counts as a duplicate then.
    /// </summary>
    private IReadOnlyList<NasIdentityModel> nasesAlreadyAdded = new List<NasIdentityModel>();

    public AddRecordingStorageDialogViewModel(IViewService viewService, DialogServerSelectionViewModelProvider dialogServerSelectionViewModelProvider,
        IProgressService progressService, IUserPermissionService userPermissionService, IStorageInformationService storageInformationService,
        Func<NetworkDiskCredentialsViewModel> networkDiskCredentialsViewModelProvider, IStorageIdentityService storageIdentityService)
    {
        this.viewService = viewService;
        this.progressService = progressService;
        this.userPermissionService = userPermissionService;
        this.storageInformationService = storageInformationService;
        this.networkDiskCredentialsViewModelProvider = networkDiskCredentialsViewModelProvider;
        this.storageIdentityService = storageIdentityService;
        // Starts with the UNC prefix so the user only types the host and share after it.
        NetworkPath = @"\\";
        LocalDisks = new List<LocalDiskIdentityModel>();
        // ShowNetworkDiskCredentialsDialog asks the same provider for a fresh instance each time,
        // so the dialog it shows never receives this one.
        NetworkDiskCredentialsViewModel = networkDiskCredentialsViewModelProvider();
        // The lambda handed to the server selection tests CanManageSystem, the same right
        // OnOkAsync and GetHasPermissionAsync check through CanManageSystemAsync.
        var serverSelectionControlParameters = new ServerSelectionControlParameters(ServerId.Empty, false,
            permission => permission.CanManageSystem);

        ServerSelectionViewModel = dialogServerSelectionViewModelProvider(serverSelectionControlParameters);

        // The condition lambda ties the share-path rule to the hard-drive group being unselected,
        // so an invalid path does not count while a local disk is chosen.
        RegisterValidators(() => NetworkPath, () => !IsHardDriveGroupSelected,
            new NetworkSharePathValidationRule(Resources.ValidationRuleMessage_TheSyntaxOfTheEnteredPathIsInvalid));
    }

    public static string Title => Resources.AddRecordingStorageViewModel_Title_AddNewRecordingStorage;

    /// <summary>
    /// Derived from LocalDisks with no storage of its own, so it can only change when the
    /// LocalDisks setter runs.
    /// </summary>
    public bool IsAnyLocalDisk => LocalDisks.Any();

    public IEnumerable<LocalDiskIdentityModel> LocalDisks
    {
        get => Get<IEnumerable<LocalDiskIdentityModel>>();
        set
        {
            Set(value);
            OnPropertiesChanged();
        }
    }

    public IDialogServerSelectionControlViewModel ServerSelectionViewModel { get; }
    /// <summary>
    /// Result read after OK: either the selected local disk, which is null if none is selected, or
    /// a NasIdentityModel built by AddNetworkDisk.
    /// </summary>
    public StorageIdentityModel? StorageToAdd { get; set; }

    public LocalDiskIdentityModel? SelectedLocalDisk
    {
        get => Get<LocalDiskIdentityModel?>();
        set => Set(value);
    }

    public NetworkDiskCredentialsViewModel NetworkDiskCredentialsViewModel { get; }

    public string NetworkPath
    {
        get => Get<string>();
        set => Set(value);
    }

    public string UserName
    {
        get => Get<string>();
        set => Set(value);
    }

    public string Password
    {
        get => Get<string>();
        set => Set(value);
    }

    public bool IsHardDriveGroupSelected
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>
    /// Subscribes before the first load so a server change during the awaited load is not missed;
    /// the first load uses whatever server is already selected.
    /// </summary>
    public override async Task OnLoadedAsync()
    {
        ServerSelectionViewModel.ServerSelectionChanged += OnSelectedServerChanged;
        await OnSelectedServerChangedAsync(ServerSelectionViewModel.SelectedServerId);
    }

    public override void OnUnloaded()
    {
        ServerSelectionViewModel.ServerSelectionChanged -= OnSelectedServerChanged;
    }

    /// <summary>
    /// Returns false when the credentials dialog is not confirmed. Otherwise it builds the share
    /// model from the server and NetworkPath, which by then holds the path as edited in that
    /// dialog, and passes that path for both path arguments.
    /// </summary>
    public bool AddNetworkDisk()
    {
        if (ShowNetworkDiskCredentialsDialog() == null)
        {
            return false;
        }

        var nasModel = new NasIdentityModel(ServerSelectionViewModel.SelectedServerId, NetworkPath, NetworkPath);

        StorageToAdd = nasModel;
        return true;
    }

    /// <summary>
    /// Permission is checked first, and for the local-disk choice it is the only check; the share
    /// branch normalizes, deduplicates and then hands over to AddNetworkDisk. Unlike in
    /// GetHasPermissionAsync, an exception from the permission call here is not caught.
    /// </summary>
    protected override async Task<bool> OnOkAsync()
    {
        if (!await userPermissionService.CanManageSystemAsync(ServerSelectionViewModel.SelectedServerId))
        {
            viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_Server_No_Access, Title,
                MessageBoxButton.OK, MessageBoxImage.Information,
                Common.Telemetering.UserInteractionTelemetryResources.UserNotPermittedAccessToServer);
            return false;
        }

        if (IsHardDriveGroupSelected)
        {
            StorageToAdd = SelectedLocalDisk;
            return true;
        }

        // Adds a trailing backslash, so \\nas\rec becomes \\nas\rec\. This changes the path given
        // to the credentials dialog, while the duplicate check below trims it off again.
        if (!NetworkPath.EndsWith(@"\"))
        {
            NetworkPath += @"\";
        }

        if (IsNasAlreadyAdded())
        {
            viewService.ShowMessageBoxWithTelemetry(this, Resources.RecordingStorageSettings_NasAlreadyAdded, Title,
                MessageBoxButton.OK, MessageBoxImage.Information,
                Common.Telemetering.UserInteractionTelemetryResources.NetworkShareAlreadyOnSystem);
            return false;
        }

        return AddNetworkDisk();
    }

    private bool IsNasAlreadyAdded()
    {
        // A share is a duplicate when the server matches and the paths are equal after trimming
        // trailing slashes and backslashes, compared case-sensitively: \\nas\rec\ matches
        // \\nas\rec/ but not \\NAS\rec.
        return nasesAlreadyAdded.Any(nas =>
            nas.ServerId == ServerSelectionViewModel.SelectedServerId &&
            nas.RootPath.TrimEnd('\\', '/') == NetworkPath.TrimEnd('\\', '/'));
    }

    private void OnSelectedServerChanged(object? sender, ServerSelectionChangedEventArgs e)
    {
        // The event handler cannot await, so the reload runs unawaited and any fault is left to
        // CrashOnFaulted.
        OnSelectedServerChangedAsync(e.SelectedServerId).CrashOnFaulted();
    }

    private async Task OnSelectedServerChangedAsync(ServerId serverId)
    {
        // Without the right, or if the permission lookup failed, all server-specific state is
        // cleared so nothing from a previous server stays selectable.
        if (!await GetHasPermissionAsync(serverId))
        {
            LocalDisks = new List<LocalDiskIdentityModel>();
            SelectedLocalDisk = null;
            IsHardDriveGroupSelected = false; // Deselect harddrive
            nasesAlreadyAdded = new List<NasIdentityModel>();
            return;
        }

        var serverDiskModels = new List<LocalDiskIdentityModel>();
        // The result is null when TryGetAccessibleStoragesAsync falls back. A fault of the
        // returned task is left to the progress service, where an error message is registered for
        // any Exception.
        var storages = await progressService.ShowProgressWithTelemetryAsync(this,
            (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.RecordingStorageSettings_GetStorageInfo;
                model.AddErrorMessage<Exception>(Resources.RecordingStorageSettings_Failed_GetStorageInfo);
                return TryGetAccessibleStoragesAsync(serverId, ct);
            }, Common.Telemetering.UserInteractionTelemetryResources.RetrievingRecordingStorageInformation);
        // With no storages, the disk list ends up empty below and nasesAlreadyAdded keeps its
        // previous contents.
        if (storages != null && storages.Any())
        {
            IReadOnlyList<StorageModel> storagesInDatabase;

            try
            {
                // Called without a cancellation token, so this lookup cannot be cancelled from the
                // progress dialog.
                storagesInDatabase = await storageInformationService.GetStoragesAsync(serverId, System.Threading.CancellationToken.None);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn($"Failed to fetch storages from database: {ex}");
                LocalDisks = new List<LocalDiskIdentityModel>();
                SelectedLocalDisk = null;
                IsHardDriveGroupSelected = false;
                nasesAlreadyAdded = new List<NasIdentityModel>();
                return;
            }

            // Keeps a storage only if its DisplayName equals no RootDirectory already in the
            // database; for example, D:\Rec\ is dropped when the database holds D:\Rec\. Only
            // local disks pass the type filter.
            var serverStorages = storages.Where(s => !storagesInDatabase.Select(d => d.RootDirectory)
                .Contains(s.DisplayName)).Convert(StorageIdentityConverter.ToModel).ToList();
            serverDiskModels = serverStorages.OfType<LocalDiskIdentityModel>().ToList();

            // Built from all storages rather than the filtered list, so shares already in the
            // database also count as added.
            nasesAlreadyAdded = storages.Convert(StorageIdentityConverter.ToModel).OfType<NasIdentityModel>().ToList();
        }

        LocalDisks = serverDiskModels;
        // The first disk is preselected, and the hard-drive group turns on only when there is one;
        // otherwise the dialog falls back to the network share input.
        SelectedLocalDisk = LocalDisks.FirstOrDefault();

        IsHardDriveGroupSelected = LocalDisks.FirstOrDefault() is not null;
    }

    /// <summary>
    /// Treats any non-fatal failure of the permission call as no permission, after logging it.
    /// </summary>
    private async Task<bool> GetHasPermissionAsync(ServerId serverId)
    {
        try
        {
            return await userPermissionService.CanManageSystemAsync(serverId);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Could not load permissions for server {serverId}. {ex}");
            return false;
        }
    }

    /// <summary>
    /// The try only covers exceptions thrown while starting the call, because the task is returned
    /// rather than awaited. In that case a completed task holding null is returned.
    /// </summary>
    private Task<IReadOnlyList<StorageIdentityDto>?> TryGetAccessibleStoragesAsync(ServerId serverId, System.Threading.CancellationToken ct)
    {
        try
        {
            return storageIdentityService.GetAllAccessibleStoragesAsync(serverId, ct);
        }
        catch (Exception ex) when (ex.IsNotFatal())
        {
            Log.Warn($"Failed to fetch storages: {ex}");
            return Task.FromResult<IReadOnlyList<StorageIdentityDto>?>(null);
        }
    }


    /// <summary>
    /// Shows the credentials dialog on a fresh view model seeded with the current path as both the
    /// original and the editable path, so its test first drops the connection to that path. Only a
    /// true dialog result copies back path, user name and password and returns DiskInfo; any other
    /// result returns null and leaves them unchanged.
    /// </summary>
    private WindowsClientApi.Video.Recording.DiskInfoDto? ShowNetworkDiskCredentialsDialog()
    {
        Log.Info("ControlEvent - Edit network disk");
        var networkDiskCredentialsViewModel = networkDiskCredentialsViewModelProvider();

        networkDiskCredentialsViewModel.OriginalNetworkPath = NetworkPath;
        networkDiskCredentialsViewModel.ServerId = ServerSelectionViewModel.SelectedServerId;
        networkDiskCredentialsViewModel.NetworkPath = NetworkPath;

        var dialogResult = viewService.ShowDialog<NetworkDiskCredentialsDialog>(this, networkDiskCredentialsViewModel);
        if (dialogResult == true)
        {
            NetworkPath = networkDiskCredentialsViewModel.NetworkPath;
            UserName = networkDiskCredentialsViewModel.UserName;
            Password = networkDiskCredentialsViewModel.Password;
            return networkDiskCredentialsViewModel.DiskInfo;
        }

        return null;
    }
}

/// <summary>
/// Formats a byte count for display. A null value yields Binding.DoNothing, leaving the target as
/// it is, and DependencyProperty.UnsetValue yields the not-applicable text.
/// </summary>
class ByteSizeToStringConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
        if (value is null)
        {
            return Binding.DoNothing;
        }

        if (value == DependencyProperty.UnsetValue)
        {
            return Resources.RecordingStorageSettings_NotApplicable;
        }

        // Any other value must be a boxed ulong; unboxing another numeric type such as int throws
        // InvalidCastException.
        return CA.Core.Text.DataSizeToString.GetByteSizeText((ulong)value);
    }

    public object ConvertBack(object value, Type targetType, object parameter,
        System.Globalization.CultureInfo culture)
    {
        // Only one-way binding is supported.
        throw new NotSupportedException();
    }
}
