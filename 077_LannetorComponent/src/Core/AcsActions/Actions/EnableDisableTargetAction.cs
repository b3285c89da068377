/*
 * Builds the add-or-update request for the enable-or-disable-target action: one Target enumeration
 * whose choices come from the caller, and one State enumeration with two fixed choices. The
 * constants hold every id written into the request, so other code can use the same names instead
 * of repeating the literals.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.AcsActions.Actions;

public static class EnableDisableTargetAction
{
    public const string ActionId = "Enable or disable target";
    public const string TargetParameterId = "Target";
    public const string StateParameterId = "State";

    /// <summary>
    /// State choices are identified by the strings "true" and "false". The request's default points
    /// at EnableOptionId, so any rename must keep that default equal to one of these two ids.
    /// </summary>
    public const string EnableOptionId = "true";
    public const string DisableOptionId = "false";
    
    /// <summary>
    /// Each call builds a new request. targetOptions becomes the Target choices as passed, so an
    /// empty list gives a Target parameter with nothing to pick.
    /// </summary>
    public static AddOrUpdateActionRequestDto GetEnableDisableTargetAction(List<ActionOptionsDataDto> targetOptions)
    {
        AddOrUpdateActionRequestDto action = new AddOrUpdateActionRequestDto
        {
            AcsActionId = ActionId,
            GroupNames = new LanguageContainer("AudioManager"),
            GroupDescriptions = new LanguageContainer("ComponentActionsGroupDescriptions"),
            GroupProductionStatus = "Release",
            Names = new LanguageContainer("EnableOrDisableTarget"),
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
                    Id = StateParameterId,
                    Names = new LanguageContainer(StateParameterId).Append(":"),
                    Type = "Enumeration",
                    Options =
                    [
                        new ActionOptionsDataDto
                        {
                            Id = EnableOptionId,
                            Names = new LanguageContainer("Enable"),
                        },
                        new ActionOptionsDataDto
                        {
                            Id = DisableOptionId,
                            Names = new LanguageContainer("Disable"),
                        },
                    ],
                    DefaultOptionId = EnableOptionId,
                },
            ],
        };
        return action;
    }
}
