/*
 * Builds the add-or-update request for the mute action: a volume controller chosen from
 * caller-supplied options, and a State choice of mute, unmute or toggle. The constants carry each
 * id placed in the request, so the same strings can be referred to by name.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Actions;

public static class MuteVolumeAction
{
    public const string ActionId = "Mute volume";
    /// <summary>
    /// The parameter id is "VolumeControllerId" while its displayed name is built from
    /// "VolumeController"; only the id is carried in the parameter's Id.
    /// </summary>
    public const string VolumeControllerParameterId = "VolumeControllerId";
    public const string StateParameterId = "State";

    /// <summary>
    /// These three ids are also the input to each option's LanguageContainer, so changing one
    /// changes both the option id and the source of its name.
    /// </summary>
    public const string MuteOptionId = "Mute";
    public const string UnMuteOptionId = "Unmute";
    public const string ToggleMuteOptionId = "Toggle";

    /// <summary>
    /// The default State is MuteOptionId, the first of the three options. volumeControllerOptions
    /// is used unchanged as the controller choices.
    /// </summary>
    public static AddOrUpdateActionRequestDto GetMuteVolumeAction(List<ActionOptionsDataDto> volumeControllerOptions)
    {
        AddOrUpdateActionRequestDto action = new AddOrUpdateActionRequestDto
        {
            AcsActionId = ActionId,
            GroupNames = new LanguageContainer("AudioManager"),
            GroupDescriptions = new LanguageContainer("ComponentActionsGroupDescriptions"),
            GroupProductionStatus = "Release",
            Names = new LanguageContainer("MuteVolume"),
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
                    Id = StateParameterId,
                    Names = new LanguageContainer(StateParameterId).Append(":"),
                    Type = "Enumeration",
                    Options =
                    [
                        new ActionOptionsDataDto
                        {
                            Id = MuteOptionId,
                            Names = new LanguageContainer(MuteOptionId),
                        },
                        new ActionOptionsDataDto
                        {
                            Id = UnMuteOptionId,
                            Names = new LanguageContainer(UnMuteOptionId),
                        },
                        new ActionOptionsDataDto
                        {
                            Id = ToggleMuteOptionId,
                            Names = new LanguageContainer(ToggleMuteOptionId),
                        },
                    ],
                    DefaultOptionId = MuteOptionId,
                },
            ],
        };
        return action;
    }
}
