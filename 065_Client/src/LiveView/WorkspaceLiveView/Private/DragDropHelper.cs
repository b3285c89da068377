/*
 * Turns a left-button press and move on a tree view into a WPF drag of the pressed item, and
 * reports the drag's start, hover and drop through three events whose handlers can change the
 * effect. A press records the item under the pointer and the start point. A move past the system
 * drag distance raises the begin event, and for items bound to a TreeViewItemViewModel it also
 * shows drop areas and runs the blocking drag. Drag-enter, over and leave on the tree then set the
 * effect, and a drop raises the hover and drop events in turn. The pressed item is state shared by
 * these handlers and is cleared on button release.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.Monitor;


namespace Client.LiveView.WorkspaceLiveView.Private
{
    public class DragDropHelper
    {
        private readonly TreeView treeView;
        private readonly IDropViewOnScreenService dropViewOnScreenService;
        /// <summary>
        /// Item under the pointer at the last left press. It stays set through the drag so the
        /// hover and drop checks can compare against it, and it becomes null on release or when a
        /// press hits no item.
        /// </summary>
        private TreeViewItem sourceTreeViewItem;
        /// <summary>
        /// True only between a press on an item and either the release or the start of a drag, so
        /// each press starts at most one drag.
        /// </summary>
        private bool isPressed;
        /// <summary>
        /// Pointer position at the press, in tree view coordinates, used as the origin for the drag
        /// threshold.
        /// </summary>
        private Point startPoint;

        /// <summary>
        /// With survivesUnload false, the handlers detach themselves when the tree view unloads;
        /// with true they stay attached after an unload.
        /// </summary>
        public DragDropHelper(TreeView treeView, bool survivesUnload, IDropViewOnScreenService dropViewOnScreenService)
        {
            this.treeView = treeView;
            this.dropViewOnScreenService = dropViewOnScreenService;

            // Without AllowDrop the tree view would not receive the drag-enter, drag-over or drop
            // events handled below.
            treeView.AllowDrop = true;
            RegisterEventHandlers(survivesUnload);
        }

        // Events
        public event EventHandler<DragDropHelperEventArgs> BeginDragTreeViewItem;
        public event EventHandler<DragDropHelperEventArgs> DragOverTreeViewItem;
        public event EventHandler<DragDropHelperEventArgs> DroppedTreeViewItem;

        protected virtual void OnBeginDragTreeViewItem(DragDropHelperEventArgs e)
        {
            if (BeginDragTreeViewItem != null)
            {
                BeginDragTreeViewItem(this, e);
            }
        }

        protected virtual void OnDragOverTreeViewItem(DragDropHelperEventArgs e)
        {
            if (DragOverTreeViewItem != null)
            {
                DragOverTreeViewItem(this, e);
            }
        }

        protected virtual void OnDroppedTreeViewItem(DragDropHelperEventArgs e)
        {
            if (DroppedTreeViewItem != null)
            {
                DroppedTreeViewItem(this, e);
            }
        }

        private void RegisterEventHandlers(bool survivesUnload)
        {
            treeView.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDown;
            treeView.PreviewMouseMove += PreviewMouseMove;
            treeView.PreviewMouseLeftButtonUp += PreviewMouseLeftButtonUp;

            treeView.PreviewDragOver += PreviewDragOver;
            treeView.PreviewDragEnter += PreviewDragEnter;
            treeView.PreviewDragLeave += PreviewDragLeave;
            treeView.Drop += Drop;

            if (!survivesUnload)
            {
                treeView.Unloaded += Unloaded;
            }
        }

        private void UnregisterEventHandlers()
        {
            treeView.PreviewMouseLeftButtonDown -= PreviewMouseLeftButtonDown;
            treeView.PreviewMouseMove -= PreviewMouseMove;
            treeView.PreviewMouseLeftButtonUp -= PreviewMouseLeftButtonUp;

            treeView.PreviewDragOver -= PreviewDragOver;
            treeView.PreviewDragEnter -= PreviewDragEnter;
            treeView.PreviewDragLeave -= PreviewDragLeave;
            treeView.Drop -= Drop;
            // Removing the Unloaded handler does nothing when it was never added, so this list
            // serves both survivesUnload cases.
            treeView.Unloaded -= Unloaded;
        }

        private void DragStarted()
        {
            // Cleared first so that mouse moves during and after this drag do not start a second
            // one.
            isPressed = false;
            // Both copy and move are offered. The Effects value left in these arguments after the
            // begin event is what the WPF drag allows.
            DragDropHelperEventArgs dragDropEventArgs = new DragDropHelperEventArgs(sourceTreeViewItem, null, DragDropEffects.Copy | DragDropEffects.Move);
            BeginDragTreeViewItem(this, dragDropEventArgs);
            DataObject dataObject = new DataObject();
            // Storing the TreeViewItem itself is what DragOperation and Drop look for with
            // GetDataPresent(typeof(TreeViewItem)).
            dataObject.SetData(sourceTreeViewItem);
            var treeViewItemViewModel = sourceTreeViewItem.DataContext as Client.LiveView.WorkspaceLiveView.ViewRoot.TreeViewItemViewModel;
            if (treeViewItemViewModel == null)
            {
                // Items not bound to a TreeViewItemViewModel raise the begin event but never start
                // a WPF drag.
                return;
            }

            ViewDropData data = CreateViewDropData(treeViewItemViewModel);
            dataObject.SetData(data);

            // DoDragDrop blocks until the drag ends, so the drop areas stay visible for the length
            // of the drag and are hidden right after it.
            dropViewOnScreenService.ShowDropAreas(data);
            DragDrop.DoDragDrop(treeView, dataObject, dragDropEventArgs.Effects);
            dropViewOnScreenService.HideDropAreas();
        }

        private static ViewDropData CreateViewDropData(Client.LiveView.WorkspaceLiveView.ViewRoot.TreeViewItemViewModel treeViewItemViewModel)
        {
            Client.LiveView.Views.Data.LayoutItem layoutItem = treeViewItemViewModel.LayoutItem;
            return new ViewDropData(layoutItem);
        }

        /// <summary>
        /// Ctrl gives Copy even when Copy was not offered; otherwise Move is preferred over Copy.
        /// Example: with Copy and Move allowed, no key gives Move and Ctrl gives Copy; with only
        /// Copy allowed, no key gives Copy.
        /// </summary>
        private static DragDropEffects GetDragDropEffect(DragEventArgs e)
        {
            if ((e.KeyStates & DragDropKeyStates.ControlKey) != 0)
            {
                return DragDropEffects.Copy;
            }

            if ((e.AllowedEffects & DragDropEffects.Move) != 0)
            {
                return DragDropEffects.Move;
            }

            if ((e.AllowedEffects & DragDropEffects.Copy) != 0)
            {
                return DragDropEffects.Copy;
            }

            return DragDropEffects.None;
        }

        private void PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // This is a tunneling preview handler, so it sees the press before the item handles
            // it. A press on empty space stores null and does not arm a drag.
            sourceTreeViewItem = DataBindingHelper.GetItemFromPoint(treeView, e.GetPosition(treeView));
            if (sourceTreeViewItem != null)
            {
                isPressed = true;
                startPoint = e.GetPosition(treeView);
            }
        }

        private void PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (!isPressed)
            {
                return;
            }

            // Example: with a start at (10, 10) and both thresholds at 4, a move to (15, 11)
            // starts the drag and a move to (13, 11) does not.
            Point position = e.GetPosition(treeView);
            // Movement must pass the system drag threshold on either telvonex before a drag begins, so
            // ordinary clicks do not start one.
            if (Math.Abs(position.X - startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                Math.Abs(position.Y - startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
            {
                DragStarted();
            }
        }

        private void PreviewDragEnter(object sender, DragEventArgs e)
        {
            // Enter, over and leave share one check, so the effect is recomputed on each of them.
            DragOperation(e);
        }

        private void PreviewDragOver(object sender, DragEventArgs e)
        {
            DragOperation(e);
        }

        private void PreviewDragLeave(object sender, DragEventArgs e)
        {
            DragOperation(e);
        }

        private void DragOperation(DragEventArgs e)
        {
            // Drags that do not carry a TreeViewItem are left unhandled, so other handlers on the
            // route still process them.
            if (!e.Data.GetDataPresent(typeof(TreeViewItem)))
            {
                return;
            }

            DragDropEffects dragEffect = GetDragDropEffect(e);
            TreeViewItem destination = DataBindingHelper.GetItemFromPoint(treeView, e.GetPosition(treeView));

            if (destination == null)
            {
                e.Effects = DragDropEffects.None;
            }
            else if (destination.IsDescendantOf(sourceTreeViewItem) && dragEffect == DragDropEffects.Move)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                DragDropHelperEventArgs dragDropEventArgs = new DragDropHelperEventArgs(sourceTreeViewItem, destination, dragEffect);
                // Subscribers receive the computed effect and may change it. The value they leave
                // is the effect reported back to the drag.
                DragOverTreeViewItem(this, dragDropEventArgs);
                e.Effects = dragDropEventArgs.Effects;
            }

            // Marked handled in every case past the data check, so later handlers on the route
            // skip it and keep the chosen effect.
            e.Handled = true;
        }

        private void Drop(object sender, DragEventArgs e)
        {
            TreeViewItem destination = DataBindingHelper.GetItemFromPoint(treeView, e.GetPosition(treeView));
            if (!e.Data.GetDataPresent(typeof(TreeViewItem)) || destination == null)
            {
                return;
            }

            DragDropEffects dragDropEffect = GetDragDropEffect(e);
            // Unlike DragOperation, a drop onto the source item itself is refused whatever the
            // effect.
            if (destination == sourceTreeViewItem)
            {
                e.Effects = DragDropEffects.None;
            }
            else if (destination.IsDescendantOf(sourceTreeViewItem) && dragDropEffect == DragDropEffects.Move)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                DragDropHelperEventArgs dragDropEventArgs = new DragDropHelperEventArgs(sourceTreeViewItem, destination, dragDropEffect);
                // The hover event runs first with the same arguments, so the effect a DragOver
                // handler sets is the one DroppedTreeViewItem sees.
                DragOverTreeViewItem(this, dragDropEventArgs);
                DroppedTreeViewItem(this, dragDropEventArgs);
                // The effect written here becomes the result of the DoDragDrop call in
                // DragStarted.
                e.Effects = dragDropEventArgs.Effects;
            }

            e.Handled = true;
        }

        private void PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Release ends any pending press, so later moves do nothing until the next press on an
            // item.
            isPressed = false;
            sourceTreeViewItem = null;
        }

        private void Unloaded(object sender, RoutedEventArgs e)
        {
            UnregisterEventHandlers();
        }
    }
}
