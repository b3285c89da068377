namespace WindowsClientApi.Video.Recording
{
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Where a redaction box is, and how large, at one point in time.
    /// </summary>
    [DataContract]
    public class KeyFrameDto
    {
        public KeyFrameDto(DateTime timeStamp, double positionX, double positionY, double sizeX, double sizeY)
        {
            this.TimeStamp = timeStamp;
            this.PositionX = positionX;
            this.PositionY = positionY;
            this.SizeX = sizeX;
            this.SizeY = sizeY;
        }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public double PositionX { get; set; }

        [DataMember]
        public double PositionY { get; set; }

        [DataMember]
        public double SizeX { get; set; }

        [DataMember]
        public double SizeY { get; set; }
    }
}
