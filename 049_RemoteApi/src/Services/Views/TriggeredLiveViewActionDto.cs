using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Services.Views
{
    /// <summary>
    /// A live view action of a rule that is showing in a dynamic hotspot (ServerId names the server).
    /// </summary>
    [DataContract]
    public class TriggeredLiveViewActionDto : Dto
    {
        public TriggeredLiveViewActionDto(Guid serverId, int actionId, int? cameraId, int? viewId, int? hotspotViewId, bool bringToFront)
            : base(serverId)
        {
            ActionId = actionId;
            CameraId = cameraId;
            ViewId = viewId;
            HotspotViewId = hotspotViewId;
            BringToFront = bringToFront;
        }

        [DataMember]
        public int ActionId { get; set; }

        [DataMember]
        public int? CameraId { get; set; }

        [DataMember]
        public int? ViewId { get; set; }

        [DataMember]
        public int? HotspotViewId { get; set; }

        [DataMember]
        public bool BringToFront { get; set; }
    }
}
