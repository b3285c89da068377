namespace Client.Common.DragAndDrop
{
	using System;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;
	using Client.Common.UI.UIHelpers;

	/// <summary>
	/// A behavior that can be attached to ListBox to support drag&drop functionality
	/// </summary>
	public class DragListBoxItemBehavior : BehaviorBase<ListBox>
	{
		/// <summary>
		/// Default payload for a drag. Subclasses can override GetDataObject to supply a different
		/// one.
		/// </summary>
		public static readonly DependencyProperty DragDataObjectProperty = DependencyProperty.Register("DragDataObject", typeof(object), typeof(DragListBoxItemBehavior));

		public static readonly DependencyProperty BeginDragCommandProperty = DependencyProperty.Register("BeginDragCommand", typeof(ICommand), typeof(DragListBoxItemBehavior));

		public static readonly DependencyProperty DropCompletedCommandProperty = DependencyProperty.Register("DropCompletedCommand", typeof(ICommand), typeof(DragListBoxItemBehavior));

		private Point mouseDownPosition;

		private ListBoxItem listBoxItem;

		private bool isSelecting;

		public object DragDataObject
		{
			get { return this.GetValue(DragDataObjectProperty); }

			set { this.SetValue(DragDataObjectProperty, value); }
		}

		public ICommand BeginDragCommand
		{
			get { return (ICommand)this.GetValue(BeginDragCommandProperty); }
			set { this.SetValue(BeginDragCommandProperty, value); }
		}

		public ICommand DropCompletedCommand
		{
			get { return (ICommand)this.GetValue(DropCompletedCommandProperty); }
			set { this.SetValue(DropCompletedCommandProperty, value); }
		}

		protected virtual object GetDataObject(ListBoxItem draggedListBoxItem)
		{
			return this.DragDataObject;
		}

		protected override void Initialize()
		{
			base.Initialize();

			// We replace the default preview selection event
			// in order to be able to support drag & drop of more than one row
			this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnMouseLeftButtonDown;
			this.AssociatedObject.MouseLeftButtonUp += this.OnMouseLeftButtonUp;

			this.AssociatedObject.MouseMove += this.OnMouseMove;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();

			this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnMouseLeftButtonDown;
			this.AssociatedObject.MouseMove -= this.OnMouseMove;
			this.AssociatedObject.MouseLeftButtonUp -= this.OnMouseLeftButtonUp;
		}

		private void OnMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// The position is stored so that only a move beyond the system drag distance starts a
			// drag.
			this.mouseDownPosition = e.GetPosition(this.AssociatedObject);
			this.listBoxItem = GetListBoxItem(e.OriginalSource);

			// Clicks outside an item, or on an item with no DataContext, leave listBoxItem null or
			// unusable, so no drag starts.
			if (this.listBoxItem != null && this.listBoxItem.DataContext != null)
			{
				// Drag & Drop can occur when clicking on a single row.So we have to handle several actions for mouse up:
				// - If in most case if we click on “item A” (while already having another item “item B” selected),
				// we want to deselect all items and select on “item A”. However, Drag & Drop requires to keep all items selected.
				// - If we click on “item A” whose state is already selected, we also want to select it instead
				// of de-selecting it.
				this.isSelecting = !this.listBoxItem.IsSelected;

				// If some items are already selected, we should prevent from a multi-selection mode while
				// clicking without having used a modifier key
				if (this.listBoxItem.IsSelected && this.AssociatedObject.SelectedItems.Count > 1)
				{
					// Handle the event so that the existing multiple selection is kept
					// while the user clicks on one of the selected list items.
					e.Handled = true;
				}
			}
		}

		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				return;
			}

			// Guards against a move with the button held down that began outside any item.
			if (this.listBoxItem == null || this.listBoxItem.DataContext == null)
			{
				return;
			}

			Point currentPosition = e.GetPosition(this.AssociatedObject);

			if (this.IsMinimumDragDistanceReached(currentPosition))
			{
				object dataObject = this.GetDataObject(this.listBoxItem);

				// Nothing to drag. Get out.
				if (dataObject == null)
				{
					return;
				}

				// DoDragDrop blocks until the drop ends, so the completion command always runs
				// after the drop has finished or been cancelled.
				this.ExecuteBeginDrag(dataObject);
				DragDrop.DoDragDrop(this.listBoxItem, dataObject, DragDropEffects.Move);
				this.ExecuteDropCompleted();
			}
		}

		private void OnMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// listBoxItem is never reset, so a later button up reuses the last item that was
			// pressed.
			if (this.listBoxItem == null)
			{
				return;
			}

			// In this situation, the user clicked on a list item, and release the mouse
			// without using a modifier key, so we should select the item only
			if (Keyboard.Modifiers == ModifierKeys.None)
			{
				// In Single mode SelectedItems cannot be cleared, and selecting the new item
				// replaces the old one there anyway.
				if (this.AssociatedObject.SelectionMode != SelectionMode.Single)
				{
					this.AssociatedObject.SelectedItems.Clear();
				}

				if (!this.listBoxItem.IsSelected)
				{
					this.listBoxItem.IsSelected = true;
				}
			}
			else if (this.listBoxItem.IsSelected != this.isSelecting)
			{
				// Keep the selection consistent, example: if in most case we click on “item A” (while already
				// having another item “item B” selected), we want to deselect all items and select on “item A”)
				// and If we click on “item A” whose state is already selected, we also want to select it instead of de-selecting it.
				this.listBoxItem.IsSelected = this.isSelecting;
			}
		}

		private void ExecuteBeginDrag(object dataObject)
		{
			if (this.BeginDragCommand != null && this.BeginDragCommand.CanExecute(dataObject))
			{
				this.BeginDragCommand.Execute(dataObject);
			}
		}

		private void ExecuteDropCompleted()
		{
			if (this.DropCompletedCommand != null && this.DropCompletedCommand.CanExecute(null))
			{
				this.DropCompletedCommand.Execute(null);
			}
		}

		private bool IsMinimumDragDistanceReached(Point currentPosition)
		{
			double deltaX = currentPosition.X - this.mouseDownPosition.X;
			double deltaY = currentPosition.Y - this.mouseDownPosition.Y;

			// Uses strict greater than, so a move of exactly the system minimum does not start a
			// drag.
			return Math.Abs(deltaX) > SystemParameters.MinimumHorizontalDragDistance ||
			       Math.Abs(deltaY) > SystemParameters.MinimumVerticalDragDistance;
		}

		private static ListBoxItem GetListBoxItem(object originalSource)
		{
			FrameworkElement fe = originalSource as FrameworkElement;
			// Walks up from the element that was clicked, and returns null when the click is not
			// inside a ListBoxItem.
			return DataBindingHelper.FindVisualParent<ListBoxItem>(fe);
		}
	}
}
