/*
 * Turns bus messages into alarm logs for lost connections. For an AAM connection message it sends
 * one "lost connection" alarm, but only when the status moves from a non-failing state into a
 * failing one. For a devices-updated message it pairs each before-device with its after-device by
 * Id, collects the names of devices that just went Offline, and hands the whole list to the alarm
 * service in one call. Both handlers catch every exception, log it and report it to telemetry, so
 * a failure never leaves Consume.
 */
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;
namespace Lannetor.Component.Core.AcsLogging.AlarmLogging.Consumers;

public class AlarmLoggingConsumer(IAlarmLoggingService alarmLoggingService, ITelemetryService telemetryService, ILogger<AlarmLoggingConsumer> logger) :
    IConsumer<DevicesUpdatedMessage>, IConsumer<AamConnectionMessage>
{
    // Log AAM connections
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        try
        {
            // A null status counts as not failing, because IsFailState returns false for anything
            // it does not list.
            bool isFailState = IsFailState(context.Message.ConnectionStatus);
            bool wasFailStateBefore = IsFailState(context.Message.ConnectionStatusBefore);

            // The alarm fires only on entry into a fail state. For example, Connected to
            // NotRunning sends it, but Connecting to ConnectionFailed does not, because Connecting
            // already counts as a fail state.
            if (isFailState && !wasFailStateBefore)
            {
                await alarmLoggingService.SendAlarmLogAsync("LostConnectionToTelvonexAudioManagerProAudioRelatedActionsAndFeaturesMayNotWorkAsExpected", ct: context.CancellationToken);
            }
            
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to process AAM Connection message {ConnectionStatus}", context.Message.ConnectionStatus);
            telemetryService.SendException(TelemetryCategory.Alarm, e);
        }
    }

    /// <summary>
    /// True only for the five listed statuses. Null and every other value, such as Connected, give
    /// false.
    /// </summary>
    private static bool IsFailState(AamConnectionStatus? status)
    {
        return status is 
            AamConnectionStatus.NotInstalled or 
            AamConnectionStatus.NotRunning or 
            AamConnectionStatus.ConnectionFailed or 
            AamConnectionStatus.VersionError or 
            AamConnectionStatus.Connecting;
    }

    // Log offline devices
    public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
    {
        try
        {
            // Only devices in BeforeUpdate are checked, so a device that appears only in
            // AfterUpdate is never reported.
            List<string> updatedDevices = [];
            // Iterate through all devices that were updated
            foreach (DeviceDto deviceBefore in context.Message.BeforeUpdate)
            {
                // Find the device after update by matching ID
                DeviceDto? deviceAfter = context.Message.AfterUpdate.FirstOrDefault(device => device.Id == deviceBefore.Id);
                // A device with no match in AfterUpdate is skipped with a warning rather than
                // treated as offline.
                if (deviceAfter is null)
                {
                    logger.LogWarning("Could not find device after update for device id {DeviceId}", deviceBefore.Id);
                    continue;
                }
                // Check if the device changed to offline
                if (deviceAfter.Status == DeviceStatus.Offline && deviceBefore.Status != DeviceStatus.Offline)
                {
                    // Only a change into Offline is collected, so a device that was already
                    // Offline before the update is not reported again.
                    updatedDevices.Add(deviceAfter.NiceName);
                }
            }

            // Send offline alarm logs
            if (!updatedDevices.IsEmpty())
            {
                // The service picks the single-device or multi-device wording from the list size.
                // Nothing is sent when the list is empty.
                await alarmLoggingService.SendDevicesOfflineAlarmLogAsync(updatedDevices, context.CancellationToken);
            }
        }
        catch (Exception e)
        {
            // Both lists are logged so the failing update can be inspected.
            logger.LogError(e, "Failed to process devices updated message {DevicesBefore} {DevicesAfter}", context.Message.BeforeUpdate, context.Message.AfterUpdate);
            telemetryService.SendException(TelemetryCategory.Alarm, e);
        }
    }
}
