/*
 * View model for the system configuration page. HasAccess grants it only when the system server
 * feature is on and the user can manage the system. It exposes four child settings view models and
 * loads them together in OnLoadedAsync, setting IsLoading while they run. After each load it
 * listens for server connection changes and reloads on reconnect, until OnUnloaded removes the
 * handler.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
namespace Client.Configuration.SystemTab.Private.Acm
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    using CA.Core.FeatureToggling;

    using Client.Configuration.SystemTab.Private.Firmware;
    using Client.Configuration.SystemTab.Private.LogSettings;
    using Client.Configuration.SystemTab.Private.MyTelvonex;
    using Client.Configuration.SystemTab.Private.RestorePoint;
    using Client.Configuration.Workspace;
    using Client.Themes.Svg;

    using Properties;

    using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

    [AcmOnly]
    public class AcmSystemControlViewModel : ViewModelBase, ISystemControlViewModel
    {
        /// <summary>
        /// Source of ServerConnectionStateChanged, which is subscribed after each load.
        /// </summary>
        private readonly IServerInformationService serverInformationService;
        /// <summary>
        /// Feature toggles checked in HasAccess.
        /// </summary>
        private readonly IDevelopmentFeatures developmentFeatures;

        /// <summary>
        /// Only the server information service and the feature toggles are kept in fields; the four
        /// children are exposed as properties.
        /// </summary>
        public AcmSystemControlViewModel(
            IServerInformationService serverInformationService,
            ILogSettingsViewModel logSettingsViewModel,
            IRestorePointSettingsViewModel restorePointSettingsViewModel,
            IMyTelvonexAccountViewModel myTelvonexAccountViewModel,
            IUpgradeFirmwareSettingsViewModel upgradeFirmwareSettingsViewModel,
            IDevelopmentFeatures developmentFeatures)
        {
            this.serverInformationService = serverInformationService;
            this.MyTelvonexAccountViewModel = myTelvonexAccountViewModel;
            this.LogSettingsViewModel = logSettingsViewModel;
            this.RestorePointSettingsViewModel = restorePointSettingsViewModel;
            this.UpgradeFirmwareSettingsViewModel = upgradeFirmwareSettingsViewModel;
            this.developmentFeatures = developmentFeatures;
        }

        public string HelpIdentifier => string.Empty;

        public string Title => Resources.Configuration_System_Title;

        public bool IsBeta => false;

        public string ToolTip => Resources.Configuration_System_ToolTip;

        public string IconTemplate => IconKeys.PlaceholderIconTemplate;

        public ConfigureItemSortOrder Order => ConfigureItemSortOrder.AcmSystem;

        public string Group => null;

        public ILogSettingsViewModel LogSettingsViewModel { get; private set; }

        public IRestorePointSettingsViewModel RestorePointSettingsViewModel { get; private set; }

        public IMyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; private set; }

        public IUpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; private set; }

        /// <summary>
        /// True from the start of a load until its finally block runs, including when loading
        /// fails.
        /// </summary>
        public bool IsLoading
        {
            get => this.Get<bool>();
            set => this.Set(value);
        }

        /// <summary>
        /// Requires both the SystemServer development feature and the CanManageSystem permission;
        /// either one missing denies access.
        /// </summary>
        public bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return this.developmentFeatures.SystemServer && permissions.CanManageSystem;
        }

        /// <summary>
        /// Starts all four loads before awaiting any of them, so they run concurrently.
        /// </summary>
        public override async Task OnLoadedAsync()
        {
            this.IsLoading = true;
            try
            {
                IList<Task> tasks = new List<Task>();
                tasks.Add(this.LogSettingsViewModel.LoadSettingsAsync());
                tasks.Add(this.RestorePointSettingsViewModel.LoadSettingsAsync());
                tasks.Add(this.MyTelvonexAccountViewModel.LoadSettingsAsync());
                tasks.Add(this.UpgradeFirmwareSettingsViewModel.LoadSettingsAsync());

                // WhenAll waits for every load and then rethrows a failure, which reaches the
                // caller after the finally block.
                await Task.WhenAll(tasks);
            }
            finally
            {
                // Subscribing only after loading means a reconnect during the first load does not
                // trigger a second overlapping load; a failed load still subscribes.
                this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
                this.serverInformationService.ServerConnectionStateChanged += this.ServerInformationServiceOnServerConnectionStateChanged;
                this.IsLoading = false;
            }
        }

        /// <summary>
        /// Unsubscribing here stops reloads on reconnect while the page is not shown; removing a
        /// handler that is not attached has no effect.
        /// </summary>
        public override void OnUnloaded()
        {
            this.serverInformationService.ServerConnectionStateChanged -= this.ServerInformationServiceOnServerConnectionStateChanged;
        }

        /// <summary>
        /// The second element is always null because Group returns null.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[] { this.Title, this.Group };
        }

        /// <summary>
        /// Runs OnLoadedAsync again, which keeps a single subscription of the handler; OnUnloaded
        /// removes it.
        /// </summary>
        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Refresh settings page when the selected server is available again.
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Connected)
            {
                // Started without awaiting; any state other than Connected is ignored.
                this.OnLoadedAsync().FailOnFaulted();
            }
        }
    }
}
