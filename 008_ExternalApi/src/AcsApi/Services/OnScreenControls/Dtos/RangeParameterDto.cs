/*
 * Numeric range parameter tagged Range, with unit, minimum, maximum, step and selected value;
 * every numeric value is passed to the base constructor and also stored in get-only DataMember
 * properties.
 */
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class RangeParameterDto : ParameterBaseDto
    {
        public RangeParameterDto(
            string parameterName,
            string niceName,
            string defaultValue,
            string jsonKey,
            string jsonValue,
            JsonVariableFormatDto jsonVariableFormat,
            UnitTypeDto unit,
            double min,
            double max,
            double step,
            double selectedValue)
            : base(ParameterTypeDto.Range, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat, selectedDoubleValue: selectedValue, unit: unit, min: min, max: max, step: step)
        {
            // The selected value reaches the base as selectedDoubleValue and is kept here as
            // SelectedValue; for example min 0, max 10, step 2, selected 4 reach both unchanged.
            Unit = unit;
            Min = min;
            Max = max;
            Step = step;
            SelectedValue = selectedValue;
        }

        [DataMember]
        public UnitTypeDto Unit { get; }

        [DataMember]
        public double Min { get; }

        [DataMember]
        public double Max { get; }

        [DataMember]
        public double Step { get; }

        [DataMember]
        public double SelectedValue { get; }
    }
}
