namespace Client.Configuration.Cameras.SetupWizard.Private.Configure
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Input;
	using Telvonex.UI.Mvvm;
	using Client.Common.UI.UIHelpers;

	/// <summary>
	/// A type for drag-a-drop functionality
	/// </summary>
	internal class DragDropBehavior : BehaviorBase<ListBox>
	{
		public static readonly DependencyProperty ItemDroppedCommandProperty = DependencyProperty.Register(
			nameof(ItemDroppedCommand),
			typeof(ICommand),
			typeof(DragDropBehavior));

		/// <summary>
		/// A private named format means only data started by this behavior is recognised on drop.
		/// </summary>
		private readonly DataFormat format = DataFormats.GetDataFormat("RecordingMethodDragDropBehavior");

		private Point initialMousePosition;

		private object draggedData;

		private ListBoxItem listBoxItem;

		private bool isSelecting;

		/// <summary>
		/// Gets or sets the item dropped command
		/// </summary>
		public ICommand ItemDroppedCommand
		{
			get { return (ICommand)this.GetValue(ItemDroppedCommandProperty); }
			set { this.SetValue(ItemDroppedCommandProperty, value); }
		}

		/// <inheritdoc />
		protected override void Initialize()
		{
			base.Initialize();

			this.AssociatedObject.AllowDrop = true;
			this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
			this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
			this.AssociatedObject.MouseMove += this.OnMouseMove;
			this.AssociatedObject.PreviewDrop += this.PreviewDrop;
			this.AssociatedObject.PreviewDragEnter += this.OnPreviewDrag;
			this.AssociatedObject.PreviewDragOver += this.OnPreviewDrag;
		}

		/// <inheritdoc />
		protected override void Uninitialize()
		{
			base.Uninitialize();

			this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
			this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;
			this.AssociatedObject.MouseMove -= this.OnMouseMove;
			this.AssociatedObject.PreviewDrop -= this.PreviewDrop;
			this.AssociatedObject.PreviewDragEnter -= this.OnPreviewDrag;
			this.AssociatedObject.PreviewDragOver -= this.OnPreviewDrag;
		}

		/// <summary>
		/// If the drag-drop operation contains something that cannot be dropped on the target, the operation should be denied.
		/// </summary>
		private void OnPreviewDrag(object sender, DragEventArgs e)
		{
			var listBox = sender as FrameworkElement;

			if (listBox == null)
			{
				return;
			}

			// The payload is the source list's DataContext, followed by the dragged items.
			var dataObject = e.Data.GetData(this.format.Name) as List<object>;

			// Dropping onto the list the drag came from is refused, as is a drop the command
			// cannot execute.
			if (dataObject == null ||
				dataObject[0] == listBox.DataContext ||
				this.ItemDroppedCommand?.CanExecute(dataObject) != true)
			{
				e.Effects = DragDropEffects.None;
			}
		}

		/// <summary>
		/// This metod is called before the other OnPreviewMouseLeftButtonDown events are raised eg. PreviewMouseMove.
		/// handles list item selection.
		/// </summary>
		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Double clicks are ignored, so they never start a drag.
			if (e.ClickCount != 1)
			{
				return;
			}

			var item = GetListBoxItem(e.OriginalSource);
			if (item == null ||
				this.AssociatedObject.SelectedItems.Count == 0 && item.IsSelected)
			{
				return;
			}

			var listBox = sender as FrameworkElement;
			if (listBox == null)
			{
				return;
			}

			// Clicking one item inside a multi-selection is swallowed, so the selection survives
			// for dragging; the click is resolved on button up.
			if (item.IsSelected &&
				this.AssociatedObject.SelectedItems.Count > 1)
			{
				e.Handled = true;
				this.listBoxItem = item;
				// The item is selected here, so this is always false; with a modifier held, button
				// up deselects the item.
				this.isSelecting = !item.IsSelected;
			}
			else
			{
				this.listBoxItem = null;
			}

			this.initialMousePosition = e.GetPosition(this.AssociatedObject);

			// get the data for dragging
			if (this.AssociatedObject.SelectedItems.Count != 0)
			{
				// The live SelectedItems collection is sent, so the command sees the selection at
				// drop time.
				this.draggedData = new List<object> { listBox.DataContext, this.AssociatedObject.SelectedItems };
			}
			else if (item.DataContext != null)
			{
				// With nothing selected, only the clicked item is wrapped so the payload has the
				// same shape.
				this.draggedData = new List<object> { listBox.DataContext, new ObservableCollection<object> { item.DataContext } };
			}
		}

		/// <summary>
		/// This method is called after all other OnPreviewMouseLeftButtonUp events are evaluated.
		/// handles update of selected objects.
		/// </summary>
		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			// Releasing the button without moving far enough cancels the pending drag.
			this.draggedData = null;

			if (this.listBoxItem == null)
			{
				return;
			}

			// A plain click narrows the selection to the clicked item, as the ListBox would have
			// done without the swallowed mouse down.
			if (Keyboard.Modifiers == ModifierKeys.None)
			{
				if (this.AssociatedObject.SelectionMode != SelectionMode.Single)
				{
					this.AssociatedObject.UnselectAll();
					this.AssociatedObject.SelectedItems.Clear();
				}

				if (!this.listBoxItem.IsSelected)
				{
					this.listBoxItem.IsSelected = true;
				}
			}
			else
			{
				if (this.listBoxItem.IsSelected != this.isSelecting)
				{
					this.listBoxItem.IsSelected = this.isSelecting;
				}
			}

			this.listBoxItem = null;
		}

		/// <summary>
		/// Occurs when moving the mouse.
		/// </summary>
		private void OnMouseMove(object sender, MouseEventArgs e)
		{
			if (this.draggedData == null)
			{
				return;
			}

			if (this.IsMinimumDragDistanceReached(e.GetPosition(this.AssociatedObject)))
			{
				// Once a drag starts, the deferred selection change on button up is dropped.
				this.listBoxItem = null;
				var dataObject = new DataObject();
				dataObject.SetData(this.format.Name, this.draggedData);

				// DoDragDrop blocks until the drop finishes, so the data is cleared afterwards.
				DragDrop.DoDragDrop((DependencyObject)sender, dataObject, DragDropEffects.All);

				this.draggedData = null;
			}
		}

		/// <summary>
		/// Occurs when a drag-drop operation is completed within the bounds of the <see cref="ListBox"/>.
		/// </summary>
		private void PreviewDrop(object sender, DragEventArgs e)
		{
			if (this.ItemDroppedCommand == null)
			{
				return;
			}

			var targetElement = sender as FrameworkElement;

			if (targetElement == null)
			{
				return;
			}

			var data = e.Data.GetData(this.format.Name) as List<object>;
			// The drop is marked handled before execution so that parent lists do not process it
			// as well.
			e.Handled = true;

			this.ItemDroppedCommand.Execute(data);
		}

		private bool IsMinimumDragDistanceReached(Point currentPosition)
		{
			var deltaX = currentPosition.X - this.initialMousePosition.X;
			var deltaY = currentPosition.Y - this.initialMousePosition.Y;

			// Either telvonex passing the system threshold starts a drag; movement exactly at the
			// threshold does not.
			return Math.Abs(deltaX) > SystemParameters.MinimumHorizontalDragDistance ||
				   Math.Abs(deltaY) > SystemParameters.MinimumVerticalDragDistance;
		}

		private static ListBoxItem GetListBoxItem(object originalSource)
		{
			var originSource = originalSource as FrameworkElement;
			// This walks up from the clicked element to its containing item and gives null for
			// clicks outside any item.
			return originSource.FindVisualParent<ListBoxItem>();
		}
	}
}
