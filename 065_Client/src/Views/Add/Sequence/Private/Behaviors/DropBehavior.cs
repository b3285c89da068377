/*
 * Handles drag and drop onto the sequence being edited, with the tab view model as DataContext.
 * OnDragOver validates the payload, resolves the top-level entry under the pointer with
 * TryGetTarget, and places the bound DragOverModel indicator. That indicator is a thin insert bar,
 * a full-entry replace overlay, or a marker at the end of the list. OnDrop repeats the same
 * resolution and then moves, appends, inserts or replaces through the tab and ReplaceCommand. The
 * pointer's horizontal position inside an entry chooses between insertion and replacement, and
 * NavigatedView must be bound throughout.
 */
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Tab;
using Client.Views.Tab.Navigation;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.CameraStream;

namespace Client.Views.Add.Sequence.Private.Behaviors
{
	internal class DropBehavior : BehaviorBase<FrameworkElement>
	{
		public ICommand ReplaceCommand
		{
			get => (ICommand)GetValue(ReplaceCommandProperty);
			set => SetValue(ReplaceCommandProperty, value);
		}

		public DragOverModel DragOverModel
		{
			get => (DragOverModel)GetValue(DragOverModelProperty);
			set => SetValue(DragOverModelProperty, value);
		}

		public ViewBase NavigatedView
		{
			get => (ViewBase)GetValue(NavigatedViewProperty);
			set => SetValue(NavigatedViewProperty, value);
		}

		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.Drop += OnDrop;
			AssociatedObject.DragOver += OnDragOver;
			AssociatedObject.DragLeave += OnDragLeave;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.Drop -= OnDrop;
			AssociatedObject.DragOver -= OnDragOver;
			AssociatedObject.DragLeave -= OnDragLeave;
		}

		/// <summary>
		/// Gets the target element in which the dragged object is dropped or the dragged object is currently being hovered over. 
		/// </summary>
		private bool TryGetTarget(DragEventArgs e, out ViewBase model, out ListBoxItem item)
		{
			// The list container and the ViewBase are looked up separately from the original
			// source.
			item = (e.OriginalSource as DependencyObject).FindParent<ListBoxItem>();
			model = (e.OriginalSource as DependencyObject).FindDataContextParent<ViewBase>();
			if (model == null)
			{
				model = null;
				item = null;
				return false;
			}

			// The pointer is over the sequence itself rather than over an entry, which callers
			// treat as appending at the end.
			if (model == NavigatedView)
				return true;

			// Climbs to the entry directly under NavigatedView. It returns false when the chain
			// runs out without reaching NavigatedView.
			for (; model?.Parent != null && model.Parent != NavigatedView; model = model?.Parent)
			{
			}

			return model?.Parent == NavigatedView;
		}

		private void OnDragLeave(object sender, DragEventArgs e)
		{
			if (DragOverModel != null)
				DragOverModel.Visibility = Visibility.Collapsed;
		}

		private void OnDrop(object sender, DragEventArgs e)
		{
			// Unlike DragLeave, there is no null check here, so DragOverModel must be bound before
			// a drop arrives.
			DragOverModel.Visibility = Visibility.Collapsed;

			if (NavigatedView.View.Element is not FrameworkElement sequenceListBox
				  || !sequenceListBox.IsLoaded)
				return;

			// Drops are ignored while the tab reports IsChanging.
			if (NavigatedView is not EditSequenceViewModel sequence
				|| AssociatedObject?.DataContext is not AddSequenceTabViewModel tab
				|| tab.IsChanging)
			{
				return;
			}

			// Cleared before any target check, so even a rejected drop leaves nothing selected.
			sequence.SelectedChildren.Clear();

			if (!TryGetTarget(e, out var model, out var item))
				return;

			if (model == NavigatedView)
			{
				if (e.TryGetViews(out var views))
				{
					// With moved views A and B and a count of n, B is moved to n first, then A to
					// n.
					var lastIndex = sequence.Children.Count();
					foreach (var v in views.Reverse())
						tab.MoveItem(lastIndex, v);
				}
				else if (e.TryGetNavigationItems(out var navigationItems))
				{
					// A sequence cannot be placed inside the sequence, so the whole drop is
					// refused if any item contains one.
					if (navigationItems.Any(v => v.ViewFrame.ContainsSequence()))
						return;

					tab.AddItems(navigationItems);
				}
				return;
			}

			var itemPos = e.GetPosition(item);
			// For an entry of width w, x ≥ w − InsertMargin counts as after and x ≤ InsertMargin
			// counts as before. Anything between those bands is a replace.
			var isAfter = itemPos.X >= item.ActualWidth - SequenceHelper.InsertMargin;
			var isBefore = itemPos.X <= SequenceHelper.InsertMargin;

			if (e.TryGetViews(out var movingViews))
			{
				// Existing views ignore the margin bands and use the nearer half. For a 200-wide
				// entry with x = 120, the index becomes IndexOf(model) + 1.
				isAfter = itemPos.X > item.ActualWidth / 2;
				var index = sequence.Children.IndexOf(model) + (isAfter ? 1 : 0);
				foreach (var v in movingViews.Reverse())
					tab.MoveItem(index, v);
			}
			else if (isBefore || isAfter)
			{
				OnDropInsert(e, sequence, model, tab, isAfter);
			}
			else
			{
				OnDropReplace(e, model, sequence, tab);
			}

			e.Handled = true;
		}

