/*
 * Carries the AAM settings as they were before and after an update.
 */
using Lannetor.Component.Core.Settings.Dto;

namespace Lannetor.Component.BFF.Aam.Settings.Consumers.Messages;

public class SettingsUpdatedMessage
{
    public required AamSettingsDto SettingsBefore { get; init; }
    public required AamSettingsDto SettingsAfter { get; init; }
}
