using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class CameraFlushRequiredEventArgs : ServerEventArgs
    {
        public CameraFlushRequiredEventArgs()
        { }

        /// <summary>
        /// The cameras whose data changed (null or empty with no removals: all cameras of the server).
        /// </summary>
        [DataMember]
        public System.Collections.Generic.IReadOnlyList<int> ChangedCameraIds { get; set; }

        [DataMember]
        public System.Collections.Generic.IReadOnlyList<int> RemovedCameraIds { get; set; }
    }
}
