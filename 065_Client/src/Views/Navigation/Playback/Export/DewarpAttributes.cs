namespace Client.Views.Navigation.Playback.Export
{
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;

    /// <summary>
    /// The dewarp attributes.
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Only used to collect values from another thread.")]
    public struct DewarpAttributes
    {
        /// <summary>
        /// The image height.
        /// </summary>
        private const int ImageHeight = 1944;

        /// <summary>
        /// The distortion x.
        /// </summary>
        private readonly double distortionX;

        /// <summary>
        /// The distortion y.
        /// </summary>
        private readonly double distortionY;

        /// <summary>
        /// The distortion z.
        /// </summary>
        private readonly double distortionZ;

        /// <summary>
        /// Initializes a new instance of the <see cref="DewarpAttributes"/> struct.
        /// Dewarp attributes for a camera.
        /// </summary>
        /// <param name="supportsDewarp">
        /// A value indicating whether the camera support dewarping.
        /// </param>
        /// <param name="distortionX">
        /// The distortion x.
        /// </param>
        /// <param name="distortionY">
        /// The distortion y.
        /// </param>
        /// <param name="distortionZ">
        /// The distortion z.
        /// </param>
        public DewarpAttributes(bool supportsDewarp, double distortionX, double distortionY, double distortionZ)
        {
            this.SupportsDewarp = supportsDewarp;
            this.distortionX = distortionX;
            this.distortionY = distortionY;
            this.distortionZ = distortionZ;
        }

        /// <summary>
        /// The AMC tilt orientation.
        /// </summary>
        public enum AmcTiltOrientation
        {
            Undefined,

            Wall,

            Ceiling,

            Desk,
        }

        /// <summary>
        /// Gets a value indicating whether supports dewarp.
        /// </summary>
        public bool SupportsDewarp { get; }

        /// <summary>
        /// Gets normalized lens parameters.
        /// </summary>
        public string NormalizedLensParameters
        {
            get
            {
                // Each distortion term is divided by a fixed 1944-pixel image height, so 972 gives
                // 0.5 regardless of the actual stream size.
                var normalizedX = this.distortionX / ImageHeight;
                var normalizedY = this.distortionY / ImageHeight;
                var normalizedZ = this.distortionZ / ImageHeight;

                // Note: InvariantCulture is used to math ftplibexport expectations
                return string.Format(CultureInfo.InvariantCulture, "[{0},{1},{2}]", normalizedX, normalizedY, normalizedZ);
            }
        }
    }
}
