/*
 * Turns plugin action response DTOs into the client's PluginAction model. Each parameter DTO
 * becomes a range or enumeration parameter, and each enum option DTO becomes an option.
 * ConvertDtoToPluginAction is the entry point, and the private converters are passed as delegates
 * to Convert for the nested lists.
 */
namespace Client.Common.Cache.PluginActions.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Client.Common.Cache.PluginActions.Data;

    using WindowsClientApi.Common;
    using WindowsClientApi.Services.PluginActions.Dtos;

    internal static class Converter
    {
        #region Methods

        internal static PluginAction ConvertDtoToPluginAction(
            this GetPluginActionResponseDto dto)
        {
            // Parameters is always a non-null list: a null or empty DTO list yields an empty one.
            List<PluginActionParameter> parameters = new List<PluginActionParameter>();

            if (dto.Parameters != null &&
                !dto.Parameters.IsEmpty())
            {
                parameters.AddRange(dto.Parameters.Convert(ConvertDtoToPluginActionParameter));
            }

            return new PluginAction(
                dto.ServerId,
                dto.PluginId,
                dto.PluginActionId,
                dto.HelpTopicId,
                dto.GroupName,
                dto.GroupDescription,
                dto.PluginActionGroupStatus,
                dto.Name,
                parameters);
        }

        private static PluginActionParameter ConvertDtoToPluginActionParameter(
            PluginActionParameterDto dto)
        {
            PluginActionParameter parameter;

            switch (dto.Type)
            {
                case PluginActionParameterType.Range:
                    // A missing Range gives null for both Min and Max instead of throwing.
                    parameter = new PluginActionRangeParameter(
                        dto.Id,
                        dto.Name,
                        dto.Range?.Min,
                        dto.Range?.Max);
                    break;

                case PluginActionParameterType.Enum:
                    IReadOnlyList<PluginActionEnumOption> options =
                        dto.Options.Convert(ConvertDtoToPluginActionEnumOption);

                    parameter = new PluginActionEnumerationParameter(
                        dto.Id,
                        dto.Name,
                        options);
                    break;

                default:
                    // Any other parameter type throws, which aborts conversion of the whole
                    // action, not just this parameter.
                    throw new ArgumentOutOfRangeException(
                        "dto",
                        dto.Type,
                        null);
            }

            return parameter;
        }

        /// <summary>
        /// Copies only Id and Name from the option DTO.
        /// </summary>
        private static PluginActionEnumOption ConvertDtoToPluginActionEnumOption(
            PluginActionEnumOptionDto dto)
        {
            return new PluginActionEnumOption(
                dto.Id,
                dto.Name);
        }

        #endregion Methods
    }
}
