// Stands in for the ACS server's stores: what components registered or sent it.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using Telvonex.Acs.ServiceApi.Services.AcsServer.AudioManagerPro.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.FireInstances.V1.Models;

namespace AcsServer;

public class AcsState
{
    public ConcurrentDictionary<string, TriggerGroupV1> Groups { get; } = new();

    public ConcurrentDictionary<string, TriggerV1> Triggers { get; } = new();

    public ConcurrentDictionary<int, TriggerInstanceV1> Instances { get; } = new();

    public ConcurrentQueue<FireInstancesCommandV1> Fired { get; } = new();

    public ConcurrentDictionary<int, AudioManagerTargetV1> Targets { get; } = new();

    public ConcurrentDictionary<string, JsonObject> WebPages { get; } = new();

    public ConcurrentDictionary<string, JsonObject> Actions { get; } = new();

    public ConcurrentQueue<JsonObject> LogEntries { get; } = new();

    public ConcurrentQueue<JsonObject> Events { get; } = new();
}
