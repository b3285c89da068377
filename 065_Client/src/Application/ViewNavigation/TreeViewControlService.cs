using Telvonex.Core.DependencyInjection;
using Client.Application.Settings;
using Client.Application.Workspace;
using Client.LiveView.FullScreen.Private;
using System;
#pragma warning disable 1591 // Xml Comments
namespace Client.Application.ViewNavigation
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    [SingleInstance]
    public class TreeViewControlService : ITreeViewControlService
    {
        #region Fields

        /// <summary>
        /// The selected workspace service.
        /// </summary>
        private readonly ISelectedWorkspaceService selectedWorkspaceService;

        /// <summary>
        /// The user settings.
        /// </summary>
        private readonly IGeneralUserSettings generalUserSettings;

        /// <summary>
        /// The full screen service.
        /// </summary>
        private readonly IFullScreenService fullScreenService;

        #endregion

        #region Construction and Destruction

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewControlService"/> class.
        /// </summary>
        public TreeViewControlService(ISelectedWorkspaceService selectedWorkspaceService, IGeneralUserSettings generalUserSettings, IFullScreenService fullScreenService)
        {
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.generalUserSettings = generalUserSettings;
            this.fullScreenService = fullScreenService;
        }

        #endregion //Construction and Destruction

        #region Events

        /// <summary>
        /// Occurs when the view tab is requested to be selected.
        /// </summary>
        public event EventHandler<EventArgs> ViewTabRequested;

        /// <summary>
        /// Occurs when selecting all items in the current workspace is requested.
        /// </summary>
        public event EventHandler<EventArgs> SelectAllItemsRequested;

        #endregion

        #region Operations

        /// <summary>
        /// Selects the view tab.
        /// </summary>
        public void SelectViewTab()
        {
            RaiseEvent(ViewTabRequested, EventArgs.Empty);
        }

        /// <summary>
        /// Selects all items.
        /// </summary>
        public void SelectAllItems()
        {
            // Select-all is dropped unless the tree view is shown, whereas the view tab request is
            // always raised.
            if (!IsTreeViewVisible)
            {
                return;
            }

            RaiseEvent(SelectAllItemsRequested, EventArgs.Empty);
        }

        #endregion

        #region Private

        /// <summary>
        /// Shown only with tree-view navigation on, outside full screen, and in LiveView or
        /// Recordings. This is the opposite of the non-full-screen case of the view model's
        /// availability check in those workspaces.
        /// </summary>
        private bool IsTreeViewVisible =>
            generalUserSettings.IsTreeViewNavigation &&
            !fullScreenService.IsFullScreenMode
            && (selectedWorkspaceService.SelectedWorkspaceByIdentifier == WorkspaceIdentifier.LiveView
                || selectedWorkspaceService.SelectedWorkspaceByIdentifier == WorkspaceIdentifier.Recordings);

        private void RaiseEvent<T>(EventHandler<T> eventHandler, T eventArgs)
            where T : EventArgs
        {
            // With no subscribers nothing is raised.
            eventHandler?.Invoke(this, eventArgs);
        }

        #endregion
    }
}
