namespace Telvonex.Onvif.Ptz
{
    using Telvonex.Onvif.Api;

    /// <summary>
    /// Represents the Space2DDescription ONVIF data type.
    /// </summary>
    public class Space2DDescription
    {
        /// <summary>
        /// Creates a new Space2DDescription.
        /// </summary>
        /// <param name="x">The 1D range along the x telvonex.</param>
        /// <param name="y">The 1D range along the y telvonex.</param>
        public Space2DDescription(FloatRange x, FloatRange y)
        {
            // Either range may be null when the source description omits it; both are kept by
            // reference from the API object.
            this.X = x;
            this.Y = y;
        }

        /// <summary>
        /// The 1D range across the x telvonex.
        /// </summary>
        public FloatRange X { get; private set; }

        /// <summary>
        /// The 1D range across the y telvonex.
        /// </summary>
        public FloatRange Y { get; private set; }
    }
}
