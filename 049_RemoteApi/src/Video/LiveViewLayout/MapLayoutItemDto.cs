/*
 * A layout item placed on a map at an (x, y) point rather than a grid cell. It has the same
 * constructor forms as the grid item: database data, owned frame, referenced frame id, no frame,
 * and ForcedQuality overloads of the first three. The position is serialized from posX and posY.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// Map LayoutItemDto
    /// </summary>
	[DataContract]
    public class MapLayoutItemDto : LayoutItemDto
    {
        #region Member Variables

		/// <summary>
		/// No unit or range is enforced; any double is stored as given.
		/// </summary>
		[DataMember]
        private double posX;

		[DataMember]
        private double posY;

        #endregion

		#region Constructors

        public MapLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, double x, double y, int layoutIndex) : 
            base(id, version, viewFrameId, parentId, viewIsOwned)
        {
            posX = x;
            posY = y;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrame"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="layoutIndex"></param>
        public MapLayoutItemDto(ViewFrameDto viewFrame, double x, double y, int layoutIndex) : base(viewFrame)
        {
            // Setting PosX through the property and posY through the field has the same effect,
            // because the property setter only assigns the field.
            PosX = x;
            posY = y;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="viewFrameId"></param>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="layoutIndex"></param>
        public MapLayoutItemDto(int viewFrameId, double x, double y, int layoutIndex) : base(viewFrameId)
        {
            PosX = x;
            posY = y;
            LayoutIndex = layoutIndex;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="layoutIndex"></param>
        public MapLayoutItemDto(double x, double y, int layoutIndex)
        {
            // With no base call, the parameterless base constructor runs, so the item has no frame
            // and ViewIsOwned is false.
            PosX = x;
            posY = y;
            LayoutIndex = layoutIndex;
        }

        /// <summary>
        /// 
        /// </summary>
        public MapLayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned, double x, double y, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) :
            this(id, version, viewFrameId, parentId, viewIsOwned, x, y, layoutIndex)
        {
            // Set after the chain; the overloads without this argument keep ForcedQuality at the
            // enum's default.
            ForcedQuality = forcedQuality;
        }

        public MapLayoutItemDto(ViewFrameDto viewFrame, double x, double y, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(viewFrame, x, y, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        public MapLayoutItemDto(int viewFrameId, double x, double y, int layoutIndex, WindowsClientApi.Streaming.MediaStreaming.QualityLevel forcedQuality) : this(viewFrameId, x, y, layoutIndex)
        {
            ForcedQuality = forcedQuality;
        }

        private MapLayoutItemDto()
        {}

        #endregion
        
        #region Properties

		public double PosX
		{
			get { return posX; }
			set { posX = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public double PosY
		{
			get { return posY; }
			set { posY = value; }
		}


        #endregion

        #region Public Methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            // Clones through the eight-argument constructor from Id, Version, ViewFrameId,
            // ParentId, ViewIsOwned, the position and LayoutIndex; the copy equals the original
            // when both have an Id.
            return new MapLayoutItemDto(Id, Version, ViewFrameId, ParentId, ViewIsOwned, PosX, PosY, LayoutIndex);
        }        
        #endregion
    }
}
