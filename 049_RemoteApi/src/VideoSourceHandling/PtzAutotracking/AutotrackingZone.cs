namespace WindowsClientApi.VideoSourceHandling.PtzAutotracking
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// A zone of the camera's autotracking: its polygon as x, y pairs of fractions (0..1) of the
    /// video's width and height.
    /// </summary>
    [DataContract]
    public class AutotrackingZone
    {
        [DataMember]
        public IList<double> Polygon { get; set; }
    }
}
