/*
 * Pushes a forced streaming quality or an overlay setting from one view to every other selected
 * camera or hot spot in the same view tree. Each change is written both to the view model and to
 * the live view user settings for that view's frame. The public camera and hot-spot overloads both
 * lead to the private SetForcedQuality. That method and SetShowOverlays climb to the outermost
 * container with GetRootContainer, then gather selected items with GetSelectedItems.
 * SetForcedQualityInEditView instead writes to layout items and only reaches direct siblings.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Common.Cameras;
using Client.Configuration.Cameras.ViewSettings;
using Client.Views.Cameras;
using Client.Views.Settings;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Views
{
    static class StreamingProfileHelper
    {
        /// <summary>
        /// Casting to ViewBase picks the private overload, so the camera and hot-spot entry points
        /// share one propagation path.
        /// </summary>
        public static void SetForcedQuality(CameraViewModel item, QualityLevel quality, ILiveViewUserSettings liveViewUserSettings)
        {
            SetForcedQuality((ViewBase)item, quality, liveViewUserSettings);
        }

        public static void SetShowOverlays(CameraViewModel cameraViewModel, bool showOverlays, ILiveViewUserSettings liveViewUserSettings)
        {
            // The starting view is updated even when it is not selected itself; the loop below
            // then covers the selected ones.
            cameraViewModel.ShowOverlays = showOverlays;
            liveViewUserSettings.UpdateShowOverlays(cameraViewModel.ViewFrame, showOverlays);

            // A view whose parent is not a container, or that has no parent, stops here, so only
            // that one view changes.
            var parentContainer = cameraViewModel.Parent as ContainerViewBase;
            if (parentContainer is null)
                return;

            var rootContainer = GetRootContainer(parentContainer);
            // The search starts at the root, so selected views in sibling or nested containers
            // anywhere in the tree are included. Each call uses a new, empty visited list.
            var selectedItems = GetSelectedItems(rootContainer, []);

            // The starting view is skipped here by reference because it was already updated above.
            foreach (var item in selectedItems.Where(c => c != cameraViewModel))
            {
                item.ShowOverlays = showOverlays;
                liveViewUserSettings.UpdateShowOverlays(item.ViewFrame, showOverlays);
            }
        }

        public static void SetForcedQuality(Client.Views.HotSpot.HotSpotViewModel item, QualityLevel quality, ILiveViewUserSettings liveViewUserSettings)
        {
            SetForcedQuality((ViewBase)item, quality, liveViewUserSettings);
        }

        /// <summary>
        /// Stores the quality on LayoutItem instead of on ForcedQualityLevel and the user settings.
        /// A non-camera item is not changed itself, but its selected camera siblings still are.
        /// </summary>
        public static void SetForcedQualityInEditView(ViewBase item, QualityLevel quality)
        {
            if (item is CameraViewModel)
                item.LayoutItem.ForcedQuality = quality;


            var parentContainer = item.Parent as ContainerViewBase;
            if (parentContainer is null)
                return;

            // Only the immediate parent's children are scanned, so selected cameras in other
            // containers keep their quality.
            foreach (var child in parentContainer.Children.Where(c => c != item && c.IsSelected && c is CameraViewModel))
                child.LayoutItem.ForcedQuality = quality;
        }

        /// <summary>
        /// The view's own ForcedQualityLevel and stored setting are set first, then every other
        /// selected camera or hot spot under the root gets the same value.
        /// </summary>
        private static void SetForcedQuality(ViewBase viewBase, QualityLevel quality, ILiveViewUserSettings liveViewUserSettings)
        {
            viewBase.ForcedQualityLevel = quality;
            liveViewUserSettings.UpdateForcedQuality(viewBase.ViewFrame, quality);

            var parentContainer = viewBase.Parent as ContainerViewBase;
            if (parentContainer is null)
                return;

            var rootContainer = GetRootContainer(parentContainer);
            var selectedItems = GetSelectedItems(rootContainer, []);

            foreach (var item in selectedItems.Where(c => c != viewBase))
            {
                item.ForcedQualityLevel = quality;
                liveViewUserSettings.UpdateForcedQuality(item.ViewFrame, quality);
            }
        }

        /// <summary>
        /// Recurses up while the parent is a ContainerViewBase and returns the last container
        /// reached. For example, grid A inside container B, where B has no container parent,
        /// returns B.
        /// </summary>
        private static ContainerViewBase GetRootContainer(ContainerViewBase container)
        {
            var rootContainer = container;

            if (container.Parent is ContainerViewBase parentContainer)
                rootContainer = GetRootContainer(parentContainer);

            return rootContainer;
        }

        /// <summary>
        /// Depth-first walk that shares visited across the recursion, so a child reached twice is
        /// handled once. A selected camera or hot spot is added and not searched further. Any other
        /// container is searched whether or not it is selected.
        /// </summary>
        private static IReadOnlyList<ViewBase> GetSelectedItems(ContainerViewBase container, IList<ViewBase> visited)
        {
            var selectedElements = new List<ViewBase>();
            foreach (var child in container.Children)
            {
                if (visited.Contains(child))
                    continue;
                visited.Add(child);
                if (IsSelectedCameraOrHotSpot(child))
                    selectedElements.Add(child);
                else if (child is ContainerViewBase childContainer)
                    selectedElements.AddRange(GetSelectedItems(childContainer, visited));
            }
            return selectedElements;
        }

        /// <summary>
        /// Both conditions must hold, so a selected grid or other container never counts as a
        /// target itself.
        /// </summary>
        private static bool IsSelectedCameraOrHotSpot(ViewBase item)
        {
            return item.IsSelected && (item is HotSpot.HotSpotViewModel || item is CameraViewModel);
        }
    }
}
