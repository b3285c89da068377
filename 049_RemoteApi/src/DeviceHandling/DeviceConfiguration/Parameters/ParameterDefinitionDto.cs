/*
 * Serves as the abstract base that describes a device parameter by full name, display name and
 * group. Subclasses supply its kind and its text value. Neither is a data member, so each side
 * recomputes them from the subclass's own fields.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters
{
    /// <summary>
    /// KnownType lets a data-contract serializer place the listed subclasses wherever this abstract
    /// type is declared.
    /// </summary>
    [DataContract]
    [KnownType(typeof(IntegerParameterDto))]
    [KnownType(typeof(BoolParameterDto))]
    [KnownType(typeof(EnumParameterDto))]
    [KnownType(typeof(StringParameterDto))]
    [KnownType(typeof(IpParameterDto))]
    [KnownType(typeof(PasswordParameterDto))]
    [KnownType(typeof(UnknownTypeParameterDto))]
    public abstract class ParameterDefinitionDto
    {
        protected ParameterDefinitionDto(string fullName, string niceName, string groupName)
        {
            FullName = fullName;
            NiceName = niceName;
            GroupName = groupName;
        }

        [DataMember]
        public string FullName { get; private set; }

        [DataMember]
        public string NiceName { get; private set; }

        [DataMember]
        public string GroupName { get; private set; }

        public abstract ParameterType ParameterType { get; }

        public abstract string StringValue { get; }
    }
}
