/*
 * Pairs the lens parameters with the tilt orientation for dewarping, both stored unchanged and
 * read-only after construction.
 */
namespace ExternalApi.AcsApi.VideoSourceHandling.Cameras.Dtos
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
