/*
 * Describes a boolean device parameter, keeping both the typed value and the two strings the
 * device uses for true and false.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class BoolParameterDto : ParameterDefinitionDto
    {
        public BoolParameterDto(string fullName, string niceName, string groupName, bool value, string trueValue, string falseValue)
            : base(fullName, niceName, groupName)
        {
            Value = value;
            TrueValue = trueValue;
            FalseValue = falseValue;
        }

        [DataMember]
        public bool Value { get; private set; }

        [DataMember]
        public string TrueValue { get; private set; }

        [DataMember]
        public string FalseValue { get; private set; }

        public override ParameterType ParameterType => ParameterType.Bool;

        /// <summary>
        /// Picks the device string for the current value. For example, Value true with TrueValue
        /// "yes" yields "yes", and a null chosen string comes back as null.
        /// </summary>
        public override string StringValue => Value ? TrueValue : FalseValue;
    }
}
