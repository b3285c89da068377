/*
 * Free-text parameter tagged String, holding its selected value; the value goes to the base as
 * selectedStringValue and is also kept in its own DataMember property.
 */
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class StringParameterDto : ParameterBaseDto
    {
        public StringParameterDto(
            string parameterName,
            string niceName,
            string defaultValue,
            string jsonKey,
            string jsonValue,
            JsonVariableFormatDto jsonVariableFormat,
            string selectedValue)
            : base(ParameterTypeDto.String, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat, selectedStringValue: selectedValue)
        {
            SelectedValue = selectedValue;
        }

        [DataMember]
        public string SelectedValue { get; }
    }
}
