/*
 * Base for toolbar view models that hides a toolbar unless its associated workspace is the
 * selected one, while toolbars with no associated workspace stay visible. The constructor
 * subscribes to the selection service, and each change re-raises all property notifications so
 * Visibility is re-evaluated.
 */
using System;
using System.Windows;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;

namespace Client.Application.ApplicationWindow
{
    /// <summary>
    /// Class to use as base for all toolbars.
    /// </summary>
    public abstract class ToolBarViewModelBase : ViewModelBase, IToolBarViewModelBase
    {
        private readonly ISelectedWorkspaceService selectedWorkspaceService;

        protected ToolBarViewModelBase(ISelectedWorkspaceService selectedWorkspaceService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            selectedWorkspaceService.SelectedWorkspaceChanged += OnSelectedWorkspaceChanged;
        }

        /// <summary>
        /// Null keeps the toolbar visible in every workspace. Setting this auto-property raises no
        /// notification, so Visibility only updates on the next selection change.
        /// </summary>
        public IWorkspaceControlViewModel AssociatedWorkspace { get; set; }

        public virtual Visibility Visibility
        {
            get
            {
                var isVisible = true;

                if (AssociatedWorkspace != null)
                {
                    // For example, a toolbar tied to workspace A is Collapsed while workspace B is
                    // selected and becomes Visible when A is selected.
                    isVisible = selectedWorkspaceService.IsSelected(AssociatedWorkspace);
                }

                if (!isVisible)
                {
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }

        private void OnSelectedWorkspaceChanged(object sender, EventArgs eventArgs)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
