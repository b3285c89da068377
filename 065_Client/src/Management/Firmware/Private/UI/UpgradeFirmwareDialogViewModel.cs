/*
 * Backs a dialog where the user chooses, for each hardware-ID group of the given devices, whether
 * to upgrade and which firmware to install. On load it pulls the firmware cache behind a progress
 * dialog and asks every ready server, where the cached permissions allow system management, for
 * its supported firmware upper bound. It then builds one DeviceGroupModel per distinct HardwareId
 * with the cached firmwares whose primary hardware ID matches. Check-for-updates and browse
 * refresh or extend the cache and rebuild the groups. Group events keep the select-all box, the
 * warnings and the upgrade-path confirmation current, and ValidateAndOk decides whether OkCommand
 * runs.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using CA.Core;
using CA.Core.ApplicationSettings;
using CA.Core.Firmware;
using CA.Core.Localization;
using CA.Core.Properties;
using Client.Application.Settings;
using Client.Common.Cache;
using Client.Common.Firmware;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.DeviceHandling.Firmware;

using Process = System.Diagnostics.Process;

namespace Client.Management.Firmware.Private.UI;

internal sealed class UpgradeFirmwareDialogViewModel : DialogViewModelBase
{
    private const string FirmwareUpgradePathPage = "https://docs.example/device-os#upgrade-path";
    
    private readonly IViewService viewService;
    private readonly IProductInformation productInformation;
    private readonly IBrowseFirmwareFileService browseFirmwareFileService;
    private readonly IFirmwareCacheService firmwareCacheService;
    private readonly INewFirmwareNotificationService newFirmwareNotificationService;
    private readonly IProgressService progressService;
    private readonly IEnumerable<ManageableDeviceDto> deviceDtos;
    private readonly IGeneralUserSettings generalUserSettings;
    private readonly ICacheService cacheService;
    private readonly IServerInformationService serverInformationService;
    private readonly IFirmwareSettingsFacade firmwareSettingsFacade;

    /// <summary>
    /// Maps server ID to that server's supported firmware upper bound and starts empty. Each new
    /// DeviceGroupModel receives the instance held at its creation, so a later reassignment does
    /// not reach groups that already exist.
    /// </summary>
    private Dictionary<Guid, Version> serverSupportedFirmwareVersionUpperBound = [];

    private readonly IPreferredLanguageService preferredLanguageService;

    public UpgradeFirmwareDialogViewModel(
        IViewService viewService, 
        IProductInformation productInformation,
        IBrowseFirmwareFileService browseFirmwareFileService,
        IFirmwareCacheService firmwareCacheService,
        INewFirmwareNotificationService newFirmwareNotificationService,
        IProgressService progressService,
        IEnumerable<ManageableDeviceDto> deviceDtos,
        IGeneralUserSettings generalUserSettings,
        ICacheService cacheService,
        IServerInformationService serverInformationService,
        IFirmwareSettingsFacade firmwareSettingsFacade,
        IPreferredLanguageService preferredLanguageService)
    {
        this.viewService = viewService;
        this.productInformation = productInformation;
        this.browseFirmwareFileService = browseFirmwareFileService;
        this.firmwareCacheService = firmwareCacheService;
        this.newFirmwareNotificationService = newFirmwareNotificationService;
        this.progressService = progressService;
        this.deviceDtos = deviceDtos;
        this.generalUserSettings = generalUserSettings;
        this.cacheService = cacheService;
        this.serverInformationService = serverInformationService;
        this.firmwareSettingsFacade = firmwareSettingsFacade;
        this.preferredLanguageService = preferredLanguageService;
        SelectedItems = [];
        DeviceGroups = new ConcurrentObservableCollection<DeviceGroupModel>();

        CheckForUpdatesCommand = new RelayCommandAsync(CheckForUpdatesAsync);
        BrowseCommand = new RelayCommandAsync(BrowseFirmwareFilesAsync);
        CheckSelectedModelsCommand = new RelayCommand(ToggleCheckSelectedModels);
        ValidateAndOkCommand = new RelayCommand(ValidateAndOk);
        // Opens the upgrade-path page through OpenLink, which hands the address to the shell.
        FirmwareUpgradePathPageCommand = new RelayCommand(() => OpenLink(FirmwareUpgradePathPage));
    }

    /// <summary>
    /// Gets or sets the value indicating whether all devices are selected for firmware upgrade.
    /// </summary>
    public bool? IsSelectAllChecked
    {
        get => Get<bool?>();
        set
        {
            // Null is the indeterminate state that SetIsSelectAllChecked stores when only some
            // groups are checked. Only true or false is pushed down, and disabled groups keep
            // their state.
            if (value is not null)
            {
                foreach (var model in DeviceGroups.Where(model => model.IsEnabled))
                {
                    model.IsChecked = value.Value;
                }
            }

            // The requested value is stored even when disabled groups stay unchecked.
            Set(value);
        }
    }

    public bool IsSelectAllEnabled
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowInformationBox
    {
        get => Get<bool>();
        set
        {
            Set(value);
            UpdateRecommendedUpgradePathWarnings();
        }
    }

    public bool ShowWarningMessage
    {
        get => Get<bool>();
        set => Set(value);
    }

    public string WarningMessage
    {
        // Has no backing value of its own, so the ShowWarningMessageO3C setter raises its change
        // notification.
        get => ShowWarningMessageO3C ? Resources.UpgradeFirmwareDialog_FactoryDefaultWarningMessageO3C : Resources.UpgradeFirmwareDialog_FactoryDefaultWarningMessage;
    }

    public bool ShowWarningMessageO3C
    {
        get => Get<bool>();
        set
        {
            Set(value);
            OnPropertyChanged(nameof(WarningMessage));
        }
    }

    public ICommand ValidateAndOkCommand { get; }
    public ICommand CheckSelectedModelsCommand { get; }
    public ICommand CheckForUpdatesCommand { get; }
    public ICommand BrowseCommand { get; }
    public ICommand FirmwareUpgradePathPageCommand { get; set; }

    public static string Title => Resources.UpgradeFirmwareDialog_Title;

    public IConcurrentObservableCollection<DeviceGroupModel> DeviceGroups
    {
        get => Get<IConcurrentObservableCollection<DeviceGroupModel>>();
        set => Set(value);
    }

    public ObservableCollection<object> SelectedItems
    {
        get => Get<ObservableCollection<object>>();
        set => Set(value);
    }

    public string LatestUpdate
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>
    /// Recomputed on every read; UpgradePathFussyChangedHandler announces changes to it and to
    /// OkButtonIsEnabled.
    /// </summary>
    public bool ShowConfirmUserKnowledgeCheckbox => DeviceGroups.Any(x => x.IsUpgradePathFussy);

    public bool ConfirmUserKnowledgeCheckboxIsChecked
    {
        get => Get<bool>();
        set
        {
            Set(value);
            // The value is saved to the user settings and read back in OnLoadedAsync, so a
            // confirmation carries over to later openings of the dialog.
            generalUserSettings.UserHasConfirmedFirmwareUpdateStep = value;
            OnPropertyChanged(nameof(OkButtonIsEnabled));
        }
    }

    /// <summary>
    /// Example: one fussy group with the box unchecked gives false; no fussy group gives true
    /// whatever the box says.
    /// </summary>
    public bool OkButtonIsEnabled => !ShowConfirmUserKnowledgeCheckbox || ConfirmUserKnowledgeCheckboxIsChecked;

    public override async Task OnLoadedAsync()
    {
#pragma warning disable
        preferredLanguageService.TryGetPreferredLanguage();
        preferredLanguageService.TryGetPreferredLanguage();
#pragma warning restore
        // Subscribing first and then calling the handler once by hand shows the cache time already
        // known before the pull below finishes.
        firmwareCacheService.PropertyChanged += FirmwareCacheServiceOnPropertyChanged;
        FirmwareCacheServiceOnPropertyChanged(this, new PropertyChangedEventArgs(nameof(IFirmwareCacheService.LastModified)));

        // The cache pull and the server query run under the progress dialog's cancellation token.
        // A failure message is registered for any Exception type.
        await progressService.ShowProgressWithTelemetryAsync(this,
            async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.CheckForNewFirmwareCommand_Firmwares;
                model.AddErrorMessage<Exception>(Resources.CheckForNewFirmwareCommand_Firmwares_Failed);
                await firmwareCacheService.PullCacheAsync(false, ct);
                // This must finish before UpdateGroupModels below so that newly built groups
                // receive the filled upper-bound dictionary.
                await GetServerSupportedFirmwareVersionsAsync(ct);
            },
            UserInteractionTelemetryResources.RetrievingFirmwares);

        UpdateGroupModels(firmwareCacheService.FirmwareInfos);

        // Going through the property also writes the value back to the settings and refreshes
        // OkButtonIsEnabled.
        ConfirmUserKnowledgeCheckboxIsChecked = generalUserSettings.UserHasConfirmedFirmwareUpdateStep;
        NotifyAllPropertiesChanged();
    }

    public override void OnUnloaded()
    {
        // Removes the three handlers that UpdateGroupModels attached. The groups themselves stay
        // in the collection.
        foreach (var deviceGroup in DeviceGroups)
        {
            deviceGroup.IsCheckedChanged -= HandleIsCheckedChanged;
            deviceGroup.IsFirmwareUpgradeTypeChanged -= HandleIsFirmwareUpgradeTypeChanged;
            deviceGroup.IsUpgradePathFussyChanged -= UpgradePathFussyChangedHandler;
        }

        firmwareCacheService.PropertyChanged -= FirmwareCacheServiceOnPropertyChanged;
    }

    /// <summary>
    /// Called after load, refresh and browse. A group with a blank HardwareId gets an empty
    /// firmware list. Otherwise a firmware belongs to the group when any non-blank entry of its
    /// HardwareIds has the same GetPrimary result as the group key, so distinct IDs sharing a
    /// primary share firmwares.
    /// </summary>
    private void UpdateGroupModels(IReadOnlyList<FirmwareInfoModel> firmwares)
    {
        foreach (var group in deviceDtos.GroupBy(device => device.HardwareId))
        {
            var list = string.IsNullOrWhiteSpace(group.Key) ? [] :
                firmwares.Where(f => f.FirmwareInfoDto.HardwareIds.Any(h => !string.IsNullOrWhiteSpace(h) && new Telvonex.Firmware.FirmwareInfo.HardwareId(h).GetPrimary() == new Telvonex.Firmware.FirmwareInfo.HardwareId(group.Key).GetPrimary())).ToList();

            // Lookup is by the raw key, so repeated calls update existing groups in place instead
            // of adding duplicates and subscribing twice.
            var deviceGroup = DeviceGroups.FirstOrDefault(m => m.HardwareId == group.Key);
            if (deviceGroup is not null)
            {
                deviceGroup.UpdateFirmwares(list);
                continue;
            }

            deviceGroup = new DeviceGroupModel(group, this.serverSupportedFirmwareVersionUpperBound, list);
            deviceGroup.IsCheckedChanged += HandleIsCheckedChanged;
            deviceGroup.IsFirmwareUpgradeTypeChanged += HandleIsFirmwareUpgradeTypeChanged;
            deviceGroup.IsUpgradePathFussyChanged += UpgradePathFussyChangedHandler;

            DeviceGroups.Add(deviceGroup);
        }

        // Select-all is usable only while some group is enabled, and the information box shows
        // exactly when none is.
        IsSelectAllEnabled = DeviceGroups.Any(m => m.IsEnabled);

        ShowInformationBox = !DeviceGroups.Any(m => m.IsEnabled);
        UpdateRecommendedUpgradePathWarnings();
    }

    /// <summary>
    /// Forces a cache refresh under a progress dialog, rebuilds the groups from the refreshed list
    /// and then retriggers the new-firmware notification cache.
    /// </summary>
    private async Task CheckForUpdatesAsync()
    {
        await progressService.ShowProgressWithTelemetryAsync(this,
            async (model, ct) =>
            {
                model.Title = Title;
                model.Message = Resources.CheckForNewFirmwareCommand_FirmwareList_Message;
                model.AddErrorMessage<Exception>(Resources.CheckForNewFirmwareCommand_FirmwareList_Message_Failed);
                await firmwareCacheService.RefreshAsync(true, ct, true);
            },
            UserInteractionTelemetryResources.RetrievingFirmwareListFromTelvonex);
        UpdateGroupModels(firmwareCacheService.FirmwareInfos);
        newFirmwareNotificationService.RetriggerCache();
    }
    
    private async Task BrowseFirmwareFilesAsync()
    {
        // Blank hardware IDs are dropped before they are passed to the browse service.
        var hardwareIds = deviceDtos.Select(d => d.HardwareId).Where(h => !string.IsNullOrWhiteSpace(h)).ToList();
        var firmwareInfoModels = await this.browseFirmwareFileService.BrowseFirmwaresAsync(this, Title, hardwareIds);
        // A null or empty result, for example when no file was chosen, leaves the cache and the
        // groups unchanged.
        if (firmwareInfoModels == null || !firmwareInfoModels.Any())
        {
            return;
        }

        foreach (var firmwareInfoModel in firmwareInfoModels)
        {
            firmwareCacheService.Add(firmwareInfoModel);
        }

        // The rebuild must come first so that the imported files appear in each group's Firmwares
        // before they are selected below.
        UpdateGroupModels(firmwareCacheService.FirmwareInfos);


        // Each imported file becomes the selection in every group whose list holds a
        // FirmwareInfoDto equal to it by ==. When several imported files match one group, the last
        // one wins.
        foreach (var firmwarefile in firmwareInfoModels)
        {
            foreach (var group in DeviceGroups)
            {
                var file = group.Firmwares.FirstOrDefault(f => f.Model.FirmwareInfoDto == firmwarefile.FirmwareInfoDto);
                if (file is not null)
                {
                    group.SelectedFirmware = file;
                }
            }
        }
    }

    /// <summary>
    /// Works on highlighted, enabled groups. If all of them are checked, it unchecks them;
    /// otherwise it checks them all. Example: two of three checked gives three checked. With
    /// nothing highlighted, All is true on the empty list and the loop does nothing.
    /// </summary>
    private void ToggleCheckSelectedModels()
    {
        Log.Info("ControlEvent - Toggling selected models");
        var selectedItems = this.SelectedItems.OfType<DeviceGroupModel>().Where(model => model.IsEnabled).ToList();
        var selectAll = !selectedItems.All(m => m.IsChecked);

        foreach (var model in selectedItems)
        {
            model.IsChecked = selectAll;
        }
    }

    /// <summary>
    /// Runs three checks in order (something checked, some firmware chosen, obsolete versions
    /// confirmed) before handing off to the base OkCommand.
    /// </summary>
    private void ValidateAndOk()
    {
        if (!DeviceGroups.Any(model => model.IsChecked))
        {
            viewService.ShowMessageBoxWithTelemetry(this,
                Resources.UpgradeFirmwareDialogViewModel_NoModelSelected, Title,
                MessageBoxButton.OK, MessageBoxImage.Information,
                UserInteractionTelemetryResources.SelectModelsToUpgradeFirmware);
            return;
        }

        // Passes as soon as any group, checked or not, has a selected firmware.
        if (DeviceGroups.All(model => model.SelectedFirmware is null))
        {
            viewService.ShowMessageBoxWithTelemetry(this,
                Resources.UpgradeFirmwareDialogViewModel_NoFirmwares, Title,
                MessageBoxButton.OK, MessageBoxImage.Information,
                UserInteractionTelemetryResources.SelectFirmwareToUpgradeTo);
            return;
        }

        // Only checked groups with a selected firmware are tested. The version goes to
        // FirmwareValidator as a string, together with the group's ProductType and Model.
        var obsoletedChosenModels = DeviceGroups.Where(model => model.IsChecked &&
            model.SelectedFirmware is not null &&
            FirmwareValidator.IsObsoleteFirmwareVersion(model.SelectedFirmware.FirmwareVersion.ToString(), model.ProductType, model.Model)).ToList();
        if (obsoletedChosenModels.Any())
        {
            string message;
            // A single obsolete group gets a message naming its version and model; several get one
            // generic message.
            if (obsoletedChosenModels.Count == 1)
            {
                message = Resources.UpgradeFirmwareDialogViewModel_ObsoleteFirmware_Single.FormatUI(productInformation.ProductUIName, obsoletedChosenModels.First().SelectedFirmware.FirmwareVersion, obsoletedChosenModels.First().Model);
            }
            else
            {
                message = Resources.UpgradeFirmwareDialogViewModel_ObsoleteFirmware_Multi.FormatUI(productInformation.ProductUIName);
            }

            // Only No aborts; Yes continues to OkCommand.
            if (viewService.ShowMessageBoxWithTelemetry(this,
                    message, Title,
                    MessageBoxButton.YesNo, MessageBoxImage.Warning,
                    UserInteractionTelemetryResources.UpgradeToOutdatedFirmware) == MessageBoxResult.No)
            {
                return;
            }
        }
        
        OkCommand.Execute(null);
    }

    /// <summary>
    /// Calls Set with the property name directly, bypassing the setter, so recomputing the box
    /// never re-checks groups. Example: two enabled checked groups plus one disabled unchecked
    /// group fail both tests and give null.
    /// </summary>
    private void SetIsSelectAllChecked()
    {
        if (DeviceGroups.All(model => !model.IsChecked))
        {
            Set(false, nameof(IsSelectAllChecked));
        }
        else if (DeviceGroups.All(model => model.IsEnabled && model.IsChecked))
        {
            Set(true, nameof(IsSelectAllChecked));
        }
        else
        {
            Set((bool?)null, nameof(IsSelectAllChecked));
        }
    }

    private void HandleIsCheckedChanged(object? sender, EventArgs e) => SetIsSelectAllChecked();

    private void UpgradePathFussyChangedHandler(object? sender, EventArgs e)
    {
        OnPropertyChanged(nameof(this.ShowConfirmUserKnowledgeCheckbox));
        OnPropertyChanged(nameof(this.OkButtonIsEnabled));
    }

    /// <summary>
    /// The O3C flag looks at every device in every group, selected or not, and only picks which
    /// factory-default text WarningMessage shows.
    /// </summary>
    private void HandleIsFirmwareUpgradeTypeChanged(object? sender, EventArgs e)
    {
        ShowWarningMessage = DeviceGroups.Any(d => d.SelectedFirmwareUpgradeType == FirmwareUpgradeType.FactoryDefault);
        ShowWarningMessageO3C = DeviceGroups.Any(g => g.Devices.Any(d => d.DeviceConnection.IsO3c()));
        UpdateRecommendedUpgradePathWarnings();
    }


    /// <summary>
    /// Only LastModified changes are handled. A null time leaves the previous text, and a set time
    /// is shown in local time.
    /// </summary>
    private void FirmwareCacheServiceOnPropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName != nameof(IFirmwareCacheService.LastModified))
        {
            return;
        }

        if (firmwareCacheService.LastModified.HasValue)
        {
            LatestUpdate = Resources.UpgradeFirmwareSettingsDialogViewModel_SetLatestUpdateTime.FormatUI(firmwareCacheService.LastModified.Value.ToLocalTime());
        }
    }

    private void UpdateRecommendedUpgradePathWarnings()
    {
        foreach (var deviceGroup in DeviceGroups)
        {
            // Upgrade path warnings are not relevant when doing factory default upgrades.
            deviceGroup.AreUpgradePathWarningsEnabled = deviceGroup.SelectedFirmwareUpgradeType != FirmwareUpgradeType.FactoryDefault;
        }
    }

    /// <summary>
    /// UseShellExecute lets the shell open the address with its default handler. Failures for which
    /// IsNotFatal holds are only logged as warnings, and the user sees nothing.
    /// </summary>
    private static void OpenLink(string url)
    {
        var processInfo = new ProcessStartInfo
        {
            UseShellExecute = true,
            FileName = url,
        };

        try
        {
            Log.Info($"Opening {url}");
            using Process process = new();
            process.StartInfo = processInfo;
            process.Start();
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            Log.Warn($"Could not open {url} : {e}");
        }
    }

    /// <summary>
    /// Queries only servers in the Ready state whose cached user permissions allow system
    /// management; a server with no cached permissions counts as not allowed. With no such server,
    /// or a null or empty reply, the existing dictionary is kept.
    /// </summary>
    private async Task GetServerSupportedFirmwareVersionsAsync(CancellationToken ct)
    {
        IReadOnlyList<ServerIdDto> serverIdDtos = [.. this.serverInformationService.GetAllConnectionStates().Where((KeyValuePair<ServerId, ServerConnectionState> pair) => pair.Value == ServerConnectionState.Ready && (this.cacheService.TryGetCache<IUserPermissionCache>(pair.Key)?.Permissions.CanManageSystem ?? false)).Convert((KeyValuePair<ServerId, ServerConnectionState> pair) => new ServerIdDto(pair.Key))];
        if (!serverIdDtos.Any())
        {
            return;
        }

        Log.Trace("Retrieving supported firmware versions from the servers");
        IReadOnlyList<WindowsClientApi.DeviceHandling.Firmware.Dtos.FirmwareSettingsDto> dtos = await this.firmwareSettingsFacade.GetFirmwareSettingsAsync(serverIdDtos, ct);

        if (dtos is null || dtos.Count == 0)
        {
            return;
        }

        this.serverSupportedFirmwareVersionUpperBound = dtos.ToDictionary(s => s.ServerId, s => s.SupportedFirmwareVersionUpperBound);

        // The reply was checked to be non-empty above, so Min has values to compare. Example:
        // bounds 9.80 and 10.12 log 9.80. The minimum is only logged and not stored.
        var minimumUpperBoundVersion = this.serverSupportedFirmwareVersionUpperBound.Min(kv => kv.Value);

        Log.Debug($"Firmware {minimumUpperBoundVersion} and above may not be fully compatible");
    }
}

/// <summary>
/// Wraps one FirmwareInfoModel for selection. Every property except IsSupported reads straight
/// through to Model.
/// </summary>
internal sealed class UpgradeFirmwareSelectionModel
{
    public required FirmwareInfoModel Model { get; [param: DisallowNull] init; }

    public bool IsLatest => Model.IsLatest;

    public SoftwareVersion FirmwareVersion => Model.FirmwareVersion;

    public string Track => Model.Track;

    public string SelectedName => Model.SelectedName;

    /// <summary>
    /// Defaults to true unless the creator sets it in the initializer.
    /// </summary>
    public bool IsSupported { get; init; } = true;
}
