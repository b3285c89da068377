/*
 * A layout item placed in a grid by column, row, width and height, on top of the LayoutItemDto
 * base data. The constructors follow the base class's four forms: full database data, owning a new
 * frame (ViewIsOwned true), referring to a frame by id (ViewIsOwned false), or no frame. Each of
 * the first three also has an overload that sets ForcedQuality after chaining. Clone rebuilds the
 * item from its current values through the database-data constructor.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class GridLayoutItemDto : LayoutItemDto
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
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="layoutIndex"></param>
        public GridLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int column, int row, int width, int height, int layoutIndex)
            : base(id, version, viewFrameId, parentId, viewIsOwned)
        {
            // LayoutIndex goes through the base-class property, since the base constructor does
            // not take it.
            Column = column;
            Row = row;
            Width = width;
            Height = height;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrame"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="layoutIndex"></param>
        public GridLayoutItemDto(ViewFrameDto viewFrame, int column, int row, int width, int height, int layoutIndex)
            : base(viewFrame)
        {
            // Here the base constructor marks the item as owning viewFrame, with Id, Version and
            // ViewFrameId left null.
            Column = column;
            Row = row;
            Width = width;
            Height = height;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrameId"></param>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="layoutIndex"></param>
        public GridLayoutItemDto(int viewFrameId, int column, int row, int width, int height, int layoutIndex)
            : base(viewFrameId)
        {
            // Here the base constructor stores viewFrameId and sets ViewIsOwned false, so the item
            // points at an existing frame instead of carrying one.
            Column = column;
            Row = row;
            Width = width;
            Height = height;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="column"></param>
        /// <param name="row"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="layoutIndex"></param>
        public GridLayoutItemDto(int column, int row, int width, int height, int layoutIndex)
        {
            // With no base call, the protected parameterless base constructor runs, leaving no
            // frame, no id and ViewIsOwned false.
            Column = column;
            Row = row;
            Width = width;
            Height = height;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        public GridLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, int column, int row, int width, int height, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(id, version, viewFrameId, parentId, viewIsOwned, column, row, width, height, layoutIndex)
        {
            // Set after the chained constructor has filled everything else; the constructors
            // without this argument leave ForcedQuality at the enum's default value.
            ForcedQuality = forcedQuality;
        }

        public GridLayoutItemDto(ViewFrameDto viewFrame, int column, int row, int width, int height, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(viewFrame, column, row, width, height, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        public GridLayoutItemDto(int viewFrameId, int column, int row, int width, int height, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality)
            : this(viewFrameId, column, row, width, height, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        private GridLayoutItemDto()
        { }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public int Column { get; set; }


        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public int Row { get; set; }


        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public int Width { get; set; }


        /// <summary>
        /// 
        /// </summary>
        [DataMember]
        public int Height { get; set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Passes Id, Version, ViewFrameId, ParentId, ViewIsOwned, the four grid values and
            // LayoutIndex to the ten-argument constructor. The new object still equals the
            // original under Equals when both have an Id.
            return new GridLayoutItemDto(Id, Version, ViewFrameId, ParentId, ViewIsOwned, Column, Row, Width, Height, LayoutIndex);
        }
         #endregion
    }
}
