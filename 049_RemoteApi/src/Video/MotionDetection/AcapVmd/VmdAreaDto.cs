/*
 * An area given by its list of points; the list is stored as passed, not copied.
 */
namespace WindowsClientApi.Video.MotionDetection.AcapVmd
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [DataContract]
    public class VmdAreaDto
    {
        public VmdAreaDto(IList<PointDto> points)
        {
            this.Points = points;
        }

        [DataMember]
        public IList<PointDto> Points { get; set; }
    }
}
