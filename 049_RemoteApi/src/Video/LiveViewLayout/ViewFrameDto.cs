using System.Diagnostics;
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [KnownType(typeof (SingleViewFrameDto))]
    [KnownType(typeof (ContainerViewFrameDto))]
    [DebuggerDisplay("[{Name}, {Id}]")]
    [DataContract]
    public abstract class ViewFrameDto : DBDto
    {
        #region Member Variables

        [DataMember]
        private string name;
        
        [DataMember]
        private bool isPrivate;

        [DataMember]
        private int viewIndex;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        protected ViewFrameDto(int? id, int? version, string name) : base(id, version)
        {
            this.name = name;            
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        protected ViewFrameDto(string name) : base(null, null)
        {
            this.name = name;
        }

        /// <summary>
        /// 
        /// </summary>
        protected ViewFrameDto()
        {}

        #endregion

        #region Properties

        /// <summary>
        /// Whether the current user may see the frame.
        /// </summary>
        [DataMember]
        public bool HasAccess { get; set; }

        /// <summary>
        /// Whether the current user may change the frame.
        /// </summary>
        [DataMember]
        public bool HasEditAccess { get; set; }

        /// <summary>
        /// Name of the view
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// index, used to sort the list when it is downloaded from server
        /// </summary>
        public int ViewIndex
        {
            get
            {
                return viewIndex;
            }
            set
            {
                viewIndex = value;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool IsPrivate
        {
            get { return isPrivate; }
            set { isPrivate = value; }
        }
        #endregion

        #region Public Methods

        public override bool Equals(object obj)
        {
            ViewFrameDto viewFrameDto = obj as ViewFrameDto;

            if (viewFrameDto == null)
            {
                return false;
            }

            if (!Id.HasValue || !viewFrameDto.Id.HasValue)
            {
                return ReferenceEquals(this, viewFrameDto);
            }

            return (Id.Equals(viewFrameDto.Id));
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #endregion
    }
}
