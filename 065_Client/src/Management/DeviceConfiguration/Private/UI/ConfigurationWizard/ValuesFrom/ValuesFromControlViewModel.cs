/*
 * Builds and manages the configuration sources the wizard can copy values from: a merged
 * configuration or a single device, the target devices, and any devices or files the user adds
 * later. Selection goes through SetSelectedValueSource, which sets the merged and same-device
 * flags, refreshes bindings and raises SelectedValueSourceChanged for the hosting page. Adding a
 * device or a file first calls the injected canChangeValueSource check. An existing entry with the
 * same device id or file path is reselected; otherwise the configuration is loaded and appended as
 * a new source. The first entry in Source is the default that CloseCommand, CanClose and
 * IsNotDefaultSelection compare against.
 */
using Client.Common.DeviceBrowser;
using Client.Common.Telemetering;
using Client.Management.DeviceConfiguration.Private.FileFormat;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Management.Settings;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace Client.Management.DeviceConfiguration.Private.UI.ConfigurationWizard.ValuesFrom
{
	internal class ValuesFromControlViewModel : ViewModelBase, IValueFromControlViewModel
	{
		private const string DefaultFileExtension = ".cfg";

		private readonly IManagementUserSettings managementUserSettings;
		private readonly IViewService viewService;
		private readonly IDeviceConfigurationService deviceConfigurationService;
		private readonly IConfigurationFileService configurationFileService;
		private readonly IDeviceBrowserService deviceBrowserService;
		/// <summary>
		/// Supplied by the hosting page through ValuesFromParameters; returning false aborts
		/// browsing and device selection before any dialog opens.
		/// </summary>
		private readonly Func<bool> canChangeValueSource;
		private ValueSourceViewModel selectedValueSource;

		public ValuesFromControlViewModel(
			IManagementUserSettings managementUserSettings,
			IViewService viewService,
			IDeviceConfigurationService deviceConfigurationService,
			IConfigurationFileService configurationFileService,
			IDeviceBrowserService deviceBrowserService,
			ValuesFromParameters parameters)
		{
			this.managementUserSettings = managementUserSettings;
			this.viewService = viewService;
			this.deviceConfigurationService = deviceConfigurationService;
			this.configurationFileService = configurationFileService;
			this.deviceBrowserService = deviceBrowserService;

			canChangeValueSource = parameters.CanChangeValueSource;
			Source = new List<ValueSourceViewModel>();
			Target = new List<DeviceSourceViewModel>();

			// Commands
			BrowseCommand = new RelayCommand(SelectConfigurationFile);
			SelectAnotherDeviceCommand = new RelayCommandAsync(SelectAnotherDeviceAsync);
			// Returns to the default first source through SetSelectedValueSource, so the flags are
			// reset and listeners are notified.
			CloseCommand = new RelayCommand(() =>
			{
				SetSelectedValueSource(Source.First());
			});

			// Properties
			IsSourceAndTargetSame = false;
		}

		public event EventHandler<ValueSourceChangedEventArgs> SelectedValueSourceChanged;

		public ICommand CloseCommand { get; set; }

		public bool CanClose => SelectedValueSource != Source.First();

		public IList<ValueSourceViewModel> Source { get; private set; }

		public IList<DeviceSourceViewModel> Target { get; private set; }

		public ValueSourceViewModel SelectedValueSource
		{
			get => selectedValueSource;
			set
			{
				// Ignores null and the current value. This setter only stores the value and
				// refreshes bindings: it does not update IsMergedSource or IsSourceAndTargetSame
				// and does not raise SelectedValueSourceChanged.
				if (SelectedValueSource == value || value == null)
				{
					return;
				}

				selectedValueSource = value;
				NotifyAllPropertiesChanged();
			}
		}

		public ICommand BrowseCommand { get; private set; }

		public ICommand SelectAnotherDeviceCommand { get; private set; }

		public bool IsNotDefaultSelection => Source.FirstOrDefault() != SelectedValueSource;

		/// <summary>
		/// True when any target's model or firmware differs from the selected source's, compared as
		/// ordinal strings. If the source's model is null, the first target's model becomes the
		/// reference. For example, with a null source model and targets of models A, A, B, the
		/// third target returns true. With no targets the result is false.
		/// </summary>
		public bool IsShowWarningMessage
		{
			get
			{
				string model = SelectedValueSource?.Model;
				string firmware = SelectedValueSource?.Firmware;
				foreach (DeviceSourceViewModel target in Target)
				{
					if (model == null)
					{
						model = target.Model;
					}
					else if (!target.Model.Equals(model))
					{
						return true;
					}

					if (firmware == null)
					{
						firmware = target.Firmware;
					}
					else if (!target.Firmware.Equals(firmware))
					{
						return true;
					}
				}

				return false;
			}
		}

		public bool IsMergedSource { get; set; }

		public bool IsSourceAndTargetSame { get; set; }

		/// <summary>
		/// Clearing both lists also drops any device or file sources the user added earlier.
		/// </summary>
		public void UpdateValueSources(Configuration mergedConfiguration, IDictionary<DeviceViewModel, Configuration> deviceConfigurations)
		{
			// It is always necessary to clear target. New target is used if device selection has changed.
			Target.Clear();

			// Source is cleared and updated
			Source.Clear();

			// If only one target, that device is both source and target and only that is used as source
			if (deviceConfigurations.Count == 1)
			{
				KeyValuePair<DeviceViewModel, Configuration> deviceConfiguration = deviceConfigurations.First();
				DeviceViewModel device = deviceConfiguration.Key;
				DeviceSourceViewModel deviceSourceViewModel = new DeviceSourceViewModel(
					device.DisplayAddressString,
					device.DeviceId,
					device.MacAddress,
					device.Model,
					device.FirmwareVersion,
					mergedConfiguration);
				// Target must hold the device before SetSelectedValueSource runs, because that
				// method computes IsSourceAndTargetSame from Target.
				Target.Add(deviceSourceViewModel);
				Source.Add(deviceSourceViewModel);
				SetSelectedValueSource(deviceSourceViewModel);
			}
			else
			{
				// With several devices, or none, the merged configuration becomes the first and
				// selected source. Selection and its event happen before the device entries are
				// added, and each device then joins both lists with its own configuration.
				ValueSourceViewModel mergedSourceViewModel = new MergedSourceViewModel(mergedConfiguration);
				Source.Add(mergedSourceViewModel);
				SetSelectedValueSource(mergedSourceViewModel);
				foreach (KeyValuePair<DeviceViewModel, Configuration> deviceConfiguration in deviceConfigurations)
				{
					DeviceViewModel device = deviceConfiguration.Key;
					Configuration configuration = deviceConfiguration.Value;
					DeviceSourceViewModel value = new DeviceSourceViewModel(
						device.DisplayAddressString,
						device.DeviceId,
						device.MacAddress,
						device.Model,
						device.FirmwareVersion,
						configuration);
					Target.Add(value);
					Source.Add(value);
				}
			}
		}

		protected virtual void OnSelectedValueSourceChanged(ValueSourceChangedEventArgs e)
		{
			RaiseEvent(SelectedValueSourceChanged, e);
		}

		/// <summary>
		/// Unlike the setter, there is no equality check, so reselecting the same source still
		/// resets the flags and raises the event. A source of any other derived type leaves both
		/// flags as they were.
		/// </summary>
		private void SetSelectedValueSource(ValueSourceViewModel value)
		{
			Log.Info("Selected item changed to {0}", value.Name);
			selectedValueSource = value;
			switch (value)
			{
				case DeviceSourceViewModel:
				{
					IsMergedSource = false;
					// True only when exactly one target exists and it is this same instance.
					IsSourceAndTargetSame = Target.Count == 1 && Target.First() == value;
					break;
				}

				case MergedSourceViewModel:
				{
					IsMergedSource = true;
					IsSourceAndTargetSame = false;
					break;
				}

				case FileSourceViewModel:
				{
					IsMergedSource = false;
					IsSourceAndTargetSame = false;
					break;
				}
			}

			// The flags are set before the event is raised because handlers, such as the
			// configuration page, read IsMergedSource and IsSourceAndTargetSame.
			NotifyAllPropertiesChanged();
			OnSelectedValueSourceChanged(new ValueSourceChangedEventArgs(value));
		}

		private async Task SelectAnotherDeviceAsync()
		{
			Log.Info("ControlEvent - Open select device dialog");
			if (!canChangeValueSource())
			{
				Log.Info("ControlEvent - Canceled");
				return;
			}

			// The browser offers only devices without errors that are in RootSdCard API mode; a
			// null result means the dialog was cancelled.
			ManageableDeviceDto selectedDevice = deviceBrowserService.ShowSelectDeviceDialog(
				this,
				Resources.DeviceConfigurationWizard_SelectDevice_Title,
				model => !model.HasError && model.ApiMode == ApiModeDto.RootSdCard);

			if (selectedDevice == null)
			{
				Log.Info("ControlEvent - Canceled");
				return;
			}

			// The id combines the server id and the device id; a source with an equal id is
			// reselected instead of fetching its configuration again.
			IdDto deviceId = new IdDto(selectedDevice.ServerId, selectedDevice.Id.Value);

			IsMergedSource = false;
			DeviceSourceViewModel source = Source.OfType<DeviceSourceViewModel>().FirstOrDefault(history => history.DeviceId == deviceId);
			if (source != null)
			{
				// We already have existing source for that selection
				SetSelectedValueSource(source);
				return;
			}

			// A null configuration counts as cancellation and leaves the list and selection
			// unchanged.
			Configuration configurationFromDevice = await deviceConfigurationService.GetConfigurationAsync(this, deviceId);
			if (configurationFromDevice == null)
			{
				// Canceled, don't change anything
				return;
			}

			// The entry is named by the device's main address and is added as a source only, not
			// as a target.
			DeviceSourceViewModel newSource = new DeviceSourceViewModel(
				selectedDevice.DeviceConnection.MainAddress,
				deviceId,
				selectedDevice.MacAddress,
				selectedDevice.Model,
				selectedDevice.FirmwareVersion,
				configurationFromDevice);
			Source.Add(newSource);
			SetSelectedValueSource(newSource);
		}

		/// <summary>
		/// Opens a dialog for a single existing file; a path already in Source is reselected
		/// without reloading.
		/// </summary>
		private void SelectConfigurationFile()
		{
			Log.Info("ControlEvent - Open file browser to get configuration file");
			if (!canChangeValueSource())
			{
				Log.Info("ControlEvent - Canceled");
				return;
			}

			OpenFileDialogSettings settings = SetupFileDialogSettings();
			bool? result = viewService.ShowOpenFileDialog(this, settings);

			if (result == true)
			{
				string filePath = settings.FileName;
				IsMergedSource = false;

				ValueSourceViewModel existingRecentlyLoadedFiles = Source.OfType<FileSourceViewModel>().FirstOrDefault(item => item.FilePath == filePath);
				if (existingRecentlyLoadedFiles != null)
				{
					SetSelectedValueSource(existingRecentlyLoadedFiles);
					// The chosen file's folder becomes the starting folder for the next dialog,
					// whether the file was reused or newly loaded.
					managementUserSettings.DefaultParameterFileDirectory = Path.GetDirectoryName(filePath);
					return;
				}

				ConfigurationFile file;
				try
				{
					file = configurationFileService.LoadConfiguration(filePath);
				}
				catch (ConfigurationFileParseException configurationFileParseException)
				{
					Log.Warn("Could not load configuration file: {0}", configurationFileParseException);
					viewService.ShowMessageBoxWithTelemetry(
						this,
						Resources.DeviceConfigurationWizard_LoadFileFailed,
						Resources.DeviceConfigurationWizard_DialogTitle,
						MessageBoxButton.OK,
						MessageBoxImage.Error,
						UserInteractionTelemetryResources.FailedToLoadConfigurationFile);
					return;
				}

				// The file's own model and firmware are kept on the new source and feed
				// IsShowWarningMessage.
				Configuration fileConfiguration = DeviceConfigurationConverter.Convert(file);
				FileSourceViewModel fileViewModel = new FileSourceViewModel(filePath, file.Model, file.FirmwareVersion, fileConfiguration);
				Source.Add(fileViewModel);
				SetSelectedValueSource(fileViewModel);

				managementUserSettings.DefaultParameterFileDirectory = Path.GetDirectoryName(filePath);
			}
		}

		private void RaiseEvent<TEventArgs>(EventHandler<TEventArgs> handler, TEventArgs e)
			where TEventArgs : EventArgs
		{
			// The null-conditional call means raising the event with no subscribers does nothing.
			handler?.Invoke(this, e);
		}

		private OpenFileDialogSettings SetupFileDialogSettings()
		{
			OpenFileDialogSettings settings = new OpenFileDialogSettings();
			settings.Title = Resources.DeviceConfigurationWizard_DialogTitle;
			settings.DefaultExt = DefaultFileExtension;
			// Each filter entry is a label and pattern pair separated by bars, with configuration
			// files listed first and all files second.
			settings.Filter = $"{Resources.SaveConfigurationCommand_ConfigFileFilter}|*{DefaultFileExtension}|{Resources.FileFilter_All_Files}|*.*";
			settings.CheckFileExists = true;
			settings.InitialDirectory = managementUserSettings.DefaultParameterFileDirectory;
			settings.MultipleSelect = false;
			return settings;
		}
	}
}
