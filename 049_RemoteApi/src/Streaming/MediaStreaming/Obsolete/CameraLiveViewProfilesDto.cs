using System;
using System.Runtime.Serialization;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Cameras;

namespace WindowsClientApi.Streaming.MediaStreaming.Obsolete
{
    /// <summary>
    /// Holds information about live view profile for a specific camera
    /// </summary>
    [DataContract]
    public class CameraLiveViewProfilesDto : Dto
    {
        /// <summary>
        /// Serialized under the property name CameraConfig, while the other members use their field
        /// names.
        /// </summary>
        [DataMember]
        public CameraConfigDto CameraConfig { get; private set; }
        [DataMember]
        private int cameraId;
        [DataMember]
        private MediaProfileDtoObsolete defaultMediaStreamProfile;
        /// <summary>
        /// The split ranges exist only in the member names. Renaming a field also changes its
        /// serialized name.
        /// </summary>
        [DataMember]
        private MediaProfileDtoObsolete overrideProfile2To6Split;
        [DataMember]
        private MediaProfileDtoObsolete overrideProfile7To10Split;
        [DataMember]
        private MediaProfileDtoObsolete overrideProfile11To16Split;
        [DataMember]
        private MediaProfileDtoObsolete overrideProfile17To25Split;

        /// <summary>
        /// Creates a new instance of the CameraLiveViewProfilesDto class.
        /// </summary>
        public CameraLiveViewProfilesDto( CameraConfigDto cameraConfig, int cameraId, MediaProfileDtoObsolete defaultMediaStreamProfile, MediaProfileDtoObsolete overrideProfile2To6Split, MediaProfileDtoObsolete overrideProfile7To10Split, MediaProfileDtoObsolete overrideProfile11To16Split, MediaProfileDtoObsolete overrideProfile17To25Split)
        {
            // References are stored as passed, and any profile may be null. Nothing checks that
            // cameraId, cameraConfig and the profiles refer to the same camera.
            CameraConfig = cameraConfig;
            this.cameraId = cameraId;
            this.defaultMediaStreamProfile = defaultMediaStreamProfile;
            this.overrideProfile2To6Split = overrideProfile2To6Split;
            this.overrideProfile7To10Split = overrideProfile7To10Split;
            this.overrideProfile11To16Split = overrideProfile11To16Split;
            this.overrideProfile17To25Split = overrideProfile17To25Split;
        }

        /// <summary>
        /// The camera id.
        /// </summary>
        public int CameraId
        {
            // All getters are read-only, so the values change only through the constructor or
            // deserialization.
            get { return cameraId; }
        }

        /// <summary>
        /// The default profile.
        /// </summary>
        public MediaProfileDtoObsolete DefaultMediaStreamProfile
        {
            get { return defaultMediaStreamProfile; }
        }

        /// <summary>
        /// The profile to override with when splitting into 2x2, 2x3, 2x4, 2x5 and 2x6 view.
        /// </summary>
        public MediaProfileDtoObsolete OverrideProfile2To6Split
        {
            get { return overrideProfile2To6Split; }
        }

        /// <summary>
        /// The profile to override with when splitting into 3x3 and 3x4 view.
        /// </summary>
        public MediaProfileDtoObsolete OverrideProfile7To10Split
        {
            get { return overrideProfile7To10Split; }
        }

        /// <summary>
        /// The profile to override with when splitting into 4x4 and 4x5 view.
        /// </summary>
        public MediaProfileDtoObsolete OverrideProfile11To16Split
        {
            get { return overrideProfile11To16Split; }
        }

        /// <summary>
        /// The profile to override with when splitting into 5x5 view.
        /// </summary>
        public MediaProfileDtoObsolete OverrideProfile17To25Split
        {
            get { return overrideProfile17To25Split; }
        }
    }
}
