/*
 * Describes one recording mode: whether it is on, an optional schedule and quality level, and
 * whether it triggers mobile notifications or raises alarms.
 */
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.Services.Schedules.Dtos;
using ScheduleDto = WindowsClientApi.Services.Schedules.Dtos.ScheduleDto;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.Configuration.Discovery.Private.AddDevices.Wizard.Configuration.Apply.ConfigurationModels;

internal class RecordingProfileConfiguration
{
    public bool IsEnabled { get; set; }

    public ScheduleDto? Schedule { get; set; }

    public QualityLevel? QualityLevel { get; set; }

    public bool UseMobileNotification { get; set; }

    public bool UseRaiseAlarm { get; set; }
}
