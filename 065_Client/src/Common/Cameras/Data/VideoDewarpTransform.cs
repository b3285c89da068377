/*
 * Describes a dewarp transform over a time range, with a tilt orientation, three radial distortion
 * coefficients and an optical center. The constructor taking a DTO copies every field across,
 * including the start and end times inherited from VideoTransform. The parameterless constructor
 * leaves all values at their defaults, to be set through the public setters.
 */
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using TiltOrientationType = WindowsClientApi.Video.Cameras.TiltOrientationType;

namespace Client.Common.Cameras.Data
{
    public class VideoDewarpTransform : VideoTransform
    {
        public VideoDewarpTransform()
        {
        }

        /// <summary>
        /// A null DTO throws NullReferenceException on its first member access.
        /// </summary>
        public VideoDewarpTransform(VideoDewarpTransformDto videoDewarpTransformDto)
        {
            EndTime = videoDewarpTransformDto.EndTime;
            StartTime = videoDewarpTransformDto.StartTime;

            TiltOrientationType = videoDewarpTransformDto.TiltOrientationType;

            RadialDistortionX = videoDewarpTransformDto.RadialDistortionX;
            RadialDistortionY = videoDewarpTransformDto.RadialDistortionY;
            RadialDistortionZ = videoDewarpTransformDto.RadialDistortionZ;

            OpticalCenterX = videoDewarpTransformDto.OpticalCenterX;
            OpticalCenterY = videoDewarpTransformDto.OpticalCenterY;
        }

        public TiltOrientationType TiltOrientationType { get; set; }

        public double RadialDistortionX { get; set; }

        public double RadialDistortionY { get; set; }

        public double RadialDistortionZ { get; set; }

        public double OpticalCenterX { get; set; }

        public double OpticalCenterY { get; set; }
    }
}
