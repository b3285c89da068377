/*
 * Lets items be dragged onto and around a map image, and places them in coordinates normalised to
 * the image, where 0 and 1 are its edges. A press records the start point and clears drag flags
 * left from an earlier drag. Each DragOver either queues newly dragged navigation items to the
 * tab's view model once, or snaps matching map items that are flagged as dragging to the mouse,
 * and it moves a single dragged map item by the mouse offset since the previous event. Drop clears
 * the drag flags and may remove duplicates. The handlers share initialMousePosition and
 * isNewItemAddedToMap, which each press resets.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

using Telvonex.UI.Mvvm;
using Client.Common.UI.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Map.Buttons;
using Client.Views.Tab.Navigation;

namespace Client.Views.Add.Map.Private.Behaviors
{
    internal class DragMapItemsBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Bound to the navigated view; each handler does nothing unless it is a MapViewModel with
        /// a loaded view element.
        /// </summary>
        private static readonly DependencyProperty NavigatedViewProperty =
            DependencyProperty.Register(nameof(NavigatedView), typeof(ViewBase), typeof(DragMapItemsBehavior));
        /// <summary>
        /// Last mouse position relative to the map image, in pixels, from which DragOver measures
        /// the offset of a moved item. It is null when the press was on or outside the image
        /// border, which makes the offsets zero.
        /// </summary>
        private Point? initialMousePosition = null;
        /// <summary>
        /// Latches true after the first DragOver inside the image that adds new items, so later
        /// events of the same drag do not queue them again; only a new press resets it.
        /// </summary>
        private bool isNewItemAddedToMap = false;

        public ViewBase NavigatedView
        {
            get => (ViewBase)GetValue(NavigatedViewProperty);
            set => SetValue(NavigatedViewProperty, value);
        }
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.PreviewMouseLeftButtonDown += OnPreviewMouseLeftButtonDown;
            AssociatedObject.DragOver += OnDragOver;
            AssociatedObject.Drop += OnDrop;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.PreviewMouseLeftButtonDown -= OnPreviewMouseLeftButtonDown;
            AssociatedObject.DragOver -= OnDragOver;
            AssociatedObject.Drop -= OnDrop;
        }

        /// <summary>
        /// Prepares a new drag: clears IsDragging on every map layout item and records where on the
        /// map image the press happened.
        /// </summary>
        private void OnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(NavigatedView?.View?.Element is MapView view) || !view.IsLoaded
                || !(NavigatedView is MapViewModel map))
            {
                return;
            }

            foreach (var mapChild in map.Children.ToList())
            {
                if (mapChild.LayoutItem is MapLayoutItem item && item.IsDragging)
                {
                    item.IsDragging = false;
                }
            }

            var child = AssociatedObject.FindChild<Image>("MapImage");
            if (child == null)
            {
                return;
            }

            isNewItemAddedToMap = false;
            initialMousePosition = e.GetPosition(child);

            // make sure the first mouse press does not initialize the drag, when the mouse is pressed on the border of the image
            if ((initialMousePosition?.X <= 0 || initialMousePosition?.X >= child.ActualWidth) 
                || (initialMousePosition?.Y >= child.ActualHeight || initialMousePosition?.Y <= 0))
            {
                // Example: on an image 400 pixels wide, a press at X 0 or X 400 leaves no start
                // point, so the first DragOver applies no offset.
                initialMousePosition = null;
            }
        }

        /// <summary>
        /// Ends a drag. Each layout item still flagged as dragging is released, and a duplicate is
        /// kept only if DisplayAlreadyAddedMessageBox returns true. Otherwise it is removed from
        /// both the map's children and the view frame's layout items, so the two stay in step. An
        /// invalid target reports no drop effect.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            if (!(NavigatedView?.View?.Element is FrameworkElement view) || !view.IsLoaded
                || !(NavigatedView is MapViewModel map) || !(AssociatedObject?.DataContext is AddMapTabViewModel))
            {
                e.Effects = DragDropEffects.None;
                e.Handled = true;
                return;
            }

            // Iterates over a copy because the loop may remove children from map.Children.
            foreach (var child in map.Children.ToList())
            {
                if (child.LayoutItem is MapLayoutItem item && item.IsDragging)
                {
                    item.IsDragging = false;
                    if (!item.IsDuplicate)
                    {
                        continue;
                    }

                    // The frame's name is shown, or the generic View resource when the item has no
                    // frame.
                    if (!((AddMapTabViewModel)AssociatedObject?.DataContext).DisplayAlreadyAddedMessageBox(child.LayoutItem.ViewFrame?.Name ?? Client.Properties.Resources.View))
                    {
                        map.Children.Remove(child);
                        map.ViewFrame.LayoutItems.Remove(child.LayoutItem);
                    }
                }
            }

            e.Handled = true;
        }

        /// <summary>
        /// Raised repeatedly while something is dragged over the element; every position below is
        /// taken relative to the view's map image.
        /// </summary>
        private void OnDragOver(object sender, DragEventArgs e)
        {
            if (!(NavigatedView?.View?.Element is MapView view) || !view.IsLoaded || !(NavigatedView is MapViewModel map)
                || !(AssociatedObject?.DataContext is AddMapTabViewModel dataContext))
            {
                return;
            }

            var image = view.MapImage;
            var mousePosition = e.GetPosition(image);

            // Offsets since the last recorded point, as fractions of the image size: with a 400
            // pixel wide image, a start X of 100 and a mouse X of 140, deltaX is 0.1.
            var deltaX = initialMousePosition != null ? (mousePosition.X - initialMousePosition.Value.X) / image.ActualWidth : 0;
            var deltaY = initialMousePosition != null ? (mousePosition.Y - initialMousePosition.Value.Y) / image.ActualHeight : 0;

            var layoutItems = new System.Collections.Generic.List<MapLayoutItem>();
            if (mousePosition.X > 0 && mousePosition.X < image.ActualWidth && mousePosition.Y < image.ActualHeight && mousePosition.Y > 0)
            {
                var itemsToAdd = new System.Collections.Generic.List<object>();
                // New items are queued only when the drag data holds no map items, and only once
                // per drag.
                var newItemAdded = !e.TryGetMapItems(out System.Collections.Generic.IReadOnlyList<MapItemViewBase> draggedItems)
                    && !isNewItemAddedToMap;

               // Fills layoutItems with map items flagged as dragging that match the dragged
               // navigation items, or, for new items, fills itemsToAdd with the navigation items
               // themselves.
               AddItems(layoutItems, itemsToAdd, map, mousePosition, newItemAdded, e);
               foreach (var item in layoutItems)
                {
                    if (item != null) // in some edge cases layoutItems can contain null values
                    {
                        // for newly added items, update the position of the layout 
                        // item to stay relative to where the item is dragged (and not
                        // where the tab is located).
                        item.PosX = Math.Max(Math.Min(mousePosition.X / image.ActualWidth, 1), 0);
                        item.PosY = Math.Max(Math.Min(mousePosition.Y / image.ActualHeight, 1), 0);
                    }
                }

                // The mouse position is passed as fractions of the image: 200 of 400 pixels gives
                // 0.5.
                dataContext.AddItems(itemsToAdd, mousePosition.X / image.ActualWidth, mousePosition.Y / image.ActualHeight, true);
                isNewItemAddedToMap = newItemAdded || isNewItemAddedToMap;
            }

            // if we are simply dragging the item and it doesn't need to be added to the map, simply update its position when the mouse moves
            if (e.TryGetMapItems(out System.Collections.Generic.IReadOnlyList<MapItemViewBase> mapItemViewBases) && mapItemViewBases.Count == 1)
            {
                // Moves an existing map item when it is the only one carried by the drag.
                var mapItemViewBase = mapItemViewBases.Single();
                layoutItems = new System.Collections.Generic.List<MapLayoutItem>
                {
                    (MapLayoutItem)mapItemViewBase.LayoutItem
                };

                // At or beyond the image edge the event returns unhandled and the start point is
                // kept, so on re-entry the offset is measured from the last point inside.
                if (mousePosition.X <= 0 || mousePosition.X >= image.ActualWidth || mousePosition.Y >= image.ActualHeight || mousePosition.Y <= 0)
                {
                    return;
                }

                // The start point moves to the current mouse, so the next event applies only the
                // new increment rather than the total since the press.
                initialMousePosition = new Point(
                    Math.Max(0, Math.Min(image.ActualWidth, mousePosition.X)),
                    Math.Max(0, Math.Min(image.ActualHeight, mousePosition.Y)));

                if (mapItemViewBase != null)
                {
                    // The item moves only when the event source and the dragged item's view share
                    // a window, or when either window cannot be found; the start point has already
                    // been updated when a different window returns early.
                    if (!(e.Source is Window window))
                    {
                        window = Window.GetWindow((FrameworkElement)e.Source);
                    }

                    var baseWindow = Window.GetWindow(mapItemViewBase.View.Element);
                    if (window != null && baseWindow != null && !Equals(window, baseWindow))
                    {
                        return;
                    }
                }

                // Positions stay within 0 to 1: PosX 0.95 plus deltaX 0.1 gives 1. Items still
                // flagged as dragging are skipped.
                foreach (var child in layoutItems)
                {
                    if (true == !child.IsDragging)
                    {
                        child.PosX = Math.Max(Math.Min((child.PosX + deltaX), 1), 0);
                        child.PosY = Math.Max(Math.Min((child.PosY + deltaY), 1), 0);
                    }
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Reads navigation items from the drag data; without any, nothing is collected.
        /// </summary>
        private void AddItems(System.Collections.Generic.IList<MapLayoutItem> layoutItems, System.Collections.Generic.IList<object> itemsToAdd, MapViewModel map, Point newMousePosition, bool isNewItem, DragEventArgs e)
        {
            if (!e.TryGetNavigationItems(out System.Collections.Generic.IReadOnlyList<NavigationItem> navigationItems))
            {
                return;
            }

            AddItems(layoutItems, itemsToAdd, map, newMousePosition, isNewItem, navigationItems);
        }

        /// <summary>
        /// Sorts each navigation item by its view frame. A camera or device frame without an Id but
        /// with its camera or device set, or any other non-null frame, is handled. New items go to
        /// itemsToAdd and reset the start point to the mouse; otherwise the matching layout item
        /// flagged as dragging goes to layoutItems.
        /// </summary>
        private void AddItems(System.Collections.Generic.IList<MapLayoutItem> layoutItems, System.Collections.Generic.IList<object> itemsToAdd, MapViewModel map, Point newMousePosition, bool isNewItem, System.Collections.Generic.IEnumerable<NavigationItem> items)
        {
            // Only items whose layout item is a view group or a group are handled; null items fail
            // both type tests.
            foreach (var item in items.Where(v => v?.LayoutItem is ViewGroupLayoutItem || v?.LayoutItem is GroupLayoutItem))
            {
                switch (item.ViewFrame)
                {
                    case CameraViewFrame cameraViewFrame when !cameraViewFrame.Id.HasValue && cameraViewFrame.Camera != null:
                        if (isNewItem)
                        {
                            itemsToAdd.Add(item);
                            initialMousePosition = newMousePosition;
                        }
                        else
                        {
                            AddCamera(layoutItems, map, cameraViewFrame.Camera);
                        }

                        break;
                    case DeviceViewFrame deviceViewFrame when !deviceViewFrame.Id.HasValue && deviceViewFrame.Device != null:
                        if (isNewItem)
                        {
                            itemsToAdd.Add(item);
                            initialMousePosition = newMousePosition;
                        }
                        else
                        {
                            AddDevice(layoutItems, map, deviceViewFrame.Device);
                        }

                        break;
                    // Camera and device frames without an Id that reach here have no camera or
                    // device, and are ignored.
                    case CameraViewFrame { Id: null }:
                    case DeviceViewFrame { Id: null }:
                        break;
                    // Covers every other frame, including camera and device frames that have an
                    // Id; a null frame matches no case.
                    case not null:
                        if (isNewItem)
                        {
                            itemsToAdd.Add(item);
                            initialMousePosition = newMousePosition;
                        }
                        else
                        {
                            AddView(layoutItems, map, item.ViewFrame);
                        }

                        break;
                }
            }
        }

        /// <summary>
        /// Takes the first layout item on the map whose frame has the same Id and ServerId and
        /// which is a MapLayoutItem flagged as dragging; if there is none, nothing is added.
        /// </summary>
        private static void AddView(System.Collections.Generic.IList<MapLayoutItem> layoutItems, MapViewModel map, ViewFrame frame)
        {
            if (!(map.ViewFrame.LayoutItems
                .FirstOrDefault(c => c.ViewFrame?.Id == frame.Id && c.ViewFrame?.ServerId == frame.ServerId && c is MapLayoutItem { IsDragging: true }) is MapLayoutItem layout))
            {
                return;
            }

            layoutItems.Add(layout);
        }

        /// <summary>
        /// Same search, matching the camera's Id and ServerId against the frame's CameraId and
        /// CameraServerId.
        /// </summary>
        private static void AddCamera(System.Collections.Generic.IList<MapLayoutItem> layoutItems, MapViewModel map, Client.Common.Cameras.Data.CameraModel camera)
        {
            if (!(map.ViewFrame.LayoutItems
                .FirstOrDefault(c => c.ViewFrame is Data.CameraViewFrame viewFrame && viewFrame.CameraId == camera.Id && viewFrame.CameraServerId == camera.ServerId && c is MapLayoutItem { IsDragging: true }) is MapLayoutItem layout))
            {
                return;
            }

            layoutItems.Add(layout);
        }

        /// <summary>
        /// Same search, matching the device's Id and ServerId against the device held by the frame.
        /// </summary>
        private static void AddDevice(System.Collections.Generic.IList<MapLayoutItem> layoutItems, MapViewModel map, Client.Management.Common.Devices.DeviceModel device)
        {
            if (!(map.ViewFrame.LayoutItems
                .FirstOrDefault(c => c.ViewFrame is Data.DeviceViewFrame viewFrame && viewFrame.Device.Id == device.Id && viewFrame.Device.ServerId == device.ServerId && c is MapLayoutItem { IsDragging: true }) is MapLayoutItem layout))
            {
                return;
            }

            layoutItems.Add(layout);
        }

    }
}
