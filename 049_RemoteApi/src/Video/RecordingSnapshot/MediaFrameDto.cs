namespace WindowsClientApi.Video.RecordingSnapshot
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;
    
    
    /// <summary>
    /// Content of one media frame
    /// </summary>
    [DataContract]
    public class MediaFrameDto : Dto
    {
        /// <summary>
        /// This has the same members as the live snapshot MediaFrameDto but is a separate type, so
        /// a change to one does not carry over to the other.
        /// </summary>
        [DataMember]
        public int MajorFormat { get; set; }

        [DataMember]
        public bool IsSyncPoint { get; set; }

        [DataMember]
        public bool PreRoll { get; set; }

        /// <summary>
        /// UTC time 
        /// </summary>
        [DataMember]
        public DateTime DateTime { get; set; }

        /// <summary>
        /// The frame's start time (the same UTC time as DateTime; not sent).
        /// </summary>
        public DateTime StartTime => DateTime;

        [DataMember]
        public byte[] Data { get; set; }
    }
}
