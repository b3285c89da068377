using System.Collections.Generic;
using System.Linq;

using Lannetor.Component.Core.AcsTriggers.Dto.Extensions;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.Shared;
using Lannetor.Component.Core.Cache.Dto;

using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.AcsTriggers.Triggers
{
    /// <summary>
    /// Represents an abstract trigger instance created by users
    /// </summary>
    public abstract class BaseTriggerInstanceDto : IDtoType
    {
        /// <summary>
        /// The unique ID of this trigger instance
        /// </summary>
        public required int InstanceId { get; set; }

        /// <inheritdoc cref="IDtoType"/>
        public string Id => InstanceId.ToString();

        /// <summary>
        /// The unique ID of this trigger type
        /// </summary>
        public required string TriggerId { get; set; }

        /// <summary>
        /// The type of this trigger (enumerated for easier comparison)
        /// </summary>
        public abstract TriggerType TriggerType { get; }

        /// <summary>
        /// The activation type of this trigger (If this trigger should be considered while the Component Trigger is active, inactive, or it is a momentary pulse.)
        /// </summary>
        public abstract TriggerActivationState TriggerActivationType { get; }

        /// <summary>
        /// The values of the parameter values, as sourced from the SDK.
        /// If set, triggers <see cref="ParseParameterValues" />.
        /// </summary>
        public required Dictionary<string, string> ParameterValues
        {
            // Returns the stored dictionary itself. Mutating it does not re-run
            // ParseParameterValues, so the parsed properties can drift from these values.
            get => parameterValues;
            set
            {
                parameterValues = value;
                // Parsing runs on every assignment, including the one from an object initializer,
                // so a subclass whose parse throws makes construction itself fail when the values
                // are invalid.
                ParseParameterValues(parameterValues);
            }
        }

        /// <summary>
        /// The initial empty value never passes through ParseParameterValues, so parsed properties
        /// stay at their defaults until the required setter runs.
        /// </summary>
        private Dictionary<string, string> parameterValues = [];

        /// <summary>
        /// Whether this trigger is enabled. Check <see cref="TriggerActivationType" /> to check the type of activation.
        /// </summary>
        public required bool Enabled { get; set; }

        /// <summary>
        /// Parses the Dictionary of <paramref name="parameters" /> into this trigger's properties
        /// (e.g., input boxes become a name of a camera, or a state of the target).
        /// </summary>
        /// <param name="parameters">Requests parameter values to be assigned into the properties of the trigger instance.</param>
        public abstract void ParseParameterValues(IReadOnlyDictionary<string, string> parameters);

        /// <inheritdoc cref="IDtoType"/>
        public bool EqualsTo(IDtoType other)
        {
            // Equality is only the instance ID, compared as a string. TriggerId, Enabled and
            // parameter values are ignored.
            return Id == other.Id;
        }

        /// <inheritdoc cref="IDtoType"/>
        public abstract IDtoType DeepCopy();

        /// <inheritdoc cref="IDtoType"/>
        public bool CopyFrom(IDtoType other)
        {
            // Any BaseTriggerInstanceDto is accepted, even one of a different subclass, and its
            // parameter values are then parsed by this instance's own rules.
            if (other is not BaseTriggerInstanceDto trigger)
            {
                return false;
            }

            InstanceId = trigger.InstanceId;
            TriggerId = trigger.TriggerId;
            Enabled = trigger.Enabled;
            // A copy of the dictionary is assigned, so the two objects do not share it. Going
            // through the setter re-parses the values, and that can throw for this subclass.
            ParameterValues = trigger.ParameterValues.ToDictionary(entry => entry.Key, entry => entry.Value);

            return true;
        }

        public override string ToString()
        {
            return $"Trigger Instance: {Id}, TriggerId {TriggerId}, Parameters: { string.Join(", ", ParameterValues.Select(kv => $"{{ ParameterId: {kv.Key}, ParameterValue: {kv.Value} }}")) }";
        }
    }
}
