/*
 * Converts on-screen control data between the service DTOs and the client's domain objects, in
 * both directions, and keeps no state of its own. Inbound, a FeatureGroupDto becomes a
 * DeviceFeatureGroup tree: groups recurse through the list helpers, each FeatureDto becomes a
 * DeviceFeature, and each parameter DTO is routed by its runtime type to a per-kind converter that
 * also stamps the matching ParameterType. Outbound mirrors this, but routes parameters by their
 * ParameterType value and casts with as. The list helpers turn a null list into an empty one and
 * drop elements that convert to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Services.OnScreenControl;
// the parameter kinds ParameterBase.ParameterType holds (with the JSON kinds)
using ParameterType = Client.Views.OnScreenControl.ParameterType;

namespace Client.LiveView.OnScreenControl
{
    internal static class DtoDoConverter
    {
        /// <summary>
        /// Null yields null. Child groups go through ConvertToDeviceFeatureGroups, which calls back
        /// here, so the whole subtree under dto is converted depth first; nested groups and
        /// features always arrive as lists, never as null.
        /// </summary>
        public static DeviceFeatureGroup ConvertToDeviceFeatureGroup(FeatureGroupDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new DeviceFeatureGroup(dto.Name, dto.NiceName, ConvertToDeviceFeatureGroups(dto.FeatureGroups),
                ConvertToDeviceFeatures(dto.Features));
        }

        /// <summary>
        /// The result is never null: a null input, an empty input and one whose entries are all
        /// null each give a fresh empty list. Null entries are skipped, so three DTOs with one null
        /// among them yield two features. An exception from a parameter conversion stops the whole
        /// list.
        /// </summary>
        public static IList<DeviceFeature> ConvertToDeviceFeatures(IList<FeatureDto> dtos)
        {
            if (dtos == null)
            {
                return new List<DeviceFeature>();
            }

            var features = dtos.Select(ConvertToDeviceFeature)
                .Where(feature => feature != null)
                .ToList();

            if (!features.Any())
            {
                return new List<DeviceFeature>();
            }
            return features;
        }

        /// <summary>
        /// Same contract as ConvertToDeviceFeatures: never null, null groups are dropped, and each
        /// kept group brings its own converted subtree.
        /// </summary>
        public static IList<DeviceFeatureGroup> ConvertToDeviceFeatureGroups(IList<FeatureGroupDto> dtos)
        {
            if (dtos == null)
            {
                return new List<DeviceFeatureGroup>();
            }

            var featureGroups = dtos.Select(ConvertToDeviceFeatureGroup)
                .Where(group => group != null)
                .ToList();

            if (!featureGroups.Any())
            {
                return new List<DeviceFeatureGroup>();
            }
            return featureGroups;
        }

        /// <summary>
        /// Null yields null so the list helper can drop it. The other fields are passed straight to
        /// the DeviceFeature constructor; only Parameters is converted, into a never-null list.
        /// </summary>
        public static DeviceFeature ConvertToDeviceFeature(FeatureDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new DeviceFeature(dto.Users, dto.Name, dto.NiceName, dto.Info, dto.RequestType,
                dto.RequestPayload, dto.JsonTemplate, dto.VmsHint, dto.VmsRequirement, dto.Response, dto.RequestUrl,
                ConvertToParameterBases(dto.Parameters));
        }

        /// <summary>
        /// Never returns null; a null input or null entries give an empty or shorter list. A DTO of
        /// a kind not handled by ConvertToParameterBase throws there, and the exception escapes the
        /// ToList call, so one unknown parameter fails the conversion of its whole feature.
        /// </summary>
        public static IList<ParameterBase> ConvertToParameterBases(IList<ParameterBaseDto> dtos)
        {
            if (dtos == null)
            {
                return new List<ParameterBase>();
            }

            var parameters = dtos.Select(ConvertToParameterBase)
                .Where(param => param != null)
                .ToList();

            if (!parameters.Any())
            {
                return new List<ParameterBase>();
            }
            return parameters;
        }

        public static ParameterBase ConvertToParameterBase(ParameterBaseDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            // Cases match on the runtime type in order and the first match wins, so if one DTO
            // type derives from another, the derived case must stay above its base.
            switch (dto)
            {
                case MultiOptionsParameterDto multiOptionsParameterDto:
                    return ConvertToMultiOptionParameter(multiOptionsParameterDto);
                case RangeParameterDto rangeParameterDto:
                    return ConvertToRangeParameter(rangeParameterDto);
                case StringParameterDto stringParameterDto:
                    return ConvertToStringParameter(stringParameterDto);
                case ShapeParameterDto shapeParameterDto:
                    return ConvertToShapeParameter(shapeParameterDto);
                case JsonFixedParameterDto jsonFixedParameterDto:
                    return ConvertToJsonFixedParameter(jsonFixedParameterDto);
                case JsonContextParameterDto jsonContextParameterDto:
                    return ConvertToJsonContextParameter(jsonContextParameterDto);
                case JsonKeyOnlyParameterDto jsonKeyOnlyParameterDto:
                    return ConvertToJsonKeyOnlyParameter(jsonKeyOnlyParameterDto);
            }
            // Reached only for a non-null DTO whose type matches none of the cases above.
            throw new ArgumentOutOfRangeException(nameof(dto));
        }

        /// <summary>
        /// Copies the shared fields, sets ParameterType to MultiOption and builds Values from
        /// ValueNiceNames. SelectedValue is not read from the DTO, so it starts out null.
        /// </summary>
        public static MultiOptionParameter ConvertToMultiOptionParameter(MultiOptionsParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new MultiOptionParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                DefaultValue = dto.DefaultValue,
                NiceName = dto.NiceName,
                ParameterType = ParameterType.MultiOption,
                Values = ConvertToMultiOptionValues(dto.ValueNiceNames)
            };
        }

        /// <summary>
        /// Each key becomes an option's Name and its value becomes NiceName, in the dictionary's
        /// enumeration order; for example the pair "on" → "On" gives Name "on" and NiceName "On". A
        /// null dictionary gives an empty list.
        /// </summary>
        public static IList<MultiOptionValue> ConvertToMultiOptionValues(IDictionary<string, string> dict)
        {
            return dict?.Select(option => new MultiOptionValue(option.Key, option.Value)).ToList() ?? new List<MultiOptionValue>();
        }

        /// <summary>
        /// Min, Max and Step map to Minimum, Maximum and Step, and ParameterType is set to Range.
        /// SelectedValue is not taken from the DTO, so it keeps the double default of 0.
        /// </summary>
        public static RangeParameter ConvertToRangeParameter(RangeParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new RangeParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                DefaultValue = dto.DefaultValue,
                NiceName = dto.NiceName,
                ParameterType = ParameterType.Range,
                Minimum = dto.Min,
                Maximum = dto.Max,
                Step = dto.Step
            };
        }

        /// <summary>
        /// Copies the shared fields and sets ParameterType to String; SelectedValue stays null.
        /// </summary>
        public static StringParameter ConvertToStringParameter(StringParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new StringParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                DefaultValue = dto.DefaultValue,
                NiceName = dto.NiceName,
                ParameterType = ParameterType.String
            };
        }

        /// <summary>
        /// Carries only name, key, value and format; DefaultValue and NiceName are left null.
        /// </summary>
        public static JsonFixedParameter ConvertToJsonFixedParameter(JsonFixedParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new JsonFixedParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                ParameterType = ParameterType.JsonFixed
            };
        }

        /// <summary>
        /// Only the parameter name and JSON key are carried, with ParameterType set to JsonContext.
        /// </summary>
        public static JsonContextParameter ConvertToJsonContextParameter(JsonContextParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new JsonContextParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                ParameterType = ParameterType.JsonContext
            };
        }

        /// <summary>
        /// As with the JSON context kind, only name and key travel; the ParameterType set here is
        /// what later routes the object back to a JsonKeyOnlyParameterDto.
        /// </summary>
        public static JsonKeyOnlyParameter ConvertToJsonKeyOnlyParameter(JsonKeyOnlyParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            return new JsonKeyOnlyParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                ParameterType = ParameterType.JsonKeyOnly
            };
        }

        /// <summary>
        /// One ShapeParameter class serves four shapes, and which one is recorded only in
        /// ParameterType, set by the switch below from ShapeTypeDto. Coordinates is not filled in
        /// here, so it stays null.
        /// </summary>
        public static ShapeParameter ConvertToShapeParameter(ShapeParameterDto dto)
        {
            if (dto == null)
            {
                return null;
            }

            var shapeParameter = new ShapeParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                DefaultValue = dto.DefaultValue,
                NiceName = dto.NiceName
            };

            switch (dto.ShapeTypeDto)
            {
                case ShapeTypeDto.Coordinate:
                    shapeParameter.ParameterType = ParameterType.Coordinate;
                    break;
                case ShapeTypeDto.Line:
                    shapeParameter.ParameterType = ParameterType.Line;
                    break;
                case ShapeTypeDto.Box:
                    shapeParameter.ParameterType = ParameterType.Box;
                    break;
                case ShapeTypeDto.Polygon:
                    shapeParameter.ParameterType = ParameterType.Polygon;
                    break;
                default:
                    // An unlisted ShapeTypeDto value throws, naming the value, so no shape
                    // parameter is returned without a shape type.
                    throw new ArgumentOutOfRangeException(dto.ShapeTypeDto.ToString());
            }
            return shapeParameter;
        }

        /// <summary>
        /// Null yields null. Nested groups recurse through ConvertToFeatureGroupDtos back into this
        /// method, so the groups must form a tree: a group that contains itself would recurse
        /// without end.
        /// </summary>
        public static FeatureGroupDto ConvertToFeatureGroupDto(DeviceFeatureGroup feature)
        {
            if (feature == null)
            {
                return null;
            }

            return new FeatureGroupDto
            {
                Name = feature.Name,
                NiceName = feature.NiceName,
                FeatureGroups = ConvertToFeatureGroupDtos(feature.FeatureGroups),
                Features = ConvertToFeatureDtos(feature.Features)
            };
        }

        /// <summary>
        /// Never returns null. Entries must themselves be non-null, because ConvertToFeatureDto
        /// reads their members without a null check.
        /// </summary>
        public static IList<FeatureDto> ConvertToFeatureDtos(IList<DeviceFeature> features)
        {
            if (features == null)
            {
                return new List<FeatureDto>();
            }

            var featureDtos = features.Select(ConvertToFeatureDto)
                .Where(dto => dto != null)
                .ToList();

            if (!featureDtos.Any())
            {
                return new List<FeatureDto>();
            }
            return featureDtos;
        }

        /// <summary>
        /// Never returns null; null groups are dropped and each kept group carries its converted
        /// subtree.
        /// </summary>
        public static IList<FeatureGroupDto> ConvertToFeatureGroupDtos(IList<DeviceFeatureGroup> features)
        {
            if (features == null)
            {
                return new List<FeatureGroupDto>();
            }

            var featureGroupDtos = features.Select(ConvertToFeatureGroupDto)
                .Where(group => group != null)
                .ToList();

            if (!featureGroupDtos.Any())
            {
                return new List<FeatureGroupDto>();
            }
            return featureGroupDtos;
        }

        /// <summary>
        /// Precondition: feature is not null, since its members are read directly. The parameters
        /// are converted into a never-null list.
        /// </summary>
        public static FeatureDto ConvertToFeatureDto(DeviceFeature feature)
        {
            return new FeatureDto
            {
                Users = feature.Users,
                Name = feature.Name,
                NiceName = feature.NiceName,
                Info = feature.Info,
                RequestType = feature.RequestType,
                RequestPayload = feature.RequestPayload,
                JsonTemplate = feature.JsonTemplate,
                Response = feature.Response,
                RequestUrl = feature.RequestUrl,
                Parameters = ConvertToParameterBaseDtos(feature.Parameters)
            };
        }

        /// <summary>
        /// Never returns null. A parameter whose ParameterType does not match its class converts to
        /// null and is dropped here; an unknown ParameterType throws from ConvertToParameterBaseDto
        /// and fails the whole list.
        /// </summary>
        public static IList<ParameterBaseDto> ConvertToParameterBaseDtos(IList<ParameterBase> parameters)
        {
            if (parameters == null)
            {
                return new List<ParameterBaseDto>();
            }

            var parameterDtos = parameters.Select(ConvertToParameterBaseDto)
                .Where(dto => dto != null)
                .ToList();

            if (!parameterDtos.Any())
            {
                return new List<ParameterBaseDto>();
            }
            return parameterDtos;
        }

        /// <summary>
        /// Option names become keys and nice names become values. Names must be unique and
        /// non-null: ToDictionary throws ArgumentException on a duplicate name and
        /// ArgumentNullException on a null one. A null list gives an empty dictionary.
        /// </summary>
        public static IDictionary<string, string> ConvertToMultiOptionValueDtos(IList<MultiOptionValue> options)
        {
            return options?.ToDictionary(option => option.Name, option => option.NiceName)
                   ?? new Dictionary<string, string>();
        }

        public static ParameterBaseDto ConvertToParameterBaseDto(ParameterBase parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // Routes by the ParameterType value, not the runtime class, then casts with as. If the
            // value does not fit the object, for example a StringParameter marked Range, the cast
            // yields null, the per-kind converter returns null, and ConvertToParameterBaseDtos
            // drops it.
            switch (parameter.ParameterType)
            {
                case ParameterType.MultiOption:
                    var multiOptionParameter = parameter as MultiOptionParameter;
                    return ConvertToMultiParameterDto(multiOptionParameter);
                case ParameterType.Range:
                    var rangeParameter = parameter as RangeParameter;
                    return ConvertToRangeParameterDto(rangeParameter);
                case ParameterType.String:
                    var stringParameter = parameter as StringParameter;
                    return ConvertToStringParameterDto(stringParameter);
                // All four shape kinds share one DTO converter, which turns ParameterType back
                // into ShapeTypeDto.
                case ParameterType.Coordinate:
                case ParameterType.Line:
                case ParameterType.Box:
                case ParameterType.Polygon:
                    var shapeParameter = parameter as ShapeParameter;
                    return ConvertToShapeParameterDto(shapeParameter);
                case ParameterType.JsonFixed:
                    var jsonFixedParameter = parameter as JsonFixedParameter;
                    return ConvertToJsonFixedParameterDto(jsonFixedParameter);
                case ParameterType.JsonContext:
                    var jsonContextParameter = parameter as JsonContextParameter;
                    return ConvertToJsonContextParameterDto(jsonContextParameter);
                case ParameterType.JsonKeyOnly:
                    var jsonKeyOnlyParameter = parameter as JsonKeyOnlyParameter;
                    return ConvertToJsonKeyOnlyParameterDto(jsonKeyOnlyParameter);
                default:
                    // Thrown for a ParameterType value with no case above, naming the value.
                    throw new ArgumentOutOfRangeException(parameter.ParameterType.ToString());
            }
        }

        /// <summary>
        /// Unlike the inbound direction, this also writes Coordinates, taken from the parameter as
        /// it stands.
        /// </summary>
        public static ShapeParameterDto ConvertToShapeParameterDto(ShapeParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // ShapeTypeDto follows the parameter's own ParameterType; anything else is written as
            // Polygon.
            return new ShapeParameterDto
            {
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
                ParameterName = parameter.ParameterName,
                DefaultValue = parameter.DefaultValue,
                NiceName = parameter.NiceName,
                ShapeTypeDto = parameter.ParameterType == ParameterType.Coordinate ? ShapeTypeDto.Coordinate
                    : parameter.ParameterType == ParameterType.Line ? ShapeTypeDto.Line
                    : parameter.ParameterType == ParameterType.Box ? ShapeTypeDto.Box
                    : ShapeTypeDto.Polygon,
                Coordinates = parameter.Coordinates
            };
        }

        /// <summary>
        /// Minimum and Maximum map back to Min and Max, and, unlike the inbound direction, the
        /// current SelectedValue is written too.
        /// </summary>
        public static RangeParameterDto ConvertToRangeParameterDto(RangeParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            return new RangeParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
                DefaultValue = parameter.DefaultValue,
                NiceName = parameter.NiceName,
                Min = parameter.Minimum,
                Max = parameter.Maximum,
                Step = parameter.Step,
                SelectedValue = parameter.SelectedValue
            };
        }

        public static JsonFixedParameterDto ConvertToJsonFixedParameterDto(JsonFixedParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            return new JsonFixedParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat
            };
        }

        /// <summary>
        /// Only name and key are written, mirroring the inbound conversion.
        /// </summary>
        public static JsonKeyOnlyParameterDto ConvertToJsonKeyOnlyParameterDto(JsonKeyOnlyParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            return new JsonKeyOnlyParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey
            };
        }

        /// <summary>
        /// Writes the parameter name and JSON key only.
        /// </summary>
        public static JsonContextParameterDto ConvertToJsonContextParameterDto(JsonContextParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            return new JsonContextParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey
            };
        }

        /// <summary>
        /// Writes the shared fields plus the current SelectedValue.
        /// </summary>
        public static StringParameterDto ConvertToStringParameterDto(StringParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            return new StringParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
                DefaultValue = parameter.DefaultValue,
                NiceName = parameter.NiceName,
                SelectedValue = parameter.SelectedValue
            };
        }

        /// <summary>
        /// Null yields null; otherwise the option list is flattened into a name-to-nice-name
        /// dictionary, so duplicate option names throw there.
        /// </summary>
        public static MultiOptionsParameterDto ConvertToMultiParameterDto(MultiOptionParameter parameter)
        {
            if (parameter == null)
            {
                return null;
            }

            // Values are copied into ValueNiceNames on the way out, alongside the selected value
            // and the metadata.
            return new MultiOptionsParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
                DefaultValue = parameter.DefaultValue,
                NiceName = parameter.NiceName,
                SelectedValue = parameter.SelectedValue,
                ValueNiceNames = ConvertToMultiOptionValueDtos(parameter.Values)
            };
        }
    }
}
