/*
 * Builds the add-or-update request for the offset-volume action: a volume controller chosen from
 * caller-supplied options, and an integer offset. The controller parameter uses the same id,
 * "VolumeControllerId", as the mute and set-volume requests.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Actions;

public static class OffsetVolumeAction
{
    public const string ActionId = "Offset volume";
    public const string VolumeControllerParameterId = "VolumeControllerId";
    /// <summary>
    /// Offset is an integer limited to -200 through 200, with default 0. That span is twice the
    /// -100 through 100 of the Volume parameter in SetVolumeAction.
    /// </summary>
    public const string OffsetParameterId = "Offset";

    /// <summary>
    /// Each call builds a new request around volumeControllerOptions as passed.
    /// </summary>
    public static AddOrUpdateActionRequestDto GetOffsetVolumeAction(List<ActionOptionsDataDto> volumeControllerOptions)
    {
        AddOrUpdateActionRequestDto action = new AddOrUpdateActionRequestDto
        {
            AcsActionId = ActionId,
            GroupNames = new LanguageContainer("AudioManager"),
            GroupDescriptions = new LanguageContainer("ComponentActionsGroupDescriptions"),
            GroupProductionStatus = "Release",
            Names = new LanguageContainer("OffsetVolume"),
            Parameters =
            [
                new ActionParametersDto
                {
                    Id = VolumeControllerParameterId,
                    Names = new LanguageContainer("VolumeController").Append(":"),
                    Type = "Enumeration",
                    Options = volumeControllerOptions
                },
                new ActionParametersDto
                {
                    Id = OffsetParameterId,
                    Names = new LanguageContainer(OffsetParameterId).Append(":"),
                    Type = "Integer",
                    Range = new ActionRangeDataDto
                    {
                        Min = -200,
                        Max = 200,
                    },
                    DefaultValue = 0,
                },
            ],
        };
        return action;
    }
}
