/*
 * Dewarp settings for one camera, pairing a lens parameter set with a tilt orientation value;
 * neither is checked.
 */
namespace ExternalApi.AcsApi.Video.Cameras.Dtos
{
    public class DewarpCapabilityDto
    {
        public DewarpCapabilityDto(LensParametersDto lensParameters, TiltOrientationDto tiltOrientation)
        {
            LensParameters = lensParameters;
            TiltOrientation = tiltOrientation;
        }

        public LensParametersDto LensParameters { get; }
        public TiltOrientationDto TiltOrientation { get; }
    }
}
