using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceConfiguration.Private.UI.ParameterList;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using WindowsClientApi.DeviceHandling.Acap;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.Parameters;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;
using ConfigurationDeviceViewModel = Client.Management.DeviceManagement.List.DeviceList.DeviceViewModel;

namespace Client.Management.DeviceConfiguration.Private
{
    using Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard;

    /// <summary>
    /// Reads the configuration of the selected devices, lets the user choose in the configuration wizard what to
    /// set from a device, a file or the merged values, and starts the job that sets it on the devices that were read.
    /// </summary>
    internal class DeviceConfigurationCommand : DeviceSelectionWithoutErrorsCommandBase, IDeviceConfigurationCommand
    {
        private readonly IDeviceConfigurationService deviceConfigurationService;
        private readonly IParameterViewModelListBuilder parameterViewModelListBuilder;
        private readonly Func<WizardState, IDeviceConfigurationWizardDialogViewModel> wizardDialogViewModelProvider;

        public DeviceConfigurationCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IDeviceConfigurationService deviceConfigurationService,
            IParameterViewModelListBuilder parameterViewModelListBuilder,
            Func<WizardState, IDeviceConfigurationWizardDialogViewModel> wizardDialogViewModelProvider,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.deviceConfigurationService = deviceConfigurationService;
            this.parameterViewModelListBuilder = parameterViewModelListBuilder;
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        /// <summary>
        /// The wizard's state, or null when no configuration was read (cancelled, or failed as the progress dialog
        /// told).
        /// </summary>
        internal static async Task<WizardState> ReadConfigurationsAsync(
            IDeviceConfigurationService deviceConfigurationService,
            IParameterViewModelListBuilder parameterViewModelListBuilder,
            IViewModelBase owner,
            IEnumerable<ConfigurationDeviceViewModel> selectedDevices)
        {
            var devices = selectedDevices.Where(device => !device.HasError).ToList();

            IList<GetDeviceConfigurationResultDto> results = await deviceConfigurationService.GetConfigurationAsync(owner, devices);
            if (results == null)
            {
                return null;
            }

            var read = results.Where(result => !result.HasError)
                              .ToDictionary(result => devices.First(device => device.DeviceId == result.Device), result => result.Configuration);

            IList<ParameterViewModelBase> parameterDefinitions = parameterViewModelListBuilder.CreateViewModels(read.Values);
            var deviceConfigurations = read.ToDictionary(device => device.Key, device => DeviceConfigurationService.ToConfiguration(device.Value));

            // One device's merged configuration is its own; of several, the parameters whose values they share.
            Configuration mergedConfiguration = deviceConfigurations.Count == 1
                ? deviceConfigurations.Values.Single()
                : new Configuration(parameterDefinitions.Where(parameter => parameter.SourceHasValue).ToDictionary(parameter => parameter.FullName, parameter => parameter.StringValue));

            return new WizardState(parameterDefinitions, mergedConfiguration, deviceConfigurations);
        }

        /// <summary>
        /// What the wizard's pages chose to set; a page that was skipped chose nothing.
        /// </summary>
        internal static SetDeviceConfigurationDto ToSetDeviceConfiguration(WizardState wizardState)
        {
            return new SetDeviceConfigurationDto(
                (wizardState.SelectedParameters ?? new Dictionary<string, string>()).Select(parameter => new DeviceParameterDto(parameter.Key, parameter.Value)).ToList(),
                wizardState.SelectedActionRules ?? new List<ActionRuleDto>(),
                wizardState.RemoveExistingActionRules,
                wizardState.SelectedSchedules ?? new List<ScheduleDto>(),
                wizardState.SelectedStreamProfiles ?? new List<StreamProfileDto>(),
                wizardState.IsConfiguringStreamProfiles,
                (wizardState.SelectedVmd1Windows ?? new List<Vmd1WindowDto>()).ToList(),
                (wizardState.SelectedAcapVmdConfigurations ?? new List<AcapVmdDto>())
                    .Where(acapVmd => acapVmd.VmdVersion == SupportedAcapDto.Vmd2)
                    .Select(acapVmd => new Vmd2Dto(acapVmd.Configuration))
                    .FirstOrDefault(),
                wizardState.IsConfiguringVmdWindows);
        }

        private async Task ExecuteAsync()
        {
            WizardState wizardState = await ReadConfigurationsAsync(deviceConfigurationService, parameterViewModelListBuilder, Owner, SelectedDevices);
            if (wizardState == null)
            {
                return;
            }

            IDeviceConfigurationWizardDialogViewModel viewModel = wizardDialogViewModelProvider(wizardState);
            if (ViewService.ShowDialog<DeviceConfigurationWizardDialog>(Owner, viewModel) == true)
            {
                await deviceConfigurationService.ApplyConfigurationAsync(Owner, viewModel.WizardState.Devices, ToSetDeviceConfiguration(viewModel.WizardState));
            }
        }
    }
}
