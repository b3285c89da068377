namespace WindowsClientApi.Video.RecordingSnapshot
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    
    /// <summary>
    /// There is no constructor and every member has a public setter, so any of them may arrive
    /// unset: CameraId 0, MediaTypeData null, SequenceId 0.
    /// </summary>
    [DataContract]
    public class DecoderInitInfoDto : Dto
    {
        [DataMember]
        public int CameraId { get; set; }

        /// <summary>
        /// Note: reference type is not supported as parameter type in recently version of System.Runtime.Serialization. 
        /// That's why mscorlib is referenced in as a ref in Media.RemoteApi.Contracts
        /// and privately in Media.RemoteApi.IntegrationTest.
        /// Any time <see cref="IReadOnlyList{Byte}"/> is used as parameter on remote app should app config be
        /// changed too.  
        /// </summary>
        [DataMember]
        public IReadOnlyList<byte> MediaTypeData { get; set; }

        [DataMember]
        public int SequenceId { get; set; }
    }
}
