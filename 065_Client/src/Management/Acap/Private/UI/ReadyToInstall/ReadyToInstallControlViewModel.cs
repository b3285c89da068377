/*
 * Backs the final wizard page that lists the devices the application will be installed on and the
 * action for each. ApplyWizardDataToPageAsync turns each device in DevicesToProceedInstallationOn
 * into a row carrying its install action for the wizard's ACAP type, and builds a title from the
 * application name and the install versions. Rows whose action is Unsupported are shown but
 * dropped from the wizard state by AppendToWizardData, and Finish is enabled only while at least
 * one supported row exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

using CA.Core.Acap;
using CA.Core.Properties;

using Client.Common.UI.Wizard;
using Client.Common.Telemetering;
using Client.Management.Acap.Private.UI.Devices;
using Client.Properties;

using WindowsClientApi.Common;

namespace Client.Management.Acap.Private.UI.ReadyToInstall;

internal class ReadyToInstallControlViewModel : WizardPageViewModelBase<InstallWizardState>, IReadyToInstallControlViewModel
{
    /// <summary>
    /// Version 0.0 is treated as no known version and keeps the version part out of the title.
    /// </summary>
    private static readonly Version VersionZero = new Version(0, 0);
    /// <summary>
    /// Cached text; empty until ApplyWizardDataToPageAsync computes it, and Title only returns it.
    /// </summary>
    private string titleText = String.Empty;

    public ReadyToInstallControlViewModel()
    {
        // This is the last page, so its next button reads Finish.
        NextButtonText = WizardNextButtonText.Finish;
    }

    public override string Title
    {
        get => titleText;
    }

    public override string TelemetryName => UserInteractionTelemetryResources.ReadyToInstallControl;

    /// <summary>
    /// Example: three rows with one Unsupported give a count of 2 and Finish is enabled; if every
    /// row is Unsupported it is disabled.
    /// </summary>
    public override bool CanNavigateToNext => SupportedDevicesToProceedInstallationOn is not null && SupportedDevicesToProceedInstallationOn.Count > 0;

    public string DeviceTableInformationColumnHeader => Resources.ReadyToInstallControlViewModel_DeviceTableInformationColumnHeader;

    public ObservableCollection<InstallableDeviceViewModel> Devices
    {
        get => Get<ObservableCollection<InstallableDeviceViewModel>>();
        private set => Set(value);
    }

    /// <summary>
    /// True if any row's action is Downgrade, Overwrite or Upgrade; no other action counts.
    /// </summary>
    public bool IsOverwritingApplication => Devices.Any(device =>
            device.InstallAction == InstallAction.Downgrade
         || device.InstallAction == InstallAction.Overwrite
         || device.InstallAction == InstallAction.Upgrade);

    /// <summary>
    /// Builds a new list on every read, a snapshot of the rows not marked Unsupported.
    /// </summary>
    public IList<InstallableDeviceViewModel> SupportedDevicesToProceedInstallationOn => [.. Devices.Where(device => device.InstallAction != InstallAction.Unsupported)];

    public override Task ApplyWizardDataToPageAsync(InstallWizardState wizardState, WizardDirection direction)
    {
        Parameter.RequiresNotNull(wizardState);
        Parameter.RequiresNotNull(wizardState.DevicesToProceedInstallationOn);
        // Every device must carry at least one install action; CreateInstallableDeviceViewModel
        // still needs one for this ACAP type, or First throws.
        Parameter.Requires(wizardState.DevicesToProceedInstallationOn.All(device => device.DeviceInstallActions.Any()));

        var viewModels = wizardState.DevicesToProceedInstallationOn
            .Select(device => CreateInstallableDeviceViewModel(device, wizardState.AcapType));

        Devices = new ObservableCollection<InstallableDeviceViewModel>(viewModels);

        titleText = ConstructTitle(wizardState);

        // Title and the computed properties have no setters, so change notifications for all of
        // them are raised at once.
        NotifyAllPropertiesChanged();

        return TaskBuilder.FromIsCompleted();
    }

    public override void AppendToWizardData(InstallWizardState wizardState, WizardDirection direction)
    {
        // Narrows the wizard state to supported devices by id, keeping the state's own device
        // objects and their order.
        var filteredDevices = SupportedDevicesToProceedInstallationOn.Select(x => x.DeviceId);
        wizardState.DevicesToProceedInstallationOn = wizardState.DevicesToProceedInstallationOn
            .Where(device => filteredDevices.Contains(device.DeviceId))
            .ToList();
    }

    private static InstallableDeviceViewModel CreateInstallableDeviceViewModel(InstallWizardDevice device, AcapType installAcapType)
    {
        // First throws if the device has no install action for this ACAP type.
        var installAction = device.DeviceInstallActions.First(x => x.AcapType == installAcapType);
        return new InstallableDeviceViewModel(device.DeviceId, device.Address, device.MacAddress, installAction.Action);
    }

    private static String ConstructTitle(InstallWizardState wizardState)
    {
        Parameter.RequiresNotNull(wizardState);
        Parameter.RequiresNotNull(wizardState.DevicesToProceedInstallationOn);

        var applicationName = wizardState.ApplicationNiceName;
        if (wizardState.AcapType == AcapType.LocalAcap)
        {
            return ConstructTitleForLocalFile(wizardState, applicationName);
        }

        return ConstructTitleForKnownAcap(wizardState, applicationName);
    }

    private static String ConstructTitleForLocalFile(InstallWizardState wizardState, String applicationName)
    {
        var versionPart = String.Empty;
        // Only the first device's action is read, so a local file title shows a single version
        // even when devices differ.
        var firstDevice = wizardState.DevicesToProceedInstallationOn.First();
        var allInstalledVersions = firstDevice.DeviceInstallActions.First(x => x.AcapType == wizardState.AcapType).InstallVersion;
        // A null version or 0.0 leaves the title without a version part.
        if (allInstalledVersions is not null && allInstalledVersions != VersionZero)
        {
            versionPart = Resources.AcapWizard_ReadyToInstall_SingleVersion.FormatUI(allInstalledVersions);
        }

        return Resources.AcapWizard_ReadyToInstall_ApplicationName.FormatUI(applicationName)
            + versionPart;
    }

    private static String ConstructTitleForKnownAcap(InstallWizardState wizardState, String applicationName)
    {
        var versionPart = String.Empty;
        // Collects the install version for this ACAP type from every device's actions.
        var allInstalledVersions = wizardState.DevicesToProceedInstallationOn
            .SelectMany(device => device.DeviceInstallActions)
            .Where(deviceInstallAction => deviceInstallAction.AcapType == wizardState.AcapType)
            .Select(installAction => installAction.InstallVersion)
            .ToList();
        var highestVersion = allInstalledVersions.Max();
        var lowestVersion = allInstalledVersions.Min();

        // Example: versions 1.2 and 1.4 give the range form with 1.2 and 1.4; 0.0 and 1.4 give the
        // single form with 1.4, since a lowest of 0.0 is ignored; all 0.0 gives no version part.
        if (highestVersion != VersionZero)
        {
            if (highestVersion == lowestVersion || lowestVersion == VersionZero)
            {
                versionPart = Resources.AcapWizard_ReadyToInstall_SingleVersion.FormatUI(highestVersion);
            }
            else
            {
                versionPart = Resources.AcapWizard_ReadyToInstall_MultipleVersions.FormatUI(lowestVersion, highestVersion);
            }
        }

        return Resources.AcapWizard_ReadyToInstall_ApplicationName.FormatUI(applicationName)
            + versionPart;
    }
}
