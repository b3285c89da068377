using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// Salvo View Frame Dto
    /// </summary>
    [DataContract]
    public class SalvoViewFrameDto : ContainerViewFrameDto
    {
        #region Member Variables

        [DataMember]
        private int dwellTime;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        /// <param name="dwellTime"></param>    
        public SalvoViewFrameDto(int? id, int? version, string name, int dwellTime) : base(id, version, name)
        {
            this.dwellTime = dwellTime;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="dwellTime"></param>
        public SalvoViewFrameDto(string name, int dwellTime) : base(name)
        {
            this.dwellTime = dwellTime;
        }

        /// <summary>
        /// 
        /// </summary>
        private SalvoViewFrameDto()
        {}

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public int DwellTime
        {
            get { return dwellTime; }
            set { dwellTime = value; }
        }
        #endregion
    }
}
