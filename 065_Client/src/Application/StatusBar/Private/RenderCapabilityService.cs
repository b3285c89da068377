namespace Client.Application.StatusBar.Private
{
    using CA.Core.OS;
    
    /// <summary>
    /// Service for features in RenderCapability class.
    /// http://msdn.microsoft.com/en-us/library/system.windows.media.rendercapability(v=vs.110).aspx
    /// </summary>
    public class RenderCapabilityService : IRenderCapabilityService
    {
        /// <summary>
        /// The minimum level for the <see cref="RenderCapabilityService"/>.
        /// Note that tier 2 is where all D3D features are supported and from
        /// that level new features are added to each tier.
        /// </summary>
        private const int MinimumRenderTier = 2;
        
        /// <summary>
        /// Gets the <see cref="RenderCapability"/> for the system.
        /// The <see cref="RenderCapability"/> is presented as a value object
        /// to be able to do a better termination in the Viewmodel later on.
        /// </summary>
        /// <returns>A <see cref="RenderCapability"/></returns>
        public RenderCapability GetRenderCapability()
        {
            // A missing tier counts as 0, which is below the minimum, so unknown hardware shows
            // the warning.
            var rendererTierValue = SystemInformation.RenderCapabilityTier ?? 0;
            // Example: tier 1 gives (1, true), and tier 2 gives (2, false).
            return new RenderCapability(rendererTierValue, rendererTierValue < MinimumRenderTier);
        }
    }
}
