/*
 * Carries a camera's dewarp support flag and three lens distortion values, and renders the values
 * as a bracketed triple normalized by ImageHeight.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Client.Recording.WorkspaceRecordings.Export.Private
{
    [SuppressMessage("Microsoft.Performance", "CA1815:OverrideEqualsAndOperatorEqualsOnValueTypes", Justification = "Only used to collect values from another thread.")]
    public struct DewarpAttributes
    {
        public enum AmcTiltOrientation { Undefined, Wall, Ceiling, Desk }
        private const int ImageHeight = 1944;
        private readonly double distortionX;
        private readonly double distortionY;
        private readonly double distortionZ;
        private readonly bool supportsDewarp;

        public DewarpAttributes(bool supportsDewarp, double distortionX, double distortionY, double distortionZ)
        {
            this.supportsDewarp = supportsDewarp;
            this.distortionX = distortionX;
            this.distortionY = distortionY;
            this.distortionZ = distortionZ;
        }

        public bool SupportsDewarp => supportsDewarp;

        public string NormalizedLensParameters
        {
            get
            {
                // Each value is divided by ImageHeight, so distortionX 972 gives 0.5, and with Y
                // and Z at 0 the result is "[0.5,0,0]". Invariant culture keeps '.' as the decimal
                // separator whatever the user's locale, so ',' only separates the values.
                double normalizedX = distortionX / ImageHeight;
                double normalizedY = distortionY / ImageHeight;
                double normalizedZ = distortionZ / ImageHeight;

                return string.Format(CultureInfo.InvariantCulture, "[{0},{1},{2}]", normalizedX, normalizedY, normalizedZ);
            }
        }
    }
}
