/*
 * A container frame for a map: layout items through the base class plus a MapImageDto record for
 * the map's image. Neither public constructor takes the image, so it stays null until MapImage is
 * assigned.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
	/// <summary>
	/// 
	/// </summary>
    [DataContract]
    public class MapViewFrameDto : ContainerViewFrameDto
    {
        #region Member Variables

		[DataMember]
        private MapImageDto mapImage;
     
        #endregion

		#region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        public MapViewFrameDto(int? id, int? version, string name)
            : base(id, version, name)
        {
        
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public MapViewFrameDto(string name)
            : base(name)
        { 
            
        }

        /// <summary>
        /// 
        /// </summary>
        private MapViewFrameDto()
        {}

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public MapImageDto MapImage
        {
			get { return mapImage; }
            set { mapImage = value; }
        }
        #endregion
    }
}
