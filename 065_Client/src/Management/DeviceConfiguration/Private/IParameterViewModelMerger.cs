/*
 * Merges a new parameter definition into an existing parameter view model; Merge returns nothing.
 */
namespace Client.Management.DeviceConfiguration.Private;

using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

interface IParameterViewModelMerger
{
    void Merge(ParameterViewModelBase existingParameter, ParameterDefinitionDto newParameter);
}
