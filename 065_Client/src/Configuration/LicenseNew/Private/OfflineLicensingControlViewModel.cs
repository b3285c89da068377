/*
 * Runs a three-step offline licensing flow for one selected server: export a system description
 * fetched from that server to a local file, open the license manager in the external browser, then
 * import a license file back into the server. The three commands share selectedServerId, which is
 * set through UpdateSelectedServer, and cachedFilePath, which the dialogs fill and the progress
 * lambdas read. Three bindable flags track how far the user has come. OnLoaded clears the flags
 * and subscribes to license changes, and OnUnloaded unsubscribes. A ResyncGrace status for the
 * selected server clears the flags again.
 */
using System;
using CA.Core.IO;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.FileSystem;
using CA.Core.Net;
using CA.Core.Processes;
using Client.Common.LicenseHandlingNew;
using Client.Common.Telemetering;
using Client.Properties;
using WindowsClientApi.Common.LicensingNew;
using WindowsClientApi.Common.LicensingNew.Exceptions;
using WindowsClientApi.Common.ServerManagement;

namespace Client.Configuration.LicenseNew.Private
{
	public class OfflineLicensingControlViewModel : ViewModelBase
	{
		/// <summary>
		/// Returned whenever no server is selected, or when the server gives no address or the
		/// lookup fails.
		/// </summary>
		private const string DefaultLicenseManagerUrl = "https://lm.licensing.example/";
		private const string DefaultFileNamePrefix = "Description";
		private const string SystemDescriptionFileExtension = ".adf";
		private const string SystemDescriptionFileFilter = "System Description Files (*.adf)|*.adf";
		private const string LicenseStateFileFilter = "Telvonex License Files (*.alf)|*.alf";
		private readonly ILicenseInformationService licenseInformationService;
		private readonly ISystemDescriptionFacade systemDescriptionFacade;
		private readonly IServerInformationService serverInformationService;
		private readonly IProgressService progressService;
		private readonly IViewService viewService;
		private readonly ILicenseFacade licenseFacade;
		private readonly IProcessService processService;
		/// <summary>
		/// Holds the struct default until UpdateSelectedServer is called; the export and import
		/// commands stop early while it equals ServerId.Empty.
		/// </summary>
		private ServerId selectedServerId;
		/// <summary>
		/// Shared by export and import: each stores its dialog's chosen file here, and both dialogs
		/// pass it as InitialDirectory the next time.
		/// </summary>
		private string cachedFilePath = string.Empty;

		public OfflineLicensingControlViewModel(ILicenseInformationService licenseInformationService, ISystemDescriptionFacade systemDescriptionFacade, IServerInformationService serverInformationService, IInternetAvailabilityService internetAvailabilityService, IProgressService progressService, IViewService viewService, ILicenseFacade licenseFacade, IProcessService processService)
		{
			this.licenseInformationService = licenseInformationService;
			this.systemDescriptionFacade = systemDescriptionFacade;
			this.serverInformationService = serverInformationService;
			this.InternetAvailabilityService = internetAvailabilityService;
			this.progressService = progressService;
			this.viewService = viewService;
			this.licenseFacade = licenseFacade;
			this.processService = processService;
			this.ExportSystemFileCommand = new RelayCommandAsync(this.ExportSystemFileAsync);
			this.OpenLicenseManagerCommand = new RelayCommandAsync(this.OpenLicenseManagerAsync);
			this.ImportLicenseStatusCommand = new RelayCommandAsync(this.ImportLicenseStateAsync);
			this.LicenseManagerOfflineAddress = DefaultLicenseManagerUrl;
		}

		public IInternetAvailabilityService InternetAvailabilityService { get; }

		public ICommand ExportSystemFileCommand { get; }

		public ICommand OpenLicenseManagerCommand { get; }

		public ICommand ImportLicenseStatusCommand { get; }

		public string LicenseManagerOfflineAddress { get; private set; }

		/// <summary>
		/// Step flags are cumulative: a later step also sets the earlier ones, so a successful
		/// import leaves all three true.
		/// </summary>
		public bool ExportedDescription
		{
			get => this.Get<bool>();
			private set => this.Set(value);
		}

		public bool OpenedLicenseManager
		{
			get => this.Get<bool>();
			private set => this.Set(value);
		}

		public bool ImportedLicenseFile
		{
			get => this.Get<bool>();
			private set => this.Set(value);
		}

