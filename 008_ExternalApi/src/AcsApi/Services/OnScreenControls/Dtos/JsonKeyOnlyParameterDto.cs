/*
 * Parameter variant tagged JsonKeyOnly; only the parameter name is required, the other arguments
 * default to empty strings and the String variable format, and all go to the base constructor.
 */
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class JsonKeyOnlyParameterDto : ParameterBaseDto
    {
        public JsonKeyOnlyParameterDto(
            string parameterName,
            string niceName = "",
            string defaultValue = "",
            string jsonKey = "",
            string jsonValue = "",
            JsonVariableFormatDto jsonVariableFormat = JsonVariableFormatDto.String)
            : base(ParameterTypeDto.JsonKeyOnly, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat)
        {
        }
    }
}
