namespace Telvonex.Onvif.Ptz
{
    /// <summary>
    /// A Ptz.Speed object
    /// </summary>
    public class Speed
    {
        /// <summary>
        /// Constructor of a Speed object
        /// </summary>
        public Speed(Vector2D panTilt, float? zoom)
        {
            // Either part may be null; ApiConverter maps a null part to an absent field in the
            // request.
            this.PanTilt = panTilt;
            this.Zoom = zoom;
        }

        /// <summary>
        /// Gets the pan/tilt speed.
        /// </summary>
        public Vector2D PanTilt { get; private set; }

        /// <summary>
        /// Gets the zoom speed.
        /// </summary>
        public float? Zoom { get; private set; }

        /// <summary>
        /// Gets a text representation of this instance.
        /// </summary>
        /// <returns>Text representation.</returns>
        public override string ToString()
        {
            // A null pan/tilt or zoom prints as empty text, for example "Pan/Tilt: , Zoom: 0.5".
            return $"Pan/Tilt: {this.PanTilt?.ToString()}, Zoom: {this.Zoom}";
        }
    }
}
