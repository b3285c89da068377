using System.Runtime.Serialization;

namespace WindowsClientApi.Video.LiveViewLayout
{
    /// <summary>
    /// 
    /// </summary>
    [KnownType(typeof (CameraViewFrameDto))]
    [KnownType(typeof (WebpageViewFrameDto))]
    [DataContract]
    public abstract class SingleViewFrameDto : ViewFrameDto
    {
        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="name"></param>
        protected SingleViewFrameDto(int? id, int? version, string name) : base(id, version, name)
        {}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        protected SingleViewFrameDto(string name) : base(name)
        {}

        /// <summary>
        /// 
        /// </summary>
        protected SingleViewFrameDto()
        {}
        #endregion
    }
}
