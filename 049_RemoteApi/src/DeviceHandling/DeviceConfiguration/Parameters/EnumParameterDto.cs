/*
 * Describes a device parameter whose current value is one string, offered alongside a list of
 * key/value pairs.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class EnumParameterDto : ParameterDefinitionDto
    {
        public EnumParameterDto(string fullName, string niceName, string groupName, string value, IList<KeyValuePair<string, string>> valueList)
            : base(fullName, niceName, groupName)
        {
            Value = value;
            ValueList = valueList;
        }

        [DataMember]
        public string Value { get; private set; }

        /// <summary>
        /// The pairs are kept in list order and may repeat, since a list rather than a dictionary
        /// holds them. Value is not checked against them here.
        /// </summary>
        [DataMember]
        public IList<KeyValuePair<string, string>> ValueList { get; private set; }

        public override ParameterType ParameterType => ParameterType.Enum;

        public override string StringValue => Value;
    }
}
