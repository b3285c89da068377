/*
 * Builds the add-or-update request for the set-volume action: a volume controller chosen from
 * caller-supplied options, and an integer volume. Each call creates a new request.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Actions;

public static class SetVolumeAction
{
    public const string ActionId = "Set volume";
    public const string VolumeControllerParameterId = "VolumeControllerId";
    /// <summary>
    /// Volume is an integer limited to -100 through 100, with default 0. The allowed values include
    /// negatives, and 0 is the midpoint of that range.
    /// </summary>
    public const string VolumeParameterId = "Volume";

    public static AddOrUpdateActionRequestDto GetSetVolumeAction(List<ActionOptionsDataDto> volumeControllerOptions)
    {
        AddOrUpdateActionRequestDto action = new AddOrUpdateActionRequestDto
        {
            AcsActionId = ActionId,
            GroupNames = new LanguageContainer("AudioManager"),
            GroupDescriptions = new LanguageContainer("ComponentActionsGroupDescriptions"),
            GroupProductionStatus = "Release",
            Names = new LanguageContainer("SetVolume"),
            Parameters =
            [
                new ActionParametersDto
                {
                    // Same controller parameter id as in the mute and offset-volume requests, with
                    // the choices taken from volumeControllerOptions unchanged.
                    Id = VolumeControllerParameterId,
                    Names = new LanguageContainer("VolumeController").Append(":"),
                    Type = "Enumeration",
                    Options = volumeControllerOptions
                },
                new ActionParametersDto
                {
                    Id = VolumeParameterId,
                    Names = new LanguageContainer(VolumeParameterId).Append(":"),
                    Type = "Integer",
                    Range = new ActionRangeDataDto
                    {
                        Min = -100,
                        Max = 100,
                    },
                    DefaultValue = 0,
                },
            ],
        };
        return action;
    }
}
