using System.Runtime.Serialization;

namespace WindowsClientApi.VideoSourceHandling.Onvif
{
    /// <summary>
    /// An ONVIF two-dimensional vector (pan/tilt).
    /// </summary>
    [DataContract]
    public class Vector2DDto
    {
        public Vector2DDto(float x, float y)
        {
            X = x;
            Y = y;
        }

        [DataMember]
        public float X { get; private set; }

        [DataMember]
        public float Y { get; private set; }
    }
}
