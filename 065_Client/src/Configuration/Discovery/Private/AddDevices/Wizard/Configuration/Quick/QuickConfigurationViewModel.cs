/*
 * Lets the user choose a recording storage and a retention period for newly added cameras on a
 * wizard page. ApplyWizardDataToPageAsync decides whether the page is skipped. On forward
 * navigation it also seeds retention from saved user settings and loads storages once through
 * GetStoragesAsync. GetStoragesAsync fetches the server's accessible storages and drops recorder
 * storages unless some added camera qualifies. It then puts an Automatic entry first and reselects
 * the last saved name. The storage name is saved on each selection, and retention is saved in
 * AppendToWizardData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Extensions;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Client.Common.Settings.Xml;
using Client.Common.Telemetering;
using Client.Common.UI.Wizard;
using Client.Configuration.Storage.Management.StorageIdentity;
using WindowsClientApi.Services.StorageManagement.StorageIdentification;
using Client.Properties;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Quick;

internal class QuickConfigurationViewModel : WizardPageViewModelBase<WizardState>, IQuickConfigurationViewModel
{
    private readonly IStorageIdentityService storageIdentityService;
    private readonly IDefaultCameraConfigurationUserSettings userSettings;
    /// <summary>
    /// Set from the added devices in ApplyWizardDataToPageAsync and read when a storage is
    /// selected.
    /// </summary>
    private bool hasHttpsWhitelist;

    public QuickConfigurationViewModel(IStorageIdentityService storageIdentityService, IDefaultCameraConfigurationUserSettings userSettings)
    {
        this.storageIdentityService = storageIdentityService;
        this.userSettings = userSettings;
        Storages = new List<Storage>();
    }

    public List<Storage> Storages
    {
        get => Get<List<Storage>>();
        set => Set(value);
    }

    public Storage SelectedStorage
    {
        get => Get<Storage>();
        set
        {
            Set(value);
            // The saved display name is what GetStoragesAsync matches later to restore the
            // selection.
            userSettings.Storage = value.DisplayName;
            // The warning appears only for a recorder storage when at least one added device uses
            // whitelisted HTTPS.
            ShowCertificateWarning = value.StorageIdentityDto is TelvonexRecorderIdentityDto && hasHttpsWhitelist;
        }
    }

    public TimeSpan KeepForDays
    {
        get => Get<TimeSpan>();
        set => Set(value);
    }

    public bool UnlimitedKeepForDays
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool ShowCertificateWarning
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsLoadingStorages
    {
        get => Get<bool>();
        set => Set(value);
    }

    public bool IsSiteDesignerTextShown
    {
        get => Get<bool>();
        set => Set(value);
    }

    public override string Title => Resources.QuickConfigurationViewModel_Title;
    public override string TelemetryName => UserInteractionTelemetryResources.QuickConfiguration;
    /// <summary>
    /// Finish stays disabled while storages are loading.
    /// </summary>
    public override bool CanNavigateToNext => !IsLoadingStorages && Validate();
    public override bool ApplyDataBeforeShown => true;
    public override WizardNextButtonText NextButtonText => WizardNextButtonText.Finish;

    public override async Task ApplyWizardDataToPageAsync(WizardState wizardState, WizardDirection direction)
    {
        // A missing result or camera list counts as empty, which skips the page.
        var devices = wizardState.Result?.AddedCameras?.ToList() ?? new List<IDiscoveredDeviceViewModel>();
        if (wizardState.IsSiteDesigner)
        {
            IsSiteDesignerTextShown = true;
            // In site designer mode, only cameras with no site designer device selected are
            // configured here.
            devices = devices.Where(c => c.SelectedSiteDesignerDevice == SiteDesignerDevice.NullDevice)
                .ToList();
        }

        if (!devices.Any())
        {
            IsSkipped = true;
            return;
        }

        IsSkipped = false;

        // Seeding happens only on forward navigation, so returning to this page keeps the user's
        // edits.
        if (direction != WizardDirection.Forward) return;

        // A null saved retention means unlimited, but the field still gets 90 days so unchecking
        // unlimited shows a usable value.
        if (userSettings.KeepForDays == (TimeSpan?)null)
        {
            UnlimitedKeepForDays = true;
            KeepForDays = TimeSpan.FromDays(90);
        }
        else
        {
            UnlimitedKeepForDays = false;
            // For example, a saved 30 days gives 30, and a saved zero gives 90.
            KeepForDays = userSettings.KeepForDays != TimeSpan.Zero
                ? ((TimeSpan?)userSettings.KeepForDays).Value
                : TimeSpan.FromDays(90);
        }

        hasHttpsWhitelist = devices.Any(c => c.HttpsOptions == WindowsClientApi.DeviceHandling.Devices.HttpsOptions.Whitelisted);

        // True for an empty list or one holding only the Automatic entry, so loading repeats until
        // real storages were listed.
        if (Storages.All(s => s.StorageIdentityDto == null)) 
            await GetStoragesAsync(wizardState);

        // Makes WPF re-evaluate CanExecute so the Finish button reflects the new state.
        CommandManager.InvalidateRequerySuggested();
    }

    public override void AppendToWizardData(WizardState wizardState, WizardDirection direction)
    {
        // Unlimited is stored as null, matching how ApplyWizardDataToPageAsync reads it back.
        userSettings.KeepForDays = UnlimitedKeepForDays ? null : (TimeSpan?)KeepForDays;
    }

    private async Task GetStoragesAsync(WizardState wizardState)
    {
        try
        {
            IsLoadingStorages = true;
            
            var storages = await storageIdentityService.GetAllAccessibleStoragesAsync(wizardState.ServerId, System.Threading.CancellationToken.None);
            // If Telvonex Recorder (device as SDE) is one of the devices, filter out other devices as storages.
            // Even if multiple SDEs are in the list we are fine since auto will choose the first compatible one.
            if (storages.OfType<TelvonexRecorderIdentityDto>().Any())
            {
                if (!wizardState.Result.AddedCameras.Any(CanUseTelvonexRecorderAsStorage))
                {
                    storages = storages.Where(storage => storage is not TelvonexRecorderIdentityDto).ToList();
                }
            }

            // With no storages, the previous list and selection stay unchanged.
            if (!storages.Any()) return;

            // Automatic is always first and carries a null identity.
            var storageList = new List<Storage>
            {
                new()
                {
                    DisplayName = Resources.Automatic,
                    StorageIdentityDto = null
                }
            };

            storageList.AddRange(storages.Select(storage => new Storage
            {
                DisplayName = storage.DisplayName,
                StorageIdentityDto = storage
            }));

            Storages = storageList;

            var displayName = userSettings.Storage ?? Resources.Automatic;
            var storagesArray = Storages.ToArray();
            // If no name matches, FirstOrDefault returns the default struct, whose identity is
            // null.
            SelectedStorage = storagesArray.FirstOrDefault(storage => storage.DisplayName == displayName);

            // If previous selected storage is not in the list,
            // default to "Automatic"
            if (SelectedStorage.StorageIdentityDto == null)
            {
                // Reached both when Automatic matched and when nothing matched; in the second case
                // the default struct is replaced by the real Automatic entry.
                SelectedStorage = storagesArray.FirstOrDefault(storage => storage.DisplayName == Resources.Automatic);
            }
        }
        catch (Exception e) when (e.IsNotFatal())
        {
            // Failures are only logged, so the page keeps its earlier storage list.
            Log.Warn("Unable to fetch storages: {0}", e);
            return;
        }
        finally
        {
            // Runs on success, early return and failure alike, so navigation is re-enabled.
            IsLoadingStorages = false;
        }
    }
    
    /// <summary>
    /// A camera qualifies only in Edge mode with a non-empty embedded version, a recorder codec
    /// when encodings are listed, and a version of at least 1.4.
    /// </summary>
    private static bool CanUseTelvonexRecorderAsStorage(IDiscoveredDeviceViewModel device)
    {
        // It has to be an Edge device.
        if (device.Device.ApiMode != ApiMode.Edge || string.IsNullOrEmpty(device.Device.EmbeddedDevelopmentVersion)) return false;
        // additionally, it has to support any codec applicable for recorders.
        if (device.Device.SupportedVideoEncodings != null
            && device.Device.SupportedVideoEncodings.Any()
            && !device.Device.SupportedVideoEncodings.Contains(x => x == Telvonex.MediaStreaming.VideoEncoding.H264)
            && !device.Device.SupportedVideoEncodings.Contains(x => x == Telvonex.MediaStreaming.VideoEncoding.H265)
            && !device.Device.SupportedVideoEncodings.Contains(x => x == Telvonex.MediaStreaming.VideoEncoding.Jpeg))
        {
            // A null or empty encoding list passes; only a non-empty list lacking H264, H265 and
            // Jpeg is rejected.
            return false;
        }

        // The version is compared as a float, so "1.5" passes while "1.10" parses as 1.1 and
        // fails.
        try
        {
            // a lower version of System On Chip(SoC) does not support bypassing, so those
            // cameras cannot work properly as internal storage.
            return float.Parse(device.Device.EmbeddedDevelopmentVersion, CultureInfo.InvariantCulture) >= 1.4f;
        }
        catch (Exception ex)
            when (ex.IsNotFatal())
        {
            // A version that float.Parse rejects is logged, and the camera is treated as
            // unsuitable.
            Log.Info($"Failed to parse embedded development version: {device.Device.EmbeddedDevelopmentVersion} for {device.DisplayAddress}");
            return false;
        }
    }

    /// <summary>
    /// A null identity marks the Automatic entry; as a struct, an unmatched lookup yields a default
    /// value rather than null.
    /// </summary>
    public struct Storage
    {
        public string DisplayName { get; set; }
        public StorageIdentityDto StorageIdentityDto;
    }
}
