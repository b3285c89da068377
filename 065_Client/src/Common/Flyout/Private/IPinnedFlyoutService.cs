/*
 * Gets and sets the pinned flyout item for a workspace view model, and exposes PinnedItemChanged
 * so listeners can refresh.
 */
namespace Client.Common.Flyout.Private
{
    using System;
    using Client.Application.Workspace;

    public interface IPinnedFlyoutService
    {
        event EventHandler<EventArgs> PinnedItemChanged;

        IFlyoutItemViewModel GetPinnedItem(IWorkspaceControlViewModel selectedWorkspace);

        void SetPinnedItem(IFlyoutItemViewModel flyoutItem, IWorkspaceControlViewModel workspace);
    }
}
