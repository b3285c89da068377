using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Tabs.Monitor;
using Client.Views.Data;

namespace Client.Views.Navigation.Basic.Views.Behaviors
{
    /// <summary>
    /// Starts moving views by drag and drop from the list, keeping a multi-selection intact when a
    /// drag begins on one of its items.
    /// </summary>
    public class DragViewBehavior : BehaviorBase<ListBox>
    {
        public static readonly DependencyProperty IsDraggingProperty =
            DependencyProperty.Register(nameof(IsDragging), typeof(bool), typeof(DragViewBehavior));

        private readonly IMonitorService monitorService;
        private Point initialMousePosition;
        private object draggedItem;
        private bool isDelayedSelection;

        public DragViewBehavior()
        {
            // Resolved through the service locator because the behavior is created by XAML without
            // constructor arguments.
            monitorService = ServiceResolver.Resolve<IMonitorService>();
        }

        public bool IsDragging
        {
            get => (bool) GetValue(IsDraggingProperty);
            set => SetValue(IsDraggingProperty, value);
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
            // a div item can only be "dragged" via Move if a single left click is used
            // if the user does a double-click then we shouldn't initiate a DND operation
            if (e.ClickCount != 1)
            {
                return;
            }

            if (!(e.OriginalSource is Visual elementBeingClicked))
            {
                return;
            }

            // The drag start point; moves are measured from here against the drag threshold.
            initialMousePosition = e.GetPosition(AssociatedObject);

            var item = AssociatedObject.ContainerFromElement(elementBeingClicked) as ListBoxItem;
            if (item == null)
            {
                return;
            }

            draggedItem = item.DataContext;
            IsDragging = true;

            //  The next code addresses the situation in which you have
            //  a) selection is enabled
            //  b) you are clicking (left mouse down) on an item that is
            //  already selected while other items are also selected.
            //  Why address this instead of letting ListBox do what it normally
            //  does in this situation?
            //  Because ListBox's behavior in this situation is to clear
            //  the selection of all the other items and make the selected item 
            //  the only selected item.  That is, left mouse down and up without 
            //  moving the mouse outside of the drag/drop threshold will change 
            //  the selection to the item that was originally selected but then 
            //  wasn't and now is, which kind of makes sense but kind of doesn't.

            //   Behavior Without This Code:
            //  User holds down shift key and then left-clicks (mouse down) on items 
            //  in the list to select a range of items to drag.  User releases mouse
            //  (mouse up) and starts dragging by left-clicking on one of the selected 
            //  items but then continues to move the mouse within the drag/drop threshold 
            //  and releases the left button (mouse up). Only the clicked to drag item 
            //  will be selected in the end.  The rest of the items in the original 
            //  selection will be deselected which is probably NOT what you wanted to 
            //  have happen.

            //  What the Code Does to Overcome This:
            //  If you drag/drop outside of the threshold then delayed-selection is 
            //  ignored so no harm there and a range of items can be dragged as you
            //  might expect. However if you do not drag outside of the threshold then 
            //  the delayed selection mode is activated and processing occurs on the 
            //  mouse up event to heuristically determine what should be selected, 
            //  ensuring the expected behavior in this situation of making only the 
            //  item clicked on, on mouse down, and not moved after that, the selected 
            //  item.  This ensures the selection won't be messed up by clicking 
            //  on a selected item that is part of multiple selected items with the 
            //  intent of dragging such set.
            if (item.IsSelected && (!AssociatedObject.SelectionMode.Equals(SelectionMode.Single)
                                    && Keyboard.Modifiers == ModifierKeys.None
                                    && AssociatedObject.SelectedItems.Count > 1))
            {
                isDelayedSelection = true;
                e.Handled = true;
            }
        }

        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDelayedSelection)
            {
                //clear the the combined selection in case were having it (after drag and drop of multi selected rows)
                AssociatedObject.SelectedItems.Clear();
                AssociatedObject.SelectedItem = draggedItem; // set the clicked item to selected
            }

            draggedItem = null;
            isDelayedSelection = false;
            IsDragging = false;
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // The root frame cannot be dragged, and nothing starts until the pointer leaves the
            // drag threshold.
            if (draggedItem == null
                || ((ViewItemModel)draggedItem).ViewFrame is RootViewFrame
                || !DragAndDropManager.IsMovementBigEnough(initialMousePosition, e.GetPosition(AssociatedObject)))
            {
                return;
            }

            // A real drag began, so the mouse-up must not collapse the multi-selection.
            isDelayedSelection = false;

            // while we are draggin display drop area inside monitor view
            // but only if there is an area to monitor, otherwise we can skip this.
            // when single folder that we want to move, then show drop areas
            // (there should only be multiple selection for regular views so this is a good rule for that)
            // if we are moving a number of views then it is assumed that we are not moving a folder..
            // with that assumption we will avoid the drop areas and disable the move tabs.
            // this way the moves from a user perspective are click and drop, not drop and click.
            if (!AssociatedObject.SelectedItems.Count.Equals(1) || !(((ViewItemModel)draggedItem).ViewFrame is FolderViewFrame))
            {
                monitorService.ShowDropAreas();
            }

            // Multi-selection drags all selected items; otherwise only the item under the mouse is
            // dragged.
            if (AssociatedObject.SelectionMode != SelectionMode.Single && AssociatedObject.SelectedItems.Count > 1)
            {
                var viewItemModels = AssociatedObject.SelectedItems.Cast<ViewItemModel>().ToList();
                DragAndDropManager.DoDragDropViews(viewItemModels, (
                    DependencyObject)sender, DragDropEffects.Move);
            }
            else
            {
                // DoDragDrop blocks until the drop ends, so the drop areas are hidden and state
                // reset only after the move completes.
                DragAndDropManager.DoDragDropView((ViewItemModel)draggedItem, (
                    DependencyObject)sender, DragDropEffects.Move);
            }

            monitorService.HideDropAreas(); // ...move has finished, so hide the areas again.

            draggedItem = null;
            IsDragging = false;
        }
    }
}
