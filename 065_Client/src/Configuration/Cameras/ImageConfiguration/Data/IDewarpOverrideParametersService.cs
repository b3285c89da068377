using Client.Common.Cameras.Data;
using WindowsClientApi.Video.Cameras;
using TiltOrientationType = WindowsClientApi.Video.Cameras.TiltOrientationType;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;
using WindowsClientApi.Video.Cameras.DewarpOverride;

namespace Client.Configuration.Cameras.ImageConfiguration.Data
{
    /// <summary>
    /// Validates and parses the PTZ dewarp override values typed in as strings.
    /// </summary>
    public interface IDewarpOverrideParametersService
    {
        /// <summary>
        /// Checks if one or more PTZ dewarp override parameters are missing. The return value is false, if either all parameters are empty, or if all parameters are valid. Furthermore, the validity parameters will be checked.
        /// </summary>
        /// <param name="radialDistortionX"></param>
        /// <param name="radialDistortionY"></param>
        /// <param name="radialDistortionZ"></param>
        /// <param name="tiltOrientation"></param>
        /// <returns>true if one or more parameters are set, but the rest are invalid or empty</returns>
        bool IsMissingParameter(string radialDistortionX, string radialDistortionY, string radialDistortionZ, string? tiltOrientation);

        /// <summary>
        /// Parses the input values if they are valid dewarp override parameters. Otherwise it returns null. Will throw Exceptions, if any parameters are invalid.
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="radialDistortionX"></param>
        /// <param name="radialDistortionY"></param>
        /// <param name="radialDistortionZ"></param>
        /// <param name="tiltOrientation"></param>
        /// <param name="opticalCenterX"></param>
        /// <param name="opticalCenterY"></param>
        /// <exception cref="DewarpOverrideArgumentException"></exception>
        /// <returns>DewarpOverrideDto or null</returns>
        DewarpOverrideDto? ParseIfValidParameters(CameraModel camera, string? radialDistortionX, string? radialDistortionY, string? radialDistortionZ, string? tiltOrientation, string? opticalCenterX, string? opticalCenterY);

        /// <summary>
        /// Returns null if the input cannot be parsed.
        /// </summary>
        /// <param name="tiltOrientation"></param>
        /// <returns>The tilt orientation as a TiltOrientationType or null.</returns>
        TiltOrientationType? GetTiltOrientationEnum(string? tiltOrientation);
    }
}
