namespace Client.Application.StatusBar.Private
{
    /// <summary>
    /// Rendering capability value object
    /// </summary>
    public class RenderCapability
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RenderCapability"/> class.
        /// </summary>
        /// <param name="tier">The rendering tier</param>
        /// <param name="hasBadRenderCapability">
        /// A value indicating whether the rendering tier is below the required minimum
        /// </param>
        public RenderCapability(int tier, bool hasBadRenderCapability)
        {
            // Tier and the bad-capability flag are given separately and never checked against each
            // other; the caller decides what counts as bad.
            this.Tier = tier;
            this.HasBadRenderCapability = hasBadRenderCapability;
        }

        /// <summary>
        /// Gets the Tier
        /// </summary>
        public int Tier { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the rendering tier is below the required minimum.
        /// </summary>
        public bool HasBadRenderCapability { get; private set; }
    }
}
