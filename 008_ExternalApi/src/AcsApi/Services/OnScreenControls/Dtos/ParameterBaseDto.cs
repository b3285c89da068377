/*
 * Describes one on-screen control parameter: its type, names and default, the JSON key, value and
 * format, and optional fields for a selected string or number, value display names, unit, numeric
 * bounds and step, and a shape with coordinates. All sixteen values are fixed at construction and
 * marked for data-contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class ParameterBaseDto
    {
        /// <summary>
        /// The first seven arguments are required, and the other nine default to null, so a caller
        /// names only the ones it has. Nothing checks that min does not exceed max or that the
        /// optional values match Type.
        /// </summary>
        public ParameterBaseDto(
            ParameterTypeDto type, 
            string parameterName, 
            string niceName, 
            string defaultValue, 
            string jsonKey,
            string jsonValue,
            JsonVariableFormatDto jsonVariableFormat,
            string selectedStringValue = null,
            double? selectedDoubleValue = null,
            IDictionary<string, string> valueNiceNames = null,
            UnitTypeDto? unit = null,
            double? min = null,
            double? max = null,
            double? step = null,
            ShapeTypeDto? shapeTypeDto = null,
            IList<CoordinateDto> coordinates = null)
        {
            Type = type;
            ParameterName = parameterName;
            NiceName = niceName;
            // DefaultValue is a string whatever the type, while the selection is split into
            // SelectedStringValue and SelectedDoubleValue; the constructor requires neither, so
            // both may be null or both set.
            DefaultValue = defaultValue;
            JsonKey = jsonKey;
            JsonValue = jsonValue;
            JsonVariableFormat = jsonVariableFormat;
            SelectedStringValue = selectedStringValue;
            SelectedDoubleValue = selectedDoubleValue;
            ValueNiceNames = valueNiceNames;
            Unit = unit;
            Min = min;
            Max = max;
            Step = step;
            ShapeTypeDto = shapeTypeDto;
            Coordinates = coordinates;
        }

        [DataMember]
        public ParameterTypeDto Type { get; }
        [DataMember]
        public string ParameterName { get; }
        [DataMember]
        public string NiceName { get; }
        [DataMember]
        public string DefaultValue { get; }
        [DataMember]
        public string JsonKey { get; }
        [DataMember]
        public string JsonValue { get; }
        [DataMember]
        public JsonVariableFormatDto JsonVariableFormat { get; }
        [DataMember]
        public string SelectedStringValue { get; }
        [DataMember]
        public double? SelectedDoubleValue { get; }
        /// <summary>
        /// ValueNiceNames and Coordinates are typed as mutable interfaces, so holders can call Add
        /// or Remove on the collections even though the properties themselves are get-only.
        /// </summary>
        [DataMember]
        public IDictionary<string, string> ValueNiceNames { get; }
        [DataMember]
        public UnitTypeDto? Unit { get; }
        [DataMember]
        public double? Min { get; }
        [DataMember]
        public double? Max { get; }
        [DataMember]
        public double? Step { get; }
        [DataMember]
        public ShapeTypeDto? ShapeTypeDto { get; }
        [DataMember]
        public IList<CoordinateDto> Coordinates { get; }
    }
}
