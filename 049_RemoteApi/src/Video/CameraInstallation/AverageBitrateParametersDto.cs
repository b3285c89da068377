using System.Runtime.Serialization;

namespace WindowsClientApi.Video.CameraInstallation
{
    /// <summary>
    /// Average bitrate settings for the continuous recording of a camera being installed.
    /// </summary>
    [DataContract]
    public class AverageBitrateParametersDto
    {
        public AverageBitrateParametersDto(bool isEnabled, int maxStorageSpace)
        {
            IsEnabled = isEnabled;
            MaxStorageSpace = maxStorageSpace;
        }

        [DataMember]
        public bool IsEnabled { get; private set; }

        [DataMember]
        public int MaxStorageSpace { get; private set; }
    }
}
