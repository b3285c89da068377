/*
 * Turns web page feature DTOs, delivered per web page, into the client's cache models, keyed by
 * WebPageId. Features are converted recursively because groups hold nested features. Action
 * parameters are converted by their concrete type into enum or range parameters, and enum options
 * are mapped one by one. A null list becomes an empty list. Entries of null or unknown type are
 * logged as warnings and skipped, so one bad entry does not fail the whole conversion.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common.Cache.WebPageFeatures.Data;
using System.Collections.Generic;
using System.Linq;
using WebPageFeatureDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureDto;
using WebPageFeatureActionDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureActionDto;
using WebPageFeatureGroupDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureGroupDto;
using WebPageFeatureParameterDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureParameterDto;
using WebPageFeatureEnumParameterDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureEnumParameterDto;
using WebPageFeatureRangeParameterDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureRangeParameterDto;
using WebPageFeatureEnumOptionDto = WindowsClientApi.Services.WebPageFeatures.Dtos.WebPageFeatureEnumOptionDto;
using WebPageIdDto = WindowsClientApi.Services.WebPages.Dtos.WebPageIdDto;

namespace Client.Common.Cache.WebPageFeatures.Private;

internal static class Converter
{
    #region Conversion methods
    /// <summary>
    /// Builds one entry per (page id, feature DTOs) pair; ToDictionary throws if two pairs produce
    /// the same WebPageId.
    /// </summary>
    internal static Dictionary<WebPageId, IReadOnlyList<WebPageFeature>> ToWebPageFeatureDictionary(
        IReadOnlyList<(WebPageIdDto WebPageIdDto, IReadOnlyList<WebPageFeatureDto> WebPageFeatureDtos)> webPageFeatureDtos)
    {
        return webPageFeatureDtos
            .ToDictionary(
                pair => ToWebPageId(pair.WebPageIdDto),
                pair => ToWebPageFeatures(pair.WebPageFeatureDtos));
    }

    internal static WebPageId ToWebPageId(WebPageIdDto webPageIdDto)
    {
        // The key combines the page id with the DTO's server id cast to ServerId, so the same page
        // id on two servers yields two distinct keys.
        return new(webPageIdDto.WebPageId, (ServerId)webPageIdDto.ServerId);
    }

    /// <summary>
    /// Returns a new list on every call, so callers never receive null.
    /// </summary>
    static IReadOnlyList<WebPageFeature> ToWebPageFeatures(IReadOnlyList<WebPageFeatureDto>? webPageFeatureDtos)
    {
        var webPageFeatures = new List<WebPageFeature>();
        // A group or page without features arrives as null here and becomes an empty list.
        if (webPageFeatureDtos is null)
        {
            return webPageFeatures;
        }

        foreach (var webPageFeatureDto in webPageFeatureDtos)
        {
            // A null entry fails both type tests and falls through to the warning branch.
            if (webPageFeatureDto is WebPageFeatureActionDto webPageFeatureActionDto)
            {
                webPageFeatures.Add(new WebPageFeatureAction(new ServerId(webPageFeatureActionDto.ServerId),
                    webPageFeatureActionDto.Id,
                    webPageFeatureActionDto.Name,
                    webPageFeatureActionDto.Tooltip,
                    webPageFeatureActionDto.IsEnabled,
                    ToWebPageFeatureParameters(webPageFeatureActionDto.Parameters)));
            }
            else if (webPageFeatureDto is WebPageFeatureGroupDto webPageFeatureGroupDto)
            {
                // Recurses into the group's own features, so the resulting tree is as deep as the
                // DTO nesting.
                webPageFeatures.Add(new WebPageFeatureGroup(new ServerId(webPageFeatureGroupDto.ServerId),
                    webPageFeatureGroupDto.Id,
                    webPageFeatureGroupDto.Name,
                    webPageFeatureGroupDto.Tooltip,
                    ToWebPageFeatures(webPageFeatureGroupDto.Features)));
            }
            else
            {
                // Skips the entry but keeps converting its siblings.
                Log.Warn($"Can't convert null or unknown {nameof(WebPageFeature)} type.");
            }
        }
        return webPageFeatures;
    }

    /// <summary>
    /// Follows the same pattern as feature conversion: null becomes an empty list, and unknown or
    /// null entries are logged and dropped.
    /// </summary>
    static IReadOnlyList<WebPageFeatureParameter> ToWebPageFeatureParameters(IReadOnlyList<WebPageFeatureParameterDto>? webPageFeatureParameterDtos)
    {
        var webPageFeatureParameters = new List<WebPageFeatureParameter>();
        if (webPageFeatureParameterDtos is null)
        {
            return webPageFeatureParameters;
        }

        foreach (var webPageFeatureParameterDto in webPageFeatureParameterDtos)
        {
            if (webPageFeatureParameterDto is WebPageFeatureEnumParameterDto webPageFeatureEnumParameterDto)
            {
                // Null option entries are filtered out before conversion, and a null Options list
                // becomes an empty collection.
                webPageFeatureParameters.Add(new WebPageFeatureEnumParameter(
                    webPageFeatureEnumParameterDto.Id,
                    webPageFeatureEnumParameterDto.Name,
                    webPageFeatureEnumParameterDto.Options?.Where(o => o is not null).Convert(ToWebPageFeatureEnumOption)
                    ?? []));
            }
            else if (webPageFeatureParameterDto is WebPageFeatureRangeParameterDto webPageFeatureRangeParameterDto)
            {
                // Min and Max are passed through unchanged.
                webPageFeatureParameters.Add(new WebPageFeatureRangeParameter(
                    webPageFeatureRangeParameterDto.Id,
                    webPageFeatureRangeParameterDto.Name,
                    webPageFeatureRangeParameterDto.Min,
                    webPageFeatureRangeParameterDto.Max));
            }
            else
            {
                Log.Warn($"Can't convert null or unknown {nameof(WebPageFeatureParameter)} type.");
            }
        }
        return webPageFeatureParameters;
    }

    /// <summary>
    /// Copies only the option's id and name.
    /// </summary>
    static WebPageFeatureEnumOption ToWebPageFeatureEnumOption(WebPageFeatureEnumOptionDto webPageFeatureEnumOptionDto)
    {
        return new(webPageFeatureEnumOptionDto.Id, webPageFeatureEnumOptionDto.Name);
    }
    #endregion
}
