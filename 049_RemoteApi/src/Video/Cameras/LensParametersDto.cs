/*
 * Holds a lens model as five doubles: radial distortion coefficients along X, Y and Z and the X
 * and Y of the optical centre. The constructor sets all five once, behind private setters. It does
 * not derive from Dto, so it carries no server id of its own.
 */
using System.Runtime.Serialization;
using WindowsClientApi.Common;

namespace WindowsClientApi.Video.Cameras
{
    [DataContract]
    public class LensParametersDto
    {
        public LensParametersDto(double radialDistortionX, double radialDistortionY, double radialDistortionZ,
                                 double opticalCenterX, double opticalCenterY)
        {
            RadialDistortionX = radialDistortionX;
            RadialDistortionY = radialDistortionY;
            RadialDistortionZ = radialDistortionZ;
            OpticalCenterX = opticalCenterX;
            OpticalCenterY = opticalCenterY;
        }

        [DataMember]
        public double RadialDistortionX { get; private set; }

        [DataMember]
        public double RadialDistortionY { get; private set; }

        [DataMember]
        public double RadialDistortionZ { get; private set; }

        [DataMember]
        public double OpticalCenterX { get; private set; }

        [DataMember]
        public double OpticalCenterY { get; private set; }
    }
}
