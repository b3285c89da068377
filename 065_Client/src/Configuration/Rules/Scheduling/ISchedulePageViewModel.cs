/*
 * Schedule page contract: a settable rule model, a settable always-checked flag, and a cancellable
 * per-server schedule refresh.
 */
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.UI;

namespace Client.Configuration.Rules.Scheduling
{
    public interface ISchedulePageViewModel
    {
        AggregatedRuleModel Rule { get; set; }
        bool IsAlwaysChecked { get; set; }
        Task UpdateSchedulesAsync(ServerId serverId, CancellationToken ct);
    }
}
