/*
 * Describes what is about to replace a view: the target view plus one source, taken either from a
 * drag payload or passed in directly. IsValid decides whether the replacement may go ahead,
 * optionally limited to one server. The caller can also record a forced size and the resulting
 * view on the same object.
 */
namespace Client.Views.Navigation
{
    using System.Windows;

    using Telvonex.ClientCommunication.Servers;

    using Client.Common.Cameras.Data;
    using Client.Common.UI.DragAndDrop;
    using Client.Views.Cameras;
    using Client.Views.Data;
    using Client.Views.Map;
    using Client.Views.Map.AuxDevices;
    using Client.Views.Map.Label;

    public class ReplaceData
    {
        public ReplaceData(ViewBase viewToReplace, DragEventArgs e)
        {
            ViewToReplace = viewToReplace;

            // Cameras, map items and views are taken only when the payload holds exactly one. A
            // drop of two cameras leaves Camera null, so a payload with nothing else fails
            // HasData.
            Camera = e.TryGetCameras(out var cameras) && cameras.Count == 1 ? cameras[0] : null;
            ViewItem = e.TryGetData(out ViewItemModel viewItem) ? viewItem : null;
            MapItem = e.TryGetMapItems(out var mapItems) && mapItems.Count == 1 ? mapItems[0] : null;
            ViewBase = e.TryGetViews(out var views) && views.Count == 1 ? views[0] : null;
            ViewFrame = e.TryGetData(out ViewFrame viewFrame) ? viewFrame : null;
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

        public ReplaceData(ViewBase viewToReplace, ViewItemModel viewItem)
        {
            ViewToReplace = viewToReplace;
            ViewItem = viewItem;
        }

        public ReplaceData(ViewBase viewToReplace, ViewFrame viewFrame)
        {
            ViewToReplace = viewToReplace;
            ViewFrame = viewFrame;
        }

        public ViewBase ViewToReplace { get; }

        public CameraModel Camera { get; }

        public ViewItemModel ViewItem { get; }

        public ViewFrame ViewFrame { get; }

        public ViewBase ViewBase { get; }

        public MapItemViewBase MapItem { get; }

        /// <summary>
        /// True for a single dropped camera, or for a source view that already shows a camera.
        /// </summary>
        public bool IsCamera => (Camera != null) || ViewBase is CameraViewModel;

        public Size? ForcedSize { get; set; }

        public ViewBase CreatedView { get; set; }

        public bool HasData()
        {
            return ViewBase != null || Camera != null || ViewItem != null || MapItem != null || ViewFrame != null;
        }

        public bool IsValid(ServerId? serverId = null)
        {
            // Rejects a missing target, a map item as the target and a dragged folder frame before
            // any data is checked.
            if (ViewToReplace == null || ViewToReplace is MapItemViewBase || ViewItem?.ViewFrame is FolderViewFrame)
            {
                return false;
            }

            if (MapItem is AuxDeviceMapItemViewModel || MapItem is LabelMapItemViewModel)
            {
                return false;
            }

            // Without a server, any source at all is enough.
            if (serverId == null)
            {
                return HasData();
            }

            // With a server, the first source present decides by its server id, checked in the
            // order view item, view, map item, frame. A camera on its own passes for any server.
            if (ViewItem != null)
            {
                return ViewItem.LayoutItem.ServerId == serverId;
            }

            if (ViewBase != null)
            {
                return ViewBase.LayoutItem.ServerId == serverId;
            }

            if (MapItem != null)
            {
                return MapItem.LayoutItem.ServerId == serverId;
            }

            if (ViewFrame != null)
            {
                return ViewFrame.ServerId == serverId;
            }

            return Camera != null;
        }
    }
}
