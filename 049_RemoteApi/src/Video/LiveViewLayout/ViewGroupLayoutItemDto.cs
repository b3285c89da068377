/*
 * Defines the layout item used in view groups and a comparer that orders such items by
 * LayoutIndex, which FolderViewFrameDto uses for sorting. The item adds no data beyond
 * LayoutItemDto. Its constructors cover the base's four forms, with ForcedQuality overloads for
 * the database and owned-frame forms.
 */
using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    public class ViewGroupLayoutItemDtoComparer : System.Collections.Generic.IComparer<ViewGroupLayoutItemDto>
    {
        public int Compare(ViewGroupLayoutItemDto x, ViewGroupLayoutItemDto y)
        {
            // Nulls are rejected rather than ordered, so a list passed to Sort must hold no null
            // entries.
            if (x == null)
                throw new ArgumentNullException("x");
            if (y == null)
                throw new ArgumentNullException("y");

            // The result's sign says which index is lower: indexes 3 and 5 give -2, so x sorts
            // first; equal indexes give 0.
            return x.LayoutIndex - y.LayoutIndex;
        }
    }
    
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class ViewGroupLayoutItemDto : LayoutItemDto
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="viewFrameId"></param>
        /// <param name="parentId"></param>
        /// <param name="viewIsOwned"></param>
        /// <param name="layoutIndex"></param>
        public ViewGroupLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int layoutIndex)
            : base(id, version, viewFrameId, parentId, viewIsOwned)
        {
            // Set through the base property, because the base constructor does not take a layout
            // index.
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrame"></param>
        /// <param name="layoutIndex"></param>
        public ViewGroupLayoutItemDto(ViewFrameDto viewFrame, int layoutIndex)
            : base(viewFrame)
        {
            LayoutIndex = layoutIndex;            
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrameId"></param>
        /// <param name="layoutIndex"></param>
        public ViewGroupLayoutItemDto(int viewFrameId, int layoutIndex)
            : base(viewFrameId)
        {
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="layoutIndex"></param>
        public ViewGroupLayoutItemDto(int layoutIndex)
        {
            // The parameterless base constructor runs, so the item has no frame and ViewIsOwned is
            // false.
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        public ViewGroupLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(id, version, viewFrameId, parentId, viewIsOwned, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        public ViewGroupLayoutItemDto(ViewFrameDto viewFrame, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(viewFrame, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        private ViewGroupLayoutItemDto()
        {}

        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Rebuilds the item through the six-argument constructor from Id, Version,
            // ViewFrameId, ParentId, ViewIsOwned and LayoutIndex.
            return new ViewGroupLayoutItemDto(Id, Version, ViewFrameId, ParentId, ViewIsOwned, LayoutIndex);
        }
        #endregion
    }
}
