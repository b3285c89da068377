namespace WindowsClientApi.Video.RecordingSnapshot
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class SnapshotMediaFrameDto : Dto
    {
        [DataMember]
        public int CameraId { get; set; }

        /// <summary>
        /// This resolves to the recording snapshot MediaFrameDto in this namespace, not the live
        /// type of the same name. No order or non-empty rule is checked here.
        /// </summary>
        [DataMember]
        public IList<MediaFrameDto> MediaFrames { get; set; }

        /// <summary>
        /// Note: reference type is not supported as parameter type in recently version of System.Runtime.Serialization.
        /// That's why mscorlib is referenced in as a ref in Media.RemoteApi.Contracts  
        /// and privately in Media.RemoteApi.IntegrationTest.
        /// Any time <see cref="IReadOnlyList{Byte}"/> is used as parameter on remote app should app config be
        /// changed too.  
        /// </summary>
        [DataMember]
        public IReadOnlyList<byte> MediaTypeData { get; set; }
    }
}
