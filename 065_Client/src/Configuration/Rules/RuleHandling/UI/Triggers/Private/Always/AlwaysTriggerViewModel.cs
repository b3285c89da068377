/*
 * Offers the always-active trigger choice, which has no settings. Initialization does nothing, and
 * every request yields a fresh AlwaysActiveTriggerModel for the current server.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Always
{
    internal class AlwaysTriggerViewModel : StandardSelectableTriggerViewModelBase
    {
        public AlwaysTriggerViewModel() : base(
            Resources.AddTriggerDialog_AlwaysActive,
            Resources.AddTriggerDialog_AlwaysActive,
            Resources.AddTriggerDialog_AlwaysActiveTriggerDescription,
            TriggerType.AlwaysActive,
            "always_active",
            UserInteractionTelemetryResources.AlwaysActive,
            "add-triggers")
        {
        }

        /// <summary>
        /// This always reports success without calling Validate, and it ignores the rule and the
        /// capability lists. An edited model is never reused, because a new one is built on each
        /// call.
        /// </summary>
        public override Task<(bool, TriggerModel)> TryGetAndValidateAsync(
            AggregatedRuleModel parentRule,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            return Task.FromResult((
                true,
                (TriggerModel)new AlwaysActiveTriggerModel(null, null, this.ServerId)
            ));
        }

        protected override Task InitializeInternalAsync(
            AggregatedRuleModel parentRule,
            TriggerModel modelToEdit,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // There is nothing to load, so an already completed task is returned.
            return Task.CompletedTask;
        }
    }
}
