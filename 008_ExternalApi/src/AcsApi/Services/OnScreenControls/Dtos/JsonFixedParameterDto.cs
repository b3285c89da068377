/*
 * Parameter variant whose type is fixed to JsonFixed; it adds no members and passes all other
 * values to the base constructor, with empty strings and the String format as defaults.
 */
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class JsonFixedParameterDto : ParameterBaseDto
    {
        public JsonFixedParameterDto(
            string parameterName,
            string niceName = "",
            string defaultValue = "",
            string jsonKey = "",
            string jsonValue = "",
            JsonVariableFormatDto jsonVariableFormat = JsonVariableFormatDto.String)
            : base(ParameterTypeDto.JsonFixed, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat)
        {
        }
    }
}
