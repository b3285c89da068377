/*
 * Maps a view frame's runtime type to a ViewType value. Null gives None, and group, root and
 * folder frames all map to Group. Any unlisted frame type throws ArgumentOutOfRangeException. The
 * first matching case wins, so a frame type derived from a listed type gets that type's value.
 */
using System;
using Client.Views.Data;
using WindowsClientApi.Services.Views.Layout;

namespace Client.Views
{
    public static class ViewTypeConverter
    {
        public static ViewType Convert(ViewFrame frame)
        {
            switch (frame)
            {
                case null: return ViewType.None;
                case CameraViewFrame: return ViewType.SingleCamera;
                case GroupViewFrame: case RootViewFrame: case FolderViewFrame: return ViewType.Group;
                case GridViewFrame: return ViewType.Grid;
                case HotspotViewFrame: return ViewType.Hotspot;
                case MapViewFrame: return ViewType.Map;
                case SequenceViewFrame: return ViewType.Sequence;
                case DeviceViewFrame: return ViewType.Device;
                case LabelViewFrame: return ViewType.Label;
                case WebpageViewFrame: return ViewType.Web;
                default: throw new ArgumentOutOfRangeException(nameof(frame));
            }
        }
    }
}
