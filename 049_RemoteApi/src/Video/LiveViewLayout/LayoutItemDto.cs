using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// LayoutItemDto
    /// </summary>
    [KnownType(typeof (GridLayoutItemDto))]
    [KnownType(typeof (ViewGroupLayoutItemDto))]
    [KnownType(typeof (SalvoLayoutItemDto))]
    [KnownType(typeof (HotspotLayoutItemDto))]
    [KnownType(typeof (MapLayoutItemDto))]
    [KnownType(typeof (GroupLayoutItemDto))]
    [DataContract]
    public abstract class LayoutItemDto : DBDto, ICloneable
    {
        #region Member Variables

        [DataMember]
        private readonly int? viewFrameId;

        [DataMember]
        private readonly ViewFrameDto viewFrame;

        [DataMember]
        private int parentId;

        [DataMember]
        private bool viewIsOwned;

        [DataMember]
        private int layoutIndex;

        #endregion

        #region Constructors

        protected LayoutItemDto(int? id, int? version, int? viewFrameId, int parentId, bool viewIsOwned)
            : base(id, version)
        {
            this.viewFrameId = viewFrameId;
            this.parentId = parentId;
            this.viewIsOwned = viewIsOwned;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewFrame">the view which we are adding to container</param>
        protected LayoutItemDto(ViewFrameDto viewFrame) : base(null, null)
        {
            viewIsOwned = true;
            this.viewFrame = viewFrame;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="viewFrameId">Id of view which we are adding to container</param>
        protected LayoutItemDto(int viewFrameId) : base(null, null)
        {
            viewIsOwned = false;
            this.viewFrameId = viewFrameId;
        }

        protected LayoutItemDto() : base(null, null)
        {
            viewIsOwned = false;
            viewFrameId = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public int? ViewFrameId
        {
            get { return viewFrameId; }
        }

        /// <summary>
        /// 
        /// </summary>
        public ViewFrameDto ViewFrameRef
        {
            get { return viewFrame; }
        }

        /// <summary>
        /// 
        /// </summary>
        public int ParentId
        {
            get { return parentId; }
            set { parentId = value; }
        }


        /// <summary>
        /// 
        /// </summary>
        public bool ViewIsOwned
        {
            get { return viewIsOwned; }
            set { viewIsOwned = value; }
        }

        /// <summary>
        ///     LayoutIndex of the item, used for ordering and insert
        /// </summary>
        /// <value>
        ///     -2 Indicates that the item will be inserted before specified ViewFrameId
        /// </value>
        public int LayoutIndex
        {
            get { return layoutIndex; }
            set { layoutIndex = value; }
        }

        #endregion


        #region Public Methods

        public abstract object Clone();

        public override bool Equals(object obj)
        {
            LayoutItemDto layoutItemDto = obj as LayoutItemDto;

            if (layoutItemDto == null)
            {
                return false;
            }

            if (!Id.HasValue || !layoutItemDto.Id.HasValue)
            {
                return ReferenceEquals(this, layoutItemDto);
            }

            return (Id.Equals(layoutItemDto.Id));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion

        /// <summary>
        /// Check that this LayoutItemDto is a valid database object or if it has been instantiated in client code only and is therefore invalid unless awarded a valid DB id and version by the server.
        /// </summary>
        /// <returns>Is valid database object</returns>
        /// <summary>
        /// The quality the item's view is forced to (the live view layout's per-item quality).
        /// </summary>
        [DataMember]
        public WindowsClientApi.Streaming.MediaStreaming.QualityLevel ForcedQuality { get; set; }

        public bool IsValidDBObject()
        {
            return !(!Id.HasValue || !Version.HasValue);
        }
    }

}
