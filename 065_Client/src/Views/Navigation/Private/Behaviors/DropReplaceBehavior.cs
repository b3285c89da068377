/*
 * Handles drops onto a single view inside the tab's layout, which replace that view through
 * ReplaceCommand. Drag-over resolves which view would be replaced and checks the drop is allowed.
 * It then places the DragOverModel overlay over that view's element. Web views additionally show a
 * dragging grid while dragged over, and two fields track it so the grid of a web view left behind
 * is turned off. Every handler does nothing unless drop-replace is enabled in the tab's navigation
 * configuration.
 */
namespace Client.Views.Navigation.Private.Behaviors
{
	using System.Windows;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;
	using Client.Common.UI.UIHelpers;
	using Client.Views.Data;
	using Client.Views.HotSpot;
	using Client.Views.Map;
	using Client.Views.Sequence;
	using Client.Views.Status;
	using Client.Views.Web;

	internal class DropReplaceBehavior : BehaviorBase<FrameworkElement>
	{
		private static readonly DependencyProperty ReplaceCommandProperty =
			DependencyProperty.Register("ReplaceCommand", typeof(ICommand), typeof(DropReplaceBehavior));

		private static readonly DependencyProperty DragOverModelProperty =
			DependencyProperty.Register(
				nameof(DragOverModel), typeof(DragOverModel), typeof(DropReplaceBehavior));

		/// <summary>
		/// Set false when a web view's grid is turned on. The next DragLeave over a web view skips
		/// hiding and sets it true, so only a later leave hides the grid.
		/// </summary>
		private bool hideDraggingGridOnLeave;
		/// <summary>
		/// Web view that last had its grid turned on. When drag-over moves to a different view,
		/// that web view's grid is switched off.
		/// </summary>
		private ViewBase? lastDraggedOverWebView;

		public ICommand? ReplaceCommand
		{
			get => (ICommand?)this.GetValue(ReplaceCommandProperty);
			set => this.SetValue(ReplaceCommandProperty, value);
		}

