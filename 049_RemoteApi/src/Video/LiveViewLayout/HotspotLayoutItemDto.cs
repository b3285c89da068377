/*
 * A layout item for a hotspot. It offers the three base constructor shapes, and for each one a
 * ForcedQuality variant that chains to the plain overload and then sets the quality. Its
 * parameterless constructor is public, so code can create an item without a view frame.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    [DataContract]
    public class HotspotLayoutItemDto : LayoutItemDto
    {
        public HotspotLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned) : base(id, version, viewFrameId, parentId, viewIsOwned)
        {
        }

        public HotspotLayoutItemDto(ViewFrameDto viewFrame) : base(viewFrame)
        {
        }

        public HotspotLayoutItemDto(int viewFrameId) : base(viewFrameId)
        {
        }

        /// <summary>
        /// The chained constructor sets id, version, frame, parent and ownership before
        /// ForcedQuality is assigned.
        /// </summary>
        public HotspotLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(id, version, viewFrameId, parentId, viewIsOwned)
        {
            ForcedQuality = forcedQuality;
        }

        public HotspotLayoutItemDto(ViewFrameDto viewFrame, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(viewFrame)
        {
            ForcedQuality = forcedQuality;
        }

        public HotspotLayoutItemDto(int viewFrameId, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(viewFrameId)
        {
            ForcedQuality = forcedQuality;
        }

        public HotspotLayoutItemDto()
        {
        }

        /// <summary>
        /// Rebuilds the item through the five-argument constructor from Id, Version, ViewFrameId,
        /// ParentId and ViewIsOwned.
        /// </summary>
        public override object Clone()
        {
            return new HotspotLayoutItemDto(base.Id, base.Version, base.ViewFrameId, base.ParentId, base.ViewIsOwned);
        }
    }
}
