using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;
using Telvonex.Acs.ServiceApi.Services.AcsServer.ComponentTrigger.Common.V1.Models;

namespace Lannetor.Component.Core.VolumeControllers.Dto;

/// <summary>
/// A volume controller option
/// </summary>
public class VolumeControllerOptionDto
{
    public required string Id { get; init; }
    public required LanguageContainer Names { get; init; }
}

/// <summary>
/// Extensions for converting VC option DTOs
/// </summary>
public static class VolumeControllerOptionsExtensions
{
    /// <summary>
    /// Convert to action options data
    /// </summary>
    /// <param name="optionDto">The VC option DTO</param>
    /// <returns>The action options data DTO</returns>
    public static ActionOptionsDataDto ToActionOptionsData(this VolumeControllerOptionDto optionDto)
    {
        return new ActionOptionsDataDto
        {
            Id = optionDto.Id,
            Names = optionDto.Names
        };
    }

    /// <summary>
    /// Convert list to action options data list
    /// </summary>
    /// <param name="optionDtos">The list of VC option DTOs</param>
    /// <returns>The list of action options data DTOs</returns>
    public static List<ActionOptionsDataDto> ToActionOptionData(this List<VolumeControllerOptionDto> optionDtos)
    {
        // Keeps input order; an empty list gives an empty list.
        return optionDtos.Select(option => option.ToActionOptionsData()).ToList();
    }

    /// <summary>
    /// Convert to trigger parameter option
    /// </summary>
    /// <param name="optionDto">The VC option DTO</param>
    /// <param name="order">The order index</param>
    /// <returns>The trigger enumeration parameter option</returns>
    public static TriggerEnumerationParameterOptionV1 ToTriggerParameterOption(this VolumeControllerOptionDto optionDto, int order = 0)
    {
        return new TriggerEnumerationParameterOptionV1
        {
            OptionId = optionDto.Id,
            Names = optionDto.Names.ToDictionary(),
            Order = order
        };
    }

    /// <summary>
    /// Convert list to trigger parameter options
    /// </summary>
    /// <param name="optionDtos">The list of VC option DTOs</param>
    /// <returns>The list of trigger enumeration parameter options</returns>
    public static List<TriggerEnumerationParameterOptionV1> ToTriggerParameterOption(this List<VolumeControllerOptionDto> optionDtos)
    {
        // Order follows list position: the first option gets 0, the second 1, and so on. An empty
        // list gives an empty result.
        return optionDtos.Select((option, index) => option.ToTriggerParameterOption(index)).ToList();
    }
}