		public override void OnLoaded()
		{
			base.OnLoaded();
			// Cleared on every load so a re-shown control starts again at the first step.
			this.ImportedLicenseFile = this.OpenedLicenseManager = this.ExportedDescription = false;
			// Paired with the removal in OnUnloaded; otherwise the service's event would keep this
			// view model reachable after unload.
			this.licenseInformationService.LicenseInformationChanged += this.OnLicenseInformationChanged;
		}

		public override void OnUnloaded()
		{
			this.licenseInformationService.LicenseInformationChanged -= this.OnLicenseInformationChanged;
			base.OnUnloaded();
		}

		public void UpdateSelectedServer(ServerId newServerId)
		{
			this.selectedServerId = newServerId;
		}

		private void OnLicenseInformationChanged(object sender, LicenseInformationChangedEventArgs e)
		{
			// Changes reported for other servers do not touch this control's step state.
			if (e.NewValue.ServerId != this.selectedServerId)
			{
				return;
			}

			// Only ResyncGrace resets the steps so the user repeats the offline flow; other
			// statuses leave the flags as they are.
			if (e.NewValue.LicenseStatus == LicenseStatus.ResyncGrace)
			{
				this.ImportedLicenseFile = this.OpenedLicenseManager = this.ExportedDescription = false;
			}
		}

		private async Task ImportLicenseStateAsync()
		{
			Log.Info($"Clicked import license file");

			// With no server selected, nothing is shown; the failure only goes to the log.
			if (this.selectedServerId == ServerId.Empty)
			{
				Log.Error($"Could not import license file. Failed to fetch ID of selected server");
				return;
			}

			var settings = this.GetOpenFileDialogSettings();
			// A null dialog result becomes false and is treated like a cancel.
			if (!this.viewService.ShowOpenFileDialog(this, settings).GetValueOrDefault())
			{
				Log.Info("Canceled import license file");
				return;
			}

			// Stored before the progress call because the lambda reads the path from the field.
			this.cachedFilePath = settings.FileName;
			Log.Info($"Importing license file for server {this.selectedServerId}...");

			await this.progressService.ShowProgressWithTelemetryAsync(
				this,
				async (model, ct) =>
				{
					model.Title = Resources.OfflineLicenseControlViewModel_ImportLicenseStateTitle;
					model.Message = Resources.OfflineLicenseControlViewModel_ImportLicenseState_Info;
					// Error texts are registered by exception type: invalid license and invalid
					// file each get their own message, and Exception gets a general one.
					model.AddErrorMessage<InvalidLicenseException>(Resources.OfflineLicenseControlViewModel_ImportLicenseStateLicenseError);
					model.AddErrorMessage<InvalidFileException>(Resources.OfflineLicenseControlViewModel_ImportLicenseStateFileError);
					model.AddErrorMessage<Exception>(Resources.OfflineLicenseControlViewModel_ImportLicenseStateError);

					string licenseFileContent;
					// Reads the file as UTF-8; passing false means the encoder emits no byte order
					// mark.
					using (var reader = new StreamReader(this.cachedFilePath, new UTF8Encoding(false)))
					{
						licenseFileContent = await reader.ReadToEndAsync();
					}

					await this.licenseInformationService.ImportLicenseFileAsync(this.selectedServerId, licenseFileContent, ct);
					// Reached only after ImportLicenseFileAsync completes; if reading or importing
					// throws, the flags keep their previous values.
					this.ImportedLicenseFile = this.OpenedLicenseManager = this.ExportedDescription = true;
				},
				UserInteractionTelemetryResources.ApplyingNewLicenseData);
		}

		private async Task OpenLicenseManagerAsync()
		{
			Log.Info("Clicked go to TELVONEX License Manager in external browser");
			// The address is never empty here, because FetchLicenseManagerAddressAsync falls back
			// to the default.
			var address = new Uri(await this.FetchLicenseManagerAddressAsync());
			this.processService.TryOpen(address);
			// The TryOpen result is not checked, so both flags are set even if the browser did not
			// open.
			this.OpenedLicenseManager = this.ExportedDescription = true;
		}

