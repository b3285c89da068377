/*
 * Maps a tree of feature groups, features and typed parameters between the DTO types from
 * WindowsClientApi and the client's domain types, in both directions. Each level calls the next
 * one down. A group converts its child groups recursively and then its features, a feature
 * converts its parameter list, and each parameter goes through one dispatcher that picks a
 * converter for its type. Inbound dispatch tests the DTO's runtime type. Outbound dispatch reads
 * the domain ParameterType that the inbound converters stamp on each object. Every list helper
 * returns a new empty list for null input and drops entries that convert to null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Client.Views.OnScreenControl;
using WindowsClientApi.Services.OnScreenControl;

namespace Client.Views.OnScreenControl
{
    /// <summary>
    /// Holds no fields; every method only reads its argument and builds new objects from it, so
    /// calls need no particular order.
    /// </summary>
    internal static class DtoDoConverter
    {
        #region Dto => Domain

        /// <summary>
        /// A null group gives null, which ConvertToDeviceFeatureGroups then filters out. Nested
        /// groups are handled by the mutual recursion with ConvertToDeviceFeatureGroups, so nesting
        /// depth is limited only by the input tree and the call stack.
        /// </summary>
        public static DeviceFeatureGroup? ConvertToDeviceFeatureGroup(FeatureGroupDto? dto)
        {
            if (dto is null)
            {
                return null;
            }

            // Child collections never reach the constructor as null, because both list helpers
            // replace a null list with an empty one.
            return new DeviceFeatureGroup(
                name: dto.Name,
                niceName: dto.NiceName,
                featureGroups: ConvertToDeviceFeatureGroups(dto.FeatureGroups),
                features: ConvertToDeviceFeatures(dto.Features));
        }

        /// <summary>
        /// Returns a list on every path despite the nullable return type. Null input gives an empty
        /// list; otherwise the converted, non-null features keep their input order, so [dtoA, null,
        /// dtoB] yields [featureA, featureB].
        /// </summary>
        public static IList<DeviceFeature>? ConvertToDeviceFeatures(IList<FeatureDto>? dtos)
        {
            if (dtos is null)
            {
                return new List<DeviceFeature>();
            }

            // Select is lazy and ToList runs it exactly once, so any exception from a nested
            // converter surfaces at this statement.
            var items = dtos
                .Select(ConvertToDeviceFeature)
                .Where(feature => feature is not null)
                .ToList();

            // Both branches give a list; an empty result only swaps the filtered list for a new
            // empty one, so callers can treat an empty input and a missing input alike.
            return items.Any() ? items : new List<DeviceFeature>();
        }

        /// <summary>
        /// Same pattern as ConvertToDeviceFeatures, applied to child groups. Each element recurses
        /// into ConvertToDeviceFeatureGroup, so a whole subtree is converted before its parent
        /// group is built.
        /// </summary>
        public static IList<DeviceFeatureGroup>? ConvertToDeviceFeatureGroups(IList<FeatureGroupDto>? dtos)
        {
            if (dtos is null)
            {
                return new List<DeviceFeatureGroup>();
            }

            var items = dtos
                .Select(ConvertToDeviceFeatureGroup)
                .Where(group => group is not null)
                .ToList();

            return items.Any() ? items : new List<DeviceFeatureGroup>();
        }

        /// <summary>
        /// Copies every scalar field one to one and converts only Parameters, through
        /// ConvertToParameterBases, where a DTO subtype without a case throws instead of being
        /// skipped.
        /// </summary>
        public static DeviceFeature? ConvertToDeviceFeature(FeatureDto? dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new DeviceFeature(
                users: dto.Users,
                name: dto.Name,
                niceName: dto.NiceName,
                info: dto.Info,
                channel: dto.Channel,
                requestType: dto.RequestType,
                requestPayload: dto.RequestPayload,
                jsonTemplate: dto.JsonTemplate,
                vmsHints: dto.VmsHints,
                vmsRequirements: dto.VmsRequirements,
                response: dto.Response,
                requestUrl: dto.RequestUrl,
                parameters: ConvertToParameterBases(dto.Parameters));
        }

        /// <summary>
        /// Null entries are dropped. An entry of an unlisted DTO type throws from
        /// ConvertToParameterBase, which aborts this feature and every group above it.
        /// </summary>
        public static IList<ParameterBase>? ConvertToParameterBases(IList<ParameterBaseDto>? dtos)
        {
            if (dtos is null)
            {
                return new List<ParameterBase>();
            }

            var items = dtos
                .Select(ConvertToParameterBase)
                .Where(param => param is not null)
                .ToList();

            return items.Any() ? items : new List<ParameterBase>();
        }

        /// <summary>
        /// Picks the converter by the DTO's runtime type. Switch cases are matched top to bottom,
        /// so if one listed DTO type derived from another, the earlier case would win; the order
        /// here then decides which converter runs. A null DTO returns null, and any other type
        /// throws ArgumentOutOfRangeException naming the dto argument.
        /// </summary>
        public static ParameterBase? ConvertToParameterBase(ParameterBaseDto? dto)
        {
            switch (dto)
            {
                case MultiOptionsParameterDto multiValueConfigDto:
                    return ConvertToMultiOptionParameter(multiValueConfigDto);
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
                case JsonToggleStateParameterDto jsonToggleStateParameterDto:
                    return ConvertToJsonToggleStateParameter(jsonToggleStateParameterDto);
                case JsonCoordinateParameterDto jsonCoordinateParameterDto:
                    return ConvertToJsonCoordinateParameter(jsonCoordinateParameterDto);
                case null:
                    return null;
                default:
                    throw new ArgumentOutOfRangeException(nameof(dto));
            }
        }

        /// <summary>
        /// ParameterType is set here from the converter that ran rather than copied from the DTO.
        /// The outbound dispatcher later relies on it to choose the matching DTO converter.
        /// </summary>
        public static MultiOptionParameter? ConvertToMultiOptionParameter(MultiOptionsParameterDto? dto)
        {
            if (dto is null)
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
        /// Turns each dictionary entry into one MultiOptionValue, with the key as the first
        /// constructor argument and the value as the second; ConvertToMultiOptionValueDtos reads
        /// these back as Name and NiceName. Order follows the dictionary's enumeration order, and a
        /// null dictionary yields an empty list. Example: {a: A, b: B} becomes two values built
        /// from (a, A) and (b, B).
        /// </summary>
        public static IReadOnlyList<MultiOptionValue> ConvertToMultiOptionValues(IDictionary<string, string>? dict)
        {
            return dict?.Select(option => new MultiOptionValue(option.Key, option.Value)).ToList() ??
                   new List<MultiOptionValue>();
        }

        /// <summary>
        /// Renames the bounds on the way in: Min becomes Minimum and Max becomes Maximum. Step is
        /// copied unchanged, and no check is made that Minimum lies below Maximum.
        /// </summary>
        public static RangeParameter? ConvertToRangeParameter(RangeParameterDto? dto)
        {
            if (dto is null)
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
        /// Reads only the shared definition fields. The selected text travels outward only, through
        /// ConvertToStringParameterDto.
        /// </summary>
        public static StringParameter? ConvertToStringParameter(StringParameterDto? dto)
        {
            if (dto is null)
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
                ParameterType = ParameterType.String,
            };
        }

        /// <summary>
        /// Carries no DefaultValue or NiceName, only the key, value and variable format used for
        /// the JSON.
        /// </summary>
        public static JsonFixedParameter? ConvertToJsonFixedParameter(JsonFixedParameterDto? dto)
        {
            if (dto is null)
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
        /// Only the name and JSON key are copied for this kind and for JsonKeyOnly below; neither
        /// carries value fields in either direction.
        /// </summary>
        public static JsonContextParameter? ConvertToJsonContextParameter(JsonContextParameterDto? dto)
        {
            if (dto is null)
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

        public static JsonKeyOnlyParameter? ConvertToJsonKeyOnlyParameter(JsonKeyOnlyParameterDto? dto)
        {
            if (dto is null)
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
        /// Unlike JsonFixed and JsonCoordinate, this kind keeps NiceName and DefaultValue.
        /// ConvertToJsonToggleStateParameterDto copies the same six fields back.
        /// </summary>
        public static JsonToggleStateParameter? ConvertToJsonToggleStateParameter(JsonToggleStateParameterDto? dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new JsonToggleStateParameter
            {
                ParameterName = dto.ParameterName,
                NiceName = dto.NiceName,
                JsonKey = dto.JsonKey,
                DefaultValue = dto.DefaultValue,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                ParameterType = ParameterType.JsonToggleState
            };
        }

        /// <summary>
        /// Copies the same four fields as JsonFixed; no coordinate list is read here.
        /// </summary>
        public static JsonCoordinateParameter? ConvertToJsonCoordinateParameter(JsonCoordinateParameterDto? dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new JsonCoordinateParameter
            {
                ParameterName = dto.ParameterName,
                JsonKey = dto.JsonKey,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat,
                ParameterType = ParameterType.JsonCoordinate
            };
        }

        /// <summary>
        /// One DTO class covers four shapes. The ShapeTypeDto value chooses whether ParameterType
        /// becomes Coordinate, Line, Box or Polygon, and ConvertToShapeTypeDto reverses this
        /// mapping on export.
        /// </summary>
        public static ShapeParameter? ConvertToShapeParameter(ShapeParameterDto? dto)
        {
            if (dto is null)
            {
                return null;
            }

            // The shared fields are set first, so the switch below only has to choose the type.
            var parameter = new ShapeParameter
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
                    parameter.ParameterType = ParameterType.Coordinate;
                    break;
                case ShapeTypeDto.Line:
                    parameter.ParameterType = ParameterType.Line;
                    break;
                case ShapeTypeDto.Box:
                    parameter.ParameterType = ParameterType.Box;
                    break;
                case ShapeTypeDto.Polygon:
                    parameter.ParameterType = ParameterType.Polygon;
                    break;
                // An unlisted shape value throws. The enum name is passed as the exception's
                // parameter-name argument, not as its message.
                default:
                    throw new ArgumentOutOfRangeException(dto.ShapeTypeDto.ToString());
            }

            return parameter;
        }

        /// <summary>
        /// Converts a domain toggle-state parameter into its DTO for ConvertToParameterBaseDto. The
        /// argument is a domain object despite its name.
        /// </summary>
        public static JsonToggleStateParameterDto? ConvertToJsonToggleStateParameterDto(JsonToggleStateParameter? dto)
        {
            if (dto is null)
            {
                return null;
            }

            return new JsonToggleStateParameterDto
            {
                ParameterName = dto.ParameterName,
                NiceName = dto.NiceName,
                JsonKey = dto.JsonKey,
                DefaultValue = dto.DefaultValue,
                JsonValue = dto.JsonValue,
                JsonVariableFormat = dto.JsonVariableFormat
            };
        }

        #endregion

        #region Domain => Dto

        /// <summary>
        /// Reverse of ConvertToDeviceFeatureGroup. Child groups recurse through
        /// ConvertToFeatureGroupDtos and features go through ConvertToFeatureDtos, so the DTO tree
        /// mirrors the domain tree level by level.
        /// </summary>
        public static FeatureGroupDto? ConvertToFeatureGroupDto(DeviceFeatureGroup? feature)
        {
            if (feature is null)
            {
                return null;
            }

            return new FeatureGroupDto()
            {
                Name = feature.Name,
                NiceName = feature.NiceName,
                FeatureGroups = ConvertToFeatureGroupDtos(feature.FeatureGroups),
                Features = ConvertToFeatureDtos(feature.Features)
            };
        }

        /// <summary>
        /// Null input gives an empty list, and the result is a list on every path. The converted
        /// DTOs keep the order of the domain features.
        /// </summary>
        public static IList<FeatureDto>? ConvertToFeatureDtos(IList<DeviceFeature>? features)
        {
            if (features is null)
            {
                return new List<FeatureDto>();
            }

            var items = features
                .Select(ConvertToFeatureDto)
                .Where(dto => dto is not null)
                .ToList();

            return items.Any() ? items : new List<FeatureDto>();
        }

        /// <summary>
        /// Same pattern for child groups; each element recurses into ConvertToFeatureGroupDto.
        /// </summary>
        public static IList<FeatureGroupDto>? ConvertToFeatureGroupDtos(IList<DeviceFeatureGroup>? features)
        {
            if (features is null)
            {
                return new List<FeatureGroupDto>();
            }

            var items = features
                .Select(ConvertToFeatureGroupDto)
                .Where(group => group is not null)
                .ToList();

            return items.Any() ? items : new List<FeatureGroupDto>();
        }

        /// <summary>
        /// Has no null guard, so it needs a non-null feature; a null argument fails with a
        /// NullReferenceException on the first property read. ConvertToFeatureDtos passes every
        /// list element straight to it. Parameters go through ConvertToParameterBaseDtos, which
        /// returns an empty list when the domain list is null.
        /// </summary>
        public static FeatureDto ConvertToFeatureDto(DeviceFeature feature)
        {
            return new FeatureDto()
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
        /// A parameter whose ParameterType does not match its class becomes null through the as
        /// casts in ConvertToParameterBaseDto, and this method then drops it without error. An
        /// unknown ParameterType throws instead.
        /// </summary>
        public static IList<ParameterBaseDto>? ConvertToParameterBaseDtos(IList<ParameterBase>? parameters)
        {
            if (parameters is null)
            {
                return new List<ParameterBaseDto>();
            }

            var items = parameters
                .Select(ConvertToParameterBaseDto)
                .Where(dto => dto is not null)
                .ToList();

            return items.Any() ? items : new List<ParameterBaseDto>();
        }

        /// <summary>
        /// Inverse of ConvertToMultiOptionValues: Name becomes the key and NiceName the value.
        /// ToDictionary throws ArgumentException when two options share a Name, and it also throws
        /// on a null Name; a null list gives an empty dictionary.
        /// </summary>
        public static IDictionary<string, string> ConvertToMultiOptionValueDtos(IList<MultiOptionValue>? options)
        {
            return options?.ToDictionary(option => option.Name, option => option.NiceName) ??
                   new Dictionary<string, string>();
        }

        /// <summary>
        /// Dispatches on the ParameterType property rather than the runtime type, so that value
        /// must agree with the object's class. Because of the as casts, a StringParameter tagged
        /// Range reaches ConvertToRangeParameterDto as null, and that converter returns null.
        /// </summary>
        public static ParameterBaseDto? ConvertToParameterBaseDto(ParameterBase? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            switch (parameter.ParameterType)
            {
                case ParameterType.MultiOption:
                    return ConvertToMultiParameterDto(parameter as MultiOptionParameter);
                case ParameterType.Range:
                    return ConvertToRangeParameterDto(parameter as RangeParameter);
                case ParameterType.String:
                    return ConvertToStringParameterDto(parameter as StringParameter);
                // All four shape kinds share ConvertToShapeParameterDto, which reads ParameterType
                // again to recover the specific shape.
                case ParameterType.Coordinate:
                case ParameterType.Line:
                case ParameterType.Box:
                case ParameterType.Polygon:
                    return ConvertToShapeParameterDto(parameter as ShapeParameter);
                case ParameterType.JsonFixed:
                    return ConvertToJsonFixedParameterDto(parameter as JsonFixedParameter);
                case ParameterType.JsonContext:
                    return ConvertToJsonContextParameterDto(parameter as JsonContextParameter);
                case ParameterType.JsonKeyOnly:
                    return ConvertToJsonKeyOnlyParameterDto(parameter as JsonKeyOnlyParameter);
                case ParameterType.JsonToggleState:
                    return ConvertToJsonToggleStateParameterDto(parameter as JsonToggleStateParameter);
                case ParameterType.JsonCoordinate:
                    return ConvertToJsonCoordinateParameterDto(parameter as JsonCoordinateParameter);

                // A ParameterType without a case here throws. A new parameter kind therefore needs
                // a case both here and in ConvertToParameterBase.
                default:
                    throw new ArgumentOutOfRangeException(parameter.ParameterType.ToString());
            }
        }

        public static ShapeParameterDto? ConvertToShapeParameterDto(ShapeParameter? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            // Coordinates is always a one-element list built from SelectedValue, whichever of the
            // four shapes this is. Each double is cast to int, which truncates toward zero, so
            // (12.7, -3.9) becomes Point(12, -3).
            return new ShapeParameterDto
            {
                ShapeTypeDto = ConvertToShapeTypeDto(parameter.ParameterType),
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
                ParameterName = parameter.ParameterName,
                DefaultValue = parameter.DefaultValue,
                NiceName = parameter.NiceName,
                Coordinates = ConvertToCoordinates(parameter.SelectedValue.ToValueTuple()).Select(c => new System.Drawing.Point((int)c.X, (int)c.Y)).ToList()
            };
        }

        /// <summary>
        /// Only the four shape kinds are accepted; any other ParameterType throws, with its name
        /// passed as the parameter-name argument.
        /// </summary>
        public static ShapeTypeDto ConvertToShapeTypeDto(ParameterType parameter)
        {
            switch (parameter)
            {
                case ParameterType.Coordinate:
                    return ShapeTypeDto.Coordinate;
                case ParameterType.Line:
                    return ShapeTypeDto.Line;
                case ParameterType.Box:
                    return ShapeTypeDto.Box;
                case ParameterType.Polygon:
                    return ShapeTypeDto.Polygon;

                default:
                    throw new ArgumentOutOfRangeException(parameter.ToString());
            }
        }

        /// <summary>
        /// Wraps the single point in a new one-item list; it neither merges nor validates points.
        /// </summary>
        public static IReadOnlyList<(double X, double Y)> ConvertToCoordinates((double X, double Y) coordinate)
        {
            return new List<(double X, double Y)>() { coordinate };
        }

        /// <summary>
        /// Besides the definition fields, exports the current SelectedValue, and maps Minimum and
        /// Maximum back to Min and Max.
        /// </summary>
        public static RangeParameterDto? ConvertToRangeParameterDto(RangeParameter? parameter)
        {
            if (parameter is null)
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

        /// <summary>
        /// Exports the same four JSON fields that ConvertToJsonFixedParameter reads, so a round
        /// trip keeps them.
        /// </summary>
        public static JsonFixedParameterDto? ConvertToJsonFixedParameterDto(JsonFixedParameter? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            return new JsonFixedParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
            };
        }

        /// <summary>
        /// Only the name and key go out, matching what ConvertToJsonKeyOnlyParameter reads.
        /// </summary>
        public static JsonKeyOnlyParameterDto? ConvertToJsonKeyOnlyParameterDto(JsonKeyOnlyParameter? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            return new JsonKeyOnlyParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
            };
        }

        /// <summary>
        /// Writes the same two fields as the key-only kind. On the way back in, only the DTO class
        /// tells the two kinds apart, because ConvertToParameterBase dispatches on runtime type.
        /// </summary>
        public static JsonContextParameterDto? ConvertToJsonContextParameterDto(JsonContextParameter? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            return new JsonContextParameterDto()
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
            };
        }

        /// <summary>
        /// Adds SelectedValue to the fields read on import, so the user's text is sent along with
        /// the definition.
        /// </summary>
        public static StringParameterDto? ConvertToStringParameterDto(StringParameter? parameter)
        {
            if (parameter is null)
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
        /// A null Values collection turns into null through the ?. operator and then into an empty
        /// dictionary in ConvertToMultiOptionValueDtos. Duplicate option names make that call
        /// throw.
        /// </summary>
        public static MultiOptionsParameterDto? ConvertToMultiParameterDto(MultiOptionParameter? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            // The option list is written back with the definition fields and the SelectedValue.
            return new MultiOptionsParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
                DefaultValue = parameter.DefaultValue,
                NiceName = parameter.NiceName,
                SelectedValue = parameter.SelectedValue,
                ValueNiceNames = ConvertToMultiOptionValueDtos(parameter.Values?.ToList()),
            };
        }

        /// <summary>
        /// Exports the four JSON fields only. Unlike the shape path, no coordinate list is written
        /// here.
        /// </summary>
        public static JsonCoordinateParameterDto? ConvertToJsonCoordinateParameterDto(JsonCoordinateParameter? parameter)
        {
            if (parameter is null)
            {
                return null;
            }

            return new JsonCoordinateParameterDto
            {
                ParameterName = parameter.ParameterName,
                JsonKey = parameter.JsonKey,
                JsonValue = parameter.JsonValue,
                JsonVariableFormat = parameter.JsonVariableFormat,
            };
        }

        #endregion
    }
}
