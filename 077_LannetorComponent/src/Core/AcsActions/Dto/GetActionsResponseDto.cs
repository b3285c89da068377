/*
 * Carries the listed actions, each in the add-or-update request shape.
 */
namespace Lannetor.Component.Core.AcsActions.Dto;


public class GetActionsResponseDto
{
    public required List<AddOrUpdateActionRequestDto> PluginActions { get; set; }
}
