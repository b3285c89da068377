namespace Client.Recording.Export
{
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    /// Attributes related to being able to export a dewarped video.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Only used to collect values from another thread.")]
    public struct DewarpAttributes
    {
        public enum AmcTiltOrientation
        {
            Undefined,
            Wall,
            Ceiling,
            Desk
        }

        /// <summary>
        /// The image height used to normalize the lens parameters.
        /// </summary>
        private const int ImageHeight = 1944;

        /// <summary>
        /// Raw lens distortion values as supplied; they are divided by ImageHeight only when
        /// NormalizedLensParameters is read.
        /// </summary>
        private readonly double distortionX;
        private readonly double distortionY;
        private readonly double distortionZ;

        public DewarpAttributes(bool supportsDewarp, double distortionX, double distortionY, double distortionZ)
        {
            this.SupportsDewarp = supportsDewarp;
            this.distortionX = distortionX;
            this.distortionY = distortionY;
            this.distortionZ = distortionZ;
        }

        public bool SupportsDewarp { get; }

        /// <summary>
        /// All the parameters needed to properly remove lens distortion, normalized according to image height.
        /// </summary>
        public string NormalizedLensParameters
        {
            get
            {
                // For example, a distortion of 972 becomes 972 / 1944 = 0.5.
                double normalizedDistortionX = this.distortionX / ImageHeight;
                double normalizedDistortionY = this.distortionY / ImageHeight;
                double normalizedDistortionZ = this.distortionZ / ImageHeight;
                // The invariant culture keeps '.' as the decimal separator so the commas only
                // separate values, e.g. "[0.5,0,-0.25]".
                return string.Format(CultureInfo.InvariantCulture, "[{0},{1},{2}]", normalizedDistortionX, normalizedDistortionY, normalizedDistortionZ);
            }
        }
    }
}
