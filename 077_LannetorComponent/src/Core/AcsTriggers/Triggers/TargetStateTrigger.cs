/*
 * Describes the target enabled/disabled trigger and parses a saved instance's parameters back into
 * a target id and a TargetStateChange value. TargetStateTrigger holds the parameter and option ids
 * and builds the definition from caller-supplied target options, plus a fixed
 * Enabled/Disabled/AnyChange choice that defaults to AnyChange. TargetStateTriggerInstanceDto
 * reads those same ids in ParseParameterValues and throws AcsTriggerException when the target is
 * missing or null, or when the state is missing or unlisted. It then maps the state string, while
 * DeepCopy keeps only the base fields and a new parameter dictionary.
 */
using Lannetor.Component.Core.AcsTriggers.Dto;
using Lannetor.Component.Core.AcsTriggers.Dto.Extensions;
using Lannetor.Component.Core.AcsTriggers.Enums;
using Lannetor.Component.Core.AcsTriggers.Exceptions;
using Lannetor.Component.Core.Cache.Dto;
using Lannetor.Component.Core.Shared;
using System.Collections.Generic;

namespace Lannetor.Component.Core.AcsTriggers.Triggers;

using Enums;

/// <summary>
/// StateParameterId holds the same string "StateToTrigger" as the playback trigger's state key, so
/// the key alone does not tell which of the two triggers a value belongs to.
/// </summary>
public static class TargetStateTrigger
{
    /// <summary>
    /// Trigger Id
    /// </summary>
    public const string TargetStateTriggerId = "OnTargetState";

    /// <summary>
    /// Target Id
    /// </summary>
    public const string TargetParameterId = "TargetEnableStateTarget";

    /// <summary>
    /// State parameter Id
    /// </summary>
    public const string StateParameterId = "StateToTrigger";
    
    /// <summary>
    /// Triggered on target enabled option Id
    /// </summary>
    public const string EnabledStateOptionId = "TargetEnabled";

    /// <summary>
    /// Triggered on target disabled option Id
    /// </summary>
    public const string DisabledStateOptionId = "TargetDisabled";
    
    /// <summary>
    /// Triggered on any change to the target state Option Id
    /// </summary>
    public const string AnyChangeOptionId = "TargetChanged";
    
    /// <summary>
    /// The supplied targetOptions list becomes the target parameter's options as given, and its
    /// default comes from DefaultIdIfOnlyOne called on that list.
    /// </summary>
    public static AcsTriggerDto GetTargetStateTrigger(List<AcsTriggerParameterOptionDto> targetOptions) {
        return new AcsTriggerDto {
            ComponentId = Lannetor.Component.Shared.Constants.ComponentId,
            GroupId = TriggerConstants.TriggerGroupId,
            TriggerId = TargetStateTriggerId,
            Names = new LanguageContainer("TargetEnabledOrDisabled").ToDictionary(),
            Parameters = [
                new AcsTriggerEnumerationParameterDto {
                    // This key must equal what ParseParameterValues looks up; otherwise every
                    // saved instance fails with "Failed to find the target parameter ID".
                    ParameterId = TargetParameterId,
                    NiceName = new LanguageContainer("Target").Append(":"),
                    Options = targetOptions,
                    DefaultOptionId = targetOptions.DefaultIdIfOnlyOne()
                },
                new AcsTriggerEnumerationParameterDto {
                    ParameterId = StateParameterId,
                    NiceName = new LanguageContainer("State").Append(":"),
                    Options = [
                        new AcsTriggerParameterOptionDto {
                            // Each OptionId here must appear in ValidTriggerStates and in the
                            // ParseTargetState switch; otherwise choosing it makes parsing throw.
                            NiceName = new LanguageContainer("Enabled"),
                            OptionId = EnabledStateOptionId,
                            Order = 0
                        },
                        new AcsTriggerParameterOptionDto {
                            NiceName = new LanguageContainer("Disabled"),
                            OptionId = DisabledStateOptionId,
                            Order = 1
                        },
                        new AcsTriggerParameterOptionDto {
                            NiceName = new LanguageContainer("AnyChange"),
                            OptionId = AnyChangeOptionId,
                            Order = 2
                        }
                    ],
                    DefaultOptionId = AnyChangeOptionId
                }
            ]
        };
    }
}

