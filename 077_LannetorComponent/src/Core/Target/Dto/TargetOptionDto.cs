/*
 * Pairs a target id with its localized names and converts it, singly or as a list, into
 * ActionOptionsDataDto by copying Id and Names across.
 */
using Lannetor.Component.Core.AcsActions.Dto;
using Lannetor.Component.Core.Shared;

namespace Lannetor.Component.Core.Target.Dto;

public class TargetOptionDto
{
	public required string Id { init; get; }
	public required LanguageContainer Names { init; get; }
}

public static class TargetOptionsExtension
{
	public static ActionOptionsDataDto ToActionOptionsData(this TargetOptionDto optionDto)
	{
		return new ActionOptionsDataDto
		{
			Id = optionDto.Id,
			Names = optionDto.Names
		};
	}

	/// <summary>
	/// Keeps the input order; an empty list gives an empty list.
	/// </summary>
	public static List<ActionOptionsDataDto> ToActionOptionData(this List<TargetOptionDto> optionDtos)
	{
		return optionDtos.Select(option => option.ToActionOptionsData()).ToList();
	}
}
