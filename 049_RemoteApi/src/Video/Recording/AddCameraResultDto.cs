using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Recording
{
    /// <summary>
    /// The outcome of placing a camera's recordings on a storage (UpdateCameraRecordingStorageResultDto).
    /// The classes of the same name in Video.CameraInstallation and Video.Cameras describe an added camera.
    /// </summary>
    [DataContract]
    public enum AddCameraResultDto
    {
        [EnumMember] None,
        [EnumMember] Success,
        [EnumMember] Error,
        [EnumMember] StorageMaxCapacityReached,
        [EnumMember] StorageLimitationExceeded,
        [EnumMember] MaximumVideoSourcesReached
    }
}
