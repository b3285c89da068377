/*
 * Carries the add-devices wizard's shared data from page to page: selected cameras and devices,
 * storages, schedules, the install mode, the new password, and the install and license results.
 * The constructor fills each collection and both result objects with empty defaults, so pages can
 * read them before any install runs.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common.LicenseHandling;
using WindowsClientApi.Services.RuleHandling.Schedule;

namespace Client.Discovery.Private.AddDevices.Wizard
{
    internal class WizardState
    {
        public WizardState(ServerId serverId)
        {
            ServerId = serverId;

            Cameras = new List<IDiscoveredDeviceViewModel>();
            Devices = new List<IDiscoveredDeviceViewModel>();
            Storages = new Dictionary<string, DriveInfoData>();
            NewPassword = null;
            Schedules = new Dictionary<string, ScheduleConfigurationDto>();
            // Set Result to an empty InstallationResult so that it's not null even when installation task has not been run.
            LicenseStatus = new LicenseStatus(serverId, isReliable: false, isFullyLicensed: true, isNvr: false, isUpgraded: false,
                licenseMode: LicenseMode.Registered, numberOfCoreLicensedNeeded: 0, numberOfUniversalLicensesNeeded: 0, numberCoreAdded: 0,
                numberOfUniversalAdded: 0, licenses: new LicenseViewModel[0], licensedDevices: new LicenseUnit[0], trialDevices: new TrialDevice[0],
                expiredTrialDevices: new LicenseNeed[0]);
            // Three empty failure lists and a zero count; the install page later replaces this
            // object or adds device results to it.
            Result = new InstallationResult(Enumerable.Empty<IFailedDeviceViewModel>(),
                Enumerable.Empty<IFailedDeviceViewModel>(), Enumerable.Empty<IFailedDeviceViewModel>(), 0);
        }

        public IEnumerable<IDiscoveredDeviceViewModel> Cameras { get; set; }
        public IEnumerable<IDiscoveredDeviceViewModel> Devices { get; set; }
        /// <summary>
        /// The constructor leaves AllSiteDesignerCameras and ProjectName null.
        /// </summary>
        public IEnumerable<SiteDesignerCamera> AllSiteDesignerCameras { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// [Key]   -> serialnumber
        /// [item]  -> path
        /// </summary>
        public IDictionary<string, DriveInfoData> Storages { get; set; }
        /// <summary>
        /// [Key]   -> serialnumber
        /// [item]  -> schedule
        /// </summary>
        public IDictionary<string, ScheduleConfigurationDto> Schedules { get; set; }
        public string NewPassword { get; set; }

        public InstallationResult Result { get; set; }
        /// <summary>
        /// True selects the site-designer install path; the method page writes it.
        /// </summary>
        public bool IsSiteDesigner { get; set; }
        /// <summary>
        /// The install page sets this when the wizard is cancelled during installation.
        /// </summary>
        public bool IsInstallationStartedAndCanceled { get; set; }
        /// <summary>
        /// Until the install page reads the real status, this holds a default that is not reliable
        /// but is fully licensed, with zero counts and empty lists.
        /// </summary>
        public LicenseStatus LicenseStatus { get; set; }
        public ServerId ServerId { get; set; }
    }
}
