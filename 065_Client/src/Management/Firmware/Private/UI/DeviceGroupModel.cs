/*
 * Wraps a group of manageable devices for the firmware upgrade screen. It works out which offered
 * firmware versions each device's server supports, recommends and pre-selects a target version,
 * and shows the installed versions and devices as display text and tool tips. The server bound
 * must be computed before UpdateFirmwares runs, because the supported flag of each firmware entry
 * depends on it. Selection, check state and the upgrade-path warning depend on each other:
 * changing any of them recomputes IsUpgradePathFussy and raises the matching change event.
 */
using System.Text;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using CA.Core;
using CA.Core.Properties;
using Client.Common.Firmware;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.Firmware.Private.UI;

internal sealed class DeviceGroupModel : ViewModelBase, IFilterable
{
    private const int MaxNumberOfDevicesInToolTip = 10;

    /// <summary>
    /// Starts at int.MaxValue.0, so every firmware counts as supported unless a server of these
    /// devices supplies a lower bound.
    /// </summary>
    private Version supportedFirmwareVersionUpperBound = new(int.MaxValue, 0);

    public DeviceGroupModel(IEnumerable<ManageableDeviceDto> devices, IDictionary<Guid, Version> serverSupportedFirmwareVersionUpperBound, IEnumerable<FirmwareInfoModel> firmwares)
    {
        Devices = devices.ToList();

        DetermineSupportedVersionUpperBound(serverSupportedFirmwareVersionUpperBound);

        UpdateFirmwares(firmwares.ToList());

        DeviceCount = Devices.Count;

        FirmwareUpgradeTypes = GetFirmwareUpgradeTypes();

        SelectedFirmwareUpgradeType = FirmwareUpgradeType.Standard;

        AreUpgradePathWarningsEnabled = true;

        // First() throws when the device list is empty, so the group needs at least one device.
        var firstDevice = Devices.First();

        HardwareId = firstDevice.HardwareId;
        Model = firstDevice.Model;
        ProductType = firstDevice.ProductType;

        // If every device runs the same version, that version is shown as is. Otherwise the
        // distinct versions are sorted as text and joined, with commas for the cell and one per
        // line for the tool tip.
        if (Devices.All(device => device.FirmwareVersion == firstDevice.FirmwareVersion))
        {
            CurrentFirmware = firstDevice.FirmwareVersion;
        }
        else
        {
            var uniqueCurrentFirmware = Devices.Select(device => device.FirmwareVersion).Distinct().OrderBy(version => version).ToList();
            CurrentFirmware = string.Join(", ", uniqueCurrentFirmware);
            CurrentFirmwareToolTip = string.Join(Environment.NewLine, uniqueCurrentFirmware);
        }

        NumberOfDevicesToolTip = DeviceCount > 1 ? Properties.Resources.UpgradeDeviceModelViewModel_NumberOfDevicesToolTip.FormatUI(DeviceCount) : Properties.Resources.UpgradeDeviceModelViewModel_NumberOfDevicesToolTip_Single;

        // Shows one "address - MAC" line for each of the first ten devices. For example, 12
        // devices give ten lines followed by a "..." line.
        DevicesToolTip = string.Join(Environment.NewLine, Devices.Take(MaxNumberOfDevicesInToolTip).Select(d => "{0} - {1}".FormatUI(d.DeviceConnection.MainAddress, d.MacAddress)));

        if (Devices.Count() > MaxNumberOfDevicesInToolTip)
        {
            DevicesToolTip += $"{Environment.NewLine}...";
        }
    }

    public event EventHandler<EventArgs>? IsCheckedChanged;

    public event EventHandler<EventArgs>? IsUpgradePathFussyChanged;

    public event EventHandler<EventArgs>? IsFirmwareUpgradeTypeChanged;

    /// <summary>
    /// Gets the product type, that is, the "type" of the devices, e.g. network camera
    /// </summary>
    public ProductType ProductType
    {
        get => Get<ProductType>();
        private set => Set(value);
    }

    public string HardwareId
    {
        get => Get<string>();
        private set => Set(value);
    }

    /// <summary>
    /// Gets the model of the devices, e.g. P4356-MLE
    /// </summary>
    public string Model
    {
        get => Get<string>();
        private set => Set(value);
    }

