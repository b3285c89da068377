/*
 * One media frame of a live snapshot: format number, sync-point and pre-roll flags, timestamp and
 * payload bytes. With no constructor, every property starts at its default and is set afterwards.
 */
namespace WindowsClientApi.Video.LiveSnapshot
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
        [DataMember]
        public int MajorFormat { get; set; }

        [DataMember]
        public bool IsSyncPoint { get; set; }

        [DataMember]
        public bool PreRoll { get; set; }

        [DataMember]
        public DateTime DateTime { get; set; }

        [DataMember]
        public byte[] Data { get; set; }
    }
}
