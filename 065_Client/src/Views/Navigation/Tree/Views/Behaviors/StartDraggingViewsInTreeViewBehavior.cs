namespace Client.Views.Navigation.Tree.Views.Behaviors
{
    #region using directives

    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Telvonex.DependencyInjection;
    using Telvonex.UI.Mvvm;

    using Client.Common.UI.DragAndDrop;
    using Client.Common.UI.UIHelpers;
    using Client.Tabs.Monitor;
    using Client.Views.Data;

    #endregion

    /// <summary>
    /// Behavior used for initiating the dragging of views from the treeview, within the navigation panel
    /// </summary>
    public class StartDraggingViewsInTreeViewBehavior: BehaviorBase<TreeView>
    {
        #region Fields
        /// <summary>
        /// The <see cref="IMonitorService"/>
        /// </summary>
        private readonly IMonitorService monitorService;

        /// <summary>
        /// The position of the mouse when the left button was pressed
        /// </summary>
        private Point initialMousePosition;

        /// <summary>
        /// The <see cref="ViewItemModel"/> that's being dragged
        /// </summary>
        private ViewItemModel draggedItem;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="StartDraggingViewsInTreeViewBehavior"/> class
        /// </summary>
        public StartDraggingViewsInTreeViewBehavior()
        {
            // The service is resolved once per behaviour instance, so every drag reuses it to show
            // and hide the drop areas.
            this.monitorService = ServiceResolver.Resolve<IMonitorService>();
        }
        #endregion

        #region Operations
        /// <inheritdoc />
        protected override void Initialize()
        {
            base.Initialize();
            this.AssociatedObject.PreviewMouseMove += this.OnPreviewMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonDown += this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp += this.OnPreviewMouseLeftButtonUp;
        }

        /// <inheritdoc />
        protected override void Uninitialize()
        {
            base.Uninitialize();
            this.AssociatedObject.PreviewMouseMove -= this.OnPreviewMouseMove;
            this.AssociatedObject.PreviewMouseLeftButtonDown -= this.OnPreviewMouseLeftButtonDown;
            this.AssociatedObject.PreviewMouseLeftButtonUp -= this.OnPreviewMouseLeftButtonUp;
        }

        /// <summary>
        /// Keeps track of the last treeview item that was clicked
        /// Required when dragging views, to determine which item is dragged.
        /// </summary>
        /// <param name="sender">The object where the event handler is attached</param>
        /// <param name="e">The event data</param>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Double clicks are ignored so that a second press never starts a drag or replaces the
            // item recorded by the first press.
            if (e.ClickCount != 1)
            {
                return;
            }

            // The original source can be a text run or other element deep inside the item, so the
            // containing TreeViewItem is searched for upwards.
            var item = e.OriginalSource as FrameworkElement;

            var treeViewItem = item.FindVisualParent<TreeViewItem>();
            if (treeViewItem == null)
            {
                return;
            }

            // The position is taken relative to the tree view, the same reference the move handler
            // uses, so both points can be compared for the drag threshold.
            this.initialMousePosition = e.GetPosition(this.AssociatedObject);
            // Stays null when the item's data context is not a ViewItemModel, and a null item
            // blocks any drag in the move handler.
            this.draggedItem = treeViewItem.DataContext as ViewItemModel;
        }

        /// <summary>
        /// When releasing the mouse, release the dragged item.
        /// </summary>
        /// <param name="sender">The source of the event. </param>
        /// <param name="e">The event data.</param>
        private void OnPreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Clearing on release means a later mouse move without a new press never starts a
            // drag.
            this.draggedItem = null;
        }

        /// <summary>
        /// Starts dragging the selected views once the mouse has moved far enough.
        /// </summary>
        /// <param name="sender">The source of the event. </param>
        /// <param name="e">The event data.</param>
        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            var vm = this.AssociatedObject.DataContext as ViewNavigationViewModel;
            if (vm == null)
            {
                return;
            }

            // A drag only starts after a press on a tree item and once the pointer has moved
            // beyond the drag threshold, so plain clicks are not turned into drags.
            if (this.draggedItem == null
                || !DragAndDropManager.IsMovementBigEnough(this.initialMousePosition, e.GetPosition(this.AssociatedObject)))
            {
                return;
            }
            // The current multi-selection is the default drag set, taken in depth-first order from
            // the root.
            var itemsToMove = vm.RootItem.GetMultiSelectedDescendents().ToList();
            // With Ctrl held, the pressed item joins the existing selection instead of replacing
            // it, and an item already selected is not added twice.
            if (IsCtrlDown())
            {
                if (!itemsToMove.Contains(this.draggedItem))
                {
                    vm.SetSelection(this.draggedItem, true);
                    itemsToMove.Add(this.draggedItem);
                }
            }
            else if (!IsShiftDown() && !IsCtrlDown() && !itemsToMove.Contains(this.draggedItem))
            {
                vm.UnSelectAll();
                vm.SetSelection(this.draggedItem, true);
                itemsToMove.Clear();
                itemsToMove.Add(this.draggedItem);
            }

            // Drop areas are shown only when at least one dragged item is not a folder, so
            // dragging folders alone never shows them.
            if (!itemsToMove.All(v => v.ViewFrame is FolderViewFrame))
            {
                this.monitorService.ShowDropAreas();
            }

            // A single item and several items go through different drag calls, which can carry
            // different drag data.
            if (itemsToMove.Count == 1)
            {
                DragAndDropManager.DoDragDropView(itemsToMove.First(), sender as DependencyObject, DragDropEffects.Move);
            }
            else
            {
                DragAndDropManager.DoDragDropViews(itemsToMove, sender as DependencyObject, DragDropEffects.Move);
            }

            // Hiding the drop areas runs after the drag call returns, so it is reached even if the
            // drop was cancelled.
            this.monitorService.HideDropAreas();

            // Clearing the item means further moves during the same press do not start a second
            // drag.
            this.draggedItem = null;
        }

        /// <summary>
        /// Gets a value indicating whether either control key is pressed
        /// </summary>
        /// <returns>True if a control key is down</returns>
        private static bool IsCtrlDown()
        {
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl);
        }

        /// <summary>
        /// Gets a value indicating whether either shift key is pressed
        /// </summary>
        /// <returns>True if a shift key is down</returns>
        private static bool IsShiftDown()
        {
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }
        #endregion
    }
}
