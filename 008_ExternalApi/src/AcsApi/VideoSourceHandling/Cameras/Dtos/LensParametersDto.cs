/*
 * Holds five lens values: three radial distortion coefficients and the optical centre's X and Y,
 * none of which can change after construction. VideoDewarpTransformDto carries the same five
 * values as settable properties, alongside a tilt orientation.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
{
    public class LensParametersDto
    {
        public LensParametersDto(double radialDistortionX, double radialDistortionY, double radialDistortionZ, double opticalCenterX, double opticalCenterY)
        {
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
        }

        public double RadialDistortionX { get; }
        public double RadialDistortionY { get; }
        public double RadialDistortionZ { get; }
        public double OpticalCenterX { get; }
        public double OpticalCenterY { get; }
    }
}
