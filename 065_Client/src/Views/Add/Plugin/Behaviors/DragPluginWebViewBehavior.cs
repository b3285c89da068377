/*
 * Lets a ListBox of WebpageViewFrame items be dragged: a left press records the item and position,
 * a move past the drag threshold starts a move drag of that item or of the whole multi-selection,
 * and the release ends the gesture. A press on an item that is already part of a multi-selection
 * is swallowed so the selection survives a drag; if no drag follows, the release narrows the
 * selection to that item. The three handlers share the fields below and rely on the down, move, up
 * order.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI;
using Client.Common.UI.DragAndDrop;
using Client.Views.Data;
using Client.Views.Navigation;
using Client.Views.Navigation.Tree;

namespace Client.Views.Add.Plugin.Behaviors
{
	/// <summary>
	///     This behavior can be used to drag and drop <see cref="WebpageViewFrame" />s.
	///     It only works with <see cref="ListBox" />.
	/// </summary>
	/// <seealso cref="BehaviorBase{T}" />
	public class DragPluginWebViewBehavior : BehaviorBase<ListBox>
	{
		/// <summary>
		/// Position of the press relative to the ListBox, compared against each move to detect a
		/// drag.
		/// </summary>
		private Point initialMousePosition;
		/// <summary>
		/// Item under the last single press; null means no drag can start until the next press.
		/// </summary>
		private object draggedItem;

		/// <summary>
		/// Set when a press inside a multi-selection was handled, deferring the selection change
		/// until the button is released.
		/// </summary>
		private bool isDelayedSelection;


		/// <inheritdoc />
		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
			AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
		}


		/// <inheritdoc />
		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
			AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
		}


		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Do not start drag for double click
			if (e.ClickCount != 1)
			{
				return;
			}

			var visual = e.OriginalSource as Visual;
			if (visual == null)
			{
				return;
			}

			this.initialMousePosition = e.GetPosition(this.AssociatedObject);

			var listBoxItem = this.AssociatedObject.ContainerFromElement(visual) as ListBoxItem;
			if (listBoxItem == null)
			{
				return;
			}

			// Direct cast: an item of any other type throws InvalidCastException here.
			this.draggedItem = (WebpageViewFrame)listBoxItem.DataContext;

			// Ordinary selection handling proceeds for unselected items, single mode, modifier
			// keys, or a selection of one item.
			if (!listBoxItem.IsSelected
			    || AssociatedObject.SelectionMode == SelectionMode.Single
			    || Keyboard.Modifiers != ModifierKeys.None
			    || AssociatedObject.SelectedItems.Count <= 1)
			{
				return;
			}

			this.isDelayedSelection = true;
			// Marking the press handled stops the ListBox from collapsing the selection to this
			// item before a drag can start.
			e.Handled = true;
		}


		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (this.isDelayedSelection)
			{
				// No drag happened, so the deferred click now selects only the pressed item.
				AssociatedObject.SelectedItems.Clear();
				AssociatedObject.SelectedItem = this.draggedItem;
			}

			this.draggedItem = null;
			this.isDelayedSelection = false;
		}


		private void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (!(this.draggedItem is WebpageViewFrame item)
			    || !this.initialMousePosition.IsMovementBigEnough(e.GetPosition(AssociatedObject)))
			{
				return;
			}

			// Once a drag begins, the deferred single selection must not be applied on release.
			this.isDelayedSelection = false;

			// With, for example, three items selected, all three are dragged; with one selected,
			// only the pressed item.
			if (AssociatedObject.SelectionMode != SelectionMode.Single && AssociatedObject.SelectedItems.Count > 1)
			{
				var items = AssociatedObject.SelectedItems.Cast<WebpageViewFrame>().ToList();
				DragAndDropManager.DoDragDropViewFrames(items, (DependencyObject)sender, DragDropEffects.Move);
			}
			else
			{
				DragAndDropManager.DoDragDropViewFrame(item, (DependencyObject)sender, DragDropEffects.Move);
			}

			// Clearing the item ends this gesture, so further moves before release do not start a
			// second drag.
			this.draggedItem = null;
		}
	}
}
