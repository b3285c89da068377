/*
 * Carries what is being dropped or placed onto an existing view: the target view and one payload,
 * which is a navigation item, camera, map item or view. It is built either from a drag event or
 * from a single payload. It reports whether a payload exists, whether the drop is allowed, and
 * whether the payload would make a view contain itself. Callers can set ForcedSize and CreatedView
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Client.Common.Cameras.Data;
using Client.Common.UI.DragAndDrop;
using Client.Views.Cameras;
using Client.Views.Data;
using Client.Views.Map;
using Client.Views.Map.AuxDevices;
using Client.Views.Map.Label;
using Client.Views.Tab.Navigation;

namespace Client.Views.Tab
{
    public class ReplaceData
    {
        public ReplaceData(ViewBase viewToReplace, DragEventArgs e)
        {
            ViewToReplace = viewToReplace;

            // Formats are tried in a fixed order and only a single item counts. For example,
            // dragging two cameras fails the camera test and falls through to map items and views,
            // and if neither has exactly one item the payload stays empty and HasData is false.
            if (e.TryGetNavigationItems(out IReadOnlyList<NavigationItem> viewItems) && viewItems.Count == 1)
            {
                ViewItem = viewItems.Single();
            }
            else if (e.TryGetCameras(out IReadOnlyList<CameraModel> cameras) && cameras.Count == 1)
            {
                Camera = cameras.Single();
            }
            else if (e.TryGetMapItems(out IReadOnlyList<MapItemViewBase> mapItems) && mapItems.Count == 1)
            {
                MapItem = mapItems.Single();
            }
            else if (e.TryGetViews(out IReadOnlyList<ViewBase> views) && views.Count == 1)
            {
                ViewBase = views.Single();
            }
        }

        public ReplaceData(ViewBase viewToReplace, ViewBase viewBase)
        {
            ViewToReplace = viewToReplace;
            ViewBase = viewBase;
        }

        public ReplaceData(ViewBase viewToReplace, CameraModel camera)
        {
            ViewToReplace = viewToReplace;
            Camera = camera;
        }

        public ReplaceData(ViewBase viewToReplace, NavigationItem viewItem)
        {
            ViewToReplace = viewToReplace;
            ViewItem = viewItem;
        }

        public ViewBase ViewToReplace { get; }

        public CameraModel Camera { get; }

        public NavigationItem ViewItem { get; }

        public ViewBase ViewBase { get; }

        public MapItemViewBase MapItem { get; }

        /// <summary>
        /// A view payload counts as a camera when it is a camera view model, not only when a
        /// CameraModel was set.
        /// </summary>
        public bool IsCamera => Camera != null || ViewBase is CameraViewModel;

        public Size? ForcedSize { get; set; }

        public ViewBase CreatedView { get; set; }

        public bool HasData() => ViewBase != null || Camera != null || ViewItem != null || MapItem != null;

        public bool IsValid()
        {
            // A map item cannot be a target, and folder frames, auxiliary device items and label
            // map items cannot be dropped. Past these checks, a drop is valid only if some payload
            // was set.
            if (ViewToReplace == null || ViewToReplace is MapItemViewBase || ViewItem?.ViewFrame is FolderViewFrame)
            {
                return false;
            }
            if (MapItem is AuxDeviceMapItemViewModel || MapItem is LabelMapItemViewModel)
            {
                return false;
            }
            return HasData();
        }

        /// <summary>
        /// Asks only the first set payload, in the order navigation item, map item, view, whether
        /// its view frame forms a cycle with frame.
        /// </summary>
        public bool CheckForCircularReferences(ViewFrame frame)
        {
            // If dragged item is a view item, the item to check nav tree item collection
            if (ViewItem != null)
            {
                return ViewItem?.ViewFrame?.CheckForCircularReferences(frame) ?? false;
            }

            // If a map is dragged into another map, it is the same as with
            // dragged view item
            if (MapItem != null)
            {
                return MapItem?.ViewFrame?.CheckForCircularReferences(frame) ?? false;
            }

            if (ViewBase != null)
            {
                return ViewBase?.ViewFrame?.CheckForCircularReferences(frame) ?? false;
            }
            // No circular if not nav tree item like camera
            return false;
        }
    }
}
