using System.Runtime.Serialization;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The outcome of updating the recording storages of cameras.
    /// </summary>
    [DataContract]
    public class UpdateCameraRecordingStorageResultDto
    {
        public UpdateCameraRecordingStorageResultDto(AddCameraResultDto addCameraResultDto)
        {
            AddCameraResultDto = addCameraResultDto;
        }

        [DataMember] public AddCameraResultDto AddCameraResultDto { get; private set; }
    }
}
