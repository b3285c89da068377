/*
 * Backs the welcome tab with two commands that open the configuration tab or a view navigation tab
 * in this tab's group. Each command is enabled by a permission from the workspace permissions
 * cache. While the tab is navigated to, permission changes trigger a WPF command requery, so the
 * buttons' enabled state follows the current permissions.
 */
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.Properties;
using System;
using System.Windows.Input;

namespace Client.Tabs.Welcome
{
    public class WelcomeTabViewModel : TabViewModelBase
    {
        private readonly IWorkspacePermissionsCache permissionsCache;

        public WelcomeTabViewModel(IOpenTabService openTabService,IWorkspacePermissionsCache permissionsCache)
        {
            this.permissionsCache = permissionsCache;
            // TabGroupId is read when the command runs, not when it is built, so the tab opens in
            // whichever group holds this tab at that moment.
            this.OpenConfigurationCommand = new RelayCommand(() => openTabService.OpenConfiguration(this.TabGroupId)
                                                                   ,() => this.permissionsCache.CurrentPermissions.CanManageSystem);
            // Enabled when either live or recorded video access is granted.
            this.OpenViewNavigationCommand = new RelayCommand(() => openTabService.OpenViews(this.TabGroupId)
                                                                    ,() => this.permissionsCache.CurrentPermissions.CanAccessLiveVideo || this.permissionsCache.CurrentPermissions.CanAccessRecordedVideo);
            this.Name = Resources.FirstTabViewModel_Name;
        }

        public override bool IsDraggableToMonitor => false;

        public ICommand OpenConfigurationCommand { get; }
        public ICommand OpenViewNavigationCommand { get; set; }

        public override void NavigatedTo()
        {
            // Must be paired with NavigatedFrom, or handlers accumulate on the cache. The
            // immediate call refreshes command state for permissions that changed while the tab
            // was away.
            this.permissionsCache.CurrentPermissionsChanged += OnPermissionsChanged;
            this.permissionsCache.TotalPermissionsChanged += OnPermissionsChanged;
            OnPermissionsChanged(this, EventArgs.Empty);
        }

        public override void NavigatedFrom()
        {
            this.permissionsCache.CurrentPermissionsChanged -= OnPermissionsChanged;
            this.permissionsCache.TotalPermissionsChanged -= OnPermissionsChanged;
        }

        /// <summary>
        /// Static, so the delegates stored in the cache's events hold no reference to this view
        /// model.
        /// </summary>
        private static void OnPermissionsChanged(object sender, EventArgs eventArgs)
        {
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
