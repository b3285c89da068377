namespace Client.Common.Telemetering
{
    /// <summary>
    /// The client's part of the user interaction telemetry (UserInteractionTelemetry.ExternalHandler): names the tab
    /// the user works in.
    /// </summary>
    public class CustomUIComponentHandler
    {
        /// <summary>
        /// The telemetry name of the active tab; "Log on control" while no server is connected.
        /// </summary>
        public static string GetCurrentTabTelemetryName()
        {
            return UserInteractionTelemetry.GetCurrentTabTelemetryName();
        }
    }
}
