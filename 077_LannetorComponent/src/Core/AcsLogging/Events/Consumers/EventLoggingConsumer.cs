/*
 * Turns bus messages into event logs for regained connections. An AAM connection message sends a
 * "reconnected" event when the status is Connected and a known earlier status exists. A
 * devices-updated message pairs before-devices and after-devices by Id, collects the names of
 * devices that became able to perform actions (Online or Playing), and sends them in one call.
 * Both handlers catch, log and report every exception to telemetry, so a failure never leaves
 * Consume.
 */
using System.Collections.Generic;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Core.AcsLogging.Events.Services;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using MassTransit;
using Microsoft.Extensions.Logging;
namespace Lannetor.Component.Core.AcsLogging.Events.Consumers;

public class EventLoggingConsumer(IEventLoggingService eventLoggingService, ITelemetryService telemetryService, ILogger<EventLoggingConsumer> logger) : 
    IConsumer<DevicesUpdatedMessage>,
    IConsumer<AamConnectionMessage>
{
    // Log AAM connections
    public async Task Consume(ConsumeContext<AamConnectionMessage> context)
    {
        try
        {
            // Null-conditional checks guard against a null message, in which case the condition is
            // false and nothing is sent.
            AamConnectionMessage message = context.Message;

            // Connected
            if (message?.ConnectionStatus == AamConnectionStatus.Connected && message?.ConnectionStatusBefore is { } and not AamConnectionStatus.Unknown)
            {
                // This sends only when the new status is Connected and the earlier status is
                // non-null and not Unknown. For example, Unknown to Connected sends nothing, while
                // ConnectionFailed to Connected, or even Connected to Connected, sends the event.
                await eventLoggingService.SendEventLogAsync("ReconnectedToTelvonexAudioManagerPro");
            }
        }
        catch (Exception e)
        {
            logger.LogError(e, "Failed to process AAM Connection message {ConnectionStatus}", context.Message.ConnectionStatus);
            telemetryService.SendException(TelemetryCategory.Alarm, e);
        }
    }

    public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
    {
        try
        {
            List<string> updatedDevices = [];
            // Iterate through all devices that were updated
            foreach (DeviceDto deviceBefore in context.Message.BeforeUpdate)
            {
                // Find the device after update by matching ID
                DeviceDto? deviceAfter = context.Message.AfterUpdate.FirstOrDefault(device => device.Id == deviceBefore.Id);
                if (deviceAfter is null)
                {
                    // A device with no Id match in AfterUpdate is skipped with a warning.
                    logger.LogWarning("Could not find device after update for device id {DeviceId}", deviceBefore.Id);
                    continue;
                }
                // Check if performing actions is allowed or is blocked
                bool canPerformActions = deviceAfter.Status is DeviceStatus.Online or DeviceStatus.Playing;
                if (canPerformActions && deviceBefore.Status is not DeviceStatus.Playing && deviceBefore.Status is not DeviceStatus.Online)
                {
                    // Only a change from a non-active status into Online or Playing is collected.
                    // For example, Offline to Playing counts, while Online to Playing does not.
                    updatedDevices.Add(deviceAfter.NiceName);
                }
            }

            if (!updatedDevices.IsEmpty())
            {
                // All newly active devices go in one call, and the service picks the wording from
                // the count.
                await eventLoggingService.SendDevicesOnlineEventLogAsync(updatedDevices, context.CancellationToken);
            }
        }
        catch (Exception e)
        {
            // The device lists are joined with string.Join, which uses each DeviceDto's ToString.
            logger.LogError(e, "Failed to process devices updated message {DevicesBefore} {DevicesAfter}",
                string.Join(", ", context.Message.BeforeUpdate), string.Join(", ", context.Message.AfterUpdate));
            // Failures are reported under the Alarm telemetry category here as well.
            telemetryService.SendException(TelemetryCategory.Alarm, e);
        }
    }
}
