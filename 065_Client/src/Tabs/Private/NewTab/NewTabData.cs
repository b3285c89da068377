namespace Client.Tabs.Private.NewTab
{
    using System;
    using System.Collections.ObjectModel;

    using Client.Application.Workspace;
    using Client.Themes;

    using JetBrains.Annotations;

    using Telvonex.UI.Mvvm;

    using Properties;

    /// <summary>
    /// Builds the new-tab menu for one tab group: views, then configuration and hotkeys, then the
    /// three log kinds.
    /// </summary>
    internal class NewTabData : Notifier
    {
        public NewTabData(Guid tabGroupId, IOpenTabService openTabService, IWorkspacePermissionsCache permissionsCache)
        {
            // Starts open; running any entry sets it to false, which closes the menu.
            this.IsContextOpen = true;
            this.GroupViewModels = new ObservableCollection<GroupMenuItemViewModel>();

            var viewsMenuItems = new ObservableCollection<MenuItemViewModel>();
            viewsMenuItems.Add(
                new MenuItemViewModel(
                    Resources.NewTabItem_OpenViews,
                    this.ModifyAction(o => openTabService.OpenViews(tabGroupId)),
                    o => permissionsCache.CurrentPermissions.CanAccessLiveVideo || permissionsCache.CurrentPermissions.CanAccessRecordedVideo,
                    ThemeImageConstants.WorkspaceLiveView));
            this.GroupViewModels.Add(new GroupMenuItemViewModel(Resources.NewTabItem_OpenViews, viewsMenuItems));

            var configurationMenuItems = new ObservableCollection<MenuItemViewModel>();
            configurationMenuItems.Add(
                new MenuItemViewModel(
                    Resources.NewTabItem_Configuration,
                    this.ModifyAction(o => openTabService.OpenConfiguration(tabGroupId)),
                    o => permissionsCache.CurrentPermissions.CanManageSystem,
                    ThemeImageConstants.ConfigurationWorkspace));
            configurationMenuItems.Add(
                new MenuItemViewModel(
                    Resources.NewTabItem_Hotkeys,
                    this.ModifyAction(o => openTabService.OpenHotkeys(tabGroupId)),
                    o => true,
                    ThemeImageConstants.Keyboard));
            this.GroupViewModels.Add(new GroupMenuItemViewModel(Resources.NewTabItem_Configuration, configurationMenuItems));

            var logMenuItems = new ObservableCollection<MenuItemViewModel>();
            // All three log entries are gated by the same log permission.
            logMenuItems.Add(
                new MenuItemViewModel(
                    Resources.LogTabViewModel_Name_Alarm_Logs,
                    this.ModifyAction(o => openTabService.OpenAlarmLogs(tabGroupId)),
                    o => permissionsCache.CurrentPermissions.CanAccessLogs,
                    ThemeImageConstants.WorkspaceLog));

            logMenuItems.Add(
                new MenuItemViewModel(
                    Resources.NewTabItem_NewTabItem_Event_Logs,
                    this.ModifyAction(o => openTabService.OpenEventLogs(tabGroupId)),
                    o => permissionsCache.CurrentPermissions.CanAccessLogs,
                    ThemeImageConstants.WorkspaceLog));

            logMenuItems.Add(
                new MenuItemViewModel(
                    Resources.AuditLogTabViewModel_Name_Audit_Logs,
                    this.ModifyAction(o => openTabService.OpenAuditLogs(tabGroupId)),
                    o => permissionsCache.CurrentPermissions.CanAccessLogs,
                    ThemeImageConstants.WorkspaceLog));
            this.GroupViewModels.Add(new GroupMenuItemViewModel(Resources.NewTabItem_Logs, logMenuItems));
        }

        public ObservableCollection<GroupMenuItemViewModel> GroupViewModels
        {
            get
            {
                return this.Get<ObservableCollection<GroupMenuItemViewModel>>();
            }

            set
            {
                this.Set(value);
            }
        }

        public bool IsContextOpen
        {
            get
            {
                return this.Get<bool>();
            }

            set
            {
                this.Set(value);
            }
        }

        /// <summary>
        /// Wraps an action so the context menu closes first and the action then runs with the same
        /// argument.
        /// </summary>
        [NotNull]
        private Action<object> ModifyAction([NotNull] Action<object> action)
        {
            return o =>
            {
                this.IsContextOpen = false;
                action(o);
            };
        }
    }
}
