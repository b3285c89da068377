/*
 * Mutable state shared by the add-devices wizard pages. It holds the selected cameras and devices,
 * site designer data, the new password, schedules, maps, license status, the installation result
 * and the overlay text. Pages read it in ApplyWizardDataToPageAsync and write to it in
 * AppendToWizardData. The constructor gives the collections empty defaults and an empty
 * InstallationResult, so pages can count entries before any install has run.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
namespace Client.Configuration.Discovery.Private.AddDevices.Wizard
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Client.Common.LicenseHandling;
    using Client.Common.UI.Wizard;
    using JetBrains.Annotations;
    using WindowsClientApi.Services.Schedules.Dtos;
    using WindowsClientApi.Services.SiteDesigner;
    using WindowsClientApi.Video.CameraInstallation;

    internal class WizardState
    {
        private readonly IDefaultCameraConfigurationUserSettings userSettings;

        public WizardState(IDefaultCameraConfigurationUserSettings userSettings, ServerId serverId)
        {
            ServerId = serverId;
            Cameras = new List<IDiscoveredDeviceViewModel>();
            Devices = new List<IDiscoveredDeviceViewModel>();
            // Stays null until a page assigns a password.
            NewPassword = null;
            Schedules = new Dictionary<string, ScheduleDto>();
            Maps = new List<SiteDesignerMapDto>();
            ConfigurationFailures = new List<ConfigurationResult.ConfigurationFailure>();
            this.userSettings = userSettings;
            // Starts as a registered license with every count at zero, until real status is assigned.
            LicenseStatus = new LicenseStatus(serverId, isReliable: false, isFullyLicensed: true, isNvr: false, isUpgraded: false,
                licenseMode: LicenseMode.Registered, numberOfCoreLicensedNeeded: 0, numberOfUniversalLicensesNeeded: 0, numberCoreAdded: 0,
                numberOfUniversalAdded: 0, licenses: new LicenseViewModel[0], licensedDevices: new LicenseUnit[0], trialDevices: new TrialDevice[0],
                expiredTrialDevices: new LicenseNeed[0]);
            // An empty result makes the Count() and Any() calls that pages run on it return zero
            // or false before an install.
            Result = new InstallationResult(Enumerable.Empty<IFailedDeviceViewModel>(), Enumerable.Empty<IFailedDeviceViewModel>(), Enumerable.Empty<AddCameraResultDto>());
        }

        public IEnumerable<IDiscoveredDeviceViewModel> Cameras { get; set; }

        public IEnumerable<IDiscoveredDeviceViewModel> Devices { get; set; }

        /// <summary>
        /// Not set by the constructor, so it is null until assigned.
        /// </summary>
        public IEnumerable<SiteDesignerDevice> AllSiteDesignerDevices { get; set; }

        public bool AllTelvonexRecordersHaveEncryptedStorage { get; set; }

        public string ProjectName { get; set; }

        public IDictionary<string, ScheduleDto> Schedules { get; set; }

        public IEnumerable<SiteDesignerMapDto> Maps { get; set; }

        public string NewPassword { get; set; }

        public InstallationResult Result { get; set; }

        /// <summary>
        /// Get-only, so the list instance is fixed and callers add failures to it.
        /// </summary>
        public IList<ConfigurationResult.ConfigurationFailure> ConfigurationFailures { get; }

        public bool IsSiteDesigner { get; set; }

        public LicenseStatus LicenseStatus { get; set; }

        public ServerId ServerId { get; set; }

        public bool RecordersShouldBeFormatted { get; set; }

        /// <summary>
        /// Gets or sets the overlay text to be set on all added cameras.
        /// </summary>
        [CanBeNull]
        public string OverlayText { get; set; }
    }
}
