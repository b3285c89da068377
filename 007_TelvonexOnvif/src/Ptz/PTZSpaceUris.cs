/*
 * Holds constant URI strings that name PTZ coordinate spaces. Pan/tilt and zoom get separate
 * constants, and position spaces are kept apart from speed spaces. They are meant for
 * coordinate-system arguments such as the one PrepareAbsoluteMoveAsync takes.
 */
namespace Telvonex.Onvif.PTZ
{
    // Spaces / Coordinate systems. Cf https://www.onvif.org/ver10/tptz/PanTiltSpaces/SphericalPositionSpaceDegrees.png
    public static class PTZSpaceUris
    {
        /// <summary>
        /// Because these are const strings, their values are copied into calling assemblies at
        /// compile time. Any change requires rebuilding those callers.
        /// </summary>
        public const string SphericalPTPositionSpace = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/SphericalPositionSpaceDegrees";
        public const string GenericPTPositionSpace = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/PositionGenericSpace";
        public const string GenericZoomPositionSpace = "http://www.onvif.org/ver10/tptz/ZoomSpaces/PositionGenericSpace";

        public const string GenericPTSpeedSpace = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/GenericSpeedSpace";
        public const string GenericZoomSpeedSpace = "http://www.onvif.org/ver10/tptz/ZoomSpaces/ZoomGenericSpeedSpace";

    }
}
