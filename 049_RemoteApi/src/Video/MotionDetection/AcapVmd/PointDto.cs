/*
 * A point with X and Y coordinates. The DataMember attributes sit on the private fields x and y,
 * so the serialized member names are the lower-case field names, not the property names.
 */
namespace WindowsClientApi.Video.MotionDetection.AcapVmd
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class PointDto : Dto
    {
        [DataMember]
        private double x;

        [DataMember]
        private double y;

        public PointDto(double x, double y)
        {
            this.x = x;
            this.y = y;
        }

        public double X
        {
            get => this.x;

            set => this.x = value;
        }

        public double Y
        {
            get => this.y;

            set => this.y = value;
        }
    }
}
