/*
 * Starts dragging sequence entries out of a ListBox. A left press records the start point and the
 * pressed item. Pressing an already selected item within a multi-selection, with no modifier keys,
 * is swallowed so the whole group can be dragged. The following release then reduces the selection
 * to that item unless a drag began first. Once the pointer has moved far enough, the drag hands
 * either all selected views or the single pressed view to IDragAndDropService.
 */
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Client.Views.Add.Sequence.Private.Behaviors
{
	public class DragViewBehavior : BehaviorBase<ListBox>
	{
		public DragViewBehavior()
		{
			dragAndDropService = ServiceResolver.Resolve<IDragAndDropService>();
		}

		protected override void Initialize()
		{
			base.Initialize();
			AssociatedObject.PreviewMouseMove += OnPreviewMouseMove;
			AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseLeftButtonUp += OnPreviewMouseLeftButtonUp;
		}

		protected override void Uninitialize()
		{
			base.Uninitialize();
			AssociatedObject.PreviewMouseMove -= OnPreviewMouseMove;
			AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
			AssociatedObject.PreviewMouseLeftButtonUp -= OnPreviewMouseLeftButtonUp;
		}

		private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			// Double-clicks and later clicks never arm a drag.
			if (e.ClickCount != 1)
				return;

			if (e.OriginalSource is not Visual visual)
				return;

			initialMousePosition = e.GetPosition(AssociatedObject);

			if (AssociatedObject.ContainerFromElement(visual) is not ListBoxItem item)
				return;

			draggedItem = item.DataContext;

			// Marking the press handled stops the ListBox from collapsing the selection to one
			// item, which would otherwise break a group drag.
			if (item.IsSelected && AssociatedObject.SelectionMode != SelectionMode.Single && Keyboard.Modifiers == ModifierKeys.None && AssociatedObject.SelectedItems.Count > 1)
			{
				isDelayedSelection = true;
				e.Handled = true;
			}
		}

		private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (isDelayedSelection)
			{
				// Performs the selection change deferred at press time, because the press ended as
				// a plain click.
				AssociatedObject.SelectedItems.Clear();
				AssociatedObject.SelectedItem = draggedItem;
			}

			draggedItem = null;
			isDelayedSelection = false;
		}

		private void OnPreviewMouseMove(object sender, MouseEventArgs e)
		{
			if (draggedItem == null || !initialMousePosition.IsMovementBigEnough(e.GetPosition(AssociatedObject)))
				return;

			// A drag has started, so the later release must not collapse the selection.
			isDelayedSelection = false;
			try
			{
				// With three entries selected, all three are dragged. With exactly one selected,
				// the pressed item is sent even if it is not the selected one. Every selected item
				// must be a ViewBase, or Cast throws.
				dragAndDropService.DoDragDropViews(AssociatedObject.SelectedItems.Count != 1 ? AssociatedObject.SelectedItems.Cast<ViewBase>().ToList() : new() { (ViewBase)draggedItem }, (DependencyObject)sender, DragDropEffects.Move);
			}
			finally
			{
				// Reset in finally so that later moves cannot start a second drag, even if the
				// drag call throws.
				draggedItem = null;
			}
		}

		private readonly IDragAndDropService dragAndDropService;
		private Point initialMousePosition;
		private object draggedItem;
		private bool isDelayedSelection;

	}
}
