/*
 * Returns a transformation matrix as one string, set once by the constructor; the format is not
 * parsed here.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class VideoTransformationMatrixResultDto
    {
        public VideoTransformationMatrixResultDto(string matrix)
        {
            Matrix = matrix;
        }

        [DataMember]
        public string Matrix { get; private set; }
    }
}
