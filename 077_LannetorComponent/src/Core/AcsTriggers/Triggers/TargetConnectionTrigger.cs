using System;
using System.Collections.Generic;
using System.Linq;

using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Dto.Extensions;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.AcsTriggers.Triggers.Enums;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Shared;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers.Triggers
{
    /// <summary>
    /// Contains utility methods for a target connection state change trigger.
    /// </summary>
    public static class TargetConnectionTrigger
    {
        /// <summary>
        /// The ID of the target connection change trigger.
        /// </summary>
        public const string TargetConnectionTriggerId = "OnTargetConnection";

        /// <summary>
        /// The ID of the target parameter in a target connection change trigger instance.
        /// </summary>
        public const string TargetParameterId = "ConnectionStateTarget";

        /// <summary>
        /// The ID of the state parameter in a target connection change trigger instance.
        /// </summary>
        public const string StateParameterId = "StateToTrigger";

        /// <summary>
        /// The ID of the online state parameter option in a target connection change trigger instance.
        /// </summary>
        public const string OnlineStateOptionId = "TargetOnline";

        /// <summary>
        /// The ID of the offline state parameter option in a target connection change trigger instance.
        /// </summary>
        public const string OfflineStateOptionId = "TargetOffline";

        /// <summary>
        /// Creates a trigger DTO for the target connection change trigger.
        /// </summary>
        /// <param name="targetOptions">The options that a target can be. It is recommended that the first is a 'no target' option, and add other targets afterwards</param>
        /// <returns>The trigger DTO.</returns>
        public static AcsTriggerDto GetTargetConnectionTrigger(List<AcsTriggerParameterOptionDto> targetOptions)
        {
            // Names and parameter labels are built from LanguageContainer entries; this trigger is
            // registered under the fixed component and group IDs.
            return new AcsTriggerDto()
            {
                ComponentId = "telvonex_lannetor",
                GroupId = "LanneTorComponentTriggers",
                TriggerId = TargetConnectionTriggerId,
                Names = new LanguageContainer("DeviceStatusChanged")
                    .ToDictionary(),
                Parameters = [
                    new AcsTriggerEnumerationParameterDto()
                    {
                        // The target option list is used as given, not copied.
                        // DefaultIdFirstAlways takes its default from this list, which is why the
                        // first entry is recommended to be the 'no target' option.
                        ParameterId = TargetParameterId,
                        NiceName = new LanguageContainer("Target").Append(":"),
                        Options = targetOptions,
                        DefaultOptionId = targetOptions.DefaultIdFirstAlways(),
                    },
                    new AcsTriggerEnumerationParameterDto()
                    {
                        ParameterId = StateParameterId,
                        NiceName = new LanguageContainer("State").Append(":"),
                        Options = [
                            new() {NiceName = new LanguageContainer("Online"), OptionId = OnlineStateOptionId, Order = 0},
                            new() {NiceName = new LanguageContainer("Offline"), OptionId = OfflineStateOptionId, Order = 1}
                        ],
                        DefaultOptionId = OfflineStateOptionId
                    },
                ],
            };
        }
    }

    /// <summary>
    /// Represents a target connection (online/offline) state change trigger instance.
    /// </summary>
    public class TargetConnectionTriggerInstanceDto : BaseTriggerInstanceDto
    {
        /// <inheritdoc cref="BaseTriggerInstanceDto.TriggerType"/>
        public override TriggerType TriggerType => TriggerType.TargetConnectionTrigger;

        /// <inheritdoc cref="BaseTriggerInstanceDto.TriggerActivationType"/>
        public override TriggerActivationState TriggerActivationType => TriggerActivationState.Active;

        /// <summary>
        /// The Id of the target for the target state change trigger instance.
        /// </summary>
        public string? TargetId { get; set; }

        /// <summary>
        /// The connection state this trigger instance should trigger the control on.
        /// </summary>
        public TargetConnectionChange TriggerState { get; set; }

        /// <summary>
        /// This is the allow-list for the state parameter. It must stay in step with the options
        /// offered in GetTargetConnectionTrigger and with ParseTargetState.
        /// </summary>
        private readonly List<string> ValidTriggerConnections = [TargetConnectionTrigger.OnlineStateOptionId, TargetConnectionTrigger.OfflineStateOptionId];

        /// <inheritdoc cref="BaseTriggerInstanceDto.ParseParameterValues" />
        public override void ParseParameterValues(IReadOnlyDictionary<string, string> parameterValues)
        {
            // The target value is not checked against the offered options. Any string, including
            // an empty one, is accepted as the target ID.
            if (!parameterValues.TryGetValue(TargetConnectionTrigger.TargetParameterId, out var target) || target is null)
            {
                throw new AcsTriggerException("Failed to find the target parameter ID");
            }
            TargetId = target;
            
            // The target is already assigned before this check, so a failure here leaves TargetId
            // updated while TriggerState keeps its old value.
            if (!parameterValues.TryGetValue(TargetConnectionTrigger.StateParameterId, out var triggerState))
            {
                throw new AcsTriggerException("No parameter for the target connection state in target connection state trigger instance");
            }
            if (!ValidTriggerConnections.Contains(triggerState))
            {
                throw new AcsTriggerException("Invalid target connection state ID " + triggerState + ", must be one of " + string.Join(", ", ValidTriggerConnections));
            }
            // For example, "TargetOffline" maps to Offline. The allow-list check above makes the
            // default arm of ParseTargetState unreachable from this method.
            TriggerState = ParseTargetState(triggerState);
        }

        /// <inheritdoc cref="BaseTriggerInstanceDto.DeepCopy()" />
        public override IDtoType DeepCopy()
        {
            // The copy is rebuilt through the ParameterValues setter, so TargetId and TriggerState
            // are re-derived from the copied dictionary rather than copied directly.
            return new TargetConnectionTriggerInstanceDto()
            {
                TriggerId = TriggerId,
                InstanceId = InstanceId,
                Enabled = Enabled,
                ParameterValues = new Dictionary<string, string>(ParameterValues),
            };
        }

        private static TargetConnectionChange ParseTargetState(string triggerState) => triggerState switch
        {
            TargetConnectionTrigger.OfflineStateOptionId => TargetConnectionChange.Offline,
            TargetConnectionTrigger.OnlineStateOptionId => TargetConnectionChange.Online,
            _ => throw new AcsTriggerException($"Unsupported trigger connection state: " + triggerState),
        };
    }
}
