/*
 * Trigger page contract: a settable rule model and a cancellable per-server refresh of trigger
 * capabilities.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public interface ITriggerPageViewModel
    {
        AggregatedRuleModel Rule { get; set; }
        Task UpdateTriggerCapabilitiesAsync(ServerId serverId, CancellationToken ct);
    }
}
