using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

/// <summary>
/// Parameter that serves as a wrapper for any unknown type.
/// </summary>
[DataContract]
public class UnknownTypeParameterDto(string fullName, string niceName, string groupName, string value)
    : ParameterDefinitionDto(fullName, niceName, groupName)
{
    /// <summary>
    /// Value of the parameter.
    /// </summary>
    [DataMember]
    public string Value { get; private set; } = value;

    /// <summary>
    /// Type of the parameter.
    /// </summary>
    public override ParameterType ParameterType => ParameterType.UnknownType;

    /// <summary>
    /// Returns the raw wrapped value unchanged, including null.
    /// </summary>
    public override string StringValue => Value;
}
