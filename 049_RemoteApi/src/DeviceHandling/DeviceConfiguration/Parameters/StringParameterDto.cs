/*
 * Carries one string-valued device configuration parameter through a DataContract serializer. The
 * primary constructor sets the value and an optional maximum length once, and StringValue exposes
 * the same string the Value member holds.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

/// <summary>
/// The KnownType list lets the serializer write and read the five listed subclasses wherever a
/// member is declared as this class.
/// </summary>
[DataContract]
[KnownType(typeof(IpListParameterDto))]
[KnownType(typeof(HostNameParameterDto))]
[KnownType(typeof(TextAreaParameterDto))]
[KnownType(typeof(IpParameterDto))]
[KnownType(typeof(PasswordParameterDto))]
public class StringParameterDto(
    string fullName,
    string niceName,
    string groupName,
    string value,
    int? maxLength)
    : ParameterDefinitionDto(fullName, niceName, groupName)
{
    /// <summary>
    /// Value of the parameter.
    /// </summary>
    [DataMember]
    public string Value { get; private set; } = value;

    /// <summary>
    /// The primary constructor copies the nullable maxLength argument unchanged, so null stays
    /// null.
    /// </summary>
    [DataMember]
    public int? MaxLength { get; private set; } = maxLength;

    /// <summary>
    /// Type of the parameter.
    /// </summary>
    public override ParameterType ParameterType => ParameterType.String;

    public override string StringValue => Value;
}
