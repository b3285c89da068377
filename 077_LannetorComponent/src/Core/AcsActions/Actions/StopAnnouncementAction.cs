/*
 * Builds the add-or-update request for the stop-audio-file action, which takes no caller input and
 * has one integer parameter.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Actions;

public static class StopAnnouncementAction
{
    public const string ActionId = "Stop Audio File";
    /// <summary>
    /// Equal to the private CustomActionId of PlayAnnouncementAction, and described the same way
    /// here: label built from "StartId", range 0 through int.MaxValue, default 0.
    /// </summary>
    public const string CustomActionId = "CustomActionId";
    /// <summary>
    /// Needs no arguments because the only parameter is fixed; each call still returns a new
    /// request.
    /// </summary>
    public static AddOrUpdateActionRequestDto GetStopAnnouncementAction()
    {
        AddOrUpdateActionRequestDto action = new AddOrUpdateActionRequestDto
        {
            AcsActionId = ActionId,
            GroupNames = new LanguageContainer("AudioManager"),
            GroupDescriptions = new LanguageContainer("ComponentActionsGroupDescriptions"),
            GroupProductionStatus = "Release",
            Names = new LanguageContainer("StopAudioFile"),
            Parameters =
            [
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
