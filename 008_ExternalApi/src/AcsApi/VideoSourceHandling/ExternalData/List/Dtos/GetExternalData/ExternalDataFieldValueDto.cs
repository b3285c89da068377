/*
 * Typed field value in a query result. The value itself is an untyped object, and the data type is
 * written as an enum name when serialized.
 */
using Telvonex.Core.Contracts;
using Newtonsoft.Json.Converters;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.GetExternalData
{
    public class ExternalDataFieldValueDto
    {
        public ExternalDataFieldValueDto(ExternalDataFieldValueTypeDto dataType, object value)
        {
            DataType = dataType;
            Value = value;

            // Only Link values are checked, and they must be a LinkDataDto; values of other types
            // accept any object, including null.
            if (dataType == ExternalDataFieldValueTypeDto.Link)
            {
                Parameter.Requires(value is LinkDataDto);
            }
        }

        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        public ExternalDataFieldValueTypeDto DataType { get; }
        public object Value { get; }
    }
}
