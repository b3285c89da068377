namespace Client.Application.Workspace.Private.Acm
{
    using IWorkspacePanelViewModel = Client.Application.Workspace.IWorkspacePanelViewModel;
    using System;
    using Client.Application.ApplicationWindow;
    using Client.Common.Reconnection;
    using Client.Application.StatusBar;
    using Client.Common.Flyout;
    using Client.Application.Settings;
    using Client.Application.Alarms;
    using Client.Application.Workspace.AlarmsAndTasks;

    /// <summary>
    /// What callers use of <see cref="AcmWorkspaceContainerControlViewModel"/>.
    /// </summary>
    public interface IAcmWorkspaceContainerControlViewModel
    {
        IWorkspaceToolBarControlViewModel WorkspaceToolBarControlViewModel { get; }

        IWorkspaceFlyoutBarViewModel WorkspaceFlyoutBarViewModel { get; }

        IStatusBarControlViewModel StatusBarControlViewModel { get; }

        IReconnectionControlViewModel ReconnectionControlViewModel { get; }

        IWorkspacePanelViewModel WorkspacePanelViewModel { get; }

        INotificationCounterControlViewModel NotificationCounterControlViewModel { get; }
    }
}
