namespace WindowsClientApi.Video.LicensePlate
{
    using System;
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    /// <summary>
    /// One license plate read by a device: the plate, its country, when (UTC) and by which source.
    /// </summary>
    [DataContract]
    public class LicensePlateDto : Dto
    {
        [DataMember]
        public string LicensePlate { get; set; }

        [DataMember]
        public string Country { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string Source { get; set; }
    }
}
