/*
 * An immutable snapshot of per-camera values used by export: the video view token, the MAC
 * address, dewarp attributes and tilt orientation. The tilt orientation is mapped to
 * DewarpAttributes.AmcTiltOrientation in the constructor and stored as that enum's uint value.
 */
using Telvonex.Core.Logging;
using WindowsClientApi.Video.Cameras;

namespace Client.Recording.WorkspaceRecordings.Export.Private
{
    public class CachedExportAttributes
    {
        public CachedExportAttributes(string videoViewToken, string macAddress, TiltOrientationType tiltOrientation,
            DewarpAttributes dewarpAttributes)
        {
            VideoViewToken = videoViewToken;
            MacAddress = macAddress;
            // Stored as the numeric value of the mapped enum, not of TiltOrientationType.
            TiltOrientation = (uint) ToTiltOrientation(tiltOrientation);
            DewarpAttributes = dewarpAttributes;
        }

        public string VideoViewToken { get; }

        public string MacAddress { get; }

        public uint TiltOrientation { get; }

        public DewarpAttributes DewarpAttributes { get; }

        /// <summary>
        /// NotApplicable and any unknown value both map to Undefined, and an unknown value is also
        /// logged as an error.
        /// </summary>
        private static DewarpAttributes.AmcTiltOrientation ToTiltOrientation(TiltOrientationType tiltOrientation)
        {
            switch (tiltOrientation)
            {
                case TiltOrientationType.NotApplicable:
                    return DewarpAttributes.AmcTiltOrientation.Undefined;
                case TiltOrientationType.Wall:
                    return DewarpAttributes.AmcTiltOrientation.Wall;
                case TiltOrientationType.Ceiling:
                    return DewarpAttributes.AmcTiltOrientation.Ceiling;
                case TiltOrientationType.Desk:
                    return DewarpAttributes.AmcTiltOrientation.Desk;
                default:
                    Log.Error("Unknown tilt orientation: " + tiltOrientation);
                    return DewarpAttributes.AmcTiltOrientation.Undefined;
            }
        }
    }
}
