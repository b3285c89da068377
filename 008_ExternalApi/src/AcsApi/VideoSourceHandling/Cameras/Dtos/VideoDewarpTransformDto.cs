/*
 * Mutable dewarp settings: tilt orientation, three radial distortion coefficients and the optical
 * centre coordinates. Any double that is never set stays 0.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class VideoDewarpTransformDto
    {
        public TiltOrientationDto TiltOrientation { get; set; }
        public double RadialDistortionX { get; set; }
        public double RadialDistortionY { get; set; }
        public double RadialDistortionZ { get; set; }
        public double OpticalCenterX { get; set; }
        public double OpticalCenterY { get; set; }
    }
}
