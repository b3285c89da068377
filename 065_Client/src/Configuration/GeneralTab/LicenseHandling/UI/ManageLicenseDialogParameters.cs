/*
 * Carries the shared context of one license dialog session: the services the dialog windows need,
 * the online flag and license status gathered beforehand, and the target server's id and name.
 * Because the windows hold one instance, they see the same values while the user navigates between
 * them.
 */
using Client.Configuration.License;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.UIDispatcher;
using Telvonex.UI.Mvvm;
using Client.Common.LicenseHandling;
using WindowsClientApi.Common.Licensing.SystemDescription;

namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    /// <summary>
    /// Parameters for Manage Licenses dialog.
    /// 
    /// Used to make it possible to navigate between the different Manage Licenses dialog windows while sharing a state.
    /// </summary>
    public class ManageLicenseDialogParameters
    {
        /// <summary>
        /// Each argument is stored as given, with no null checks or copying. When LicenseHandler
        /// builds this object, LicenseStatus is non-null, because it returns before construction if
        /// the fetch failed.
        /// </summary>
        public ManageLicenseDialogParameters(
            IViewService viewService, 
            ILicenseSimpleDeviceCache licenseSimpleDeviceCache, 
            IDispatcherService dispatcherService,
            ILicenseNaggingService licenseNaggingService,
            bool isSystemOnline, 
            LicenseStatus licenseStatus,
            ILicenseStatusService licenseStatusService,
            IClientLicenseManagementService clientLicenseManagementService,
            IOfflineSystemDescriptionFacade offlineSystemDescriptionFacade,
            ITrialCalculator trialCalculator,
            ServerId serverId,
            string serverName)
        {
            ViewService = viewService;
            LicenseSimpleDeviceCache = licenseSimpleDeviceCache;
            DispatcherService = dispatcherService;
            LicenseNaggingService = licenseNaggingService;
            // The result of the combined check, which is true only if both the client and the
            // server reached the license system when the dialog was opened. It is not refreshed
            // afterwards.
            IsSystemOnline = isSystemOnline;
            LicenseStatus = licenseStatus;
            LicenseStatusService = licenseStatusService;
            ClientLicenseManagementService = clientLicenseManagementService;
            OfflineSystemDescriptionFacade = offlineSystemDescriptionFacade;
            TrialCalculator = trialCalculator;
            ServerId = serverId;
            ServerName = serverName;
        }

        public ILicenseStatusService LicenseStatusService { get; }
        public IClientLicenseManagementService ClientLicenseManagementService { get; }
        public IOfflineSystemDescriptionFacade OfflineSystemDescriptionFacade { get; }
        /// <summary>
        /// This is the only property with a setter, so holders of this object can replace the
        /// calculator after construction.
        /// </summary>
        public ITrialCalculator TrialCalculator { get; set; }
        public bool IsSystemOnline { get; }
        public LicenseStatus LicenseStatus { get; }
        public IViewService ViewService { get; }
        public ILicenseSimpleDeviceCache LicenseSimpleDeviceCache { get; }
        public IDispatcherService DispatcherService { get; }
        public ILicenseNaggingService LicenseNaggingService { get; }
        public ServerId ServerId { get; }
        /// <summary>
        /// The server's name as read from server information when the dialog was opened.
        /// </summary>
        public string ServerName { get; }
    }
}
