using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Management.DeviceConfiguration.Private.FileFormat;
using Client.Management.DeviceConfiguration.Private.UI.CreateFileWizard;
using Client.Management.Settings;
using Client.Management.DeviceManagement.List.DeviceList.Commands;
using Client.Properties;
using WindowsClientApi.DeviceHandling.DeviceConfiguration;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.ActionRules;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.MotionDetection;
using WindowsClientApi.DeviceHandling.DeviceConfiguration.StreamProfiles;
using ConfigurationDeviceViewModel = Client.Management.DeviceManagement.List.DeviceList.DeviceViewModel;

namespace Client.Management.DeviceConfiguration.Private
{
    /// <summary>
    /// Reads the configuration of one selected device, lets the user choose its parts in the create-file wizard and
    /// saves them to the configuration file the user names.
    /// </summary>
    internal class SaveConfigurationCommand : DeviceSelectionWithoutErrorsCommandBase, ISaveConfigurationCommand
    {
        private const string DefaultFileExtension = ".cfg";

        private readonly IDeviceConfigurationService deviceConfigurationService;
        private readonly IParameterViewModelListBuilder parameterViewModelListBuilder;
        private readonly IConfigurationFileService configurationFileService;
        private readonly IManagementUserSettings managementUserSettings;
        private readonly Func<WizardState, ICreateConfigurationWizardDialogViewModel> wizardDialogViewModelProvider;

        public SaveConfigurationCommand(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            IDeviceConfigurationService deviceConfigurationService,
            IParameterViewModelListBuilder parameterViewModelListBuilder,
            IConfigurationFileService configurationFileService,
            IManagementUserSettings managementUserSettings,
            Func<WizardState, ICreateConfigurationWizardDialogViewModel> wizardDialogViewModelProvider,
            DeviceSelectionCommandParameters deviceSelectionParameters)
            : base(viewService, generalUserSettings, deviceSelectionParameters)
        {
            this.deviceConfigurationService = deviceConfigurationService;
            this.parameterViewModelListBuilder = parameterViewModelListBuilder;
            this.configurationFileService = configurationFileService;
            this.managementUserSettings = managementUserSettings;
            this.wizardDialogViewModelProvider = wizardDialogViewModelProvider;
        }

        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        /// <summary>
        /// The create-file wizard's state over the device's configuration, or null when it was not read (cancelled,
        /// or failed as the progress dialog told).
        /// </summary>
        internal static async Task<WizardState> ReadConfigurationAsync(
            IDeviceConfigurationService deviceConfigurationService,
            IParameterViewModelListBuilder parameterViewModelListBuilder,
            IViewModelBase owner,
            ConfigurationDeviceViewModel device)
        {
            IList<GetDeviceConfigurationResultDto> results = await deviceConfigurationService.GetConfigurationAsync(owner, new[] { device });
            if (results == null)
            {
                return null;
            }

            DeviceConfigurationDto configuration = results.Single().Configuration;
            var wizardState = new WizardState();
            wizardState.Parameters.ViewModelTree = parameterViewModelListBuilder.CreateViewModels(configuration);
            wizardState.ActionRules.IsSourceSupportingActionRules = configuration.IsSupportingActionRules;
            wizardState.ActionRules.Available = configuration.ActionRules ?? new List<ActionRuleDto>();
            wizardState.ActionRules.Schedules = configuration.Schedules ?? new List<ScheduleDto>();
            wizardState.StreamProfiles.IsSourceSupportingStreamProfiles = configuration.IsSupportingStreamProfiles;
            wizardState.StreamProfiles.Available = configuration.StreamProfiles ?? new List<StreamProfileDto>();
            wizardState.VmdWindows.IsSourceSupportingVmd = configuration.IsSupportingVmd1 || configuration.IsSupportingVmd2;
            wizardState.VmdWindows.AvailableVmd1 = (configuration.Vmd1Windows ?? new List<Vmd1WindowDto>()).ToList();
            wizardState.VmdWindows.AvailableAcapVmd = DeviceConfigurationService.ToAcapVmdConfigurations(configuration);

            return wizardState;
        }

        /// <summary>
        /// Saves what the wizard's pages chose, with all the device's schedules (its action rules name them).
        /// </summary>
        internal static void SaveConfiguration(IConfigurationFileService configurationFileService, WizardState wizardState, ConfigurationDeviceViewModel device, string fileName)
        {
            configurationFileService.SaveConfiguration(
                wizardState.Parameters.SelectedParameters,
                wizardState.ActionRules.Selected,
                wizardState.ActionRules.Schedules,
                wizardState.StreamProfiles.Selected,
                wizardState.StreamProfiles.IsChecked,
                wizardState.VmdWindows.SelectedVmd1,
                wizardState.VmdWindows.SelectedAcapVmd,
                wizardState.VmdWindows.IsChecked,
                device,
                fileName);
        }

        private async Task ExecuteAsync()
        {
            var devices = SelectedDevices.Where(device => !device.HasError).ToList();
            if (devices.Count != 1)
            {
                ViewService.ShowMessageBox(Owner, Resources.SaveConfigurationCommand_SingleDeviceOnly, Resources.CreateConfigurationWizardDialog_CreateConfigurationFile, MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }

            var device = devices.Single();
            WizardState wizardState = await ReadConfigurationAsync(deviceConfigurationService, parameterViewModelListBuilder, Owner, device);
            if (wizardState == null)
            {
                return;
            }

            ICreateConfigurationWizardDialogViewModel viewModel = wizardDialogViewModelProvider(wizardState);
            if (ViewService.ShowDialog<CreateConfigurationWizardDialog>(Owner, viewModel) != true)
            {
                return;
            }

            var settings = new SaveFileDialogSettings
            {
                Title = Resources.SaveConfigurationCommand_SaveFileTitle,
                InitialDirectory = managementUserSettings.DefaultParameterFileDirectory,
                DefaultExt = DefaultFileExtension,
                Filter = $"{Resources.SaveConfigurationCommand_ConfigFileFilter}|*{DefaultFileExtension}|{Resources.FileFilter_All_Files}|*.*",
                RestoreDirectory = true
            };
            if (ViewService.ShowSaveFileDialog(Owner, settings) != true)
            {
                return;
            }

            managementUserSettings.DefaultParameterFileDirectory = Path.GetDirectoryName(settings.FileName);
            try
            {
                SaveConfiguration(configurationFileService, viewModel.WizardState, device, settings.FileName);
            }
            catch (Exception exception) when (exception is IOException || exception is UnauthorizedAccessException)
            {
                Log.Warn("Could not save the configuration file: {0}", exception);
                ViewService.ShowMessageBox(Owner, Resources.SaveConfigurationCommand_SaveFailed, Resources.CreateConfigurationWizardDialog_CreateConfigurationFile, MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }

            ViewService.ShowMessageBox(Owner, Resources.SaveConfigurationCommand_ConfigurationSaved, Resources.SaveConfigurationCommand_ConfigurationSaved_Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }
    }
}
