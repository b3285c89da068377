/*
 * A container frame whose layout items sit on a grid of totalWidth by totalHeight. Both sizes are
 * serialized from the private fields and exposed through plain read-write properties.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    ///     Grid View Frame Dto
    /// </summary>
    [DataContract]
    public class GridViewFrameDto : ContainerViewFrameDto
    {
        #region Member Variables

        /// <summary>
        /// Stored as given; no code here checks the sizes against the Column, Row, Width and Height
        /// of the items in LayoutItems.
        /// </summary>
        [DataMember]
        private int totalWidth;

        [DataMember]
        private int totalHeight;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        /// <param name="totalWidth"></param>
        /// <param name="totalHeight"></param>
        public GridViewFrameDto(int? id, int? version, string name, int totalWidth, int totalHeight)
            : base(id, version, name)
        {
            // This form is for a frame with a known id and version. The name-only form below
            // leaves both null through the base constructors.
            this.totalWidth = totalWidth;
            this.totalHeight = totalHeight;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="totalWidth"></param>
        /// <param name="totalHeight"></param>
        public GridViewFrameDto(string name, int totalWidth, int totalHeight)
            : base(name)
        {
            this.totalWidth = totalWidth;
            this.totalHeight = totalHeight;
        }

        /// <summary>
        /// 
        /// </summary>
        private GridViewFrameDto()
        {}

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public int TotalWidth
        {
            get { return totalWidth; }
            set { totalWidth = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public int TotalHeight
        {
            get { return totalHeight; }
            set { totalHeight = value; }
        }

        #endregion
    }
}
