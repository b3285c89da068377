using Telvonex.UI.Mvvm;

namespace Client.Common.Flyout
{
    /// <summary>
    /// Constructor input for FlyoutItemViewModel. Name and content are fixed, while tooltip and
    /// telemetry name stay settable.
    /// </summary>
    public class FlyoutItemViewModelParameters
    {
        public FlyoutItemViewModelParameters(
            string name,
            string tooltip,
            string telemetryName,
            IViewModelBase flyoutContentViewModel)
        {
            this.Name = name;
            this.Tooltip = tooltip;
            this.TelemetryName = telemetryName;
            this.FlyoutContentViewModel = flyoutContentViewModel;
        }

        public string Name { get; }

        public string Tooltip { get; set; }

        public string TelemetryName { get; set; }

        public IViewModelBase FlyoutContentViewModel { get; }
    }
}