		private void OnDropReplace(DragEventArgs e, ViewBase model, EditSequenceViewModel sequence, AddSequenceTabViewModel tab)
		{
			// An entry without a view frame has nothing to replace.
			if (model.ViewFrame == null)
				return;

			var data = new ReplaceData(model, e);
			// Refused when the dragged content would end up containing this sequence's own frame.
			if (data.CheckForCircularReferences(NavigatedView.ViewFrame))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			// When the data cannot replace, any dragged navigation items are added to the tab
			// instead.
			if (!data.IsValid())
			{
				if (e.TryGetNavigationItems(out var includingCamera))
					tab.AddItems(includingCamera);

				return;
			}

			ReplaceCommand?.Execute(data);

			// ReplaceCommand may run without producing a view, in which case the layout is left
			// untouched.
			if (data.CreatedView == null)
				return;

			// The new layout item is added before the old one is removed, and the new view is then
			// selected.
			sequence.ViewFrame.LayoutItems.Add(data.CreatedView.LayoutItem);
			sequence.ViewFrame.LayoutItems.Remove(model.LayoutItem);
			sequence.SelectedChildren.Add(data.CreatedView);
			// Views with more cameras than SequenceHelper.MaxNumberOfCameras start paused, and the
			// rest start playing.
			data.CreatedView.PlayState = data.CreatedView.NumberOfCameras > SequenceHelper.MaxNumberOfCameras ? ViewFramePlayState.Paused : ViewFramePlayState.Playing;
		}

		private static void OnDropInsert(DragEventArgs e, EditSequenceViewModel sequence, ViewBase model, AddSequenceTabViewModel tab, bool isAfter)
		{
			sequence.SelectedChildren.Clear();
			var index = sequence.Children.IndexOf(model) + (isAfter ? 1 : 0);

			// The frames are passed to InsertItems in reverse order at the computed index.
			if (e.TryGetNavigationItems(out var navigationItems))
				tab.InsertItems(index, navigationItems.Reverse().Select(v => v.ViewFrame).ToList());
		}

