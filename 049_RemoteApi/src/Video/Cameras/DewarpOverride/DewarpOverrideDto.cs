using System;
using System.Runtime.Serialization;

namespace WindowsClientApi.Video.Cameras.DewarpOverride
{
    /// <summary>
    /// The lens parameters and tilt orientation a user sets for a camera, used for dewarping in
    /// place of the camera's own.
    /// </summary>
    [DataContract]
    public class DewarpOverrideDto
    {
        public DewarpOverrideDto(TiltOrientationType tiltOrientation, int cameraId, Guid serverId, double radialDistortionX, double radialDistortionY, double radialDistortionZ, double opticalCenterX, double opticalCenterY)
        {
            TiltOrientation = tiltOrientation;
            CameraId = cameraId;
            ServerId = serverId;
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
        }

        [DataMember] public TiltOrientationType TiltOrientation { get; private set; }
        [DataMember] public int CameraId { get; private set; }
        [DataMember] public Guid ServerId { get; private set; }
        [DataMember] public double RadialDistortionX { get; private set; }
        [DataMember] public double RadialDistortionY { get; private set; }
        [DataMember] public double RadialDistortionZ { get; private set; }
        [DataMember] public double OpticalCenterX { get; private set; }
        [DataMember] public double OpticalCenterY { get; private set; }
    }
}
