namespace Client.Application.StatusBar.Private
{
    using System.Windows;

    /// <summary>
    /// ViewModel for <see cref="WarningStatusBarItem"/>
    /// </summary>
    internal class WarningStatusViewModel : IWarningStatusViewModel
    {
        /// <summary>
        /// Service for render capability.
        /// </summary>
        private readonly IRenderCapabilityService renderCapabilityService;

        /// <summary>
        /// Initializes a new instance of the <see cref="WarningStatusViewModel"/> class.
        /// </summary>
        /// <param name="renderCapabilityService">Provides render capability information</param>
        public WarningStatusViewModel(IRenderCapabilityService renderCapabilityService)
        {
            this.renderCapabilityService = renderCapabilityService;
        }

        /// <summary>
        /// Gets the visibility of the warning related to badly configured Caps for GPU/render capability.
        /// </summary>
        public Visibility RenderCapabilityWarningVisibility
        {
            get
            {
                // The service is asked again on every read, so the value is not cached; a changed
                // tier only shows after the binding reads this again.
                RenderCapability renderCapability = this.renderCapabilityService.GetRenderCapability();
                if (!renderCapability.HasBadRenderCapability)
                {
                    // The warning is Collapsed, not Hidden, so it takes no space in the status bar
                    // when rendering is adequate.
                    return Visibility.Collapsed;
                }

                return Visibility.Visible;
            }
        }
    }
}
