/*
 * Bundles an IsResponse flag, a hint, a value type and a string value, all serialized through
 * DataMember and set once in the constructor with no checks, so any of the references may be null.
 */
namespace ExternalApi.AcsApi.Services.OnScreenControls.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class OnScreenControlResponseDto
    {
        public OnScreenControlResponseDto(bool isResponse, ResponseVmsHintDto vmsHint, ResponseValueTypeDto type, string value)
        {
            IsResponse = isResponse;
            VmsHint = vmsHint;
            Type = type;
            Value = value;
        }

        [System.Runtime.Serialization.DataMember]
        public bool IsResponse { get; }

        [System.Runtime.Serialization.DataMember]
        public ResponseVmsHintDto VmsHint { get; }

        [System.Runtime.Serialization.DataMember]
        public ResponseValueTypeDto Type { get; }

        [System.Runtime.Serialization.DataMember]
        public string Value { get; }
    }
}