    public bool IsEnabled
    {
        get => Get<bool>();
        private set => Set(value);
    }

    public bool IsChecked
    {
        get => Get<bool>();
        // The setter does nothing when the value is unchanged. Otherwise it raises
        // IsCheckedChanged and then recomputes the warning, because the warning is only shown for
        // checked groups.
        set
        {
            if (IsChecked == value)
            {
                return;
            }

            Set(value);
            IsCheckedChanged?.Invoke(this, EventArgs.Empty);
            UpdateIsUpgradePathFussy();
        }
    }

    public int DeviceCount
    {
        get => Get<int>();
        private set => Set(value);
    }

    public string CurrentFirmware
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string NumberOfDevicesToolTip
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string DevicesToolTip
    {
        get => Get<string>();
        private set => Set(value);
    }

    public string CurrentFirmwareToolTip
    {
        get => Get<string>();
        private set => Set(value);
    }

    /// <summary>
    /// Gets or sets the current firmware selection
    /// </summary>
    public UpgradeFirmwareSelectionModel? SelectedFirmware
    {
        get => Get<UpgradeFirmwareSelectionModel?>();
        set
        {
            Set(value);
            // Selecting a firmware checks the group and clearing the selection unchecks it.
            // TrySelectRecommendedVersion assigns through Set to get round this rule.
            IsChecked = value != null;
            UpdateIsUpgradePathFussy();
        }
    }

    /// <summary>
    /// Gets the firmware that is recommended for the devices in this group
    /// If the recommended and selected firmware differ, the user has actively selected a different version
    /// </summary>
    public UpgradeFirmwareSelectionModel? RecommendedVersion { get; private set; }

    /// <summary>
    /// Gets the list of (manageable) devices encapsulated in this device group
    /// </summary>
    public IReadOnlyList<ManageableDeviceDto> Devices { get; }

