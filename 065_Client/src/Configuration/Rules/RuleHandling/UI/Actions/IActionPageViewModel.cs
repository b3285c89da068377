/*
 * Action page contract: a settable rule model, an edit-action command, and a cancellable
 * per-server refresh of action capabilities.
 */
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Rules.RuleHandling.UI.Actions
{
    public interface IActionPageViewModel
    {
        AggregatedRuleModel Rule { get; set; }
        ICommand EditActionCommand { get; }
        Task UpdateActionCapabilitiesAsync(ServerId serverId, CancellationToken ct);
    }
}
