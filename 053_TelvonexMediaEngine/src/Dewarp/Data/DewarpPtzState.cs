/*
 * Holds one dewarp pan/tilt/zoom view as immutable values set once in the constructor, plus a
 * factory for the starting view of a given mounting orientation.
 */
using System.Globalization;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaEngine.Dewarp.Data
{
    public class DewarpPtzState
    {
        public DewarpPtzState(double pan, double tilt, double zoom, double fieldOfView, double effectLevel, bool isDragging = false)
        {
            Pan = pan;
            Tilt = tilt;
            Zoom = zoom;
            FieldOfView = fieldOfView;
            EffectLevel = effectLevel;
            IsDragging = isDragging;
        }

        public double Pan { get; }
        public double Tilt { get; }
        public double Zoom { get; }
        public double FieldOfView { get; }
        public double EffectLevel { get; }
        public bool IsDragging { get; }

        /// <summary>
        /// Formats with the invariant culture, so decimals always use '.'. Only pan, tilt and zoom
        /// appear; field of view, effect level and IsDragging are left out.
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "Pan: {0}, Tilt: {1}, Zoom: {2}", Pan, Tilt, Zoom);
        /// <summary>
        /// For Desk the result has Pan 180. Every other accepted orientation gives Pan 0. Tilt,
        /// zoom, field of view and effect level are 0, and IsDragging is false. NotApplicable is
        /// refused by the precondition.
        /// </summary>
        public static DewarpPtzState GetDefaultState(TiltOrientation tiltOrientation)
        {
            Parameter.Requires(tiltOrientation != TiltOrientation.NotApplicable);

            const double defaultValue = 0.0;
            var tiltAdjustment = tiltOrientation == TiltOrientation.Desk ? 180 : 0;
            return new DewarpPtzState(tiltAdjustment, defaultValue, defaultValue, defaultValue, defaultValue);
        }
    }
}