		public DragOverModel DragOverModel
		{
			get => (DragOverModel)this.GetValue(DragOverModelProperty);
			set => this.SetValue(DragOverModelProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();

			this.AssociatedObject.Drop += this.OnDrop;
			this.AssociatedObject.PreviewDragOver += this.OnDragOver;
			this.AssociatedObject.DragLeave += this.OnDragLeave;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			this.AssociatedObject.Drop -= this.OnDrop;
			this.AssociatedObject.PreviewDragOver -= this.OnDragOver;
			this.AssociatedObject.DragLeave -= this.OnDragLeave;
		}

		/// <summary>
		/// Maps the element under the pointer to the view a drop would replace. Nothing or a map
		/// item gives false. A hotspot hit directly is used as it is. Any other view that is
		/// neither a navigation stop nor a status view is widened to its outer view. A wrapping
		/// hotspot then takes its place, and so does the nearest enclosing sequence at any depth.
		/// </summary>
		private static bool TryGetTarget(DragEventArgs e, out ViewBase? model)
		{
			model = (e.OriginalSource as DependencyObject).FindDataContextParent<ViewBase>();
			if (model == null || model is MapItemViewBase)
			{
				return false;
			}

			// Always allow dropping of HotSpots
			if (model is HotSpotViewModel)
			{
				return true;
			}

			if (!model.IsNavigationStop && !(model is StatusViewModel))
			{
				model = NavigationHelper.GetOuter(model);
			}

			// Ignore wrapping Hotspot (except if the hotspot was selected directly, above)
			if (model?.Parent is HotSpotViewModel)
			{
				model = model.Parent;
			}

			var parentSequence = GetParentSequence(model);
			if (parentSequence != null)
			{
				model = parentSequence;
			}

			return true;
		}

		private bool IsEnabled()
		{
			return (this.AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigationConfiguration.IsDropReplaceEnabled ?? false;
		}

		/// <summary>
		/// Besides the data's own check, a camera drop is allowed even when view navigation is
		/// disabled; any other drop needs view navigation enabled.
		/// </summary>
		private bool IsValidReplace(ReplaceData data)
		{
			if (!data.IsValid(null))
			{
				return false;
			}

			var configuration = (this.AssociatedObject?.DataContext as NavigationTabViewModelBase)?.NavigationConfiguration;
			if (configuration == null)
			{
				return false;
			}

			return configuration.IsViewNavigationEnabled || data.IsCamera;
		}

		/// <summary>
		/// Recursive walk up the parents that returns the nearest SequenceViewModel ancestor, or
		/// null at the root. Example: a camera in a grid inside a sequence resolves to the
		/// sequence.
		/// </summary>
		private static ViewBase? GetParentSequence(ViewBase? model)
		{
			if (model == null)
			{
				return null;
			}

			return model.Parent is SequenceViewModel
				? model.Parent
				: GetParentSequence(model.Parent);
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

			// Only web views take part in the dragging-grid bookkeeping; the overlay above is
			// hidden for every target.
			if (TryGetTarget(e, out var model) &&
				model is WebViewModel webView)
			{
				// Only hide dragging grid on drag leave if not entering another webview.
				if (this.hideDraggingGridOnLeave)
				{
					webView.IsShowingDraggingGrid = false;
				}

				this.hideDraggingGridOnLeave = true;
			}
		}

		private void OnDrop(object? sender, DragEventArgs e)
		{
			if (!this.IsEnabled())
			{
				return;
			}

			if (this.DragOverModel != null)
			{
				this.DragOverModel.Visibility = Visibility.Collapsed;
			}

			if (!TryGetTarget(e, out var target))
			{
				return;
			}

			// ReplaceData is built from the resolved target and the drag data, then validated with
			// the same rules as drag-over before the command runs.
			var replaceData = new ReplaceData(target, e);
			if (!this.IsValidReplace(replaceData))
			{
				return;
			}

			this.ReplaceCommand?.Execute(replaceData);

			// The web view's grid is turned off after the command runs.
			if (target is WebViewModel webViewModel)
			{
				webViewModel.IsShowingDraggingGrid = false;
			}
		}

		private void OnDragOver(object? sender, DragEventArgs e)
		{
			if (!this.IsEnabled())
			{
				return;
			}

			if (!TryGetTarget(e, out var model))
			{
				return;
			}

			var replaceData = new ReplaceData(model, e);
			// With no usable drag data the effects are left as they are.
			if (!replaceData.HasData())
			{
				return;
			}

			// Disable drag over feedback, if one of the views being dragged cannot be dropped here.
			if (!this.IsValidReplace(replaceData))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			// The overlay is placed only when the target's element is loaded. It is sized to that
			// element and moved into the associated element's coordinates by way of screen
			// coordinates.
			if (!(model.View?.Element is FrameworkElement element) || !element.IsLoaded)
			{
				return;
			}

			var location = element.PointToScreen(new Point());
			var point = this.AssociatedObject.PointFromScreen(location);

			// Update helper properties
			this.DragOverModel.Height = element.ActualHeight;
			this.DragOverModel.Width = element.ActualWidth;
			this.DragOverModel.Left = point.X;
			this.DragOverModel.Top = point.Y;
			this.DragOverModel.Visibility = Visibility.Visible;

			// Dragging Empty grids over container views while dragging would break when using multipanel layouts,
			// because they are set to hidden after dragover overlay is showed.
			// Note this might break on other normal multi-panel layouts aswell.
			// Presentation: Transition into WebView that has empty grid while dragging layout tree item.
			if (this.lastDraggedOverWebView != model && this.lastDraggedOverWebView is WebViewModel previousWebView)
			{
				previousWebView.IsShowingDraggingGrid = false;
			}

			// Add Grid overlay to web views to show their empty grids while dragging
			if (!(model is WebViewModel webView))
			{
				return;
			}

			this.lastDraggedOverWebView = model;

			// A grid already showing is left as it is, so hideDraggingGridOnLeave is not reset on
			// every drag-over event.
			if (webView.IsShowingDraggingGrid)
			{
				return;
			}

			webView.IsShowingDraggingGrid = true;
			this.hideDraggingGridOnLeave = false;
		}
	}
}
