using System.Windows.Input;

namespace Client.Configuration.Schedules.Models
{
    /// <summary>
    /// Menu entry for choosing a kind of time slot, holding its display name, automation id,
    /// telemetry name and command.
    /// </summary>
    public class TimeSlotTypeMenuItem
    {
        public TimeSlotTypeMenuItem(string name, string automationId, string telemetryName, ICommand command)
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
}
