/*
 * Describes an integer device parameter with an optional current value and a list of allowed
 * ranges.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class IntegerParameterDto : ParameterDefinitionDto
    {
        public IntegerParameterDto(string fullName, string niceName, string groupName, int? value, IList<IntegerRangeDto> valueRanges) : base(fullName, niceName, groupName)
        {
            Value = value;
            ValueRanges = valueRanges;
        }

        [DataMember]
        public int? Value { get; private set; }

        [DataMember]
        public IList<IntegerRangeDto> ValueRanges { get; private set; }

        public override ParameterType ParameterType => ParameterType.Int;

        /// <summary>
        /// Converts Value to text, so 42 becomes "42". A null Value gives null rather than an empty
        /// string.
        /// </summary>
        public override string StringValue => Value?.ToString() ?? default(string);
    }
}
