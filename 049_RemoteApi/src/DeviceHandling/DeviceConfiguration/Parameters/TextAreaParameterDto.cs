/*
 * A string parameter whose only difference from StringParameterDto is that ParameterType reports
 * TextArea. The value and maximum length are stored and serialized by the base class.
 */
using System.Runtime.Serialization;

namespace WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

/// <inheritdoc />
[DataContract]
public class TextAreaParameterDto(
    string fullName,
    string niceName,
    string groupName,
    string value,
    int? maxLength) : StringParameterDto(fullName, niceName, groupName, value, maxLength)
{
    public override ParameterType ParameterType => ParameterType.TextArea;
}
