using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

namespace Client.Management.DeviceConfiguration.Private
{
    /// <summary>
    /// A parameter whose value differs between the devices has no merged value.
    /// </summary>
    internal class ParameterViewModelMerger : IParameterViewModelMerger
    {
        public void Merge(ParameterViewModelBase existingParameter, ParameterDefinitionDto newParameter)
        {
            if ((existingParameter.StringValue ?? string.Empty) != (newParameter.StringValue ?? string.Empty))
            {
                existingParameter.SourceHasValue = false;
            }
        }
    }
}
