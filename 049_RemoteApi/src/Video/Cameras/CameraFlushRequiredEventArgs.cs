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
    }
}
