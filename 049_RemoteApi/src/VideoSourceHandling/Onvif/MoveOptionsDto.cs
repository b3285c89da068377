namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    using System.Runtime.Serialization;

    /// <summary>
    /// The answer of a camera asked for its focus moves.
    /// </summary>
    [DataContract]
    public class MoveOptionsDto
    {
        [DataMember]
        public MoveOptions20Dto MoveOptions20 { get; set; }
    }
}
