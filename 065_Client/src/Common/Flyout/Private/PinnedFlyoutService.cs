/*
 * Resolves and changes a workspace's pinned flyout, keeping only its id through the settings
 * service and raising PinnedItemChanged after each change.
 */
namespace Client.Common.Flyout.Private
{
	using System;
	using System.Linq;
	using Telvonex.Core.DependencyInjection;
	using Client.Application.Workspace;

	[SingleInstance]
	public class PinnedFlyoutService : IPinnedFlyoutService
	{
		private readonly IFlyoutSettingsService flyoutSettingsService;

		public PinnedFlyoutService(IFlyoutSettingsService flyoutSettingsService)
		{
			this.flyoutSettingsService = flyoutSettingsService;
			// An empty handler keeps the event non-null, so SetPinnedItem can raise it without a
			// null check.
			this.PinnedItemChanged += (a, b) => { };
		}

		public event EventHandler<EventArgs> PinnedItemChanged;

		public IFlyoutItemViewModel GetPinnedItem(IWorkspaceControlViewModel selectedWorkspace)
		{
			FlyoutId pinnedFlyoutId = flyoutSettingsService.GetPinnedFlyoutId(selectedWorkspace.Identifier);
			// Null when no flyout of the workspace has the stored id.
			return selectedWorkspace.Flyouts.FirstOrDefault(f => f.Id == pinnedFlyoutId);
		}

		public void SetPinnedItem(IFlyoutItemViewModel flyoutItem, IWorkspaceControlViewModel workspace)
		{
			// Passing a null item stores id 0 for the workspace.
			FlyoutId flyoutId = flyoutItem?.Id ?? 0;
			this.flyoutSettingsService.SetPinnedFlyout(workspace.Identifier, flyoutId);
			this.PinnedItemChanged(this, EventArgs.Empty);
		}
	}
}
