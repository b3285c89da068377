/*
 * Maps the camera feature tree between the service's DTO types and the client's classes, in both
 * directions. Inbound, a group converts its child groups and features recursively, each feature
 * converts its parameter list, and each parameter DTO is dispatched on its runtime class to a
 * kind-specific converter. Outbound mirrors this, but parameters are dispatched on their
 * ParameterType tag and carry selected values back. A null single item maps to null and is
 * filtered out of lists, and a null list becomes an empty list. An unrecognised parameter kind
 * throws, which aborts the whole conversion.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Services.DeviceFeatureControl;

namespace Client.LiveView.CameraFeatures
{
  internal static class DtoDoConverter
  {
    /// <summary>
    /// A null group yields null, so a parent's list filter drops it; otherwise the result has the
    /// same nesting as the DTO tree.
    /// </summary>
    public static CameraFeatureGroup ConvertToCameraFeatureGroup(FeatureGroupDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      return new CameraFeatureGroup(
        dto.Name,
        dto.NiceName,
        ConvertToCameraFeatureGroups(dto.FeatureGroups),
        ConvertToCameraFeatures(dto.Features));
    }

    public static IList<CameraFeature> ConvertToCameraFeatures(IList<FeatureDto> dtos)
    {
      if (dtos == null)
      {
        return new List<CameraFeature>();
      }

      // Null entries, and DTOs that convert to null, are removed; for example [a, null, b] gives
      // two features. An exception from any parameter conversion propagates out of ToList.
      var features = dtos.Select(ConvertToCameraFeature).Where(feature => feature != null).ToList();

      // An empty result is replaced by a new empty list, so callers always receive a non-null
      // list.
      if (!features.Any())
      {
        return new List<CameraFeature>();
      }

      return features;
    }

    public static IList<CameraFeatureGroup> ConvertToCameraFeatureGroups(IList<FeatureGroupDto> dtos)
    {
      if (dtos == null)
      {
        return new List<CameraFeatureGroup>();
      }

      // Each group converts recursively, so one unrecognised parameter anywhere below this level
      // throws out of the whole group list.
      var features = dtos.Select(ConvertToCameraFeatureGroup).Where(group => group != null).ToList();

      if (!features.Any())
      {
        return new List<CameraFeatureGroup>();
      }

      return features;
    }

    public static CameraFeature ConvertToCameraFeature(FeatureDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      // Users and the scalar values are assigned from the DTO by reference, so the feature shares
      // the DTO's Users list; only Parameters are rebuilt.
      return new CameraFeature(
        dto.Users,
        dto.Name,
        dto.NiceName,
        dto.Info,
        dto.RequestType,
        dto.VmsHint,
        dto.VmsRequirement,
        dto.Response,
        dto.RequestUrl,
        ConvertToParameterBases(dto.Parameters));
    }

    public static IList<ParameterBase> ConvertToParameterBases(IList<ParameterBaseDto> dtos)
    {
      if (dtos == null)
      {
        return new List<ParameterBase>();
      }

      // Null parameter DTOs are filtered out, but a non-null DTO of an unknown kind throws instead
      // of being skipped.
      var bases = dtos.Select(ConvertToParameterBase).Where(param => param != null).ToList();

      if (!bases.Any())
      {
        return new List<ParameterBase>();
      }

      return bases;
    }

    public static ParameterBase ConvertToParameterBase(ParameterBaseDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      // Kinds are tried in a fixed order with as-casts, and the first match wins. A new DTO
      // parameter kind needs its own branch here, or it reaches the throw.
      var multiOptionsParameterDto = dto as MultiOptionsParameterDto;
      if (multiOptionsParameterDto != null)
      {
        return ConvertToMultiOptionParameter(multiOptionsParameterDto);
      }

      var rangeParameterDto = dto as RangeParameterDto;
      if (rangeParameterDto != null)
      {
        return ConvertToRangeParameter(rangeParameterDto);
      }

      var stringParameterDto = dto as StringParameterDto;
      if (stringParameterDto != null)
      {
        return ConvertToStringParameter(stringParameterDto);
      }

      var shapeParameterDto = dto as ShapeParameterDto;
      if (shapeParameterDto != null)
      {
        return ConvertToShapeParameter(shapeParameterDto);
      }

      throw new ArgumentOutOfRangeException(nameof(dto));
    }

    public static MultiOptionParameter ConvertToMultiOptionParameter(MultiOptionsParameterDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      // ParameterType is set from the class being built, not read from the DTO, so the tag always
      // agrees with the created type. SelectedValue keeps its default.
      return new MultiOptionParameter
      {
        ParameterName = dto.ParameterName,
        DefaultValue = dto.DefaultValue,
        NiceName = dto.NiceName,
        ParameterType = ParameterType.MultiOption,
        Values = ConvertToMultiOptionValues(dto.ValueNiceNames)
      };
    }

    public static IList<MultiOptionValue> ConvertToMultiOptionValues(IDictionary<string, string> dict)
    {
      // Each dictionary entry becomes one option, with the key as Name and the value as NiceName;
      // for example {"hi":"High"} gives one option named hi shown as High. A null dictionary gives
      // an empty list.
      return dict?.Select(option => new MultiOptionValue(option.Key, option.Value)).ToList() ?? new List<MultiOptionValue>();
    }

    public static RangeParameter ConvertToRangeParameter(RangeParameterDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      return new RangeParameter
      {
        ParameterName = dto.ParameterName,
        DefaultValue = dto.DefaultValue,
        NiceName = dto.NiceName,
        ParameterType = ParameterType.Range,
        Minimum = dto.Min,
        Maximum = dto.Max,
        Step = dto.Step
      };
    }

    public static StringParameter ConvertToStringParameter(StringParameterDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      return new StringParameter
      {
        ParameterName = dto.ParameterName,
        DefaultValue = dto.DefaultValue,
        NiceName = dto.NiceName,
        ParameterType = ParameterType.String
      };
    }

    public static ShapeParameter ConvertToShapeParameter(ShapeParameterDto dto)
    {
      if (dto == null)
      {
        return null;
      }

      // Each shape kind maps to the ParameterType of the same name. The four branches build the
      // same object and differ only in that tag.
      switch (dto.ShapeTypeDto)
      {
        case ShapeTypeDto.Coordinate:
          return new ShapeParameter
          {
            ParameterName = dto.ParameterName,
            DefaultValue = dto.DefaultValue,
            NiceName = dto.NiceName,
            ParameterType = ParameterType.Coordinate
          };
        case ShapeTypeDto.Line:
          return new ShapeParameter
          {
            ParameterName = dto.ParameterName,
            DefaultValue = dto.DefaultValue,
            NiceName = dto.NiceName,
            ParameterType = ParameterType.Line
          };
        case ShapeTypeDto.Box:
          return new ShapeParameter
          {
            ParameterName = dto.ParameterName,
            DefaultValue = dto.DefaultValue,
            NiceName = dto.NiceName,
            ParameterType = ParameterType.Box
          };
        case ShapeTypeDto.Polygon:
          return new ShapeParameter
          {
            ParameterName = dto.ParameterName,
            DefaultValue = dto.DefaultValue,
            NiceName = dto.NiceName,
            ParameterType = ParameterType.Polygon
          };
        // An unknown shape kind throws, with the kind's name passed as the exception's parameter
        // name.
        default:
          throw new ArgumentOutOfRangeException(dto.ShapeTypeDto.ToString());
      }
    }

    public static FeatureGroupDto ConvertToFeatureGroupDto(CameraFeatureGroup feature)
    {
      if (feature == null)
      {
        return null;
      }

      // Outbound mirror of the group conversion: child groups and features are converted
      // recursively, and null lists become empty DTO lists.
      return new FeatureGroupDto
      {
        Name = feature.Name,
        NiceName = feature.NiceName,
        FeatureGroups = ConvertToFeatureGroupDtos(feature.FeatureGroups),
        Features = ConvertToFeatureDtos(feature.Features)
      };
    }

    public static IList<FeatureDto> ConvertToFeatureDtos(IList<CameraFeature> features)
    {
      if (features == null)
      {
        return new List<FeatureDto>();
      }

      var clientFeatures = features.Select(ConvertToFeatureDto).Where(dto => dto != null).ToList();

      if (!clientFeatures.Any())
      {
        return new List<FeatureDto>();
      }

      return clientFeatures;
    }

    public static IList<FeatureGroupDto> ConvertToFeatureGroupDtos(IList<CameraFeatureGroup> features)
    {
      if (features == null)
      {
        return new List<FeatureGroupDto>();
      }

      var clientFeatures = features.Select(ConvertToFeatureGroupDto).Where(group => group != null).ToList();

      if (!clientFeatures.Any())
      {
        return new List<FeatureGroupDto>();
      }

      return clientFeatures;
    }

    public static FeatureDto ConvertToFeatureDto(CameraFeature feature)
    {
      // Users and the scalar values are shared by reference with the CameraFeature; only
      // Parameters are rebuilt as DTOs.
      return new FeatureDto
      {
        Users = feature.Users,
        Name = feature.Name,
        NiceName = feature.NiceName,
        Info = feature.Info,
        RequestType = feature.RequestType,
        Response = feature.Response,
        RequestUrl = feature.RequestUrl,
        Parameters = ConvertToParameterBaseDtos(feature.Parameters)
      };
    }

    public static IList<ParameterBaseDto> ConvertToParameterBaseDtos(IList<ParameterBase> parameters)
    {
      if (parameters == null)
      {
        return new List<ParameterBaseDto>();
      }

      // A parameter whose class does not match its ParameterType tag converts to null and is
      // dropped here. For example, a StringParameter tagged Range yields no DTO.
      var dtos = parameters.Select(ConvertToParameterBaseDto).Where(dto => dto != null).ToList();

      if (!dtos.Any())
      {
        return new List<ParameterBaseDto>();
      }

      return dtos;
    }

    public static IDictionary<string, string> ConvertToMultiOptionValueDtos(IList<MultiOptionValue> options)
    {
      // Each option becomes one entry keyed by Name, with NiceName as the value. Two options with
      // the same Name make ToDictionary throw ArgumentException, and a null list gives an empty
      // dictionary.
      return options?.ToDictionary(option => option.Name, option => option.NiceName) ??
             new Dictionary<string, string>();
    }

    public static ParameterBaseDto ConvertToParameterBaseDto(ParameterBase parameter)
    {
      if (parameter == null)
      {
        return null;
      }

      // Dispatch uses the tag first, then an as-cast. If the object is not the class the tag
      // implies, the cast yields null and the specific converter returns null. All four shape tags
      // go to the shape converter.
      switch (parameter.ParameterType)
      {
        case ParameterType.MultiOption:
          var multiParam = parameter as MultiOptionParameter;
          return ConvertToMultiParameterDto(multiParam);
        case ParameterType.Range:
          var rangeParam = parameter as RangeParameter;
          return ConvertToRangeParameterDto(rangeParam);
        case ParameterType.String:
          var stringParam = parameter as StringParameter;
          return ConvertToStringParameterDto(stringParam);
        case ParameterType.Coordinate:
        case ParameterType.Line:
        case ParameterType.Box:
        case ParameterType.Polygon:
          var shapeParam = parameter as ShapeParameter;
          return ConvertToShapeParameterDto(shapeParam);
        default:
          // A tag outside the listed values throws, aborting the whole outbound conversion.
          throw new ArgumentOutOfRangeException(parameter.ParameterType.ToString());
      }
    }

    /// <summary>
    /// Through ConvertToParameterBaseDto this is reached only for the four shape tags. A direct
    /// call with any other tag still gets Polygon, because Polygon is the final fallback of the
    /// conditional chain.
    /// </summary>
    public static ShapeParameterDto ConvertToShapeParameterDto(ShapeParameter parameter)
    {
      if (parameter == null)
      {
        return null;
      }

      // The shape kind follows ParameterType, with the user's
      // coordinates attached.
      return new ShapeParameterDto
      {
        ParameterName = parameter.ParameterName,
        DefaultValue = parameter.DefaultValue,
        NiceName = parameter.NiceName,
        Coordinates = parameter.Coordinates,
        ShapeTypeDto = parameter.ParameterType == ParameterType.Coordinate ? ShapeTypeDto.Coordinate
          : parameter.ParameterType == ParameterType.Line ? ShapeTypeDto.Line
          : parameter.ParameterType == ParameterType.Box ? ShapeTypeDto.Box
          : ShapeTypeDto.Polygon
      };
    }

    public static RangeParameterDto ConvertToRangeParameterDto(RangeParameter parameter)
    {
      if (parameter == null)
      {
        return null;
      }

      // SelectedValue is carried along with the range limits, so the chosen value reaches the
      // service.
      return new RangeParameterDto
      {
        ParameterName = parameter.ParameterName,
        DefaultValue = parameter.DefaultValue,
        NiceName = parameter.NiceName,
        Min = parameter.Minimum,
        Max = parameter.Maximum,
        Step = parameter.Step,
        SelectedValue = parameter.SelectedValue
      };
    }

    public static StringParameterDto ConvertToStringParameterDto(StringParameter parameter)
    {
      if (parameter == null)
      {
        return null;
      }

      return new StringParameterDto
      {
        ParameterName = parameter.ParameterName,
        DefaultValue = parameter.DefaultValue,
        NiceName = parameter.NiceName,
        SelectedValue = parameter.SelectedValue
      };
    }

    /// <summary>
    /// Options become a name-to-nice-name dictionary again, so duplicate option names throw here.
    /// </summary>
    public static MultiOptionsParameterDto ConvertToMultiParameterDto(MultiOptionParameter parameter)
    {
      if (parameter == null)
      {
        return null;
      }

      // Option values are sent back with the chosen SelectedValue.
      return new MultiOptionsParameterDto
      {
        ParameterName = parameter.ParameterName,
        DefaultValue = parameter.DefaultValue,
        NiceName = parameter.NiceName,
        SelectedValue = parameter.SelectedValue,
        ValueNiceNames = ConvertToMultiOptionValueDtos(parameter.Values)
      };
    }
  }
}
