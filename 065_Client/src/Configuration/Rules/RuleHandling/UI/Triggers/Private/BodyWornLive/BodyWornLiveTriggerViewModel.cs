/*
 * Offers the body-worn live trigger choice, which has no settings of its own. Initialization does
 * nothing, and each request builds a new BodyWornLiveTriggerModel for the current server.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Client.Common.Telemetering;
using Client.Configuration.Rules.RuleHandling.Data.Triggers;
using Client.Properties;
using WindowsClientApi.Services.RuleHandling;
using WindowsClientApi.Services.RuleHandling.Triggers;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.BodyWornLive
{
    internal class BodyWornLiveTriggerViewModel : StandardSelectableTriggerViewModelBase
    {
        public BodyWornLiveTriggerViewModel() : base(
            Resources.AddTriggerDialog_BodyWornLiveTrigger,
            Resources.AddTriggerDialog_BodyWornLiveTrigger,
            Resources.AddTriggerDialog_BodyWornLiveTriggerDescription,
            TriggerType.BodyWornLive,
            "bodyworn_live",
            UserInteractionTelemetryResources.BodyWornLive,
            "create-body-worn-live-triggers")
        { }

        public override Task<(bool, TriggerModel)> TryGetAndValidateAsync(
            AggregatedRuleModel parentRule,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // Unlike the always-active choice, the success flag comes from Validate. The model is
            // built either way, so a caller must check the flag rather than the model.
            return Task.FromResult((
                Validate(),
                (TriggerModel)new BodyWornLiveTriggerModel(null, null, ServerId)
            ));
        }

        protected override Task InitializeInternalAsync(
            AggregatedRuleModel parentRule,
            TriggerModel modelToEdit,
            IEnumerable<DeviceTriggerCapabilitiesDto> deviceCapabilities,
            IEnumerable<CameraTriggerCapabilitiesDto> cameraCapabilities)
        {
            // There is no data to fetch, so the edited model and the capabilities are ignored and
            // a completed task is returned.
            return Task.CompletedTask;
        }
    }
}
