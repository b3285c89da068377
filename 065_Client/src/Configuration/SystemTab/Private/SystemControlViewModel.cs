/*
 * Backs the system configuration tab by holding four settings view models and loading them
 * together. OnLoadedAsync starts all four loads, waits for them, then subscribes to server
 * connection changes, and OnUnloaded removes that subscription. Whenever the server reports the
 * Connected state, the whole load runs again, so the settings are fetched anew after each
 * reconnect.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Client.Configuration.SystemTab.Private.Firmware;
using Client.Configuration.SystemTab.Private.MyTelvonex;
using Client.Configuration.SystemTab.Private.LogSettings;
using Client.Configuration.SystemTab.Private.RestorePoint;

namespace Client.Configuration.SystemTab.Private
{
    public class SystemControlViewModel : ViewModelBase, ISystemControlViewModel
    {
        private readonly IServerInformationService serverInformationService;

        /// <summary>
        /// Stores the service and the four child view models without null checks, so a null
        /// argument only shows up once OnLoadedAsync calls into it.
        /// </summary>
        public SystemControlViewModel(IServerInformationService serverInformationService, ILogSettingsViewModel logSettingsViewModel, IRestorePointSettingsViewModel restorePointSettingsViewModel, IMyTelvonexAccountViewModel myTelvonexAccountViewModel, IUpgradeFirmwareSettingsViewModel upgradeFirmwareSettingsViewModel )
        {         
            this.serverInformationService = serverInformationService;
            MyTelvonexAccountViewModel = myTelvonexAccountViewModel;
            LogSettingsViewModel = logSettingsViewModel;
            RestorePointSettingsViewModel = restorePointSettingsViewModel;
            UpgradeFirmwareSettingsViewModel = upgradeFirmwareSettingsViewModel;
        }

        public ILogSettingsViewModel LogSettingsViewModel { get; private set; }
        public IRestorePointSettingsViewModel RestorePointSettingsViewModel { get; private set; }

        public IMyTelvonexAccountViewModel MyTelvonexAccountViewModel { get; private set; }

        public IUpgradeFirmwareSettingsViewModel UpgradeFirmwareSettingsViewModel { get; private set; }        

        /// <summary>
        /// True from the start of OnLoadedAsync until its loads have settled; read and written
        /// through the ViewModelBase Get and Set helpers.
        /// </summary>
        public bool IsLoading
        {
            get { return Get<bool>(); }
            set { Set(value); }
        }

        public override async Task OnLoadedAsync()
        {
            // IsLoading stays true until all four loads finish; a failed load makes WhenAll throw,
            // and the flag is still reset afterwards.
            IsLoading = true;
            
            // Each load is started without being awaited, so all four run concurrently; WhenAll
            // then waits for every one of them, even if one fails early.
            var tasks = new List<Task>();
            tasks.Add(LogSettingsViewModel.LoadSettingsAsync());
            tasks.Add(RestorePointSettingsViewModel.LoadSettingsAsync());
            tasks.Add(MyTelvonexAccountViewModel.LoadSettingsAsync());
            tasks.Add(UpgradeFirmwareSettingsViewModel.LoadSettingsAsync());
            try
            {
                await Task.WhenAll(tasks);
            }
            finally
            {
                // Removing before adding keeps a single subscription, because each reconnect
                // reruns OnLoadedAsync and would otherwise stack handlers, so one later Connected
                // event would trigger several reloads. Being in the finally block, the
                // subscription is made even when a load failed.
                serverInformationService.ServerConnectionStateChanged -= ServerInformationServiceOnServerConnectionStateChanged;
                serverInformationService.ServerConnectionStateChanged += ServerInformationServiceOnServerConnectionStateChanged;

                IsLoading = false;
            }
        }

        public override void OnUnloaded()
        {
            // Detaches the handler, so a later reconnect no longer reloads a tab that has been
            // unloaded.
            serverInformationService.ServerConnectionStateChanged -= ServerInformationServiceOnServerConnectionStateChanged;
        }

        private void ServerInformationServiceOnServerConnectionStateChanged(object sender, ServerConnectionStateChangedEventArgs serverConnectionStateChangedEventArgs)
        {
            // Every other state is ignored; only a change reported as Connected triggers a reload.
            if (serverConnectionStateChangedEventArgs.CurrentState == ServerConnectionState.Connected)
            {
                // The event handler cannot await, so the reload runs without waiting and its task
                // is handed to FailOnFaulted.
                OnLoadedAsync().FailOnFaulted();
            }
        }
    }
}
