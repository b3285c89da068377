/*
 * Drives the license splash dialog. The constructor takes the license status, server id and server
 * name from the dialog parameters and wires three commands. When the view loads, OnLoaded picks a
 * message from the status: upgrade registration, registration, or one or several needed licenses.
 * It also reads the per-server user permission cache to decide whether the user may manage
 * systems. "License now" closes the dialog with true and then opens the license management
 * configuration page. "License later" closes it with false, and the agreement command opens the
 * agreement file through the shell.
 */
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using CA.Core.Properties;
using Client.Common.LicenseHandling.Private;
using Client.Common.OS;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;
using Client.Properties;
using System.Linq;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache;

namespace Client.Common.LicenseHandling
{
    public class LicenseSplashViewModel : DialogViewModelBase, ILicenseSplashViewModel
    {
        private readonly IConfigurationPageService configurationPageService;
        private readonly ITrialCalculator trialCalculator;
        private readonly ICacheService cacheService;
        private readonly ILocations acsLocations;

        /// <summary>
        /// Captured once from the dialog parameters; OnLoaded and the registration helpers read
        /// them without refreshing.
        /// </summary>
        private readonly LicenseStatus licenseStatus;
        private readonly Telvonex.ClientCommunication.Servers.ServerId serverId;
        private readonly string serverName;

        public LicenseSplashViewModel(
            IProductNames productNames,
            ILicenseSplashDialogParameters licenseSplashDialogParameters,
            IConfigurationPageService configurationPageService,
            ITrialCalculator trialCalculator,
            ICacheService cacheService,
            ILocations acsLocations)
        {
            this.configurationPageService = configurationPageService;
            this.trialCalculator = trialCalculator;
            this.cacheService = cacheService;
            this.acsLocations = acsLocations;

            licenseStatus = licenseSplashDialogParameters.LicenseStatus;
            serverId = licenseSplashDialogParameters.ServerId;
            LicenseNowCommand = new RelayCommand(OpenLicenseDialog);
            LicenseLaterCommand = new RelayCommand(CloseDialog);
            LicenseAgreementCommand = new RelayCommand(OpenLicenseAgreement);
            this.serverName = licenseSplashDialogParameters.ServerName;
            ProductName = productNames.ClientProductName;
        }

        public string ProductName { get => Get<string>(); set => Set(value); }

        /// <summary>
        /// Stays unset when the license need is zero or less and neither registration branch
        /// applies.
        /// </summary>
        public string LicenseNeedText { get => Get<string>(); set => Set(value); }

        public bool CanManageSystems { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// Set to true only by the two registration helpers; otherwise it keeps its default of
        /// false.
        /// </summary>
        public bool LicenseRegistrationNeeded { get => Get<bool>(); set => Set(value); }

        public System.Windows.Input.ICommand LicenseNowCommand { get; }

        public System.Windows.Input.ICommand LicenseLaterCommand { get; }

        public System.Windows.Input.ICommand LicenseAgreementCommand { get; }

        /// <summary>
        /// The upgrade check runs before the NVR check, so an upgraded NVR in Update mode gets the
        /// upgrade text. The server-name variants are used only when the name is not null or
        /// whitespace. Example: a need of 3 with server "A" formats the several-with-server text
        /// with 3 and "A".
        /// </summary>
        public override void OnLoaded()
        {
            var licenseNeed = licenseStatus.LicenseNeed;

            if (licenseStatus.IsUpgraded && licenseStatus.LicenseMode == LicenseMode.Update)
            {
                ShowUpgradeRegistrationNeeded();
            }
            else if (licenseStatus.IsNvr && licenseStatus.LicenseMode == LicenseMode.Update)
            {
                ShowRegistrationNeeded();
            }
            else if (licenseNeed == 1)
            {
                LicenseNeedText = string.IsNullOrWhiteSpace(serverName)
                    ? Resources.LicenseSplashViewModel__One_LicenseNeed
                    : Resources.LicenseSplashViewModel__One_LicenseNeed_Server.FormatUI(serverName);
            }
            else if (licenseNeed > 1)
            {
                LicenseNeedText = string.IsNullOrWhiteSpace(serverName)
                    ? Resources.LicenseSplashViewModel__Several_LicenseNeed.FormatUI(licenseNeed)
                    : Resources.LicenseSplashViewModel__Several_LicenseNeed_Server.FormatUI(licenseNeed, serverName);
            }

            // Runs after every branch, using the cache for the same server the dialog is about.
            var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
            CanManageSystems = userPermissionCache.Permissions.CanManageSystem;
        }

        /// <summary>
        /// An expired text is shown when there are no trial devices or any has expired, whatever
        /// daysLeft is. Otherwise daysLeft above 1 gives the count text (5 days gives the text with
        /// 5), and 1 or less, including 0, gives the one-day text.
        /// </summary>
        private void ShowUpgradeRegistrationNeeded()
        {
            LicenseRegistrationNeeded = true;

            var daysLeft = trialCalculator.TrialDaysLeft(licenseStatus.TrialDevices);
            if (!licenseStatus.HasTrialDevices || licenseStatus.ExpiredTrialDevices.Any())
            {
                LicenseNeedText = Resources.LicenseSplashViewModel_Upgrade_Register_TrialExpired;
            }
            else if (daysLeft > 1)
            {
                LicenseNeedText = Resources.LicenseSplashViewModel_Upgrade_Register_SeveralDaysLeft.FormatUI(daysLeft);
            }
            else
            {
                LicenseNeedText = Resources.LicenseSplashViewModel_Upgrade_Register_OneDayLeft;
            }
        }

        /// <summary>
        /// Same decision rules as the upgrade variant, but with the plain registration texts.
        /// </summary>
        private void ShowRegistrationNeeded()
        {
            LicenseRegistrationNeeded = true;

            var daysLeft = trialCalculator.TrialDaysLeft(licenseStatus.TrialDevices);
            if (!licenseStatus.HasTrialDevices || licenseStatus.ExpiredTrialDevices.Any())
            {
                LicenseNeedText = Resources.LicenseSplashViewModel_Register_TrialExpired;
            }
            else if (daysLeft > 1)
            {
                LicenseNeedText = Resources.LicenseSplashViewModel_Register_SeveralDaysLeft.FormatUI(daysLeft);
            }
            else
            {
                LicenseNeedText = Resources.LicenseSplashViewModel_Register_OneDayLeft;
            }
        }

        private void CloseDialog()
        {
            Log.Info("ControlEvent - User selected to manage licenses later.");
            this.DialogResultCommand.Execute(false);
        }

        /// <summary>
        /// The dialog result is set to true before navigating to the license management page.
        /// </summary>
        private void OpenLicenseDialog()
        {
            Log.Info("ControlEvent - User selected to manage licenses.");
            this.DialogResultCommand.Execute(true);
            configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement, null);
        }

        /// <summary>
        /// The command parameter is ignored. The agreement file path is passed with the view's
        /// owner window and two resource strings for the error message and caption.
        /// </summary>
        private void OpenLicenseAgreement(object parameter)
        {
            Log.Info("ControlEvent - Open license agreement");
            ShellProcess.Start(acsLocations.LicenseAgreementFilePath, base.View.FindOwner(), Resources.OpenLicenseAgreementError, Resources.About);
        }
    }
}
