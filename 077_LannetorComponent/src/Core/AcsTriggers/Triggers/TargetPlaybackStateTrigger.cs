/*
 * Describes the playback-state trigger offered to ACS and turns a saved instance's parameter
 * values back into typed fields. The static class holds the string ids shared by both halves, and
 * GetTargetStateTrigger builds the definition: a target choice from caller-supplied options and a
 * state choice among started, stopped and while-playing. The instance DTO reads the same ids from
 * a dictionary in ParseParameterValues, rejects a missing or unlisted value with
 * AcsTriggerException, and maps the state string to TargetPlaybackStateChange. DeepCopy duplicates
 * the base fields and the raw parameter dictionary, not the parsed values.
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
/// The option ids here are the exact strings stored as parameter values and compared in
/// ParseParameterValues, so renaming one means values saved under the old id no longer parse.
/// </summary>
public static class TargetPlaybackStateTrigger
{
    /// <summary>
    /// Trigger Id
    /// </summary>
    public const string TargetPlaybackStateTriggerId = "OnTargetPlaybackState";

    /// <summary>
    /// Target Id
    /// </summary>
    public const string TargetParameterId = "PlaybackStateTarget";

    /// <summary>
    /// State parameter Id
    /// </summary>
    public const string StateParameterId = "StateToTrigger";
    
    public const string ContentTypeParameterId = "OnContentType";

    public const string PlaybackStartedOptionId = "PlaybackStartedOption";

    public const string PlaybackStoppedOptionId = "PlaybackStoppedOption";

    public const string WhilePlayingOptionId = "WhilePlayingOption";
    
    /// <summary>
    /// These content-type ids are the strings listed in ValidContentTypes and matched by
    /// ParseTargetContentType in the instance DTO.
    /// </summary>
    public const string AnnouncementOptionId = "AnnouncementType";
    
    public const string MusicOptionId = "MusicType";

    public const string PagingOptionId = "PagingType";

    /// <summary>
    /// The caller's targetOptions list is placed into the definition as the target parameter's
    /// options, and DefaultIdIfOnlyOne is called on that same list.
    /// </summary>
    public static AcsTriggerDto GetTargetStateTrigger(List<AcsTriggerParameterOptionDto> targetOptions) {
        return new AcsTriggerDto {
            ComponentId = Lannetor.Component.Shared.Constants.ComponentId,
            GroupId = TriggerConstants.TriggerGroupId,
            TriggerId = TargetPlaybackStateTriggerId,
            Names = new LanguageContainer("PlaybackStatusChanged").ToDictionary(),
            Parameters = [
                new AcsTriggerEnumerationParameterDto {
                    // Each ParameterId is the dictionary key that ParseParameterValues later looks
                    // up, so it must match the constant used there.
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
                            // Each OptionId in this list must also be in ValidTriggerStates and
                            // handled by ParseTargetState; an option that is missing from either
                            // makes parsing throw when that option is chosen.
                            NiceName = new LanguageContainer("PlaybackStarted"),
                            OptionId = PlaybackStartedOptionId,
                            Order = 0
                        },
                        new AcsTriggerParameterOptionDto {
                            NiceName = new LanguageContainer("PlaybackStopped"),
                            OptionId = PlaybackStoppedOptionId,
                            Order = 1
                        },
                        new AcsTriggerParameterOptionDto {
                            NiceName = new LanguageContainer("WhileAudioIsPlaying"),
                            OptionId = WhilePlayingOptionId,
                            Order = 2
                        }
                    ],
                    DefaultOptionId = PlaybackStoppedOptionId
                }
            ]
        };
    }
}

#region Target State Trigger Instance

/// <summary>
/// DTO representing an instance of the target playback state trigger
/// </summary>
public class TargetPlaybackStateTriggerInstanceDto : BaseTriggerInstanceDto
{
    // Internal State Lists
    private readonly List<string> ValidContentTypes = [
        TargetPlaybackStateTrigger.AnnouncementOptionId,
        TargetPlaybackStateTrigger.MusicOptionId,
        TargetPlaybackStateTrigger.PagingOptionId
    ];

    /// <summary>
    /// Per-instance allow-list for the state value, checked before ParseTargetState so that a bad
    /// value gets an error naming the accepted ids.
    /// </summary>
    private readonly List<string> ValidTriggerStates = [
        TargetPlaybackStateTrigger.PlaybackStartedOptionId,
        TargetPlaybackStateTrigger.PlaybackStoppedOptionId,
        TargetPlaybackStateTrigger.WhilePlayingOptionId
    ];
    
    /// <summary>
    /// Both overrides are constants for the class and do not depend on parsed parameters.
    /// </summary>
    public override TriggerType TriggerType => TriggerType.TargetPlaybackStateTrigger;
    public override TriggerActivationState TriggerActivationType => TriggerActivationState.Active;
    
    // The ID of the target being monitored
    public string TargetId { get; set; }
    
    // The state change we're waiting for
    public TargetPlaybackStateChange TriggerState { get; set; }

    public TargetPlaybackTypeChange TriggerContentType { get; set; } = TargetPlaybackTypeChange.Music;

    /// <summary>
    /// Runs in a fixed order: the target is read and assigned first, then the state is checked, so
    /// a missing or bad state throws after TargetId has already been set. Keys other than the
    /// target and state ids are ignored.
    /// </summary>
    public override void ParseParameterValues(IReadOnlyDictionary<string, string> parameterValues)
    {
        if (!parameterValues.TryGetValue(TargetPlaybackStateTrigger.TargetParameterId, out var targetId))
        {
            throw new AcsTriggerException("Failed to find the target parameter ID");
        }
        TargetId = targetId;

        if (!parameterValues.TryGetValue(TargetPlaybackStateTrigger.StateParameterId, out var triggerState))
        {
            throw new AcsTriggerException("No parameter for the target state in target state trigger instance");
        }
        // List.Contains uses ordinal, case-sensitive string equality, so "playbackstartedoption"
        // is rejected.
        if (!ValidTriggerStates.Contains(triggerState))
        {
            // For example, the value "Paused" produces "Invalid target state ID Paused, must be
            // one of PlaybackStartedOption, PlaybackStoppedOption, WhilePlayingOption".
            throw new AcsTriggerException($"Invalid target state ID {triggerState}, must be one of {string.Join(", ", ValidTriggerStates)}");
        }
        // Since the value has just been checked against the same three ids, the default arm of
        // ParseTargetState is not reached from here.
        TriggerState = ParseTargetState(triggerState);
    }

    /// <summary>
    /// The copy gets a new dictionary, so changes to its ParameterValues don't affect this
    /// instance. TargetId and TriggerState keep their defaults until ParseParameterValues is run on
    /// the copy. The Dictionary constructor throws if ParameterValues is null.
    /// </summary>
    public override IDtoType DeepCopy()
    {
        return new TargetPlaybackStateTriggerInstanceDto
        {
            TriggerId = TriggerId,
            InstanceId = InstanceId,
            Enabled = Enabled,
            ParameterValues = new Dictionary<string, string>(ParameterValues),
        };
    }
    
    /// <summary>
    /// Converts a trigger state string into a <see cref="TargetPlaybackStateChange"/> enumeration
    /// </summary>
    /// <param name="triggerState">The trigger state string to parse</param>
    /// <returns>A <see cref="TargetPlaybackStateChange"/> value</returns>
    /// <exception cref="AcsTriggerException">Throws an ACS TRigger exception if the trigger state is not supported</exception>
    private static TargetPlaybackStateChange ParseTargetState(string triggerState)
    {
        // Constant patterns compare the whole string, case-sensitively; e.g. "WhilePlayingOption"
        // gives WhilePlaying.
        return triggerState switch
        {
            TargetPlaybackStateTrigger.PlaybackStoppedOptionId => TargetPlaybackStateChange.PlaybackStopped,
            TargetPlaybackStateTrigger.PlaybackStartedOptionId => TargetPlaybackStateChange.PlaybackStarted,
            TargetPlaybackStateTrigger.WhilePlayingOptionId => TargetPlaybackStateChange.WhilePlaying,
            _ => throw new AcsTriggerException($"Unsupported trigger state: {triggerState}")
        };
    }
    
    /// <summary>
    /// Maps content-type option ids to TargetPlaybackTypeChange in the same way ParseTargetState
    /// maps state ids, throwing AcsTriggerException for any other string.
    /// </summary>
    private static TargetPlaybackTypeChange ParseTargetContentType(string triggerContentType)
    {
        return triggerContentType switch
        {
            TargetPlaybackStateTrigger.AnnouncementOptionId => TargetPlaybackTypeChange.Announcement,
            TargetPlaybackStateTrigger.MusicOptionId => TargetPlaybackTypeChange.Music,
            TargetPlaybackStateTrigger.PagingOptionId => TargetPlaybackTypeChange.Paging,
            _ => throw new AcsTriggerException($"Unsupported trigger content type: {triggerContentType}")
        };
    }
}
#endregion
