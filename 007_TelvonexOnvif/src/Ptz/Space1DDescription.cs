namespace Telvonex.Onvif.Ptz
{
    using Telvonex.Onvif.Api;

    /// <summary>
    /// Represents the Space1DDescription ONVIF data type.
    /// </summary>
    public class Space1DDescription
    {
        /// <summary>
        /// Creates a new Space1DDescription.
        /// </summary>
        public Space1DDescription(FloatRange x)
        {
            // The range is kept by reference from the API object and may be null.
            this.X = x;
        }

        /// <summary>
        /// The range for the x telvonex.
        /// </summary>
        public FloatRange X { get; private set; }
    }
}
