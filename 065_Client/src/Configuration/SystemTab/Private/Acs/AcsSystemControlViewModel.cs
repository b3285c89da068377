/*
 * Presents the system configuration tab, which groups three child settings view models for
 * logging, the account and firmware upgrades, and exposes tab metadata such as title, tooltip,
 * sort order and group. When the tab loads, all three children load their settings at once, and
 * IsLoading covers the wait. After loading, the tab listens for server connection changes, and
 * each change to Connected runs the whole load again. Unloading stops that listening until the
 * next load.
 */
using Client.Configuration.Tab;
using Telvonex.Core.DependencyInjection;
using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using CA.Core.FeatureToggling;
using Client.Configuration.Workspace;
using Client.Configuration.SystemTab.Private.Firmware;
using Client.Configuration.SystemTab.Private.LogSettings;
using Client.Configuration.SystemTab.Private.MyTelvonex;
using Client.Properties;
using Client.Themes.Svg;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;

namespace Client.Configuration.SystemTab.Private.Acs
{
    [AcsOnly]
    public class AcsSystemControlViewModel : ViewModelBase, ISystemControlViewModel
    {
        private readonly IServerInformationService serverInformationService;
        private readonly IDevelopmentFeatures developmentFeatures;

        /// <summary>
        /// The three child view models are injected and only exposed as properties; this class
        /// drives them only through their LoadSettingsAsync calls in OnLoadedAsync.
        /// </summary>
        public AcsSystemControlViewModel(IServerInformationService serverInformationService, ILogSettingsViewModel logSettingsViewModel, IMyTelvonexAccountViewModel myTelvonexAccountViewModel, IUpgradeFirmwareSettingsViewModel upgradeFirmwareSettingsViewModel, IDevelopmentFeatures developmentFeatures)
        {
            this.serverInformationService = serverInformationService;
            MyTelvonexAccountViewModel = myTelvonexAccountViewModel;
            LogSettingsViewModel = logSettingsViewModel;
            UpgradeFirmwareSettingsViewModel = upgradeFirmwareSettingsViewModel;
            this.developmentFeatures = developmentFeatures;
        }

        public string HelpIdentifier
        {
            get { return string.Empty; }
        }

        public string Title
        {
            get { return Resources.Configuration_System_Title; }
        }

        public bool IsBeta { get { return false; } }
        public string ToolTip
        {
            get { return Resources.Configuration_System_ToolTip; }
        }

        public string IconTemplate
        {
            get { return IconKeys.PlaceholderIconTemplate; }
        }

        public ConfigureItemSortOrder Order
        {
            get { return ConfigureItemSortOrder.AcmSystem; }
        }

        /// <summary>
        /// Also returned by GetFilterableObjects, so filtering sees this word together with Title.
        /// </summary>
        public string Group { get { return "Customize"; } }

        public ILogSettingsViewModel LogSettingsViewModel { get; private set; }
        public IMyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; private set; }

        public IUpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; private set; }

        /// <summary>
        /// True from the start of OnLoadedAsync until all three loads have finished or one has
        /// faulted, because it is reset in the finally block.
        /// </summary>
        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        /// <summary>
        /// Both conditions must hold: the SystemServer development feature must be on and the user
        /// must have CanManageSystem; either one being false denies access.
        /// </summary>
        public bool HasAccess(TotalUserPermissionsDto permissions)
        {
            return this.developmentFeatures.SystemServer && permissions.CanManageSystem;
        }

        public override async Task OnLoadedAsync()
        {
            IsLoading = true;
            // The three loads run concurrently. A fault in any of them propagates from WhenAll;
            // the handler and IsLoading are still set afterwards.
            IList<Task> settingsTasks = new List<Task>
            {
                LogSettingsViewModel.LoadSettingsAsync(),
                MyTelvonexAccountViewModel.LoadSettingsAsync(),
                UpgradeFirmwareSettingsViewModel.LoadSettingsAsync()
            };
            try
            {
                await TaskEx.WhenAll(settingsTasks);
            }
            finally
            {
                // Every reconnect calls OnLoadedAsync again, so any earlier handler is removed
                // before subscribing to keep a single handler.
                serverInformationService.ServerConnectionStateChanged -= ServerInformationServiceOnServerConnectionStateChanged;
                serverInformationService.ServerConnectionStateChanged += ServerInformationServiceOnServerConnectionStateChanged;

                IsLoading = false;
            }
        }

        /// <summary>
        /// Removes the reconnect handler so connection changes no longer reload the children; the
        /// next OnLoadedAsync subscribes it again.
        /// </summary>
        public override void OnUnloaded()
        {
            serverInformationService.ServerConnectionStateChanged -= ServerInformationServiceOnServerConnectionStateChanged;
        }

        public object[] GetFilterableObjects()
        {
            return new object[] { Title, Group };
        }

        /// <summary>
        /// Only a change to Connected triggers a reload, and every other state is ignored; the
        /// reload is started without being awaited here.
        /// </summary>
        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Connected)
            {
                OnLoadedAsync().FailOnFaulted();
            }
        }
    }
}
