using System.Collections.Generic;
using System.Linq;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;

namespace Client.Management.DeviceConfiguration.Private
{
    /// <summary>
    /// One view model per parameter, in the order the devices list them; a parameter seen on several devices is
    /// merged into the view model of its first device, and one missing on some device does not exist on all devices.
    /// </summary>
    internal class ParameterViewModelListBuilder : IParameterViewModelListBuilder
    {
        private readonly IParameterViewModelProvider parameterViewModelProvider;
        private readonly IParameterViewModelMerger parameterViewModelMerger;

        public ParameterViewModelListBuilder(IParameterViewModelProvider parameterViewModelProvider, IParameterViewModelMerger parameterViewModelMerger)
        {
            this.parameterViewModelProvider = parameterViewModelProvider;
            this.parameterViewModelMerger = parameterViewModelMerger;
        }

        public IList<ParameterViewModelBase> CreateViewModels(DeviceConfigurationDto deviceConfiguration)
        {
            return deviceConfiguration.ParameterDefinitions.Select(parameterViewModelProvider.CreateViewModel).ToList();
        }

        public IList<ParameterViewModelBase> CreateViewModels(IEnumerable<DeviceConfigurationDto> deviceConfigurations)
        {
            var viewModels = new List<ParameterViewModelBase>();
            var byName = new Dictionary<string, ParameterViewModelBase>();
            var devicesHolding = new Dictionary<string, int>();
            int deviceCount = 0;

            foreach (DeviceConfigurationDto deviceConfiguration in deviceConfigurations)
            {
                deviceCount++;
                foreach (var parameter in deviceConfiguration.ParameterDefinitions)
                {
                    if (byName.TryGetValue(parameter.FullName, out ParameterViewModelBase existing))
                    {
                        parameterViewModelMerger.Merge(existing, parameter);
                        devicesHolding[parameter.FullName]++;
                    }
                    else
                    {
                        ParameterViewModelBase viewModel = parameterViewModelProvider.CreateViewModel(parameter);
                        viewModels.Add(viewModel);
                        byName.Add(parameter.FullName, viewModel);
                        devicesHolding.Add(parameter.FullName, 1);
                    }
                }
            }

            foreach (ParameterViewModelBase viewModel in viewModels)
            {
                viewModel.ExistsOnAllDevices = devicesHolding[viewModel.FullName] == deviceCount;
            }

            return viewModels;
        }
    }
}
