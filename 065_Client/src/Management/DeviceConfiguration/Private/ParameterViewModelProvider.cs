using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

namespace Client.Management.DeviceConfiguration.Private
{
    /// <summary>
    /// An integer parameter gets a number input; every other parameter a text box with its value as text.
    /// </summary>
    internal class ParameterViewModelProvider : IParameterViewModelProvider
    {
        public ParameterViewModelBase CreateViewModel(ParameterDefinitionDto parameter)
        {
            switch (parameter)
            {
                case IntegerParameterDto integer:
                    return new NumberInputParameterViewModel(integer.FullName, integer.NiceName, integer.GroupName, integer.ParameterType, integer.Value, integer.ValueRanges);
                case StringParameterDto text:
                    return new TextBoxParameterViewModel(text.FullName, text.NiceName, text.GroupName, ToListType(text.ParameterType), text.Value, text.MaxLength);
                default:
                    return new TextBoxParameterViewModel(parameter.FullName, parameter.NiceName, parameter.GroupName, ToListType(parameter.ParameterType), parameter.StringValue);
            }
        }

        /// <summary>
        /// The parameter list names a type as its type information does: a boolean as Boolean, an unknown type as
        /// Unknown, a host name as a string.
        /// </summary>
        private static ParameterType ToListType(ParameterType parameterType)
        {
            switch (parameterType)
            {
                case ParameterType.Bool:
                    return ParameterType.Boolean;
                case ParameterType.UnknownType:
                    return ParameterType.Unknown;
                case ParameterType.HostName:
                    return ParameterType.String;
                default:
                    return parameterType;
            }
        }
    }
}