		private async Task ExportSystemFileAsync()
		{
			Log.Info($"Clicked export system description file");

			if (this.selectedServerId == ServerId.Empty)
			{
				Log.Error($"Could not export system description file. Failed to fetch ID of selected server");
				return;
			}

			// The description is fetched before the save dialog, so the user is asked for a
			// location only when the server returned content.
			var systemDescription = await this.GetSystemDescriptionFileAsync(this.selectedServerId);
			if (systemDescription == null)
			{
				Log.Error($"Could not export system description file. Failed to generate system description");
				return;
			}

			var settings = this.GetSaveFileDialogSettings(this.selectedServerId);
			if (!this.viewService.ShowSaveFileDialog(this, settings).GetValueOrDefault())
			{
				Log.Info("Canceled export system description file");
				return;
			}

			this.cachedFilePath = settings.FileName;
			Log.Info($"Exporting system description from server {this.selectedServerId} to {this.cachedFilePath}...");

			await this.progressService.ShowProgressWithTelemetryAsync(
				this,
				async (model, ct) =>
				{
					model.Title = Resources.OfflineRegistrationDialogViewModel_Offline_Registration;
					model.Message = Resources.OfflineRegistrationDialogViewModel_WriteFileToLocalStorage;
					model.AddErrorMessage<Exception>(Resources.OfflineRegistrationDialogViewModel_SaveSystemDescriptionFailed);

					// Passing false for append truncates an existing file; the dialog's
					// OverwritePrompt has already asked the user about this.
					using (var streamWriter = new StreamWriter(this.cachedFilePath, false, new UTF8Encoding(false)))
					{
						await streamWriter.WriteAsync(systemDescription);
					}

					this.ExportedDescription = true;
				},
				UserInteractionTelemetryResources.WritingSystemFileDescriptionToStorage);
		}

		private async Task<string> GetSystemDescriptionFileAsync(ServerId serverId)
		{
			return await this.progressService.ShowProgressWithTelemetryAsync(
				this,
				async (model, ct) =>
				{
					model.Title = Resources.OfflineRegistrationDialogViewModel_Offline_Registration;
					model.Message = Resources.OfflineRegistrationDialogViewModel_DownloadRegistrationFile;
					model.AddErrorMessage<Exception>(Resources.OfflineRegistrationDialogViewModel_GetSystemDescriptionFailed);
					// The ServerId is converted to the transfer type expected by the facade.
					return await this.systemDescriptionFacade.GetSystemDescriptionAsync((ServerIdDto)serverId, ct);
				},
				UserInteractionTelemetryResources.ExportingSystemDescriptionFile);
		}

		private OpenFileDialogSettings GetOpenFileDialogSettings()
		{
			return new OpenFileDialogSettings
			{
				Filter = $"{LicenseStateFileFilter}|{Resources.FileFilter_All_Files}|*.*",
				Title = Resources.OfflineLicenseControlViewModel_SelectLicenseStateFileTitle,
				InitialDirectory = this.cachedFilePath,
				RestoreDirectory = true,
				MultipleSelect = false,
			};
		}

		private SaveFileDialogSettings GetSaveFileDialogSettings(ServerId serverId)
		{
			// An unknown server gives a null name, which interpolates as an empty string, so the
			// prefix becomes "Description_".
			var serverName = this.serverInformationService.TryGetServerInformation(serverId)?.Name;
			return new SaveFileDialogSettings
			{
				AddExtension = true,
				DefaultExt = SystemDescriptionFileExtension,
				Filter = SystemDescriptionFileFilter,
				FileName = PathUtilities.GetTimestampedFileName($"{DefaultFileNamePrefix}_{serverName}", SystemDescriptionFileExtension, false),
				InitialDirectory = this.cachedFilePath,
				OverwritePrompt = true,
				RestoreDirectory = false,
				Title = Resources.OfflineRegistrationDialogViewModelSaveOfflineRegistrationFileDialog,
				ValidateNames = true,
			};
		}

		private async Task<string> FetchLicenseManagerAddressAsync()
		{
			// Without a selected server, the default is returned without contacting any server.
			if (this.selectedServerId == ServerId.Empty)
			{
				return DefaultLicenseManagerUrl;
			}

			try
			{
				// Uses CancellationToken.None, so this lookup cannot be cancelled by the user.
				var result = await this.licenseFacade.GetLicenseManagerUrlAsync((ServerIdDto)this.selectedServerId, CancellationToken.None);
				// A null result, a null URL or an empty string all fall through to the default
				// below.
				var address = result?.LicenseManagerUrl?.ToString() ?? string.Empty;
				if (!string.IsNullOrEmpty(address))
				{
					Log.Debug($"Fetched TELVONEX License Manager address ({address}) from server");
					return address;
				}
			}
			catch (Exception e) when (e.IsNotFatal())
			{
				Log.Warn($"Failed to fetch TELVONEX License Manager address from server\n{e.Message}");
			}

			return DefaultLicenseManagerUrl;
		}
	}
}
