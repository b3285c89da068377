/*
 * WCF service contract acting on triggers identified only by a name string; none of its four calls
 * takes a cancellation token or returns data.
 */
using System.ServiceModel;
using System.Threading.Tasks;

namespace Telvonex.PrirorioApi.Services.RuleHandling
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
