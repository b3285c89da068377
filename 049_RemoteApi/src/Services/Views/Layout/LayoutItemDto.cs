using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Services.Views.ViewFrame;
using WindowsClientApi.Streaming.MediaStreaming;

namespace WindowsClientApi.Services.Views.Layout
{
    /// <summary>
    /// A slot of a container view frame that points at a view (ViewServerId, ViewId). A view frame
    /// not yet saved travels along in ViewFrameToCreateOrUpdate.
    /// </summary>
    [KnownType(typeof(FolderLayoutItemDto))]
    [KnownType(typeof(GridLayoutItemDto))]
    [KnownType(typeof(HotspotLayoutItemDto))]
    [KnownType(typeof(SequenceLayoutItemDto))]
    [KnownType(typeof(MapLayoutItemDto))]
    [DataContract]
    public abstract class LayoutItemDto : DBDto
    {
        protected LayoutItemDto(Guid serverId, int? id, int? version, Guid viewServerId, int? viewId, int index, QualityLevel qualityLevel, ViewType viewType)
            : base(serverId, id, version)
        {
            ViewServerId = viewServerId;
            ViewId = viewId;
            Index = index;
            QualityLevel = qualityLevel;
            ViewType = viewType;
        }

        [DataMember]
        public Guid ViewServerId { get; private set; }

        [DataMember]
        public int? ViewId { get; private set; }

        [DataMember]
        public int Index { get; set; }

        [DataMember]
        public QualityLevel QualityLevel { get; set; }

        [DataMember]
        public ViewType ViewType { get; set; }

        [DataMember]
        public ViewFrameDto ViewFrameToCreateOrUpdate { get; set; }
    }
}
