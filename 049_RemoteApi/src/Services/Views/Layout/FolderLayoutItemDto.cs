using System;
using System.Runtime.Serialization;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Services.Views.Layout
{
    [DataContract]
    public class FolderLayoutItemDto : LayoutItemDto
    {
        public FolderLayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, QualityLevel qualityLevel, ViewType viewType)
            : base(serverId, id, version, viewServerId, viewId, index, qualityLevel, viewType)
        {
        }

        /// <summary>
        /// An item whose view is on the item's own server.
        /// </summary>
        public FolderLayoutItemDto(Guid serverId, int? id, int? version, int viewId, int index, QualityLevel qualityLevel)
            : this(serverId, id, version, serverId, viewId, index, qualityLevel, ViewType.None)
        {
        }
    }
}
