namespace WindowsClientApi.Video.Bodyworn
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// The metadata a body worn camera recorded for one activation: when and how it was activated, by whom, where,
    /// its category and its audit trail.
    /// </summary>
    [DataContract]
    public class BodywornMetadataInfoDto : Dto
    {
        [DataMember]
        public int Id { get; set; }

        [DataMember]
        public int Version { get; set; }

        [DataMember]
        public int CameraId { get; set; }

        [DataMember]
        public DateTime ActivationTime { get; set; }

        [DataMember]
        public string ActivationType { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public string CoordinatesOn { get; set; }

        [DataMember]
        public string CoordinatesOff { get; set; }

        [DataMember]
        public string Category { get; set; }

        [DataMember]
        public string AuditTrail { get; set; }
    }
}