    public bool IsUpgradePathFussy
    {
        get => Get<bool>();
        // IsUpgradePathFussyChanged is raised only on a real change.
        private set
        {
            if (IsUpgradePathFussy == value)
            {
                return;
            }

            Set(value);
            IsUpgradePathFussyChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public bool AreUpgradePathWarningsEnabled
    {
        get => Get<bool>();
        set
        {
            if (AreUpgradePathWarningsEnabled == value)
            {
                return;
            }

            Set(value);
            UpdateIsUpgradePathFussy();
        }
    }

    public IDictionary<FirmwareUpgradeType, string> FirmwareUpgradeTypes { get; }

    public FirmwareUpgradeType SelectedFirmwareUpgradeType
    {
        get => Get<FirmwareUpgradeType>();
        set
        {
            if (SelectedFirmwareUpgradeType == value)
            {
                return;
            }

            Set(value);
            IsFirmwareUpgradeTypeChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    public void UpdateFirmwares(IReadOnlyList<FirmwareInfoModel> firmwares)
    {
        // The check state and selection are captured first because the SelectedFirmware setter
        // below changes IsChecked.
        var isCurrentlyChecked = IsChecked;

        var selected = SelectedFirmware;

        // Each firmware gets a new selection model. A version counts as supported only if it is
        // strictly below the bound: with a bound of 10.5, version 10.5 itself is unsupported.
        var firmwareSelectionModels = firmwares.Convert(firmware => new UpgradeFirmwareSelectionModel
        {
            Model = firmware,
            IsSupported = firmware.FirmwareVersion.Version < supportedFirmwareVersionUpperBound
        });

        Firmwares.Clear();
        Firmwares.AddRange(firmwareSelectionModels);

        LogAvailableFirmware();

        IsEnabled = Firmwares.Any();

        if (!IsEnabled)
        {
            SelectedFirmware = null;
            IsChecked = false;
        }
        else
        {
            if (selected != null)
            {
                // The entries are new objects, so the previous choice is matched again by version.
                // If that version is gone, the selection becomes null.
                SelectedFirmware = Firmwares.FirstOrDefault(f => f.FirmwareVersion == selected.FirmwareVersion);
            }

            // Puts back the check state from before the list was rebuilt, whatever the selection
            // setter did to it.
            IsChecked = isCurrentlyChecked;
        }

        TrySelectRecommendedVersion();
    }

    /// <summary>
    /// Lets the group be matched by model, device count, installed firmware text or any offered
    /// version.
    /// </summary>
    public object[] GetFilterableObjects()
    {
        var list = new List<object>
        {
            Model,
            DeviceCount,
            CurrentFirmware
        };

        list.AddRange(Firmwares.Select(firmware => firmware.FirmwareVersion));

        return list.ToArray();
    }

    public IConcurrentObservableCollection<UpgradeFirmwareSelectionModel> Firmwares { get; } = new ConcurrentObservableCollection<UpgradeFirmwareSelectionModel>();

    /// <summary>
    /// The path is flagged when the selected major version is greater than the lowest major version
    /// installed in the group. For example, devices on 9.80 and 10.12 with 11.x selected give 11
    /// &gt; 9, so the group is flagged if it is checked and warnings are on. When no installed
    /// version parses, nothing is flagged.
    /// </summary>
    public void UpdateIsUpgradePathFussy()
    {
        var currentFirmwaresAreBelowThreshold = TryExtractLowestMajorFirmware(Devices.Select(d => d.FirmwareVersion), out var lowestMajorFirmware);
        var selectedFirmwareIsAboveThreshold = TryExtractMajorFirmware(SelectedFirmware, out var majorFirmware) && majorFirmware > lowestMajorFirmware;

        var upgradePathIsFussy = currentFirmwaresAreBelowThreshold && selectedFirmwareIsAboveThreshold; 
        
        IsUpgradePathFussy = AreUpgradePathWarningsEnabled && IsChecked && upgradePathIsFussy;
    }

    private static bool TryExtractLowestMajorFirmware(IEnumerable<string> firmwares, out int lowestMajorFirmware)
    {
        // Only strings containing a dot are used, and the text before the first dot must parse as
        // an integer. "10.12.1" gives 10, while "v9.1" and "abc" are skipped.
        var majorFirmware = firmwares
            .Where(x => x.Contains('.'))
            .Select(x => x.Split('.').First())
            .Where(x => int.TryParse(x, out _))
            .Select(int.Parse).ToList();

        if (majorFirmware.Any())
        {
            lowestMajorFirmware = majorFirmware.Min();
            return true;
        }

        lowestMajorFirmware = 0;
        return false;
    }

    private static bool TryExtractMajorFirmware(UpgradeFirmwareSelectionModel? firmwareSelection, out int majorFirmware)
    {
        // Returns false with 0 if the selection, its version or the parsed Version is null.
        if (firmwareSelection?.FirmwareVersion?.Version?.Major is {} majorVersion) {
            majorFirmware = majorVersion;
            return true;
        }

        majorFirmware = 0;
        return false;
    }

    /// <summary>
    /// Recommends and selects a version, but only while the current selection still equals the
    /// previous recommendation. Both are null at construction.
    /// </summary>
    private void TrySelectRecommendedVersion()
    {
        if (SelectedFirmware != RecommendedVersion)
        {
            Log.Debug($"Will not update selected firmware for {Devices.FirstOrDefault()?.Model} because user has selected a specific version");
            return;
        }

        // The highest installed version, compared as SoftwareVersion. It is null only when there
        // are no devices.
        var latestInstalledVersion = Devices.Select(d => new SoftwareVersion(d.FirmwareVersion)).OrderByDescending(v => v).FirstOrDefault();

        var latestInstalledFirmware = Firmwares.FirstOrDefault(f => f.FirmwareVersion == latestInstalledVersion);

        Log.Debug($"{Devices.FirstOrDefault()?.Model} is currently running {latestInstalledVersion}");

        // When the installed version is not among the offered firmwares, RecommendedVersion keeps
        // its previous value, which is null the first time.
        if (latestInstalledFirmware == null)
        {
            Log.Debug($"Couldn't find installed firmware {latestInstalledVersion} in list of retrieved firmwares for {Devices.FirstOrDefault()?.Model}. Will not select any other version since this may be a custom unpublished firmware.");
        }
        else
        {
            // Prefers the firmware marked latest on the same track as the installed one. If none
            // is marked latest, it takes the newest supported latest firmware on any track that is
            // newer than the installed one.
            var latestForThisPath = Firmwares.Where(f => f.Track == latestInstalledFirmware.Track && f.IsLatest).ToList();

            if (latestForThisPath.Any())
            {
                Log.Debug($"The latest version {latestForThisPath.First().SelectedName} on the same track as the currently installed firmware is latest available. This version will be selected for {Devices.FirstOrDefault()?.Model}");
                RecommendedVersion = latestForThisPath.First();
            }
            else
            {
                Log.Debug($"The latest version on the same track as the currently installed firmware is outdated. Latest available version on any supported track will be selected for {Devices.FirstOrDefault()?.Model}");
                RecommendedVersion = Firmwares.Where(f => f.IsLatest && f.IsSupported).Where(f => f.FirmwareVersion > latestInstalledFirmware.FirmwareVersion).OrderByDescending(f => f.FirmwareVersion).FirstOrDefault();
            }
        }

        if (RecommendedVersion == null)
        {
            Log.Debug($"Unable to find a version to select for {Devices.FirstOrDefault()?.Model}");
            SelectedFirmware = null;
        }
        else
        {
            Log.Debug($"Selecting {RecommendedVersion.SelectedName} for {Devices.FirstOrDefault()?.Model}");

            // Stores through Set under the SelectedFirmware name rather than the property setter,
            // so the group is not checked automatically. It is checked below only when an upgrade
            // is actually needed.
            Set(RecommendedVersion, nameof(SelectedFirmware));

            if (latestInstalledVersion == null)
            {
                return;
            }

            // The order is ascending, so this is the oldest installed version. The group is
            // checked when the recommendation is newer than it: devices on 10.1 and 10.5 with 10.5
            // recommended become checked.
            var latestVersionOfDevice = Devices.Select(d => new SoftwareVersion(d.FirmwareVersion)).OrderBy(v => v).FirstOrDefault();

            if (RecommendedVersion.FirmwareVersion > latestVersionOfDevice)
            {
                IsChecked = true;
            }
        }
    }

    private static IDictionary<FirmwareUpgradeType, string> GetFirmwareUpgradeTypes()
    {
        // Maps each upgrade type offered in the selector to its localized display text.
        return new Dictionary<FirmwareUpgradeType, string>
        {
            {
                FirmwareUpgradeType.Standard,
                Properties.Resources.UpgradeFirmwareDialogViewModel_FirmwareUpgradeType_Standard
            },
            {
                FirmwareUpgradeType.FactoryDefault,
                Properties.Resources.UpgradeFirmwareDialogViewModel_FirmwareUpgradeType_FactoryDefault
            }
        };
    }

    private void DetermineSupportedVersionUpperBound(IDictionary<Guid, Version> serverSupportedFirmwareVersionUpperBound)
    {
        // Only the bounds of servers that host devices in this group apply. The lowest of them
        // wins, so servers bounded at 11.0 and 10.5 give 10.5. With no matching server, the bound
        // stays unlimited.
        var serversWithTheseDevices = Devices.Select(f => f.ServerId).Distinct().ToList();

        var serversSupportedFirmwareVersionUpperBound = serverSupportedFirmwareVersionUpperBound.Where(serverWithUpperBound => serversWithTheseDevices.Contains(serverWithUpperBound.Key))
            .ToDictionary(f => f.Key, f => f.Value);

        if (serversSupportedFirmwareVersionUpperBound.Any())
        {
            supportedFirmwareVersionUpperBound = serversSupportedFirmwareVersionUpperBound.Min(f => f.Value);
        }
    }

    private void LogAvailableFirmware()
    {
        var sb = new StringBuilder("Retrieved firmware information for " +
                                   Devices.FirstOrDefault()?.Model +
                                   ":" +
                                   Environment.NewLine);

        // Takes a snapshot of the concurrent collection, then orders it newest first for the log.
        var orderedFirmware = Firmwares.ToList().OrderByDescending(f => f.FirmwareVersion);

        var last = orderedFirmware.LastOrDefault();

        foreach (var firmware in orderedFirmware)
        {
            sb.Append(Txt.I($"Name={firmware.SelectedName}, IsLatest={firmware.IsLatest}"));

            // Adds a line break after every entry except the last, so the message has no trailing
            // newline.
            if (!firmware.Equals(last))
            {
                sb.AppendLine();
            }
        }

        // Passes ToString as a delegate rather than the built string.
        Log.Debug(sb.ToString);
    }
}
