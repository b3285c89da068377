#region Import Directives
using System.Runtime.Serialization;
using WindowsClientApi.DeviceHandling.DeviceCredentials;
#endregion

namespace WindowsClientApi.DeviceHandling.DeviceDiscovery
{
    /// <summary>
    /// A data transfer object class for discovery for a single camera.
    /// </summary>
    [DataContract]
    public class VerifiedCameraDto
    {
        /// <summary>
        /// the constructor of <see cref="VerifiedCameraDto"/>
        /// </summary>
        /// <param name="verifiedDevice">Information for the device.</param>
        /// <param name="videoSource">The index of the video source.</param>
        /// <param name="viewAreaName">Name of the view area.</param>
        /// <param name="isAddedToDatabase">True if the camera has been added.</param>
        public VerifiedCameraDto(VerifiedDeviceDto verifiedDevice, int videoSource, string viewAreaName, bool isAddedToDatabase)
        {
            // This class does not derive from Dto, so it carries no ServerId of its own. The
            // device object is stored by reference.
            VerifiedDevice = verifiedDevice;
            // Stored as given. No check is made that the index exists on the device.
            VideoSource = videoSource;
            ViewAreaName = viewAreaName;
            // Records whether the camera was added, as reported by the creator. Nothing here
            // updates it later.
            IsAddedToDatabase = isAddedToDatabase;
        }

        /// <summary>
        /// <see cref="VerifiedCameraDto"/>. Information for the device.
        /// </summary>
        [DataMember]
        public VerifiedDeviceDto VerifiedDevice { get; private set; }
        /// <summary>
        /// The assigned name for the view area.
        /// </summary>
        [DataMember]
        public string ViewAreaName { get; private set; }
        /// <summary>
        /// The index of the video source.
        /// </summary>
        [DataMember]
        public int VideoSource { get; private set; } 
        /// <summary>
        /// True if the camera has been added.
        /// </summary>
        [DataMember]
        public bool IsAddedToDatabase { get; private set; } 
    }
}
