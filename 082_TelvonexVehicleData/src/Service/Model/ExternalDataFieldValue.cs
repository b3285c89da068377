/*
 * Holds an immutable value and its type for one external data field. Newtonsoft serializes the
 * type as its enum name rather than a number.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Telvonex.Vehicle.Data.Service.Model {
    public class ExternalDataFieldValue {
        public ExternalDataFieldValue(ExternalDataFieldValueType dataType, string value) {
            DataType = dataType;
            Value = value;
        }

        [JsonConverter(typeof(StringEnumConverter))]
        public ExternalDataFieldValueType DataType { get; }

        public string Value { get; }
    }
}
