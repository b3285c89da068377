/*
 * Minimal contract for trigger dialogs: the trigger model being edited and its server.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers
{
    public interface ITriggerDialog
    {
        Client.Configuration.Rules.RuleHandling.Data.Triggers.TriggerModel Trigger { get; set; }
        Telvonex.ClientCommunication.Servers.ServerId ServerId { get; set; }
    }
}
