/*
 * Represents the live setting, which has no time range: StartUtc and EndUtc both return
 * DateTime.MinValue, and every display text is the localized live name.
 */
using Client.Common.Telemetering;
using Client.Properties;
using System;

namespace Client.Recordings.ExternalData.Private.TimeSetting;

internal class LiveTimeSetting : ITimeSetting
{
	public string Name => Resources.TimeSetting_Live;

	public string SelectedName => Name;

	public string Tooltip => Name;

	public string AutomationId => "time_setting_live";

	public string TelemetryName => UserInteractionTelemetryResources.Live;

	public DateTime StartUtc => DateTime.MinValue;

	public DateTime EndUtc => DateTime.MinValue;
}
