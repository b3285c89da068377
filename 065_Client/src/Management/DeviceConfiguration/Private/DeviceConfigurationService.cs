using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;

namespace Client.Management.DeviceConfiguration.Private
{
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;

    /// <summary>
    /// Reads and sets device configurations through the server, each under a progress dialog. A read that is
    /// cancelled or fails (the dialog tells the user) gives null.
    /// </summary>
    internal class DeviceConfigurationService : IDeviceConfigurationService
    {
        private readonly IDeviceConfigurationFacade deviceConfigurationFacade;
        private readonly IProgressService progressService;

        public DeviceConfigurationService(IDeviceConfigurationFacade deviceConfigurationFacade, IProgressService progressService)
        {
            this.deviceConfigurationFacade = deviceConfigurationFacade;
            this.progressService = progressService;
        }

        public async Task<Configuration> GetConfigurationAsync(IViewModelBase owner, IdDto device)
        {
            GetDeviceConfigurationResultDto result = await progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                ShowGettingConfiguration(model);
                return ThrowIfAllFailed(new[] { await deviceConfigurationFacade.GetDeviceConfigurationAsync(device, ct) }).Single();
            });

            return result == null ? null : ToConfiguration(result.Configuration);
        }

        /// <summary>
        /// A device that could not be read comes back with its error code; only when no device could be read does the
        /// progress dialog report the failure.
        /// </summary>
        public Task<IList<GetDeviceConfigurationResultDto>> GetConfigurationAsync(IViewModelBase owner, IEnumerable<DeviceViewModel> devices)
        {
            var deviceIds = devices.Select(device => device.DeviceId).ToList();

            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                ShowGettingConfiguration(model);
                return ThrowIfAllFailed((await deviceConfigurationFacade.GetDeviceConfigurationsAsync(deviceIds, ct)).ToList());
            });
        }

        public Task ApplyConfigurationAsync(IViewModelBase owner, IList<IdDto> devices, SetDeviceConfigurationDto configuration)
        {
            return progressService.ShowProgressAsync(owner, (model, ct) =>
            {
                model.Title = Resources.DeviceConfiguration_Title;
                model.AddErrorMessage<Exception>(Resources.DeviceConfiguration_Failed);

                return deviceConfigurationFacade.StartConfigureDevicesJobAsync(devices, configuration, ct);
            });
        }

        /// <summary>
        /// The configuration a device source offers: each parameter's value by its full name, and what the device
        /// holds of each feature. The device's VMD2 configuration is its ACAP motion detection configuration.
        /// </summary>
        internal static Configuration ToConfiguration(DeviceConfigurationDto configuration)
        {
            return new Configuration(
                configuration.ParameterDefinitions.ToDictionary(parameter => parameter.FullName, parameter => parameter.StringValue),
                configuration.IsSupportingActionRules,
                configuration.ActionRules ?? new List<ActionRuleDto>(),
                configuration.Schedules ?? new List<ScheduleDto>(),
                configuration.IsSupportingStreamProfiles,
                configuration.StreamProfiles ?? new List<StreamProfileDto>(),
                configuration.IsSupportingVmd1 || configuration.IsSupportingVmd2,
                (configuration.Vmd1Windows ?? new List<Vmd1WindowDto>()).ToList(),
                ToAcapVmdConfigurations(configuration));
        }

        internal static IReadOnlyList<AcapVmdDto> ToAcapVmdConfigurations(DeviceConfigurationDto configuration)
        {
            return configuration.IsSupportingVmd2 && configuration.Vmd2Configuration != null
                ? new List<AcapVmdDto> { new AcapVmdDto(SupportedAcapDto.Vmd2, configuration.Vmd2Configuration.Configuration) }
                : new List<AcapVmdDto>();
        }

        private static void ShowGettingConfiguration(IProgressViewModel model)
        {
            model.Title = Resources.SaveConfigurationCommand_Getting_Configuration_Title;
            model.Message = Resources.SaveConfigurationCommand_Getting_Configuration_Message;
            model.AddErrorMessage<Exception>(Resources.SaveConfigurationCommand_Getting_Configuration_Failed);
        }

        private static IList<GetDeviceConfigurationResultDto> ThrowIfAllFailed(IList<GetDeviceConfigurationResultDto> results)
        {
            if (results.All(result => result.HasError))
            {
                throw new InvalidOperationException("No device configuration could be read: " + string.Join(", ", results.Select(result => result.ResultCode)));
            }

            return results;
        }
    }
}
