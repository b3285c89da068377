/*
 * Sets up the minutes up-down control for a maximum duration. The constructor assigns a telemetry
 * name and a title, and builds a tooltip that states the allowed range of 0 to 999 minutes.
 */
using System.Globalization;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Configuration.Rules.Controls
{
    internal class MaxDurationNumericUpDownControl : NumericTitleMinutesUpDownControl
    {
        /// <summary>
        /// These bounds go only into the tooltip's format arguments and are formatted with
        /// CurrentCulture.
        /// </summary>
        private const int MinimumDurationMinutes = 0;
        private const int MaximumDurationMinutes = 999;

        public MaxDurationNumericUpDownControl()
        {
            TelemetryName = UserInteractionTelemetryResources.MaxDuration;
            Title = Client.Properties.Resources.RecordingSettingsControl_MaxDuration;
            UpDownTooltip = string.Format(CultureInfo.CurrentCulture,
                Client.Properties.Resources.ManualRecordingSettings_MaxDuration_EnterNumber, MinimumDurationMinutes,
                MaximumDurationMinutes);
        }
    }
}
