/*
 * Kinds of parameter view model; Unknown is the default value.
 */
namespace Client.Management.DeviceConfiguration.Private;

enum ParameterViewModelType
{
    Unknown,
    Text,
    Int,
    Enum,
    Bool
}
