/*
 * Serves as the view model for the log workspace's entry in the application. It exposes fixed
 * identity values and two properties that depend on permissions. When the permission service
 * reports a change, it raises change notification for every property. Bindings then read
 * AuditVisibility and IsAccessDenied again; both are computed on each read.
 */
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;
using Client.Application.Workspace.Permission;
using Client.Common.Flyout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace Client.Logs.WorkspaceLog
{
    [SingleInstance]
    internal class LogControlViewModel : ViewModelBase, ILogControlViewModel
    {
        private readonly IWorkspacePermissionService workspacePermissionService;

        public LogControlViewModel(IWorkspacePermissionService workspacePermissionService)
        {
            this.workspacePermissionService = workspacePermissionService;
            workspacePermissionService.PermissionsChanged += (sender, args) => NotifyAllPropertiesChanged();
        }

        public static event EventHandler<PropertyChangedEventArgs> StaticPropertyChanged;

        public string AutomationId => "log_button";

        public WorkspaceIdentifier Identifier => WorkspaceIdentifier.Log;

        public string Name => Client.Properties.Resources.Workspace_Logs;

        public bool IsAggregated => true;

        public IEnumerable<Client.Application.ApplicationWindow.IToolBarViewModelBase> ToolBars => Enumerable.Empty<Client.Application.ApplicationWindow.IToolBarViewModelBase>();

        public IEnumerable<IFlyoutItemViewModel> Flyouts => Enumerable.Empty<IFlyoutItemViewModel>();

        /// <summary>
        /// Audit content is visible when the user can manage the system on at least one server,
        /// even if the current server denies it.
        /// </summary>
        public Visibility AuditVisibility => !workspacePermissionService.CanManageSystemOnAnyServer ? Visibility.Collapsed : Visibility.Visible;

        /// <summary>
        /// Checks only the current server, so access can be denied here while AuditVisibility is
        /// still Visible.
        /// </summary>
        public bool IsAccessDenied => !workspacePermissionService.CanManageSystemOnCurrentServer;
    }
}
