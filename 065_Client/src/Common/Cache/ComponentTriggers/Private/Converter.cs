/*
 * Maps trigger group, trigger and trigger-parameter DTOs from the client API into the cache model
 * types. ConvertDtoToComponentTrigger builds the trigger and passes its parameter list to
 * ConvertDtosToComponentTriggerParameters. That method sorts by OrderIndex and dispatches each
 * entry on its Type to build a range or enumeration parameter, and enumeration options are sorted
 * and converted the same way. Server ids are cast from the DTO value to ServerId.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache.ComponentTriggers.Data;
using WindowsClientApi.Services.ComponentTriggers.Dtos;

namespace Client.Common.Cache.ComponentTriggers.Private;

/// <summary>
/// Converter for private model representations
///
/// Used for conversion from DTO's to internal model
/// </summary>
internal static class Converter
{
	internal static ComponentTriggerGroup ConvertDtoToComponentTriggerGroup(ComponentTriggerGroupDto dto)
	{
		return new ComponentTriggerGroup(
			(ServerId)dto.ServerId,
			dto.ComponentId,
			dto.ComponentTriggerGroupId,
			dto.HelpTopicId,
			dto.Name,
			dto.Description);
	}

	internal static ComponentTrigger ConvertDtoToComponentTrigger(ComponentTriggerDto dto)
	{
		return new ComponentTrigger(
			(ServerId)dto.ServerId,
			dto.ComponentId,
			dto.ComponentTriggerGroupId,
			dto.ComponentTriggerId,
			dto.Name,
			ConvertDtosToComponentTriggerParameters(dto.Parameters));
	}

	internal static IReadOnlyList<ComponentTriggerParameterBase> ConvertDtosToComponentTriggerParameters(IReadOnlyList<ComponentTriggerParameterDto>? dtos)
	{
		// A null list yields an empty array, so Parameters built on this path is never null.
		// OrderBy is stable, so OrderIndex values 2, 0, 1 come out as 0, 1, 2 and ties keep DTO
		// order.
		return dtos?.OrderBy(p => p.OrderIndex).Convert(ConvertDtoToComponentTriggerParameter)
			?? System.Array.Empty<ComponentTriggerParameterBase>();
	}

	internal static ComponentTriggerParameterBase ConvertDtoToComponentTriggerParameter(ComponentTriggerParameterDto dto)
	{
		switch (dto.Type)
		{
			case ComponentTriggerParamType.Range:
				return new ComponentTriggerRangeParameter(
					dto.Id, dto.Name, dto.OrderIndex,
					dto.Range.Min, dto.Range.Max,
					dto.DefaultValue);
			case ComponentTriggerParamType.Enumeration:
				return new ComponentTriggerEnumerationParameter(
					dto.Id, dto.Name, dto.OrderIndex,
					dto.Options.OrderBy(o => o.OrderIndex).Convert(ConvertDtosToComponentTriggerEnumOptions),
					dto.DefaultOptionId);
            default:
				// Any Type other than Range or Enumeration throws ArgumentException with the type
				// in its message.
				throw new ArgumentException($"Unknown Component Trigger parameter type {dto.Type}");
		}
	}

	internal static ComponentTriggerEnumOption ConvertDtosToComponentTriggerEnumOptions(ComponentTriggerEnumOptionDto dto)
	{
		return new ComponentTriggerEnumOption(dto.Id, dto.Name);
	}
}
