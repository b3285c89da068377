/*
 * Holds five lens values as doubles: three radial distortion values named X, Y and Z and an
 * optical centre given by X and Y; none is checked.
 */
namespace ExternalApi.AcsApi.Video.Cameras.Dtos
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
