/*
 * Drives the license reminder dialog. When loaded, it sorts the licenses reported by the license
 * information service into problem groups and sets the flags the view binds to. Its commands
 * either dismiss the dialog or close it and open license management. Admin or non-admin wording
 * depends on whether the current user may manage systems on a server with a problem license, read
 * from the per-server permission cache. Until OnLoaded runs, AlreadyFullyLicensed and
 * canManageSystems are both false, so ShowLicenseSplashNonAdmin reads true.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.ApplicationSettings;
using Client.Common.Cache;
using Client.Common.OS;
using Client.Configuration.Server.UserPermission;
using Client.Configuration.Tab;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Client.Common.LicenseHandlingNew.Private
{
    public class LicenseSplashViewModel : DialogViewModelBase, ILicenseSplashViewModel
    {
        private readonly ILicenseInformationService licenseInformationService;
        private readonly IConfigurationPageService configurationPageService;
        private readonly ICacheService cacheService;
        private readonly ILocations acsLocations;
        /// <summary>
        /// A plain field, not a notifying property, so the two Show properties that read it are
        /// announced by hand at the end of OnLoaded.
        /// </summary>
        private bool canManageSystems;

        public LicenseSplashViewModel(
            ILicenseInformationService licenseInformationService,
            IProductNames productNames,
            IConfigurationPageService configurationPageService,
            ICacheService cacheService,
            ILocations acsLocations)
        {
            this.licenseInformationService = licenseInformationService;
            this.configurationPageService = configurationPageService;
            this.cacheService = cacheService;
            this.acsLocations = acsLocations;

            this.LicenseNowCommand = new RelayCommand(this.OpenLicenseDialog);
            this.LicenseLaterCommand = new RelayCommand(this.CloseDialog);
            this.LicenseAgreementCommand = new RelayCommand(this.OpenLicenseAgreement);

            this.ProductName = productNames.ClientProductName;
        }

        public bool AlreadyFullyLicensed
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public string ProductName
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        /// <summary>
        /// The admin and non-admin flags can never both be true, and both are false once
        /// AlreadyFullyLicensed is set.
        /// </summary>
        public bool ShowLicenseSplashAdmin => this.canManageSystems && !this.AlreadyFullyLicensed;

        public bool ShowLicenseSplashNonAdmin => !this.canManageSystems && !this.AlreadyFullyLicensed;

        public bool IsSoftUnlicensed
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool AlreadyExpired
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        public bool IsUnlicensedNow => this.AlreadyExpired || this.IsSoftUnlicensed;

        public ICommand LicenseNowCommand { get; }

        public ICommand LicenseLaterCommand { get; }

        public ICommand LicenseAgreementCommand { get; }

        public ICommand AlreadyFullyLicensedCommand { get; }

        public override void OnLoaded()
        {
            // A license returned by more than one helper is added once per helper. The list is
            // only tested for emptiness and with Any, so the repeats change nothing.
            var licenseInformation = new List<LicenseInformation>();

            licenseInformation.AddRange(LicenseInformationHelper.ExpiredLicenses(this.licenseInformationService.LicenseInformation));
            licenseInformation.AddRange(LicenseInformationHelper.SoftUnlicensedLicenses(this.licenseInformationService.LicenseInformation));
            licenseInformation.AddRange(LicenseInformationHelper.ExpiringLicenses(this.licenseInformationService.LicenseInformation));
            licenseInformation.AddRange(LicenseInformationHelper.TrialLicenses(this.licenseInformationService.LicenseInformation));
            licenseInformation.AddRange(LicenseInformationHelper.GraceLicenses(this.licenseInformationService.LicenseInformation));
            licenseInformation.AddRange(LicenseInformationHelper.ResyncGraceLicenses(this.licenseInformationService.LicenseInformation));

            // No expired, soft-unlicensed, expiring, trial, grace or resync-grace license means
            // there is nothing to warn about.
            if (licenseInformation.Count == 0)
            {
                this.AlreadyFullyLicensed = true;
            }
            else
            {
                // One server with a listed license that the user can manage is enough to show the
                // admin wording.
                this.canManageSystems = licenseInformation.Any(status => this.CanManageServer(status.ServerId));
                this.AlreadyExpired = LicenseInformationHelper.ExpiredLicenses(this.licenseInformationService.LicenseInformation)
                    .Any();
                // Expired wins: with both an expired and a soft-unlicensed license, AlreadyExpired
                // is true and IsSoftUnlicensed false. IsUnlicensedNow is true either way.
                this.IsSoftUnlicensed = !this.AlreadyExpired &&
                               LicenseInformationHelper.SoftUnlicensedLicenses(this.licenseInformationService.LicenseInformation)
                                   .Any();
            }

            // These three values are computed from other properties and the field, so their
            // bindings are refreshed explicitly once every flag has been set.
            this.OnPropertiesChanged(() => this.ShowLicenseSplashAdmin, () => this.ShowLicenseSplashNonAdmin, () => this.IsUnlicensedNow);
        }

        private void CloseDialog()
        {
            if (this.AlreadyFullyLicensed)
            {
                Log.Info("User closed dialog because they are already fully licensed.");
            }
            else
            {
                Log.Info("User chose to manage licenses later.");
            }

            // Closes with a false result and changes nothing else.
            this.DialogResultCommand.Execute(false);
        }

        private void OpenLicenseDialog()
        {
            Log.Info("User selected to manage licenses.");

            // Takes the first server found in this order: soft-unlicensed, expired, expiring,
            // trial, grace, resync-grace. This puts soft-unlicensed ahead of expired, unlike
            // OnLoaded. The result is null when every group is empty, and that null is passed on
            // to the navigation unchanged.
            var serverId =
                LicenseInformationHelper.SoftUnlicensedLicenses(this.licenseInformationService.LicenseInformation)
                           .FirstOrDefault()
                           ?.ServerId
                       ?? LicenseInformationHelper.ExpiredLicenses(this.licenseInformationService.LicenseInformation)
                           .FirstOrDefault()
                           ?.ServerId
                       ?? LicenseInformationHelper.ExpiringLicenses(this.licenseInformationService.LicenseInformation)
                           .FirstOrDefault()
                           ?.ServerId
                       ?? LicenseInformationHelper.TrialLicenses(this.licenseInformationService.LicenseInformation)
                           .FirstOrDefault()
                           ?.ServerId
                       ?? LicenseInformationHelper.GraceLicenses(this.licenseInformationService.LicenseInformation)
                           .FirstOrDefault()
                           ?.ServerId
                       ?? LicenseInformationHelper.ResyncGraceLicenses(this.licenseInformationService.LicenseInformation)
                           .FirstOrDefault()
                           ?.ServerId;

            // The dialog closes before the page opens. Once the license management page is shown,
            // SplashService.Show declines to open another splash.
            this.DialogResultCommand.Execute(true);

            this.configurationPageService.GoToConfigurationPage(ConfigureItemId.LicenseManagement, serverId);
        }

        private void OpenLicenseAgreement(object parameter)
        {
            Log.Info("User opened license agreement.");
            // Opens the license agreement file through the shell, passing this view's owner window
            // and the two resource strings.
            ShellProcess.Start(
                this.acsLocations.LicenseAgreementFilePath,
                this.View.FindOwner(),
                Resources.OpenLicenseAgreementError,
                Resources.About);
        }

        private bool CanManageServer(ServerId serverId)
        {
            // The answer comes from the per-server user permission cache, so it is only as current
            // as that cache.
            return this.cacheService.GetCache<IUserPermissionCache>(serverId).Permissions.CanManageSystem;
        }
    }
}
