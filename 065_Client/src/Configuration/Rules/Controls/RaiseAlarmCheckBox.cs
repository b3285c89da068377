/*
 * A CheckBox built entirely in code. It registers a telemetry name and an automation id, then sets
 * a top margin and its label text.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Telvonex.UI.Telemetry;
using Client.Common.Telemetering;
using Client.Properties;

namespace Client.Configuration.Rules.Controls
{
    internal sealed class RaiseAlarmCheckBox : CheckBox
    {
        public RaiseAlarmCheckBox()
        {
            UserInteractionTelemetry.SetTelemetryName(this, UserInteractionTelemetryResources.RaiseAlarm);
            AutomationProperties.SetAutomationId(this, "enabled_checkbox");
            Margin = new Thickness(0, 14, 0, 0);
            Content = Client.Properties.Resources.RecordingSettingsControl_RaiseAlarm;
            // An implicit style keyed by CheckBox does not apply to a subclass, so a new style is
            // built on top of it. FindResource throws if no such resource exists.
            Style = new System.Windows.Style(typeof(RaiseAlarmCheckBox), FindResource(typeof(CheckBox)) as System.Windows.Style);
        }
    }
}
