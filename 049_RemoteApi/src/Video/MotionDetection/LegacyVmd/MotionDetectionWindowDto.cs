/*
 * One legacy motion detection window: name, include or exclude flag, object size, history,
 * sensitivity, a rectangle and an optional group number.
 */
namespace WindowsClientApi.Video.MotionDetection.LegacyVmd
{
    using System.Runtime.Serialization;

    using WindowsClientApi.Common;

    [DataContract]
    public class MotionDetectionWindowDto : Dto
    {
        /// <summary>
        /// Leaves every property at its default, numbers zero and Name and Group null, for filling
        /// through the setters.
        /// </summary>
        public MotionDetectionWindowDto()
        {
        }

        /// <summary>
        /// The rectangle arguments run x, y, height, width, with height before width; all are
        /// doubles, so a swapped pair compiles without complaint.
        /// </summary>
        public MotionDetectionWindowDto(
            string name, 
            bool isExclude, 
            int objectSize, 
            int history, 
            int sensitivity, 
            double x, 
            double y, 
            double height, 
            double width, 
            int? group)
        {
            this.Name = name;
            this.IsExclude = isExclude;
            this.ObjectSize = objectSize;
            this.History = history;
            this.Sensitivity = sensitivity;
            this.X = x;
            this.Y = y;
            this.Height = height;
            this.Width = width;
            this.Group = group;
        }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool IsExclude { get; set; }

        [DataMember]
        public int ObjectSize { get; set; }

        [DataMember]
        public int History { get; set; }

        [DataMember]
        public int Sensitivity { get; set; }

        [DataMember]
        public double X { get; set; }

        [DataMember]
        public double Y { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public int? Group { get; set; }
    }
}
