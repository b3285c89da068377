/*
 * A layout item that also records a LayoutIndex. Each of the three base constructor shapes has a
 * matching overload that adds the index. A second set of overloads chains to those and then sets
 * ForcedQuality. Clone builds a new item through the six-argument constructor.
 */
namespace WindowsClientApi.Video.LiveViewLayout
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GroupLayoutItemDto : LayoutItemDto
    {
        public GroupLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int layoutIndex)
            : base(id, version, viewFrameId, parentId, viewIsOwned)
        {
            LayoutIndex = layoutIndex;
        }

        public GroupLayoutItemDto(ViewFrameDto viewFrame, int layoutIndex) : base(viewFrame)
        {
            LayoutIndex = layoutIndex;
        }

        public GroupLayoutItemDto(int viewFrameId, int layoutIndex) : base(viewFrameId)
        {
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// No base arguments are passed, so the item starts with only its LayoutIndex.
        /// </summary>
        public GroupLayoutItemDto(int layoutIndex)
        {
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// Runs the six-argument constructor first, so the base values and LayoutIndex are already
        /// in place when ForcedQuality is assigned.
        /// </summary>
        public GroupLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(id, version, viewFrameId, parentId, viewIsOwned, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        public GroupLayoutItemDto(ViewFrameDto viewFrame, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(viewFrame, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        public GroupLayoutItemDto(int viewFrameId, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(viewFrameId, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        private GroupLayoutItemDto()
        {
        }

        /// <summary>
        /// Rebuilds the item through the first constructor from Id, Version, ViewFrameId, ParentId,
        /// ViewIsOwned and LayoutIndex, giving a separate object that holds those values.
        /// </summary>
        public override object Clone()
        {
            return new GroupLayoutItemDto(Id, Version, ViewFrameId, ParentId, ViewIsOwned, LayoutIndex);
        }
    }
}
