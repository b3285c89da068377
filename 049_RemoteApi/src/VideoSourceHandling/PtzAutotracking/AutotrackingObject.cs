namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System.Runtime.Serialization;

    /// <summary>
    /// An object the camera's autotracking sees: its box as fractions (0..1) of the video's width and height.
    /// </summary>
    [DataContract]
    public class AutotrackingObject
    {
        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }
    }
}
