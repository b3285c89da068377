using System.Reflection;
using Lannetor.Component.Bus.Messages.Targets.Devices;
using Lannetor.Component.Bus.Messages.VolumeControllers;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.AcsTriggers.Consumer;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Service;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.VolumeControllers.Dto;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using MassTransit;
using Microsoft.Extensions.Logging.Abstractions;
using Xunit;

namespace Lannetor.Component.Tests;

public class AcsTriggersTests
{
    private static readonly TelemetryService Telemetry = new(NullLogger<TelemetryService>.Instance, new TelemetryAggregationService());

    [Fact]
    public async Task WhilePlayingRule_IsSetInactiveOnlyWhenItsDeviceStopsPlaying()
    {
        var triggers = new RecordingTriggers
        {
            PlaybackInstances =
            [
                new TargetPlaybackStateTriggerInstanceDto
                {
                    InstanceId = 1, TriggerId = TargetPlaybackStateTrigger.TargetPlaybackStateTriggerId, Enabled = true,
                    ParameterValues = new() { [TargetPlaybackStateTrigger.TargetParameterId] = "dev_1", [TargetPlaybackStateTrigger.StateParameterId] = TargetPlaybackStateTrigger.WhilePlayingOptionId },
                },
            ],
        };
        var consumer = new TargetPlaybackStateTriggerConsumer(triggers, new NoAlarms(), Telemetry, NullLogger<TargetPlaybackStateTriggerConsumer>.Instance);

        // dev_1 keeps playing while another device goes offline.
        await consumer.Consume(Context(new DevicesUpdatedMessage
        {
            BeforeUpdate = [Device("dev_1", DeviceStatus.Playing), Device("dev_2", DeviceStatus.Online)],
            AfterUpdate = [Device("dev_1", DeviceStatus.Playing), Device("dev_2", DeviceStatus.Offline)],
        }));
        Assert.Empty(triggers.Fired);

        // dev_1 stops.
        await consumer.Consume(Context(new DevicesUpdatedMessage
        {
            BeforeUpdate = [Device("dev_1", DeviceStatus.Playing)],
            AfterUpdate = [Device("dev_1", DeviceStatus.Online)],
        }));
        var (instances, state) = Assert.Single(triggers.Fired);
        Assert.Equal(TriggerActivationState.Inactive, state);
        Assert.Equal(1, Assert.Single(instances).InstanceId);
    }

    [Fact]
    public async Task VolumeRuleOnAnyController_FiresWhenAControllerChanges()
    {
        var triggers = new RecordingTriggers
        {
            VolumeInstances =
            [
                new VolumeChangeTriggerInstanceDto
                {
                    InstanceId = 7, TriggerId = VolumeChangeTrigger.VolumeChangeTriggerId, Enabled = true,
                    ParameterValues = new() { [VolumeChangeTrigger.VolumeThresholdParameterId] = "2", [VolumeChangeTrigger.VolumeControllerTargetParameterId] = "-2" },
                },
            ],
        };
        var consumer = new VolumeChangeTriggerConsumer(triggers, new NoAlarms(), Telemetry, NullLogger<VolumeChangeTriggerConsumer>.Instance);

        await consumer.Consume(Context(new VolumeControllersUpdatedMessage { Before = [Controller("vc_1", -6)], After = [Controller("vc_1", -3)] }));

        var (instances, state) = Assert.Single(triggers.Fired);
        Assert.Equal(TriggerActivationState.Pulse, state);
        Assert.Equal(7, Assert.Single(instances).InstanceId);
    }

    private static DeviceDto Device(string id, DeviceStatus status) => new() { Id = id, NiceName = id, Status = status, Enabled = true };

    private static VolumeControllerDto Controller(string id, double offset) => new()
    {
        Id = id, NiceName = id, AllowMute = true, VolumeOffset = offset, Targets = [], ContentClasses = [], MaxPositiveVolumeOffset = 6, MaxNegativeVolumeOffset = -30,
    };

    private static ConsumeContext<T> Context<T>(T message) where T : class
    {
        var context = DispatchProxy.Create<ConsumeContext<T>, MessageOnlyContext>();
        ((MessageOnlyContext)(object)context).Message = message;
        return context;
    }

    /// <summary>A consume context that carries only the message and an uncancelled token.</summary>
    public class MessageOnlyContext : DispatchProxy
    {
        public object? Message { get; set; }

        protected override object? Invoke(MethodInfo? targetMethod, object?[]? args) => targetMethod?.Name switch
        {
            "get_Message" => Message,
            "get_CancellationToken" => CancellationToken.None,
            _ => throw new NotSupportedException(targetMethod?.Name),
        };
    }

    private sealed class RecordingTriggers : IAcsTriggersService
    {
        public List<TargetPlaybackStateTriggerInstanceDto> PlaybackInstances { get; init; } = [];
        public List<VolumeChangeTriggerInstanceDto> VolumeInstances { get; init; } = [];
        public List<(List<BaseTriggerInstanceDto> Instances, TriggerActivationState State)> Fired { get; } = [];

        public Task FireTriggerInstancesAsync(List<BaseTriggerInstanceDto> triggerInstances, TriggerActivationState state, CancellationToken ct)
        {
            Fired.Add((triggerInstances, state));
            return Task.CompletedTask;
        }

        public List<TargetPlaybackStateTriggerInstanceDto> GetAllTargetPlaybackStateTriggerInstances() => [.. PlaybackInstances];
        public List<VolumeChangeTriggerInstanceDto> GetAllVolumeChangeTriggerInstances() => [.. VolumeInstances];
        public List<TargetStateTriggerInstanceDto> GetAllTargetStateTriggerInstances() => [];
        public List<TargetConnectionTriggerInstanceDto> GetAllTargetConnectionTriggerInstances() => [];
        public List<BaseTriggerInstanceDto> GetAllTriggerInstances() => [];
        public List<BaseTriggerInstanceDto> GetActiveTriggerInstances(TriggerType triggerType) => [];
        public Task SyncTriggersAsync(CancellationToken ct) => Task.CompletedTask;
        public Task RemoveAllTriggersAsync(CancellationToken ct) => Task.CompletedTask;
    }

    /// <summary>Fails the test if the consumer swallowed an error and raised an alarm.</summary>
    private sealed class NoAlarms : IAlarmLoggingService
    {
        public Task<bool> SendAlarmLogAsync(string resourceKey, string? telemetryMessage = null, object[]? parameters = null, CancellationToken ct = default) =>
            throw new InvalidOperationException($"Alarm raised: {resourceKey}");

        public Task SendDevicesOfflineAlarmLogAsync(List<string> updatedDevices, CancellationToken ct) => Task.CompletedTask;
    }
}
