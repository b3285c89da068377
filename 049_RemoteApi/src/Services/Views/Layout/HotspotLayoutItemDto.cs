using System;
using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Services.Views.Layout
{
    [DataContract]
    public class HotspotLayoutItemDto : LayoutItemDto
    {
        public HotspotLayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, QualityLevel qualityLevel, ViewType viewType)
            : base(serverId, id, version, viewServerId, viewId, index, qualityLevel, viewType)
        {
        }
    }
}
