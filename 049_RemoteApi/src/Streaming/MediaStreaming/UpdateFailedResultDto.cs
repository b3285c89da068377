/*
 * Reports a failed update by naming only the camera's id, which is fixed at construction.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.Streaming.MediaStreaming
{
    [DataContract]
    public class UpdateFailedResultDto
    {
        public UpdateFailedResultDto(int cameraId)
        {
            CameraId = cameraId;
        }

        [DataMember]
        public int CameraId { get; private set; }
    }
}
