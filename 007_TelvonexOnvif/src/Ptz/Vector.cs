namespace Telvonex.Onvif.Ptz
{
    /// <summary>
    /// A Ptz.Vector object providing the position of the ONVIF device.
    /// </summary>
    public class Vector
    {
        /// <summary>
        /// A Constructor of a Vector
        /// </summary>
        public Vector(Vector2D panTilt, float? zoom)
        {
            // A null zoom means no zoom value, which is different from a zoom of 0.
            this.PanTilt = panTilt;
            this.Zoom = zoom;
        }

        /// <summary>
        /// The pan tilt coordinate of the ONVIF device.
        /// </summary>
        public Vector2D PanTilt { get; private set; }

        /// <summary>
        /// The zoom value of the ONVIF device.
        /// </summary>
        public float? Zoom { get; private set; }

        /// <summary>
        /// Gets a text representation of this instance.
        /// </summary>
        /// <returns>Text representation.</returns>
        public override string ToString()
        {
            // Unlike Speed, there is no comma before Zoom; a null part prints as empty text.
            return $"Pan/Tilt: {this.PanTilt?.ToString()} Zoom: {this.Zoom}";
        }
    }
}
