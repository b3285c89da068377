/*
 * Builds the add-or-update request for playing an audio file, with five parameters: target and
 * audio-file lists supplied by the caller, a fixed priority enumeration, an integer repeat count
 * and an integer start id. The start-id parameter uses the same id, label and range as the only
 * parameter of StopAnnouncementAction, so both requests describe that number alike.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Actions;

public static class PlayAnnouncementAction
{
    public const string ActionId = "Play Audio File";
    public const string TargetParameterId = "Target";
    public const string AnnouncementParameterId = "AudioFile";
    public const string PriorityParameterId = "Priority";
    /// <summary>
    /// Repeat is an integer ranging from -1 through 100, with default 1. Its displayed name is
    /// built from "PlayNumberOfTimes" rather than from this id.
    /// </summary>
    public const string RepeatParameterId = "Repeat";
    /// <summary>
    /// Private here, but it equals the public StopAnnouncementAction.CustomActionId. Its parameter
    /// accepts 0 through int.MaxValue (2147483647) and defaults to 0.
    /// </summary>
    private const string CustomActionId = "CustomActionId";

    /// <summary>
    /// Priority ids are upper-case strings, while the option names are built from "High", "Medium"
    /// and "Low". The request's default is PriorityMediumOptionId.
    /// </summary>
    public const string PriorityLowOptionId = "LOW";
    public const string PriorityMediumOptionId = "MEDIUM";
    public const string PriorityHighOptionId = "HIGH";
    /// <summary>
    /// Each call returns a new request. Both lists are placed as given: targetOptions as the Target
    /// choices and announcementOptions as the AudioFile choices.
    /// </summary>
    public static AddOrUpdateActionRequestDto GetPlayAnnouncementAction(List<ActionOptionsDataDto> targetOptions, List<ActionOptionsDataDto> announcementOptions)
    {
        AddOrUpdateActionRequestDto action = new AddOrUpdateActionRequestDto
        {
            AcsActionId = ActionId,
            GroupNames = new LanguageContainer("AudioManager"),
            GroupDescriptions = new LanguageContainer("ComponentActionsGroupDescriptions"),
            GroupProductionStatus = "Release",
            Names = new LanguageContainer("PlayAudioFile"),
            Parameters =
            [
                new ActionParametersDto
                {
                    Id = TargetParameterId,
                    Names = new LanguageContainer(TargetParameterId).Append(":"),
                    Type = "Enumeration",
                    Options = targetOptions
                },
                new ActionParametersDto
                {
                    Id = AnnouncementParameterId,
                    Names = new LanguageContainer(AnnouncementParameterId).Append(":"),
                    Type = "Enumeration",
                    Options = announcementOptions
                },
                new ActionParametersDto
                {
                    Id = PriorityParameterId,
                    Names = new LanguageContainer(PriorityParameterId).Append(":"),
                    Type = "Enumeration",
                    Options =
                    [
                        new ActionOptionsDataDto
                        {
                            // Options are listed from high to low, the reverse of the order in
                            // which the constants are declared above.
                            Id = PriorityHighOptionId,
                            Names = new LanguageContainer("High"),
                        },
                        new ActionOptionsDataDto
                        {
                            Id = PriorityMediumOptionId,
                            Names = new LanguageContainer("Medium"),
                        },
                        new ActionOptionsDataDto
                        {
                            Id = PriorityLowOptionId,
                            Names = new LanguageContainer("Low"),
                        },
                    ],
                    DefaultOptionId = PriorityMediumOptionId,
                },
                new ActionParametersDto
                {
                    Id = RepeatParameterId,
                    Names = new LanguageContainer("PlayNumberOfTimes").Append(":"),
                    Type = "Integer",
                    Range = new ActionRangeDataDto
                    {
                        Min = -1,
                        Max = 100,
                    },
                    DefaultValue = 1,
                },
                new ActionParametersDto
                {
                    Id = CustomActionId,
                    Names = new LanguageContainer("StartId").Append(":"),
                    Type = "Integer",
                    Range = new ActionRangeDataDto
                    {
                        Min = 0,
                        Max = int.MaxValue,
                    },
                    DefaultValue = 0,
                },
            ],
        };
        return action;
    }
}
