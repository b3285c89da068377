/*
 * Immutable menu entry pairing a display name, a UI automation id and a telemetry name with the
 * command run when the entry is chosen.
 */
using System.Windows.Input;

namespace Client.Configuration.Schedules.UI;

public class NewScheduleMenuItem
{
    public NewScheduleMenuItem(string name, string automationId, string telemetryName, ICommand command)
    {
        Name = name;
        AutomationId = automationId;
        TelemetryName = telemetryName;
        Command = command;
    }

    public string Name { get; }
    public string AutomationId { get; }
    public string TelemetryName { get; }
    public ICommand Command { get; }
}
