/*
 * Tracks license, connectivity and site registration state for one selected server and turns it
 * into bindable text and flags. OnLoaded subscribes to change events on three services and starts
 * background requests. UpdateSelectedServer repeats those requests for a new server. Event
 * payloads and connectivity results are dropped unless their ServerId matches the selected server.
 * Each background operation keeps its own cancellation source, reset through
 * LicenseManagementHelper under one shared lock, and OnUnloaded unsubscribes and cancels all four.
 * Assigning CurrentLicenseInformation clears IsSyncing and recomputes the derived status,
 * expiration and organization texts.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using CA.Core.Properties;
using Client.Common.LicenseHandlingNew;
using Client.Common.LicenseHandlingNew.Private;
using Client.Common.SiteRegistration;
using Client.Properties;
using WindowsClientApi.Common.SiteRegistration.Dtos;

namespace Client.Configuration.LicenseNew.Private
{
    /// <summary>View model for the license status view.</summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling",
        Justification = "Could potentially be minored, but fixing now is a little high risk.")]
    public class LicenseStatusControlViewModel : ViewModelBase
    {
        /// <summary>
        /// Three of these services raise change events that this view model listens to only between
        /// OnLoaded and OnUnloaded; the system description facade is only called, never subscribed
        /// to.
        /// </summary>
        private readonly ILicenseInformationService licenseInformationService;
        private readonly WindowsClientApi.Common.LicensingNew.ISystemDescriptionFacade systemDescriptionFacade;
        private readonly IConnectivityStatusService connectivityStatusService;
        private readonly ISiteRegistrationService siteRegistrationService;

        /// <summary>
        /// One lock guards all four cancellation source fields whenever LicenseManagementHelper
        /// resets or cancels one of them.
        /// </summary>
        private readonly object cancellationTokenSourceLock = new();
        /// <summary>
        /// One source per background operation, so starting one request goes through its own field
        /// and leaves the other operations' tokens alone.
        /// </summary>
        private CancellationTokenSource? resyncLicenseStatusCts;
        private CancellationTokenSource? getLicenseStatusCts;
        private CancellationTokenSource? getConnectivityStatusCts;
        private CancellationTokenSource? getSiteRegistrationStatusCts;

        /// <summary>
        /// Holds its default value until UpdateSelectedServer runs. The fetch methods skip their
        /// work while it equals ServerId.Empty, and event handlers compare incoming ServerIds
        /// against it.
        /// </summary>
        private ServerId selectedServerId;

        /// <summary>Initializes a new instance of the <see cref="LicenseStatusControlViewModel" /> class.</summary>
        /// <param name="licenseInformationService">Provide access to license information.</param>
        /// <param name="systemDescriptionFacade">Provides access to system description updating.</param>
        /// <param name="connectivityStatusService">Provides access to license connectivity status information.</param>
        /// <param name="siteRegistrationService">Provides access to server site registration information.</param>
        /// <param name="preallocatedStatusControlViewModelProvider">Provides preallocated status control view model.</param>
        public LicenseStatusControlViewModel(
            ILicenseInformationService licenseInformationService,
            WindowsClientApi.Common.LicensingNew.ISystemDescriptionFacade systemDescriptionFacade,
            IConnectivityStatusService connectivityStatusService,
            ISiteRegistrationService siteRegistrationService,
            Func<PreallocatedStatusControlViewModel> preallocatedStatusControlViewModelProvider)
        {
            this.licenseInformationService = licenseInformationService;
            this.systemDescriptionFacade = systemDescriptionFacade;
            this.connectivityStatusService = connectivityStatusService;
            this.siteRegistrationService = siteRegistrationService;
            // The provider is invoked once here; the child view model is later told about server
            // changes at the end of UpdateSelectedServer.
            this.PreallocatedStatusControlViewModel = preallocatedStatusControlViewModelProvider.Invoke();

            // Format grace and trial text excluding braces with regex.
            this.UnescapedGraceText = Regex.Unescape(Resources.License_Grace);
            this.UnescapedTrialText = Regex.Unescape(Resources.License_Trial);

            // No can-execute predicate is passed here, so the command itself is never disabled;
            // CanResync is exposed separately.
            this.ResyncCommand = new RelayCommand(this.ResyncLicenseStatus);
        }

        /// <summary>Gets or sets the current license information.</summary>
        public LicenseInformation CurrentLicenseInformation
        {
            get => this.Get<LicenseInformation>();
            // Called from the GetLicenseStatus background task and from
            // OnLicenseInformationChanged, so every license update ends the syncing state and
            // refreshes all three derived texts together.
            private set
            {
                this.Set(value);
                this.IsSyncing = false;
                this.LicenseStatusInformationText = InformationTextFromLicenseStatus(value);
                this.ExpirationWarningText = ExpirationTextFromLicenseStatus(value);
                this.LicenseStatusOrganizationName = OrganizationNameFromLicenseStatus(value);
            }
        }

        /// <summary>Gets or sets the text displayed in the license status page.</summary>
        public string LicenseStatusInformationText
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets the text displayed in the expiration warning.</summary>
        public string ExpirationWarningText
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets the organization name of the current license.</summary>
        public string LicenseStatusOrganizationName
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets a value indicating whether the resync license status button is enabled.</summary>
        public bool CanResync
        {
            // Written only by UpdateConnectivityStatus, mirroring the selected server's IsOnline
            // flag.
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets a value indicating whether the license status is currently syncing.</summary>
        public bool IsSyncing
        {
            // Set true by GetLicenseStatus and ResyncLicenseStatus. Cleared by any license update,
            // by a second press of the resync command, or when connectivity reports the server
            // offline.
            get => this.Get<bool>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets a value indicating whether the site is registered.</summary>
        public bool IsSiteRegistered
        {
            // True only when the reported registration status is Success; a null result counts as
            // not registered.
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>Gets or sets the grace text with unescaped brackets.</summary>
        public string UnescapedGraceText
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets the trial text with unescaped brackets.</summary>
        public string UnescapedTrialText
        {
            get => this.Get<string>();
            private set => this.Set(value);
        }

        /// <summary>Gets or sets the preallocated status control view model.</summary>
        public PreallocatedStatusControlViewModel PreallocatedStatusControlViewModel
        {
            get => this.Get<PreallocatedStatusControlViewModel>();
            set => this.Set(value);
        }

        /// <summary>Gets the command for resyncing license status.</summary>
        public ICommand ResyncCommand { get; }

        /// <inheritdoc />
        public override void OnLoaded()
        {
            base.OnLoaded();
            // Subscribing before the requests start lets changes raised while they run still reach
            // the handlers.
            this.licenseInformationService.LicenseInformationChanged += this.OnLicenseInformationChanged;
            this.connectivityStatusService.ConnectivityStatusChanged += this.OnConnectivityStatusChanged;
            this.siteRegistrationService.SiteRegistrationChanged += this.OnSiteRegistrationChanged;
            // The requests run as separate fire-and-forget tasks in parallel.
            // ResyncSystemDescription has no ServerId.Empty guard, so it is sent even before a
            // server is selected.
            this.GetLicenseStatus();
            this.ResyncSystemDescription();
            this.GetConnectivityStatus();
            this.GetSiteRegistrationStatus();
        }

        /// <inheritdoc />
        public override void OnUnloaded()
        {
            // Handlers are detached before the tokens are cancelled, and base.OnUnloaded runs
            // last.
            this.licenseInformationService.LicenseInformationChanged -= this.OnLicenseInformationChanged;
            this.connectivityStatusService.ConnectivityStatusChanged -= this.OnConnectivityStatusChanged;
            this.siteRegistrationService.SiteRegistrationChanged -= this.OnSiteRegistrationChanged;
            LicenseManagementHelper.CancelAndDisposeCts(ref this.resyncLicenseStatusCts, this.cancellationTokenSourceLock);
            LicenseManagementHelper.CancelAndDisposeCts(ref this.getLicenseStatusCts, this.cancellationTokenSourceLock);
            LicenseManagementHelper.CancelAndDisposeCts(ref this.getConnectivityStatusCts, this.cancellationTokenSourceLock);
            LicenseManagementHelper.CancelAndDisposeCts(ref this.getSiteRegistrationStatusCts, this.cancellationTokenSourceLock);
            base.OnUnloaded();
        }

        /// <summary>Updates the server and gets the new license status, connectivity and site registration.</summary>
        /// <param name="newServerId">To server to update.</param>
        public void UpdateSelectedServer(ServerId newServerId)
        {
            Log.Debug($"Selected server changed to server {newServerId}");
            // The field is stored first because every queued lambda reads this.selectedServerId
            // when it runs, not when it is queued.
            this.selectedServerId = newServerId;
            this.GetLicenseStatus();
            this.ResyncSystemDescription();
            this.GetConnectivityStatus();
            this.GetSiteRegistrationStatus();
            this.PreallocatedStatusControlViewModel.UpdateSelectedServer(this.selectedServerId);
        }

        private void OnLicenseInformationChanged(object? sender, LicenseInformationChangedEventArgs e)
        {
            // License changes for any other server are ignored, so the displayed information
            // always belongs to the selected server.
            if (e.NewValue.ServerId != this.selectedServerId)
            {
                return;
            }

            Log.Info($"Current license information changed, system now has state '{e.NewValue.LicenseStatus}' (was '{e.OldValue?.LicenseStatus}').");
            this.IsSyncing = false;
            this.CurrentLicenseInformation = e.NewValue;
        }

        private void OnConnectivityStatusChanged(object? sender, Telvonex.Core.Threading.EventArgs<ConnectivityStatus> e)
        {
            if (e.Data.ServerId != this.selectedServerId)
            {
                return;
            }

            this.UpdateConnectivityStatus(e.Data);
        }

        private void OnSiteRegistrationChanged(object? sender, Telvonex.Core.Threading.EventArgs<SiteRegistrationInformationDto> e)
        {
            if (e.Data.ServerId != this.selectedServerId)
            {
                return;
            }

            // Any status other than Success, including failures, marks the site as not registered.
            this.IsSiteRegistered = e.Data.RegistrationStatus == RegistrationStatusDto.Success;
        }

        /// <summary>
        /// Works as a toggle. A press while syncing only clears IsSyncing and leaves the
        /// outstanding request running. Otherwise it marks syncing and sends the system
        /// description. IsSyncing then stays true until a license change event arrives or
        /// connectivity reports the server offline, because this path does not fetch license
        /// information itself.
        /// </summary>
        private void ResyncLicenseStatus()
        {
            Log.Info("User pressed the resync license status button.");
            if (this.IsSyncing)
            {
                this.IsSyncing = false;
                return;
            }

            if (this.selectedServerId == ServerId.Empty)
            {
                return;
            }

            this.IsSyncing = true;
            this.ResyncSystemDescription();
        }

        private void ResyncSystemDescription()
        {
            // Reuses the resync source both for button presses and for the automatic send in
            // OnLoaded and UpdateSelectedServer.
            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref this.resyncLicenseStatusCts, this.cancellationTokenSourceLock);
            _ = Task.Run(async () =>
            {
                await this.systemDescriptionFacade.SendSystemDescriptionAsync(selectedServerId, cancellationToken);
            });
        }

        private void GetLicenseStatus()
        {
            if (this.selectedServerId == ServerId.Empty)
            {
                return;
            }

            // Raised before the fetch starts; the CurrentLicenseInformation setter lowers it once
            // the result is assigned.
            this.IsSyncing = true;
            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref this.getLicenseStatusCts, this.cancellationTokenSourceLock);
            _ = Task.Run(async () =>
            {
                var licenseInformationResult = await this.licenseInformationService.GetLicenseInformationAsync(this.selectedServerId, cancellationToken);
                // Assigned from the thread-pool task, which raises property changes for five
                // bindable properties.
                this.CurrentLicenseInformation = licenseInformationResult;
            });
        }

        private void GetConnectivityStatus()
        {
            if (this.selectedServerId == ServerId.Empty)
            {
                return;
            }

            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref this.getConnectivityStatusCts, this.cancellationTokenSourceLock);
            _ = Task.Run(async () =>
            {
                var result = await this.connectivityStatusService.GetConnectivityStatusAsync(this.selectedServerId, cancellationToken);
                // UpdateConnectivityStatus rechecks the ServerId, so a result that arrives after
                // the selection changed is discarded.
                this.UpdateConnectivityStatus(result);
            });
        }

        private void GetSiteRegistrationStatus()
        {
            if (this.selectedServerId == ServerId.Empty)
            {
                return;
            }

            var cancellationToken = LicenseManagementHelper.ResetCtsToken(ref this.getSiteRegistrationStatusCts, this.cancellationTokenSourceLock);
            _ = Task.Run(async () =>
            {
                // Non-fatal failures are logged as warnings and leave IsSiteRegistered at its
                // previous value.
                try
                {
                    var siteRegistrationStatus = await this.siteRegistrationService.GetSiteRegistrationInformationAsync(this.selectedServerId, cancellationToken);
                    this.IsSiteRegistered = siteRegistrationStatus != null && siteRegistrationStatus.RegistrationStatus == RegistrationStatusDto.Success;
                }
                catch (Exception exception) when (exception.IsNotFatal())
                {
                    Log.Warn($"Failed to update site registration status, some information might be outdated!\n{exception}");
                }
            });
        }

        private void UpdateConnectivityStatus(ConnectivityStatus? connectivityStatus)
        {
            // A null status makes the left side a null ServerId, which never equals the selected
            // id, so null input returns here; past this check connectivityStatus is non-null.
            if (connectivityStatus?.ServerId != this.selectedServerId)
            {
                return;
            }

            // Online keeps any current IsSyncing value and offline forces it false, so a
            // connectivity update can end syncing but never start it.
            this.CanResync = connectivityStatus.IsOnline;

            // When switching from Online to Offline while Syncing state, reset IsSyncing.
            this.IsSyncing = this.IsSyncing && this.CanResync;
        }

        private static string InformationTextFromLicenseStatus(LicenseInformation licenseInformation)
        {
            // A missing or DateTime.MinValue end time yields empty text whatever the status is.
            if (!licenseInformation.EndTime.HasValue || licenseInformation.EndTime == DateTime.MinValue)
            {
                return string.Empty;
            }

            // Licensed uses License_Until. LicenseGrace, ResyncGrace and Trial use
            // License_UnlicensedFrom. Unlicensed and SoftUnlicensed use License_Since. Any other
            // status gives empty text. The invariant culture applies to the format string, while
            // ToShortDateString formats the date in the current culture.
            return licenseInformation.LicenseStatus switch
            {
                LicenseStatus.Licensed => string.Format(CultureInfo.InvariantCulture, Resources.License_Until, licenseInformation.EndTime.Value.ToShortDateString()),
                LicenseStatus.LicenseGrace => string.Format(CultureInfo.InvariantCulture, Resources.License_UnlicensedFrom, licenseInformation.EndTime.Value.ToShortDateString()),
                LicenseStatus.ResyncGrace => string.Format(CultureInfo.InvariantCulture, Resources.License_UnlicensedFrom, licenseInformation.EndTime.Value.ToShortDateString()),
                LicenseStatus.Trial => string.Format(CultureInfo.InvariantCulture, Resources.License_UnlicensedFrom, licenseInformation.EndTime.Value.ToShortDateString()),
                LicenseStatus.Unlicensed => string.Format(CultureInfo.InvariantCulture, Resources.License_Since, licenseInformation.EndTime.Value.ToShortDateString()),
                LicenseStatus.SoftUnlicensed => string.Format(CultureInfo.InvariantCulture, Resources.License_Since, licenseInformation.EndTime.Value.ToShortDateString()),
                _ => string.Empty
            };
        }

        private static string ExpirationTextFromLicenseStatus(LicenseInformation licenseInformation)
        {
            // Empty unless LicenseInformationHelper reports the license as expiring and an end
            // time is present.
            if (!LicenseInformationHelper.IsExpiring(licenseInformation) || !licenseInformation.EndTime.HasValue)
            {
                return string.Empty;
            }

            // The end time is compared directly with DateTime.UtcNow. For example, 2.7 days
            // remaining gives the plural days text with 2, 1.25 days gives it with 1, and 0.8 days
            // gives License_DayUntilExpiration. At minus 3 hours, days is about minus 0.125, so
            // the hours comparison runs; minus 3 is not above 1, so License_HourUntilExpiration is
            // returned.
            var daysUntilExpiration = (licenseInformation.EndTime - DateTime.UtcNow)?.TotalDays;
            var hoursUntilExpiration = (licenseInformation.EndTime - DateTime.UtcNow)?.TotalHours;
            if (daysUntilExpiration > 0)
            {
                return daysUntilExpiration > 1 ? Resources.License_DaysUntilExpiration.FormatUI((int)daysUntilExpiration!) : Resources.License_DayUntilExpiration;
            }

            return hoursUntilExpiration > 1 ? Resources.License_HoursUntilExpiration.FormatUI((int)hoursUntilExpiration!) : Resources.License_HourUntilExpiration;
        }

        private static string OrganizationNameFromLicenseStatus(LicenseInformation licenseInformation)
        {
            // Null and empty names both become string.Empty, so the bound text is never null.
            return string.IsNullOrEmpty(licenseInformation.OrganizationName) ? string.Empty : licenseInformation.OrganizationName;
        }
    }
}
