/*
 * Parameter DTO of the JSON-context kind; the constructor forwards every argument to the base
 * class with the type fixed to JsonContext, defaulting optional text to empty and format to
 * String.
 */
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [DataContract]
    public class JsonContextParameterDto : ParameterBaseDto
    {
        public JsonContextParameterDto(string parameterName, string niceName = "", string defaultValue = "", string jsonKey = "", string jsonValue = "", JsonVariableFormatDto jsonVariableFormat = JsonVariableFormatDto.String)
            : base(ParameterTypeDto.JsonContext, parameterName, niceName, defaultValue, jsonKey, jsonValue, jsonVariableFormat)
        {
        }
    }
}
