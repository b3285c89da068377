/*
 * Multiple-choice parameter tagged MultiOptions, holding the selected value and a map from each
 * value to its display name.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core.Contracts;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class MultiOptionsParameterDto : ParameterBaseDto
    {
        public MultiOptionsParameterDto(
            string parameterName,
            string niceName,
            string defaultValue,
            string jsonKey,
            string jsonValue,
            JsonVariableFormatDto jsonVariableFormat,
            string selectedValue,
            IDictionary<string, string> valueNiceNames)
            : base(ParameterTypeDto.MultiOptions, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat, selectedStringValue: selectedValue, valueNiceNames: valueNiceNames)
        {
            // The selected value and name map go both to the base constructor, as named arguments,
            // and to this class's own DataMember properties, which are set from the same
            // arguments.
            SelectedValue = selectedValue;
            ValueNiceNames = valueNiceNames;
        }

        [DataMember]
        public string SelectedValue { get; }

        [DataMember]
        public IDictionary<string, string> ValueNiceNames { get; }
    }
}
