/*
 * Creates one parameter view model from a single parameter definition, typed as
 * ParameterViewModelBase.
 */
namespace Client.Management.DeviceConfiguration.Private;

using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

interface IParameterViewModelProvider
{
    ParameterViewModelBase CreateViewModel(ParameterDefinitionDto parameter);
}
