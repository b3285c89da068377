using Lannetor.Component.Core.AcsTriggers.Client;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Triggers;
using Lannetor.Component.Core.Device.Dto;
using Lannetor.Component.Core.StreamingProfiles.Clients;
using Lannetor.Component.Core.StreamingProfiles.Services;
using Lannetor.Component.Shared.Enum;
using Lannetor.Component.Telemetry;
using Lannetor.Component.Telemetry.Aggregation;
using Microsoft.Extensions.Logging.Abstractions;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models;
using Xunit;

namespace Lannetor.Component.Tests;

public class AcsNatsJobTests
{
    private static DeviceDto Device(int id, string name, int sourceId) => new()
    {
        Id = $"dev_{id}",
        NiceName = name,
        Status = DeviceStatus.Online,
        Sources = [new AudioSource { Id = $"dsc_{sourceId}", Name = name + " mic", Enabled = true }],
    };

    [Fact]
    public async Task SyncTargets_SavesTheStreamingProfileTargetsAtTheAcsServer_AndReadsThemBack()
    {
        await using var nats = await new TestNats().StartAcsAsync();
        nats.Acs.Targets[7] = new AudioManagerTargetV1 { TargetId = 7, NiceName = "Removed speaker", Type = AudioManagerTargetTypeV1.Device };
        await using var user = nats.Factory.CreateUserClient("telvonex_lannetor", "AcsTriggersClient");
        var targets = new FakeTargetService([Device(3, "Lobby", 11), Device(5, "Gate", 12)]);
        var service = new StreamingProfilesService(new StreamingProfilesClient(user), targets, new TelemetryService(NullLogger<TelemetryService>.Instance, new TelemetryAggregationService()), NullLogger<StreamingProfilesService>.Instance);

        await service.SyncTargetsAsync(CancellationToken.None);
        targets.Devices[0].NiceName = "Lobby north";
        await service.SyncTargetsAsync(CancellationToken.None);

        Assert.Equal([3, 5], nats.Acs.Targets.Keys.Order());
        Assert.Equal("Lobby north", nats.Acs.Targets[3].NiceName);
        Assert.Equal(11, nats.Acs.Targets[3].AudioSourceId);
        Assert.True(nats.Acs.Targets[5].MicrophoneEnabled);
    }

    [Fact]
    public async Task FireTriggerInstances_ReachesTheAcsServer_AfterTheGroupIsRegistered()
    {
        await using var nats = await new TestNats().StartAcsAsync();
        await using var user = nats.Factory.CreateUserClient("telvonex_lannetor", "AcsTriggersClient");
        var client = new AcsTriggersClient(user, NullLogger<AcsTriggersClient>.Instance);

        Assert.Empty(await client.GetTriggerGroupsAsync(CancellationToken.None));
        Assert.True(await client.AddTriggerGroupAsync(CancellationToken.None));
        Assert.Equal("LanneTorComponentTriggers", Assert.Single(await client.GetTriggerGroupsAsync(CancellationToken.None)).GroupId);
        var instance = new TargetConnectionTriggerInstanceDto
        {
            InstanceId = 4,
            TriggerId = TargetConnectionTrigger.TargetConnectionTriggerId,
            Enabled = true,
            ParameterValues = new() { [TargetConnectionTrigger.TargetParameterId] = "dev_3", [TargetConnectionTrigger.StateParameterId] = TargetConnectionTrigger.OfflineStateOptionId },
        };

        await client.FireTriggerInstancesAsync([instance], TriggerActivationState.Pulse, CancellationToken.None);

        FireInstancesCommandV1? fired = null;
        for (var i = 0; i < 50 && !nats.Acs.Fired.TryPeek(out fired); i++) await Task.Delay(100);
        Assert.NotNull(fired);
        Assert.Equal(TargetConnectionTrigger.TargetConnectionTriggerId, fired.TriggerId);
        Assert.Equal([4], fired.InstanceIds);
        Assert.Equal(FireInstancesCommandActivityV1.Pulse, fired.Activity);
    }

    [Fact]
    public async Task RemoveTriggerGroup_ThatWasNeverRegistered_ReportsFalse()
    {
        await using var nats = await new TestNats().StartAcsAsync();
        await using var user = nats.Factory.CreateUserClient("telvonex_lannetor", "AcsTriggersClient");
        var client = new AcsTriggersClient(user, NullLogger<AcsTriggersClient>.Instance);

        Assert.False(await client.RemoveTriggerGroupAsync(CancellationToken.None));
        Assert.Null(await client.GetTriggerAsync("OnTargetState", CancellationToken.None));
    }
}