		private void OnDragOver(object sender, DragEventArgs e)
		{
			// These guards mirror OnDrop's, but they also report None so the cursor shows that the
			// drop is refused.
			if (NavigatedView.View.Element is not FrameworkElement sequenceListBox
				  || !sequenceListBox.IsLoaded)
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			if (NavigatedView is not EditSequenceViewModel sequence
				|| AssociatedObject?.DataContext is not AddSequenceTabViewModel tab
				|| tab.IsChanging)
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			// Map items are always refused.
			if (e.TryGetMapItems(out var mapItems))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			// Refuses the whole drag if any navigation item contains a sequence, lacks a view
			// frame, or is a camera without an Id.
			if (e.TryGetNavigationItems(out var navigationItems)
				&& navigationItems.Any(i => i.ViewFrame.ContainsSequence() || i.ViewFrame == null || (i.ViewFrame is CameraViewFrame cameraViewFrame && cameraViewFrame.Camera?.Id == null)))
			{
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			// With no target, the event is handled but Effects is left unchanged.
			if (!TryGetTarget(e, out var model, out var item))
			{
				e.Handled = true;
				return;
			}

			if (model == NavigatedView)
			{
				OnDragOverLastItem(sequence, sequenceListBox);
				return;
			}

			// Converts the entry's top-left corner through screen coordinates into the list's
			// coordinate space, where DragOverModel is positioned.
			var pos = item.PointToScreen(new Point());
			var posInSequence = sequenceListBox.PointFromScreen(pos);
			var posInElement = e.GetPosition(item);

			var isAfter = posInElement.X >= item.ActualWidth - SequenceHelper.InsertMargin;
			var isBefore = posInElement.X <= SequenceHelper.InsertMargin;

			// Moved views always show the move bar, whatever the margin bands say.
			if (e.TryGetViews(out var views))
			{
				OnDragOverMove(item, posInSequence, posInElement);
				return;
			}

			if (isBefore || isAfter)
			{
				OnDragOverInsert(item, posInSequence, isAfter);
				return;
			}

			OnDragOverReplace(e, model, item, posInSequence);
		}

		private void OnDragOverInsert(FrameworkElement item, Point pos, bool isAfter)
		{
			DragOverModel.Width = 2 * SequenceHelper.InsertMargin;
			DragOverModel.Height = item.ActualHeight;
			DragOverModel.Top = pos.Y;
			// Centers a bar 2·InsertMargin wide on one edge. For an entry at X = 300 with width
			// 200, the before bar starts at 300 − InsertMargin and the after bar at 500 −
			// InsertMargin.
			DragOverModel.Left = pos.X - SequenceHelper.InsertMargin + (isAfter ? item.ActualWidth : 0);
			DragOverModel.Visibility = Visibility.Visible;
		}
		
		private void OnDragOverMove(FrameworkElement item, Point pos, Point posInElement)
		{
			DragOverModel.Width = 2 * SequenceHelper.InsertMargin;
			DragOverModel.Height = item.ActualHeight;
			DragOverModel.Top = pos.Y;

			var isAfter = posInElement.X > item.ActualWidth / 2;
			DragOverModel.Left = pos.X - SequenceHelper.InsertMargin + (isAfter ? item.ActualWidth : 0);
			DragOverModel.Visibility = Visibility.Visible;
		}

		private void OnDragOverReplace(DragEventArgs e, ViewBase target, FrameworkElement element, Point pos)
		{
			var dragData = new ReplaceData(target, e);
			if (dragData.CheckForCircularReferences(NavigatedView.ViewFrame))
			{
				DragOverModel.Visibility = Visibility.Collapsed;
				e.Effects = DragDropEffects.None;
				e.Handled = true;
				return;
			}

			if (!dragData.IsValid())
			{
				DragOverModel.Visibility = Visibility.Collapsed;
				// Only a single navigation item is marked None. Several items stay accepted
				// because OnDropReplace then adds them to the tab.
				if (e.TryGetNavigationItems(out var navigationItems) && navigationItems.Count == 1)
				{
					e.Effects = DragDropEffects.None;
					e.Handled = true;
				}
				return;
			}

			// The replace overlay covers the entire entry.
			DragOverModel.Height = element.ActualHeight;
			DragOverModel.Top = pos.Y;
			DragOverModel.Width = element.ActualWidth;
			DragOverModel.Left = pos.X;
			DragOverModel.Visibility = Visibility.Visible;
		}

		private void OnDragOverLastItem(ContainerViewBase container, Visual parentVisual)
		{
			var lastItem = container.Children.LastOrDefault();

			// First covers the whole EditSequenceView, then narrows to a bar if a last entry's
			// container can be found.
			if (parentVisual is EditSequenceView view)
			{
				DragOverModel.Top = 0;
				DragOverModel.Left = 0;
				DragOverModel.Height = view.ActualHeight;
				DragOverModel.Width = view.ActualWidth;
				DragOverModel.Visibility = Visibility.Visible;
			}
			else
			{
				DragOverModel.Visibility = Visibility.Collapsed;
			}

			if (lastItem?.View.Element is not FrameworkElement lastItemElement)
				return;

			if (lastItemElement.FindParent<ListBoxItem>() is not { } lastItemContainer)
				return;

			var lastItemPos = lastItemContainer.PointToScreen(new Point());
			var posInSequence = parentVisual.PointFromScreen(lastItemPos);

			DragOverModel.Top = posInSequence.Y;
			// Places the bar on the right edge of the last entry, where an append would land.
			DragOverModel.Left = posInSequence.X + lastItemContainer.ActualWidth - SequenceHelper.InsertMargin;
			DragOverModel.Height = lastItemContainer.ActualHeight;
			DragOverModel.Width = 2 * SequenceHelper.InsertMargin;
			DragOverModel.Visibility = Visibility.Visible;
		}

		private static readonly DependencyProperty ReplaceCommandProperty = DependencyProperty.Register("ReplaceCommand", typeof(ICommand), typeof(DropBehavior));
		private static readonly DependencyProperty DragOverModelProperty = DependencyProperty.Register("DragOverModel", typeof(DragOverModel), typeof(DropBehavior));
		private static readonly DependencyProperty NavigatedViewProperty = DependencyProperty.Register("NavigatedView", typeof(ViewBase), typeof(DropBehavior));
	}
}
