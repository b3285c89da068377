/*
 * Sets up the seconds up-down control for the Prebuffer setting. The constructor gives it a
 * telemetry name, a title and the shared enter-a-number tooltip.
 */
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Configuration.Rules.Controls
{
    internal class PrebufferNumericUpDownControl : NumericTitleSecondsUpDownControl
    {
        public PrebufferNumericUpDownControl()
        {
            TelemetryName = UserInteractionTelemetryResources.Prebuffer;
            Title = Client.Properties.Resources.RecordingSettingsControl_Prebuffer;
            UpDownTooltip = Client.Properties.Resources.RecordingSettingsControl_EnterNumber;
        }
    }
}
