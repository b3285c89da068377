/*
 * Turns bus messages about target devices, connection state and cache state into calls on the
 * streaming profiles service. Added, removed and updated device lists are converted to
 * StreamingProfileTargetDto lists before being forwarded. A move to the disconnected state clears
 * all devices, and a change to the target device cache triggers a full sync. The consumer holds
 * nothing but the service reference, so each message is handled on its own.
 */
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Core.AamConnection;
using Lannetor.Component.Core.Cache;
using Lannetor.Component.Core.Cache.Messages;
using Lannetor.Component.Core.Cache.Enums;
using Lannetor.Component.Core.StreamingProfiles.Dto;
using Lannetor.Component.Core.StreamingProfiles.Dto.Extensions;
using Lannetor.Component.Core.StreamingProfiles.Services;
using MassTransit;

namespace Lannetor.Component.Core.StreamingProfiles.Consumers
{
    public class StreamingProfilesConsumer :
        IConsumer<DevicesUpdatedMessage>,
        IConsumer<DevicesAddedMessage>,
        IConsumer<DevicesRemovedMessage>,
        IConsumer<AamConnectionMessage>,
        IConsumer<CacheStateChangedMessage>
    {
        private readonly IStreamingProfilesService _sps;

        public StreamingProfilesConsumer(IStreamingProfilesService streamingProfilesService)
        {
            _sps = streamingProfilesService;
        }

        public async Task Consume(ConsumeContext<AamConnectionMessage> context)
        {
            var data = context.Message;
            var cancellationToken = context.CancellationToken;

            // A message whose status did not change is ignored, so an already handled disconnect
            // does not clear devices a second time.
            if (data.ConnectionStatus == data.ConnectionStatusBefore) return;

            // Only a move into Disconnected acts; any other new status, such as a reconnect, does
            // nothing here.
            if (data.ConnectionStatus == AamConnectionStatus.Disconnected)
            {
                await _sps.RemoveAllDevicesAsync(cancellationToken);
            }
        }

        public async Task Consume(ConsumeContext<CacheStateChangedMessage> context)
        {
            var data = context.Message;

            // Messages about other cache types are ignored.
            if (data.ChangedCache == CacheType.TargetDevices)
                await _sps.SyncTargetsAsync(context.CancellationToken);
        }

        public async Task Consume(ConsumeContext<DevicesAddedMessage> context)
        {
            await _sps.AddDevicesAsync(context.Message.AddedDevices.ToStreamingProfileTargetList(), context.CancellationToken);
        }

        public async Task Consume(ConsumeContext<DevicesRemovedMessage> context)
        {
            await _sps.RemoveDevicesAsync(context.Message.RemovedDevices.ToStreamingProfileTargetList(), context.CancellationToken);
        }

        public async Task Consume(ConsumeContext<DevicesUpdatedMessage> context)
        {
            List<StreamingProfileTargetDto> devicesBefore = context.Message.BeforeUpdate.ToStreamingProfileTargetList();
            List<StreamingProfileTargetDto> devicesUpdated = context.Message.AfterUpdate.ToStreamingProfileTargetList();
            // Keeps only updated entries with no EqualsTo match in the before list; before [A, B]
            // and after [A, B'] give [B'], so unchanged devices are not sent again.
            List<StreamingProfileTargetDto> devicesAfter = devicesUpdated
                .Where(deviceAfter => !devicesBefore.Any(
                    deviceBefore => deviceBefore.EqualsTo(deviceAfter)))
                .ToList();

            // Nothing actually changed, so the service is not called.
            if (devicesAfter.IsEmpty()) return;

            await _sps.UpdateDevicesAsync(devicesAfter, context.CancellationToken);
        }
    }
}
