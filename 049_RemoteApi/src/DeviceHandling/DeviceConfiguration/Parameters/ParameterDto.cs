/*
 * Holds a name/value string pair, like DeviceParameterDto but without the Dto base class. Both
 * strings are stored unchecked.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    [DataContract]
    public class ParameterDto
    {
        public ParameterDto(string name, string value )
        {
            Name = name;
            Value = value;
        }

        [DataMember]
        public string Name { get; private set; }

        [DataMember]
        public string Value { get;  private set; }
    }
}
