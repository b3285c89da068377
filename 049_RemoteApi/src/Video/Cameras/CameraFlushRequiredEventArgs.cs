using System.Runtime.Serialization;
using RemoteApi.Common;

namespace RemoteApi.Video.Cameras
{
    /// <summary>
    /// 
    /// </summary>
    [DataContract]
    public class CameraFlushRequiredEventArgs : ServerEventArgs
    {
        public CameraFlushRequiredEventArgs()
        { }
    }
}
