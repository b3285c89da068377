/*
 * Builds parameter view models from one device configuration or from several.
 */
namespace Client.Management.DeviceConfiguration.Private;

using System.Collections.Generic;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;

interface IParameterViewModelListBuilder
{
    IList<ParameterViewModelBase> CreateViewModels(DeviceConfigurationDto deviceConfiguration);

    /// <summary>
    /// Several configurations still give back a single list of parameter view models.
    /// </summary>
    IList<ParameterViewModelBase> CreateViewModels(IEnumerable<DeviceConfigurationDto> deviceConfigurations);
}