#region Target State Trigger Instance

/// <summary>
/// DTO representing an instance of the target state trigger
/// </summary>
public class TargetStateTriggerInstanceDto : BaseTriggerInstanceDto
{
    // Internal State Lists
    private readonly List<string> ValidTriggerStates = [
        TargetStateTrigger.DisabledStateOptionId,
        TargetStateTrigger.EnabledStateOptionId,
        TargetStateTrigger.AnyChangeOptionId
    ];
    
    /// <summary>
    /// Constant for every instance, independent of the parsed parameters.
    /// </summary>
    public override TriggerType TriggerType => TriggerType.TargetStateTrigger;
    public override TriggerActivationState TriggerActivationType => TriggerActivationState.Active;
    
    // The ID of the target being monitored
    public string TargetId { get; set; }
    
    // The state change we're waiting for
    public TargetStateChange TriggerState { get; set; }

    /// <summary>
    /// Order matters: TargetId is set before the state is examined, so a missing or bad state
    /// throws after TargetId has already changed. Extra keys in the dictionary are ignored.
    /// </summary>
    public override void ParseParameterValues(IReadOnlyDictionary<string, string> parameterValues)
    {
        // A key that is present with a null value is rejected the same way as a missing key.
        if (!parameterValues.TryGetValue(TargetStateTrigger.TargetParameterId, out var targetId) || targetId is null)
        {
            throw new AcsTriggerException("Failed to find the target parameter ID");
        }
        TargetId = targetId;

        if (!parameterValues.TryGetValue(TargetStateTrigger.StateParameterId, out var triggerState))
        {
            throw new AcsTriggerException("No parameter for the target state in target state trigger instance");
        }
        // List.Contains uses ordinal, case-sensitive comparison, so "targetenabled" fails with a
        // message listing TargetDisabled, TargetEnabled, TargetChanged.
        if (!ValidTriggerStates.Contains(triggerState))
        {
            throw new AcsTriggerException($"Invalid target state ID {triggerState}, must be one of {string.Join(", ", ValidTriggerStates)}");
        }
        // After the allow-list check, the default arm of ParseTargetState cannot be reached from
        // this call.
        TriggerState = ParseTargetState(triggerState);
    }

    /// <summary>
    /// Only the raw parameters are copied, into a new dictionary; TargetId and TriggerState keep
    /// their defaults until the copy's ParseParameterValues runs. The Dictionary constructor throws
    /// if ParameterValues is null.
    /// </summary>
    public override IDtoType DeepCopy()
    {
        return new TargetStateTriggerInstanceDto
        {
            TriggerId = TriggerId,
            InstanceId = InstanceId,
            Enabled = Enabled,
            ParameterValues = new Dictionary<string, string>(ParameterValues),
        };
    }
    
    /// <summary>
    /// Converts a trigger state string into a <see cref="TargetStateChange"/> enumeration
    /// </summary>
    /// <param name="triggerState">The trigger state string to parse</param>
    /// <returns>A <see cref="TargetStateChange"/> value</returns>
    /// <exception cref="AcsTriggerException">Throws an ACS TRigger exception if the trigger state is not supported</exception>
    private static TargetStateChange ParseTargetState(string triggerState)
    {
        // For example, "TargetChanged" maps to AnyChange; matching is whole-string and
        // case-sensitive.
        return triggerState switch
        {
            TargetStateTrigger.EnabledStateOptionId => TargetStateChange.TargetEnabled,
            TargetStateTrigger.DisabledStateOptionId => TargetStateChange.TargetDisabled,
            TargetStateTrigger.AnyChangeOptionId => TargetStateChange.AnyChange,
            _ => throw new AcsTriggerException($"Unsupported trigger state: {triggerState}")
        };
    }
}
#endregion
