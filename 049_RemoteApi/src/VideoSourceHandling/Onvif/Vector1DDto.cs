namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    using System.Runtime.Serialization;

    /// <summary>
    /// An ONVIF one-dimensional value (zoom speed) in the space of the given URI.
    /// </summary>
    [DataContract]
    public class Vector1DDto
    {
        [DataMember]
        public float X { get; set; }

        [DataMember]
        public string Space { get; set; }
    }
}
