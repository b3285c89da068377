/*
 * Sets up the seconds up-down control for the Postbuffer setting. The constructor gives it a
 * telemetry name, a title and the shared enter-a-number tooltip.
 */
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Configuration.Rules.Controls
{
    internal class PostbufferNumericUpDownControl : NumericTitleSecondsUpDownControl
    {
        public PostbufferNumericUpDownControl()
        {
            TelemetryName = UserInteractionTelemetryResources.Postbuffer;
            Title = Client.Properties.Resources.RecordingSettingsControl_Postbuffer;
            UpDownTooltip = Client.Properties.Resources.RecordingSettingsControl_EnterNumber;
        }
    }
}
