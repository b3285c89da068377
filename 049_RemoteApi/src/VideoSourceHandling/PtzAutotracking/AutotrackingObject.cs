namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System.Runtime.Serialization;

    /// <summary>
    /// An object the camera's autotracking sees: its box as fractions (0..1) of the video's width and height.
    /// </summary>
    [DataContract]
    public class AutotrackingObject
    {
        /// <summary>
        /// The camera's id of the object (the target set on the camera is this id; -1 stops tracking).
        /// </summary>
        [DataMember]
        public int Id { get; set; }

        /// <summary>
        /// Whether the camera is tracking this object.
        /// </summary>
        [DataMember]
        public bool Tracking { get; set; }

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
