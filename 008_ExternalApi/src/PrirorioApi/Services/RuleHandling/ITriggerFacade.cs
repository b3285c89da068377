/*
 * WCF service contract that activates, deactivates or pulses triggers addressed by name strings.
 * Unlike the other facades, none of its calls takes a cancellation token.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.PrirorioApi.Services.RuleHandling
{
    [ServiceContract]
    public interface ITriggerFacade
    {
        Task ActivateTriggerAsync(string triggerName);
        Task ActivateDeactivateTriggerAsync(string triggerName, int deactivateAfterSeconds);
        Task DeactivateTriggerAsync(string triggerName);
        Task PulseTriggerAsync(string triggerName);
    }
}
