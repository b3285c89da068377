/*
 * Represents a sliding window that ends now. Each read of EndUtc takes the current UTC time, and
 * StartUtc subtracts Range from a fresh read, so a one-hour range covers the hour before the read.
 */
using System;

namespace Client.Recordings.ExternalData.Private.TimeSetting;

internal class RelativeTimeSetting : ITimeSetting
{
	public RelativeTimeSetting(string name, string automationId, string telemetryName, TimeSpan range)
	{
		Name = name;
		AutomationId = automationId;
		TelemetryName = telemetryName;
		Range = range;
	}

	public string Name { get; }
	public string SelectedName => Name;

	public string Tooltip => Name;

	public string AutomationId { get; }
	public string TelemetryName { get; }

	public TimeSpan Range { get; }

	public DateTime StartUtc => EndUtc.Add(-Range);
	public DateTime EndUtc => DateTime.UtcNow;
}
