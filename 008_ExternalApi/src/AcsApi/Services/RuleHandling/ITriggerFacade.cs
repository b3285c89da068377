using Telvonex.Remoting.Common;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.RuleHandling
{
    /// <summary>
    /// ACS external API operations related to Trigger service.
    /// </summary>
    [ServiceContract]
    public interface ITriggerFacade
    {
        /// <summary>
        /// Activates a trigger.
        /// </summary>
        /// <remarks>Available from ACS version 7.5</remarks>
        /// <param name="triggerName">Trigger name.</param>
        [HttpGet]
        [HttpPost]
        Task ActivateTriggerAsync(string triggerName);

        /// <summary>
        /// Activates a trigger for the specified amount of time.
        /// If the trigger is already active then the new deactivation time overrides the old value.
        /// </summary>
        /// <remarks>Available from ACS version 7.5</remarks>
        /// <param name="triggerName">Trigger name.</param>
        /// <param name="deactivateAfterSeconds">Time in seconds before the trigger deactivates.</param>
        [HttpGet]
        [HttpPost]
        Task ActivateDeactivateTriggerAsync(string triggerName, int deactivateAfterSeconds);

        /// <summary>
        /// Deactivates a trigger.
        /// </summary>
        /// <remarks>Available from ACS version 7.5</remarks>
        /// <param name="triggerName">Trigger name.</param>
        [HttpGet]
        [HttpPost]
        Task DeactivateTriggerAsync(string triggerName);

        /// <summary>
        /// Pulses the trigger.
        /// E.g. what happens when you toggle an input in rules.
        /// </summary>
        /// <remarks>Available from ACS version 7.5</remarks>
        /// <param name="triggerName">Trigger name.</param>
        [HttpGet]
        [HttpPost]
        Task PulseTriggerAsync(string triggerName);
    }
}
