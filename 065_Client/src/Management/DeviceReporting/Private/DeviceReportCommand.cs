/*
 * Command that exports a CSV report on every cached device whose network status is not Removed.
 * Execute starts ExecuteAsync, which lets the invalid-device service decide whether to go on, asks
 * for a file in a save dialog, remembers the chosen folder and then builds the report.
 * CreateDeviceListReportAsync orders the report columns from the dialog settings and calls the
 * reporting service. It ends with a completion prompt or a failure message.
 */
#region

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core;
using CA.Core.IO;
using CA.Core.OS;
using Client.Common;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Management.Common.InvalidDevices;
using Client.Management.Settings;
using Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList;
using Client.Properties;
using WindowsClientApi.Common;
using Client.Common.OS;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.Services.DeviceReporting;

#endregion

namespace Client.Management.DeviceReporting.Private
{
	internal class DeviceReportCommand : IDeviceReportCommand
	{
		private readonly IViewModelBase owner;
		private readonly IManagementUserSettings managementUserSettings;
		private readonly IViewService viewService;
		private readonly IDeviceReportingService deviceReportingService;
		private readonly IInvalidDeviceService invalidDeviceService;
		private readonly IDeviceCache deviceCache;
		/// <summary>
		/// Called on each report, so the column settings are read at that time and not at
		/// construction.
		/// </summary>
		private readonly Func<IDialogSettings> dialogSettings;

		public DeviceReportCommand(
			IViewModelBase owner,
			IManagementUserSettings managementUserSettings,
			IViewService viewService,
			IDeviceReportingService deviceReportingService,
			IInvalidDeviceService invalidDeviceService,
			IDeviceCache deviceCache,
			Func<IDialogSettings> dialogSettings
		)
		{
			this.owner = owner;
			this.managementUserSettings = managementUserSettings;
			this.viewService = viewService;
			this.deviceReportingService = deviceReportingService;
			this.invalidDeviceService = invalidDeviceService;
			this.deviceCache = deviceCache;
			this.dialogSettings = dialogSettings;
		}

		#region Implementation of ICommand

		public event EventHandler CanExecuteChanged
		{
			// Forwarding to RequerySuggested lets WPF query CanExecute again on its own schedule,
			// so the enabled state follows the device cache without this class raising the event.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		public bool CanExecute(object parameter)
		{
			// Enabled while at least one cached device is not Removed, the same filter
			// ExecuteAsync applies.
			return deviceCache.Devices
				.Any(device => device.NetworkStatus != NetworkStatus.Removed);
		}

		public void Execute(object parameter)
		{
			PageTelemetry.CommandExecuted(this);
			// The task is not awaited here; it is handed to FailOnFaulted and Execute returns at
			// once.
			ExecuteAsync().FailOnFaulted();
		}

		#endregion
		
		internal async Task ExecuteAsync()
		{
			var managementViewModel = deviceCache.Devices;

			var deviceIds = managementViewModel
				.Where(device => device.NetworkStatus != NetworkStatus.Removed)
				.Select(device => device.DeviceId)
				.ToList();

			var devicesExist = deviceIds.Any();

			// If there's no invalid devices we can keep going, this function will take care of the next steps
			var continueCreatingReport = devicesExist && invalidDeviceService.ShowInvalidDevicesIfAny(owner, managementViewModel);
			
			if (continueCreatingReport)
			{
				int count = deviceIds.Count();
				Log.Info("ControlEvent - Device list report ({0} devices)", count);

				string filename = PathUtilities.GetTimestampedFileName(Resources.DeviceReporting_DefaultName, ".csv", false);

				var saveFileDialogSettings = new SaveFileDialogSettings
				{
					Title = Resources.SaveDeviceReport_Title,
					InitialDirectory = managementUserSettings.DefaultDeviceReportingDirectory,
					FileName = filename,
					DefaultExt = ".csv",
					Filter = $"{Resources.FileFilter_CsvFiles}|*.csv|{Resources.FileFilter_All_Files}|*.*",
					RestoreDirectory = true
				};

				var dialogResult = viewService.ShowSaveFileDialog(owner, saveFileDialogSettings);
				// The dialog returns a nullable bool; false or null ends the command without a
				// report.
				if (dialogResult == true)
				{
					string directory = Path.GetDirectoryName(saveFileDialogSettings.FileName);
					// The folder is stored before the report is written, so it becomes the default
					// even if writing fails later.
					managementUserSettings.DefaultDeviceReportingDirectory = directory;

					await CreateDeviceListReportAsync(saveFileDialogSettings, deviceIds, directory);
				}
			}
		}

		private async Task CreateDeviceListReportAsync(
			SaveFileDialogSettings settings, 
			List<IdDto> deviceIds, 
			string directory
		)
		{
			bool success = false;
			try
			{
				// Visible columns come first and hidden ones (IsVisible false or null) after, each
				// group ordered by Index. Example: A visible at index 2, B hidden at index 0 and C
				// visible at index 1 give C, A, B.
				IReadOnlyList<InformationType> informationTypes = dialogSettings().ColumnList
					.OrderBy(column => column.IsVisible != true ? 1 : 0)
					.ThenBy(column => column.Index)
					.Select(column => DeviceReportingConverter.ToInformationType(column.Name))
					.ToList();

				await deviceReportingService.CreateReportWithOrderAsync(owner, settings.FileName, deviceIds, informationTypes);
				success = true;
			}
			catch (DeviceReportingException ex)
			{
				Log.Warn("Device report failed with DeviceReportingException {0}", ex.Message);

				if (ex.WasCanceled)
				{
					// A cancelled report ends quietly with no message; other reporting failures
					// fall through to the failure message.
					return;
				}
			}
			catch (IOException ex)
			{
				Log.Warn("Device report failed with IOException {0}", ex.Message);
			}

			// success is true only when the service call returned normally; both caught exception
			// types leave it false, and other exception types propagate out of this method.
			if (success)
			{
				MessageBoxResult result = viewService.ShowMessageBox(
					owner, 
					Resources.DeviceReporting_Complete, 
					Resources.SaveDeviceReport_Title,
					MessageBoxButton.YesNo, 
					MessageBoxImage.Information
				);

				if (result == MessageBoxResult.Yes)
				{
					// Answering Yes opens the folder that holds the report, not the file itself.
					ShellProcess.Start(directory, null, Resources.FailedBrowsing, Resources.Export);
				}
			}
			else
			{
				viewService.ShowMessageBox(
					owner,
					Resources.DeviceReporting_FailedCreate,
					Resources.SaveDeviceReport_Title,
					MessageBoxButton.OK,
					MessageBoxImage.Warning
				);
			}
		}
	}
}
