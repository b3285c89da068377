/*
 * Lets views or cameras dropped on the whole tab open as a new layout in it. This works only while
 * both drop-replace and view navigation are enabled. DragEnter rejects drags that carry neither
 * views nor cameras, or only folders, and otherwise stretches the DragOverModel overlay over the
 * element. DragOver keeps rejecting folder-only drags, and DragLeave and Drop hide the overlay. On
 * drop, dragged views take precedence over cameras; ViewFrameCreator builds a layout item from
 * them, and the tab navigates to it without waiting for the result.
 */
namespace Client.Views.Navigation.Private.Behaviors
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Windows;
	using Telvonex.Core.Logging;
	using Telvonex.UI.Mvvm;
	using Client.Common.Cameras.Data;
	using Client.Common.UI.DragAndDrop;
	using Client.Views.Data;

	public class DropDynamicViewBehavior : BehaviorBase<FrameworkElement>
	{
		private static readonly DependencyProperty DragOverModelProperty =
			DependencyProperty.Register(
				nameof(DragOverModel), typeof(DragOverModel), typeof(DropDynamicViewBehavior));

		public DragOverModel DragOverModel
		{
			get => (DragOverModel)this.GetValue(DragOverModelProperty);
			set => this.SetValue(DragOverModelProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();

			this.AssociatedObject.Drop += this.OnDrop;
			this.AssociatedObject.DragOver += this.OnDragOver;
			this.AssociatedObject.DragEnter += this.OnDragEnter;
			this.AssociatedObject.DragLeave += this.OnDragLeave;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			this.AssociatedObject.Drop -= this.OnDrop;
			this.AssociatedObject.DragOver -= this.OnDragOver;
			this.AssociatedObject.DragEnter -= this.OnDragEnter;
			this.AssociatedObject.DragLeave -= this.OnDragLeave;
		}

		private static LayoutItem? CreateLayoutItemFromViews(IEnumerable<ViewItemModel> views)
		{
			// Group frames are dropped. If only groups were dragged, no layout item is made and
			// the drop does nothing.
			var validViews = views.Where(v => v.ViewFrame?.GetType() != typeof(GroupViewFrame));
			if (!validViews.Any())
			{
				return null;
			}

			// The whole layout is created for the first remaining view's server. Example: views
			// from servers A then B give a layout for A.
			var serverId = validViews.First().ViewFrame.ServerId;
			var layoutItem = ViewFrameCreator.CreateLayoutItem(
				serverId,
				new ReadOnlyCollection<ViewFrame>(validViews.Select(v => v.ViewFrame).ToList()));

			return layoutItem;
		}

		private static LayoutItem? CreateLayoutItemFromCameras(IEnumerable<CameraModel> cameras)
		{
			// Assumes a non-empty list; OnDrop calls this only after Any() succeeded. The first
			// camera's server is used.
			var serverId = cameras.First().ServerId;
			return ViewFrameCreator.CreateLayoutItem(serverId, cameras);
		}

		/// <summary>
		/// Both switches must be on. A data context that is not a navigation tab disables
		/// everything.
		/// </summary>
		private bool IsEnabled()
		{
			var configuration = (this.AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigationConfiguration;
			if (configuration == null)
			{
				return false;
			}

			return configuration.IsDropReplaceEnabled && configuration.IsViewNavigationEnabled;
		}

		private void OnDrop(object? sender, DragEventArgs e)
		{
			if (e.Source == null || !this.IsEnabled())
			{
				return;
			}

			if (this.AssociatedObject.DataContext is not NavigationTabViewModelBase viewModel)
			{
				Log.Info("Associated object data context is null or not of type: {0}", nameof(NavigationTabViewModelBase));
				return;
			}

			if (this.DragOverModel != null)
			{
				this.DragOverModel.Visibility = Visibility.Collapsed;
			}

			var views = DragAndDropManager.GetViewsData(e.Data);
			var cameras = DragAndDropManager.GetCamerasData(e.Data);

			LayoutItem? layoutItem = null;
			// When both views and cameras are present, the cameras are ignored.
			if (views != null && views.Any())
			{
				layoutItem = CreateLayoutItemFromViews(views);
			}
			else if (cameras != null && cameras.Any())
			{
				layoutItem = CreateLayoutItemFromCameras(cameras);
			}

			if (layoutItem != null)
			{
				// Navigation is started without waiting for it; FailOnFaulted handles the task if
				// it faults.
				_ = viewModel.NavigateAsync(layoutItem, false).FailOnFaulted();
			}
		}

		private void OnDragEnter(object? sender, DragEventArgs e)
		{
			if (!this.IsEnabled())
			{
				return;
			}

			var views = DragAndDropManager.GetViewsData(e.Data);
			var cameras = DragAndDropManager.GetCamerasData(e.Data);
			// Only missing data is rejected here. Empty collections pass this check and are caught
			// below or in OnDrop.
			if (views == null && cameras == null)
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			// Folders alone cannot be opened as a view.
			if (views != null && views.All(v => v.ViewFrame is FolderViewFrame))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			if (this.AssociatedObject == null || !this.AssociatedObject.IsLoaded || this.DragOverModel == null)
			{
				return;
			}

			// The element's origin is converted to screen coordinates and back into the same
			// element, so the overlay starts at the element's own top-left corner and covers its
			// full size.
			var location = this.AssociatedObject.PointToScreen(new Point());
			var point = this.AssociatedObject.PointFromScreen(location);

			// Update helper properties
			this.DragOverModel.Height = this.AssociatedObject.ActualHeight;
			this.DragOverModel.Width = this.AssociatedObject.ActualWidth;
			this.DragOverModel.Left = point.X;
			this.DragOverModel.Top = point.Y;
			this.DragOverModel.Visibility = Visibility.Visible;
		}

		private void OnDragOver(object? sender, DragEventArgs e)
		{
			if (!this.IsEnabled())
			{
				return;
			}

			var views = DragAndDropManager.GetViewsData(e.Data);
			// DragOver marks the drag as not droppable only when every dragged view is a folder,
			// or the views list is empty. Otherwise it leaves the effects alone.
			if (views == null || !views.All(v => v.ViewFrame is FolderViewFrame))
			{
				return;
			}

			e.Effects = DragDropEffects.None;
			e.Handled = true;
		}

		private void OnDragLeave(object? sender, DragEventArgs e)
		{
			if (!this.IsEnabled())
			{
				return;
			}

			if (this.DragOverModel != null)
			{
				this.DragOverModel.Visibility = Visibility.Collapsed;
			}
		}
	}
}
