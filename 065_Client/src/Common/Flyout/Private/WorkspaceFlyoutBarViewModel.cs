/*
 * Drives the flyout bar for the selected workspace: the flyouts of all workspaces share one
 * selectable collection, and computed properties filter them by IsAssociatedWorkspaceSelected.
 * Selecting an item opens its flyout, or pins it when a pin already exists, and the pinned flyout
 * service keeps the pin per workspace. Closing clears the selection after a short delay, and close
 * requests from the flyout service either unpin and close or just deselect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Application.Workspace;

namespace Client.Common.Flyout.Private
{
	internal class WorkspaceFlyoutBarViewModel : ViewModelBase, IWorkspaceFlyoutBarViewModel, Flyout.IWorkspaceFlyoutBarViewModel
	{
		private readonly IWorkspaceService workspaceService;
		private readonly ISelectedWorkspaceService selectedWorkspaceService;
		private readonly IPinnedFlyoutService pinnedFlyoutService;
		private readonly ICommand pinFlyoutCommand;
		private readonly ICommand closeFlyoutCommand;
		/// <summary>
		/// Delay before the IsFlyoutOpen setter clears the selection after closing.
		/// </summary>
		private readonly TimeSpan deselectionDelay = TimeSpan.FromMilliseconds(200);

		public WorkspaceFlyoutBarViewModel(
			IWorkspaceService workspaceService,
			ISelectedWorkspaceService selectedWorkspaceService,
			IPinnedFlyoutService pinnedFlyoutService,
			IFlyoutService flyoutService)
		{
			this.workspaceService = workspaceService;
			this.selectedWorkspaceService = selectedWorkspaceService;
			this.pinnedFlyoutService = pinnedFlyoutService;
			this.WorkspaceFlyouts = new SelectableCollection<IFlyoutItemViewModel>();
			this.WorkspaceFlyouts.SelectionChanged += this.OnSelectionChanged;

			flyoutService.CloseFlyoutRequested += this.OnCloseFlyoutRequested;

			this.pinFlyoutCommand = new RelayCommand(this.PinSelectedFlyout);
			this.closeFlyoutCommand = new RelayCommand(this.CloseFlyout);
		}

		public bool IsAllItemsPinned
		{
			get
			{
				// True only when the selected workspace has exactly one flyout and it is the
				// pinned one; a pinned A beside an unpinned B gives false.
				IEnumerable<IFlyoutItemViewModel> selectedFlyouts = this.WorkspaceFlyouts.Where(flyout => flyout.IsAssociatedWorkspaceSelected);
				if (selectedFlyouts.Count() == 1 && selectedFlyouts.First() == this.PinnedFlyoutItem)
				{
					return true;
				}

				return false;
			}
		}

		public bool IsFlyoutBarEmpty
		{
			get { return !this.WorkspaceFlyouts.Any(flyout => flyout.IsAssociatedWorkspaceSelected); }
		}

		public IFlyoutItemViewModel PinnedFlyoutItem
		{
			get
			{
				// Read and written for the currently selected workspace, so the value changes
				// whenever the workspace does.
				return this.pinnedFlyoutService.GetPinnedItem(this.selectedWorkspaceService.SelectedWorkspace);
			}

			set
			{
				this.pinnedFlyoutService.SetPinnedItem(value, this.selectedWorkspaceService.SelectedWorkspace);
			}
		}

		public SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; private set; }

		public IFlyoutItemViewModel SelectedFlyoutItem
		{
			get { return this.Get<IFlyoutItemViewModel>(); }
			private set { this.Set(value); }
		}

		public ICommand PinFlyoutCommand
		{
			get { return this.pinFlyoutCommand; }
		}

		public ICommand CloseFlyoutCommand
		{
			get { return this.closeFlyoutCommand; }
		}

		public bool IsFlyoutOpen
		{
			get { return this.Get<bool>(); }
			set
			{
				// Captured so the delayed check can detect a newer selection. Opening reads this
				// item's flag, so an item must be selected when value is true.
				IFlyoutItemViewModel selectedItem = this.SelectedFlyoutItem;

				if (value && selectedItem.IsAlwaysPinnedWhenSelected)
				{
					// PinSelectedFlyout sets this property back to false, so this path never
					// stores true.
					this.PinSelectedFlyout();
					return;
				}

				this.Set(value);

				if (!value)
				{
					// We use a small delay before deselecting the item.
					// This is to ensure that animations and binding trigger ones,
					// can finish executing, before we modify the binding source.
					TaskEx.Run(async () =>
						{
							await TaskEx.Delay(this.deselectionDelay);

							// Closing A and then selecting B within 200 ms leaves B selected.
							if (selectedItem == this.SelectedFlyoutItem)
							{
								this.DeselectItems();
							}
						});
				}
			}
		}

		public override void OnLoaded()
		{
			// Flyouts of every workspace are added; the computed properties do the per-workspace
			// filtering.
			foreach (IWorkspaceControlViewModel workspace in this.workspaceService.Workspaces)
			{
				this.WorkspaceFlyouts.AddRange(workspace.Flyouts);
			}

			this.selectedWorkspaceService.SelectedWorkspaceChanged += this.OnSelectedWorkspaceChanged;

			// Notify the UI that the visibility has to change.
			this.NotifyAllPropertiesChanged();
		}

		public override void OnUnloaded()
		{
			this.WorkspaceFlyouts.Clear();
			this.selectedWorkspaceService.SelectedWorkspaceChanged -= this.OnSelectedWorkspaceChanged;
		}

		private void PinSelectedFlyout()
		{
			if (this.SelectedFlyoutItem != null)
			{
				this.SelectedFlyoutItem.IsPinned = true;
			}
			// Goes through the setter, which schedules the delayed deselection of the selected
			// item.
			this.IsFlyoutOpen = false;
			this.NotifyAllPropertiesChanged();
		}

		private void CloseFlyout()
		{
			this.DeselectItems();
			// Stores id 0 for the current workspace and raises PinnedItemChanged.
			this.PinnedFlyoutItem = null;
			this.NotifyAllPropertiesChanged();
		}

		private void DeselectItems()
		{
			this.SelectedFlyoutItem = null;
			this.WorkspaceFlyouts.ToList().ForEach(flyout => flyout.IsSelected = false);
		}

		private void OnSelectionChanged(object sender, EventArgs e)
		{
			// Only the first selected item counts; an empty selection gives null.
			this.SelectedFlyoutItem = this.WorkspaceFlyouts.SelectedItems.FirstOrDefault();

			if (this.PinnedFlyoutItem != null)
			{
				// If there is a pinned item, we assume the user is not interested in unpinning, 
				// but rather swapping item. So we keep the flyout open.
				this.PinSelectedFlyout();
			}
			else
			{
				// Opens when anything is selected and closes when the selection empties.
				this.IsFlyoutOpen = this.WorkspaceFlyouts.SelectedItems.Any();
			}
		}

		private void OnSelectedWorkspaceChanged(object sender, EventArgs e)
		{
			this.NotifyAllPropertiesChanged();
		}

		private void OnCloseFlyoutRequested(object sender, EventArgs eventArgs)
		{
			// Only a CloseFlyoutEventArgs naming the pinned flyout's id unpins and closes; any
			// other request, plain EventArgs included, just clears the selection.
			if (this.PinnedFlyoutItem != null && eventArgs is CloseFlyoutEventArgs closeEventArgs && PinnedFlyoutItem.Id == closeEventArgs.FlyoutId)
			{
				CloseFlyout();
				return;
			}

			this.DeselectItems();
		}
	}
}
