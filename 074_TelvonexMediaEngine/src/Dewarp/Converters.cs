using Telvonex.MediaEngine.Dewarp.Data;

namespace Telvonex.MediaEngine.Dewarp
{
    /// <summary>
    /// Provides methods for converting internal data contracts to and from the public data contracts.
    /// </summary>
    public static class Converters
    {
        /// <summary>
        /// These integers must match the values the native dewarp code uses; changing them breaks
        /// the mapping in both directions.
        /// </summary>
        private const int InternalTiltOrientationUnknown = 0;
        private const int InternalTiltOrientationWall = 1;
        private const int InternalTiltOrientationCeiling = 2;
        private const int InternalTiltOrientationDesk = 3;

        /// <summary>
        /// Converts a public <see cref="TiltOrientation"/> enum to its equivalent internal value.
        /// </summary>
        /// <param name="tiltOrientation">The tilt orientation to convert.</param>
        /// <returns>An internal C++ representation of the public <paramref name="tiltOrientation"/> enum.</returns>
        public static int ToInternalTiltOrientation(TiltOrientation tiltOrientation)
        {
            // Any public value without a case, including NotApplicable, maps to 0.
            switch (tiltOrientation)
            {
                case TiltOrientation.Wall:
                    return InternalTiltOrientationWall;
                case TiltOrientation.Ceiling:
                    return InternalTiltOrientationCeiling;
                // The public name Desk corresponds to the internal Desk value 3.
                case TiltOrientation.Desk:
                    return InternalTiltOrientationDesk;
                default:
                    return InternalTiltOrientationUnknown;
            }
        }

        /// <summary>
        /// Converts an internal enum value to a public <see cref="TiltOrientation"/> value.
        /// </summary>
        /// <param name="internalTiltOrientation">The internal enum value to convert.</param>
        /// <returns>The public <see cref="TiltOrientation"/> value that represents <paramref name="internalTiltOrientation"/>.</returns>
        public static TiltOrientation FromInternalTiltOrientation(int internalTiltOrientation)
        {
            // Unrecognized internal values, such as 4 or -1, map to NotApplicable instead of throwing,
            // so a round trip of an unknown value yields NotApplicable.
            switch (internalTiltOrientation)
            {
                case InternalTiltOrientationWall:
                    return Dewarp.Data.TiltOrientation.Wall;
                case InternalTiltOrientationCeiling:
                    return Dewarp.Data.TiltOrientation.Ceiling;
                case InternalTiltOrientationDesk:
                    return Dewarp.Data.TiltOrientation.Desk;
                default:
                    return Dewarp.Data.TiltOrientation.NotApplicable;
            }
        }
    }
}
