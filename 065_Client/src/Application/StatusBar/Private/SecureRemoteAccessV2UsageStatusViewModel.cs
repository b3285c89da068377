/*
 * Keeps a status bar text showing how much secure remote access v2 data the current organization
 * has left, and opens the usage dialog on command. On load it fetches usage once if the user is
 * signed in, then listens for usage updates and for servers being added or removed until it is
 * unloaded. Every usage value, whether fetched or pushed, goes through
 * SetSecureRemoteAccessV2UsageStatusText. That method blanks the text unless some remote access v2
 * server is known and the usage is non-null, and removing the last such server also blanks it.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Client.Common.SecureRemoteAccessV2;
using Client.Application.SecureRemoteAccessV2;
using Client.Common.SecureRemoteAccessV2.SignIn;
using Client.Properties;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Client.Application.StatusBar.Private
{
    public class SecureRemoteAccessV2UsageStatusViewModel : ViewModelBase, ISecureRemoteAccessUsageStatusViewModel
    {
        /// <summary>
        /// Math.Round keeps one decimal place of the remaining amount, and ByteStepSize scales the
        /// megabyte difference by one 1024 step.
        /// </summary>
        private const int DigitPrecision = 1;
        private const double ByteStepSize = 1024.0;
        private readonly ISecureRemoteAccessV2DataUsageService secureRemoteAccessV2DataUsageService;
        private readonly IMyTelvonexSignInService myTelvonexSignInService;
        private readonly IViewService viewService;
        private readonly IServerInformationService serverInformationService;
        private readonly Func<SecureRemoteAccessV2UsageViewModel> secureRemoteAccessV2UsageViewModelProvider;

        public SecureRemoteAccessV2UsageStatusViewModel(
            ISecureRemoteAccessV2DataUsageService secureRemoteAccessV2DataUsageService,
            IMyTelvonexSignInService myTelvonexSignInService,
            IViewService viewService,
            IServerInformationService serverInformationService,
            Func<SecureRemoteAccessV2UsageViewModel> secureRemoteAccessV2UsageViewModelProvider)
        {
            this.secureRemoteAccessV2DataUsageService = secureRemoteAccessV2DataUsageService;
            this.myTelvonexSignInService = myTelvonexSignInService;
            this.viewService = viewService;
            this.serverInformationService = serverInformationService;
            this.secureRemoteAccessV2UsageViewModelProvider = secureRemoteAccessV2UsageViewModelProvider;
            this.ShowStatusCommand = new RelayCommand(this.ShowStatus);
        }

        public string StatusText
        {
            get => this.Get<string>();
            set => this.Set(value);
        }

        public ICommand ShowStatusCommand { get; }

        /// <summary>
        /// The first fetch is awaited before the handlers are subscribed, so an update raised
        /// during that await is not received. When the user is signed out, no fetch happens and the
        /// text stays as it is until an event arrives.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            if (this.myTelvonexSignInService.IsSignedIn)
            {
                this.SetSecureRemoteAccessV2UsageStatusText(await this.secureRemoteAccessV2DataUsageService.GetDataUsageInformationForCurrentOrgAsync());
            }

            this.secureRemoteAccessV2DataUsageService.DataUsageUpdated += this.OnDataUsageUpdated;
            this.serverInformationService.ServerAdded += this.OnServerAdded;
            this.serverInformationService.ServerRemoved += this.OnServerRemoved;
        }

        /// <summary>
        /// Removes the same three handlers that were added on load, so the services no longer hold
        /// references to this view model.
        /// </summary>
        public override void OnUnloaded()
        {
            this.secureRemoteAccessV2DataUsageService.DataUsageUpdated -= this.OnDataUsageUpdated;
            this.serverInformationService.ServerAdded -= this.OnServerAdded;
            this.serverInformationService.ServerRemoved -= this.OnServerRemoved;
        }

        private void OnDataUsageUpdated(object sender, DataUsageUpdatedEventArgs e)
        {
            // The service raises this event from its background polling task, so this handler runs
            // on that task's thread.
            this.SetSecureRemoteAccessV2UsageStatusText(e.SecureRemoteAccessV2DataUsage);
        }

        private void OnServerAdded(object sender, ServersChangedEventArgs e)
        {
            // An event handler cannot be awaited, so the async work is started and left running,
            // with CrashOnFaulted applied to its task.
            this.OnServerAddedAsync().CrashOnFaulted();
        }

        private async Task OnServerAddedAsync()
        {
            // Unlike the fetch on load, a refetch here also needs at least one remote access v2
            // server to exist.
            if (this.myTelvonexSignInService.IsSignedIn && this.serverInformationService.HasAnySecureRemoteAccessV2Servers)
            {
                this.SetSecureRemoteAccessV2UsageStatusText(await this.secureRemoteAccessV2DataUsageService.GetDataUsageInformationForCurrentOrgAsync());
            }
        }

        private void OnServerRemoved(object sender, ServersChangedEventArgs e)
        {
            if (!this.serverInformationService.HasAnySecureRemoteAccessV2Servers)
                this.StatusText = string.Empty;
        }

        private void SetSecureRemoteAccessV2UsageStatusText(SecureRemoteAccessV2DataUsage secureRemoteAccessV2Usage)
        {
            // This check runs before the usage check, so with no remote access v2 server the text
            // is blank even when usage data exists.
            if (!this.serverInformationService.GetAllServerInformation().Any(serverInfo => serverInfo.IsRemoteAccessV2Server))
            {
                this.StatusText = string.Empty;
                return;
            }

            if(secureRemoteAccessV2Usage == null)
            {
                this.StatusText = string.Empty;
                return;
            }

            // Example: a limit of 10240 and usage of 7424 give 2816 / 1024 = 2.75. Math.Round's
            // default to-even midpoint rounding then makes that 2.8. Usage above the limit gives a
            // negative figure.
            var remainingDataAmount = (secureRemoteAccessV2Usage.LimitInMegaBytes - secureRemoteAccessV2Usage.UsageInMegaBytes) / ByteStepSize;

            // Invariant culture keeps the decimal separator a period whatever the user's locale.
            this.StatusText = string.Format(CultureInfo.InvariantCulture, Resources.SecureRemoteAccessV2UsageTabItem_StatusText, Math.Round(remainingDataAmount, DigitPrecision));
        }

        private void ShowStatus()
        {
            // Each click gets a fresh usage view model from the provider and passes it, along with
            // this view model, to the dialog.
            this.viewService.ShowDialog<SecureRemoteAccessV2UsageDialog>(this, this.secureRemoteAccessV2UsageViewModelProvider());
        }
    }
}
