/*
 * Shows a modal dialog that exports the recording blocks the user ticks to ASF files in a local
 * folder, or to a staging folder that is then burned to disc. The flow starts in ExecuteExport:
 * the target path is checked or created, the file player binary is copied beside the exports, and
 * an AsfBatchExport is built, with signing if asked. The export then runs asynchronously while
 * progress callbacks update two bars through the dispatcher. On completion an audit log is posted,
 * an optional playlist is written, and a queued delegate shows the result, starts a burn or offers
 * to open the folder, and closes the window. Only one dialog exists at a time, held in a static
 * field that the Closed handler clears.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using AcsCore.AsfExport;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.MediaStreaming;
using Telvonex.UI;
using Telvonex.UI.Controls.Panel;
using Telvonex.UI.Mvvm;
using Telvonex.UI.UIDispatcher;
using CA.Core.ApplicationSettings;
using CA.Core.IO;
using CA.Core.FileSystem;
using CA.Core.OS;
using Client.Common.AuditLogging;
using Client.Common.RenderWindow;
using Client.Common.UI.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Client.Configuration.Cameras.ScheduledExport.Data;
using Client.Properties;
using Client.Recording.Export;
using Client.Recording.Settings;
using Client.Recording.WorkspaceRecordings.Export.Private;
using WindowsClientApi.Common.LogHandling.Dtos;
using Shell = Client.Common.OS.ShellProcess;

// ReSharper disable ImplicitlyCapturedClosure
namespace Client.Recording.WorkspaceRecordings.Export
{
	public partial class ExportDialog : IDisposable
	{
		private ExportDialog()
		{
			// The lambda registers the four list columns by name, each with its default width
			// constant and a true flag; Acquire is keyed on the ExportDialog type.
			Settings = DialogSettingsFactory.Acquire<ExportDialog>(() =>
			{
				var dialogSettings = new DialogSettings();
				dialogSettings.Register(
					"Name", DefaultColumnWidths.CameraName, true);
				dialogSettings.Register(
					"StartTime", DefaultColumnWidths.DateAndTime, true);
				dialogSettings.Register(
					"Duration", DefaultColumnWidths.Duration, true);
				dialogSettings.Register(
					"EndTime", DefaultColumnWidths.DateAndTime, true);

				return dialogSettings;
			});

			// Read once at construction, so a recorder attached while the dialog is open is not
			// picked up until it is reopened.
			HasRecordableDrive = CDExport.HasRecordableDrivePresent;
			dispatcherService = ServiceLocator.Get<IDispatcherService>();
			viewService = ServiceLocator.Get<IViewService>();
			recordingUserSettings = ServiceLocator.Get<IRecordingUserSettings>();
			telvonexMediaTypeService = ServiceLocator.Get<ITelvonexMediaTypeService>();
			InitializeComponent();
		}

		/// <summary>
		/// Dependency properties back the XAML bindings; each has a typed CLR wrapper below that
		/// reads and writes it through GetValue and SetValue.
		/// </summary>
		public static readonly DependencyProperty SettingsProperty =
			DependencyProperty.Register(
				"Settings", typeof(IDialogSettings), typeof(ExportDialog));

		public static readonly DependencyProperty HasRecordableDriveProperty =
			DependencyProperty.Register(
				"HasRecordableDrive", typeof(bool), typeof(ExportDialog));

		public static readonly DependencyProperty RecordingsProperty =
			DependencyProperty.Register(
				"Recordings", typeof(ObservableCollection<ExportItemViewModel>), typeof(ExportDialog));

		public static readonly DependencyProperty IsExportingProperty =
			DependencyProperty.Register(
				"IsExporting", typeof(bool), typeof(ExportDialog));

		public static readonly DependencyProperty IsSigningProperty =
			DependencyProperty.Register(
				"IsSigning", typeof(bool), typeof(ExportDialog), new PropertyMetadata(false));

		public static readonly DependencyProperty CreatePlaylistProperty =
			DependencyProperty.Register(
				"CreatePlaylist", typeof(bool), typeof(ExportDialog));

		public static readonly DependencyProperty BatchExportProperty =
			DependencyProperty.Register(
				"BatchExport", typeof(AsfBatchExport), typeof(ExportDialog));

		public static readonly DependencyProperty AddDigitalSignatureProperty =
			DependencyProperty.Register(
				"AddDigitalSignature", typeof(bool), typeof(ExportDialog));

		/// <summary>
		/// Binds to number of selected recordings.
		/// </summary>
		public static readonly DependencyProperty SelectedRecordingsCountProperty =
			DependencyProperty.Register(
				"SelectedRecordingsCount", typeof(int), typeof(ExportDialog));

		/// <summary>
		/// Selects the warning text that LookUpWarningText returns when building the playlist
		/// fails.
		/// </summary>
		private enum MessageType
		{
			ExportFailedPlaylistEmpty,
			ExportFailedPlaylistWrite,
			ExportFailedPlaylist
		}

		/// <summary>
		///     HRESULT returned by Windows when there is not enough space on the disk.
		/// </summary>
		private const int NotEnoughSpaceOnDiskHResult = unchecked((int)0x80070070);

		private readonly ILocations locations = SettingsService.Get<ILocations>();

		/// <summary>
		/// The single open dialog, or null; ShowExportDialog uses it to refuse a second instance.
		/// </summary>
		private static ExportDialog staticInstance;
		private readonly IViewService viewService;
		private readonly IRecordingUserSettings recordingUserSettings;
		private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
		private readonly IDispatcherService dispatcherService;
		private IAuditLogService auditLogService;
		private ServerId serverId;
		private string selectedPath;
		/// <summary>
		/// Copies of CreatePlaylist and BatchExport taken when the export starts, so the completion
		/// handlers use those values even if the bound properties change meanwhile.
		/// </summary>
		private bool cachedCreatePlaylist;
		private AsfBatchExport cachedBatchExport;
		/// <summary>
		/// Set by ButtonCancel_Click before the token is cancelled; GetBurnDelegate reads and
		/// clears it to skip the "nothing exported" error after a user cancel.
		/// </summary>
		private bool canceling;

		/// <summary>
		/// One token source for the dialog's lifetime; once cancelled it stays cancelled, which is
		/// acceptable because every cancel path also closes the window.
		/// </summary>
		private readonly CancellationTokenSource cts = new CancellationTokenSource();

		/// <summary>
		/// Static wrappers over resource strings, presumably so the XAML can bind to them.
		/// </summary>
		public static string CurrentlyExportString => Properties.Resources.Export_CurrentlyExporting;
		public static string CurrentlySigningString => Properties.Resources.Export_CurrentlySigning;
		public static string TotalProgressString => Properties.Resources.Export_TotalProgress;

		public IDialogSettings Settings
		{
			get => (IDialogSettings)GetValue(SettingsProperty);
			set => SetValue(SettingsProperty, value);
		}

		public bool HasRecordableDrive
		{
			get => (bool)GetValue(HasRecordableDriveProperty);
			set => SetValue(HasRecordableDriveProperty, value);
		}

		public bool IsExporting
		{
			get => (bool)GetValue(IsExportingProperty);
			set => SetValue(IsExportingProperty, value);
		}

		public bool IsSigning
		{
			get => (bool)GetValue(IsSigningProperty);
			set => SetValue(IsSigningProperty, value);
		}

		public bool CreatePlaylist
		{
			get => (bool)GetValue(CreatePlaylistProperty);
			set => SetValue(CreatePlaylistProperty, value);
		}

		public AsfBatchExport BatchExport
		{
			get => (AsfBatchExport)GetValue(BatchExportProperty);
			set => SetValue(BatchExportProperty, value);
		}

		public bool AddDigitalSignature
		{
			get => (bool)GetValue(AddDigitalSignatureProperty);
			set => SetValue(AddDigitalSignatureProperty, value);
		}

		internal ObservableCollection<ExportItemViewModel> Recordings
		{
			get => (ObservableCollection<ExportItemViewModel>)GetValue(RecordingsProperty);
			set => SetValue(RecordingsProperty, value);
		}

		internal int SelectedRecordingsCount
		{
			get => (int)GetValue(SelectedRecordingsCountProperty);
			set => SetValue(SelectedRecordingsCountProperty, value);
		}

		/// <summary>
		///     Display export dialog, open it up again if it's already open
		/// </summary>
		/// <param name="owner">Window that owns the export dialog.</param>
		/// <param name="recordingBlocks">Recording blocks that are selected to be exported.</param>
		/// <param name="serverId">Server identifier.</param>
		public static void ShowExportDialog(
			Window owner,
			ObservableCollection<RecordingViewModel> recordingBlocks,
			ServerId serverId)
		{
			// A second call does not open another window; it brings the existing one to the front
			// and ignores the new blocks and owner.
			if (staticInstance != null)
			{
				staticInstance.Activate();
				return;
			}

			staticInstance = new ExportDialog
			{
				Recordings = GetRecordings(recordingBlocks),
				Owner = owner,
				auditLogService = ServiceLocator.Get<IAuditLogService>(),
				serverId = serverId
			};

			// Clearing the static field on close lets the next call build a fresh dialog.
			staticInstance.Closed += (sender, args) =>
			{
				staticInstance = null;
			};

			// ShowDialog is modal, so this call does not return until the dialog closes.
			staticInstance.ShowDialog();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only the token source is released; the caller must call Dispose, since closing the
		/// window does not.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				cts.Dispose();
			}
		}

		/// <summary>
		/// Wraps each block in an ExportItemViewModel in input order; an empty input gives an empty
		/// list.
		/// </summary>
		private static ObservableCollection<ExportItemViewModel> GetRecordings(
			IEnumerable<RecordingViewModel> recordingBlocks)
		{
			var recordings = new ObservableCollection<ExportItemViewModel>();
			foreach (RecordingViewModel recordingViewModel in recordingBlocks)
			{
				recordings.Add(new ExportItemViewModel(recordingViewModel));
			}
			return recordings;
		}


		private void WindowUnloaded(object sender, RoutedEventArgs e)
		{
			// Leaving the visual tree while an export runs cancels it through the shared token, so
			// ExportAsync ends with OperationCanceledException.
			if (IsExporting)
			{
				cts.Cancel();
			}
		}

		#region Event handlers

		/// <summary>
		/// Export is enabled unless an export is running or the browse field is empty.
		/// </summary>
		private void CanExecuteExport(object sender, CanExecuteRoutedEventArgs e)
		{
			if (folderBrowseControl == null
				|| string.IsNullOrEmpty(folderBrowseControl.Path)
				|| IsExporting)
			{
				e.CanExecute = false;
				return;
			}
			e.CanExecute = true;
		}

		private void ExecuteExport(object sender, ExecutedRoutedEventArgs e)
		{
			Log.Context(() =>
			{
				// The radio button picks the destination: the browsed folder for local export, or
				// the fixed disc staging folder, which is first offered for emptying.
				if (RadioButtonStoreLocal.IsChecked == true)
				{
					Log.Info("ControlEvent - start export to local drive");
					selectedPath = folderBrowseControl.Path;
					ExportRecordings();
				}
				else
				{
					Log.Info("ControlEvent - start export to CD");
					selectedPath = CDExport.BurnStagingAreaFolder;
					EmptyStagingAreaFolder();
					// The export runs even when the user declines to empty the staging area, so
					// leftover files stay beside the new ones.
					ExportRecordings();
				}
			});
		}

		/// <summary>
		/// Offers to delete the visible files in the staging folder; hidden files are never listed
		/// or deleted, and nothing is asked when no visible file exists.
		/// </summary>
		private void EmptyStagingAreaFolder()
		{
			var directory = new DirectoryInfo(selectedPath);

			//get all files except hidden
			IList<FileInfo> files = new List<FileInfo>();
			foreach (FileInfo fileInfo in directory.GetFiles())
			{
				if ((fileInfo.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
				{
					files.Add(fileInfo);
				}
			}

			if (files.Count > 0 &&
				viewService.ShowMessageBox(
					this, Regex.Unescape(Properties.Resources.ExportCD_EmptyStagingArea),
					Properties.Resources.ExportCD_EmptyStagingArea_Title,
					MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				// Each file is deleted on its own, so one failure does not stop the rest; every
				// failed file shows its own message box, so three locked files give three boxes.
				foreach (FileInfo fileInfo in files)
				{
					try
					{
						fileInfo.Delete();
					}
					catch (IOException e)
					{
						Log.Warn(Properties.Resources.ExportCD_EmptyStagingArea_Fail, e);
						viewService.ShowMessageBox(this,
												   Properties.Resources.ExportCD_EmptyStagingArea_Fail,
												   Properties.Resources.ExportCD_EmptyStagingArea_Fail_Title,
												   MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
					catch (SecurityException e)
					{
						Log.Warn(Properties.Resources.ExportCD_EmptyStagingArea_Fail, e);
						viewService.ShowMessageBox(this,
												   Properties.Resources.ExportCD_EmptyStagingArea_Fail,
												   Properties.Resources.ExportCD_EmptyStagingArea_Fail_Title,
												   MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
					catch (UnauthorizedAccessException e)
					{
						Log.Warn(Properties.Resources.ExportCD_EmptyStagingArea_Fail, e);
						viewService.ShowMessageBox(this,
												   Properties.Resources.ExportCD_EmptyStagingArea_Fail,
												   Properties.Resources.ExportCD_EmptyStagingArea_Fail_Title,
												   MessageBoxButton.OK, MessageBoxImage.Asterisk);
					}
				}
			}
		}

		/// <summary>
		/// Order matters: the path must be valid, or created, before the player binary can be
		/// copied into it, and both must succeed before any export object is built.
		/// </summary>
		private void ExportRecordings()
		{
			if (!ValidatePath()) return;
			if (!CopyFilePlayer())
			{
				Log.Warn("TELVONEX File Player not found");
				return;
			}

			// When signing is on, the password dialog must be confirmed; cancelling it returns
			// before IsExporting is set, so the Export command stays available.
			if (AddDigitalSignature)
			{
				var digitalSignatureDialog = new DigitalSignatureDialog
				{
					Owner = this,
					UsePassword = recordingUserSettings.UsePasswordForDigitalSignature
				};

				if (digitalSignatureDialog.ShowDialog() == true)
				{
					// The password choice is saved only after a confirmed dialog, and the password
					// itself goes straight into the signature attributes.
					recordingUserSettings.UsePasswordForDigitalSignature = digitalSignatureDialog.UsePassword;
					BatchExport = new AsfBatchExport(dispatcherService, telvonexMediaTypeService, 
						new DigitalSignatureAttributes(digitalSignatureDialog.Password));
				}
				else
				{
					Log.Info("User canceled export");
					return;
				}
			}
			else
			{
				BatchExport = new AsfBatchExport(dispatcherService, telvonexMediaTypeService, null);
			}

			// IsExporting disables the Export command through CanExecuteExport and makes Cancel
			// and Unloaded cancel the token.
			IsExporting = true;
			cachedCreatePlaylist = CreatePlaylist;
			cachedBatchExport = BatchExport;
            // ExportAsync runs synchronously up to its first await, so GetRecordingsToExport and
            // SelectedRecordingsCount are done before the settings below are saved; the returned
            // task is not awaited here.
            ExportAsync().FailOnFaulted();
			// The browsed path, playlist and signature choices are persisted for the next dialog,
			// which FolderBrowseControl_Loaded restores.
			recordingUserSettings.ExportVideoPath = folderBrowseControl.Path;
			recordingUserSettings.CreatePlaylist = CreatePlaylist;
			recordingUserSettings.AddDigitalSignature = AddDigitalSignature;
		}

		/// <summary>
		/// Builds the requests, runs the batch and hands the results to HandleBatchExportCompleted;
		/// request-building failures show a message and stop before any export starts.
		/// </summary>
		private async Task ExportAsync()
		{
			IReadOnlyList<AsfExportRequest> recordings;
			try
			{
				recordings = GetRecordingsToExport();
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Warn("Could not access directory {0}", e);
				viewService.ShowMessageBox(
					this, Properties.Resources.ExportError_Unauthorized, Properties.Resources.Export,
					MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}
			catch (IOException e)
			{
				Log.Warn("Incorrect file path {0}", e);
				viewService.ShowMessageBox(
					this, Properties.Resources.ExportError_FilePath, Properties.Resources.Export,
					MessageBoxButton.OK, MessageBoxImage.Error);
				return;
			}

			try
			{
				AsfBatchExportResults results =
					await BatchExport.RunAsync(recordings, ExportProgress, TotalExportProgress, cts.Token);
				HandleBatchExportCompleted(results);
			}
			catch (OperationCanceledException)
			{
				Log.Debug("Export canceled");
			}
		}

		/// <summary>
		/// Writes an ASX playlist of the files that exported successfully, named from the playlist
		/// resource text and today's date in yyyy-MM-dd form inside the target folder.
		/// </summary>
		private void BuildPlaylist()
		{
			Log.Info("Building Playlist");
			var fileName = string.Format(
				CultureInfo.InvariantCulture, "{0} {1:yyyy-MM-dd}.asx",
				Properties.Resources.PlayList, DateTime.Now);
			string playlistPath = Path.Combine(selectedPath, fileName);
			// A unique name is taken first because the stream below uses FileMode.CreateNew, which
			// fails if the file already exists.
			playlistPath = FileUtilities.GetUniqueFileName(playlistPath);

			IList<string> files = new List<string>();

			foreach (var exportRequest in cachedBatchExport.ExportRequests)
			{
				if (exportRequest.Status == AsfExportStatus.SuccessfullyExported)
				{
					files.Add(exportRequest.File);
				}
			}

			// With no successful file no playlist is written and the user gets the empty-playlist
			// warning instead.
			if (files.Count == 0)
			{
				Log.Info("Playlist was not exported since it was empty");
				ShowExportPlaylistWarning(MessageType.ExportFailedPlaylistEmpty);
				return;
			}

			if (FileUtilities.IsInvalidFilePath(playlistPath))
			{
				Log.Warn(string.Format(
					CultureInfo.InvariantCulture,
					"Unable to create playlist file since the selected path {0} is empty or contains invalid path characters.",
					playlistPath));
				ShowExportPlaylistWarning(MessageType.ExportFailedPlaylist);
				return;
			}

			try
			{
				using (
					Stream stream = new FileStream(playlistPath, FileMode.CreateNew))
				{
					AsfPlaylist.CreatePlaylist(stream, fileName, files, true);
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.Warn("Unable create playlist file, UnauthorizedAccessException " + ex.Message);
				ShowExportPlaylistWarning(MessageType.ExportFailedPlaylistWrite);
			}
			catch (IOException ex)
			{
				Log.Warn("Unable to create playlist file, IOException " + ex.Message);
				ShowExportPlaylistWarning(MessageType.ExportFailedPlaylist);
			}
		}

		/// <summary>
		/// The default branch returns an empty string, which none of the three defined values
		/// reaches.
		/// </summary>
		private static string LookUpWarningText(MessageType messageType)
		{
			switch (messageType)
			{
				case MessageType.ExportFailedPlaylistEmpty:
					return Properties.Resources.Export_FailedPlaylistEmpty;
				case MessageType.ExportFailedPlaylistWrite:
					return Properties.Resources.Export_FailedPlaylistWrite;
				case MessageType.ExportFailedPlaylist:
					return Properties.Resources.Export_FailedPlaylist;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// The message box is shown through the dispatcher service's UI-thread dispatch, not called
		/// directly.
		/// </summary>
		private void ShowExportPlaylistWarning(MessageType messageType)
		{
			dispatcherService.DispatchOnUIThread(
				() =>
					viewService.ShowMessageBox(
						this, LookUpWarningText(messageType), Properties.Resources.Export,
						MessageBoxButton.OK, MessageBoxImage.Exclamation));
		}

		/// <summary>
		/// Extracts the file player binary embedded in the assembly named "Client" into the target
		/// folder; returns true when the file is there afterwards and false after showing an error.
		/// </summary>
		private bool CopyFilePlayer()
		{
			Log.Info("Start to copy TELVONEX File Player file.");

			var assembly = Assembly.Load("Client");
			// The resource is matched by a case-insensitive name suffix, and the first match is
			// used.
			string resource =
				assembly.GetManifestResourceNames().First(
					rsr => rsr.EndsWith(locations.TelvonexPlayerFileName, StringComparison.OrdinalIgnoreCase));

			string destPath = Path.Combine(selectedPath, locations.TelvonexPlayerFileName);

			// An existing player file is reused as is and not overwritten or compared.
			if (File.Exists(destPath))
			{
				return true;
			}

			if (FileUtilities.IsInvalidFilePath(destPath))
			{
				Log.Warn(string.Format(
					CultureInfo.InvariantCulture,
					"Unable to copy file since the destination path {0} is empty or contains invalid path characters.",
					destPath));
				ShowErrorMessageBox(Properties.Resources.IOPath_InvalidPath);
				return false;
			}

			if (string.IsNullOrEmpty(resource))
			{
				Log.Warn(string.Format(
					CultureInfo.InvariantCulture,
					"Unable to copy file since the resource path {0} is null or empty", resource));
				ShowErrorMessageBox(Properties.Resources.IOPath_InvalidPath);
				return false;
			}

			try
			{
				using (Stream s = assembly.GetManifestResourceStream(resource))
				using (Stream f = File.OpenWrite(destPath))
				{
					Log.Info("Copying file player binary.");
					s.CopyTo(f);
					return true;
				}
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Warn("Unable to copy file, UnauthorizedAccessException " + e.Message);
				ShowErrorMessageBox(Properties.Resources.IOPath_NoAccess);
			}
			catch (IOException ex) when (ex.HResult == NotEnoughSpaceOnDiskHResult)
			{
				CleanUpFile(destPath);
				Log.Warn("Unable to copy file, IOException " + ex.Message);
				ShowErrorMessageBox(Properties.Resources.IOPath_NotEnoughSpace);
			}
			catch (IOException ex)
			{
				Log.Warn("Unable to copy file, IOException " + ex.Message);
				ShowErrorMessageBox(Properties.Resources.IOPath_PathIsReadOnly);
			}
			return false;
		}

		/// <summary>
		/// Builds one request per ticked row, in list order; each file is "&lt;safe camera name&gt;
		/// &lt;safe local start time&gt;.asf" in the target folder.
		/// </summary>
		private IReadOnlyList<AsfExportRequest> GetRecordingsToExport()
		{
			List<ExportItemViewModel> selectedRecordings =
				Recordings.Where(rec => rec.IsSelected).ToList();
			// Stores the ticked count as a side effect for the bound count display.
			SelectedRecordingsCount = selectedRecordings.Count;
			var exportRequests = new List<AsfExportRequest>();
			foreach (var exportViewModel in selectedRecordings)
			{
				RecordingViewModel viewModel = exportViewModel.RecordingViewModel;
				var filename = string.Format(CultureInfo.InvariantCulture,
					"{0} {1}.asf", viewModel.Camera.Name.GetSafeFileName(),
					viewModel.StartTime.ToLocalTime().GetSafeDateTimeString());
				var file = Path.Combine(selectedPath, filename);
				var exportRequest = new AsfExportRequest(file, viewModel);
				exportRequests.Add(exportRequest);
			}
			return exportRequests;
		}

		/// <summary>
		/// True when no request has the successfully-exported status, which includes an empty
		/// request list.
		/// </summary>
		private bool IsNoneExported()
		{
			foreach (var exportRequest in cachedBatchExport.ExportRequests)
			{
				if (exportRequest.Status == AsfExportStatus.SuccessfullyExported)
				{
					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// The audit log is posted and the playlist built before any result message is queued, so
		/// they happen even when the export reports an error.
		/// </summary>
		private void HandleBatchExportCompleted(AsfBatchExportResults results)
		{
			Log.Info("Export completed");
			AddAuditLog(results);

			if (cachedCreatePlaylist)
			{
				BuildPlaylist();
			}

			// An error result queues the error box, which also clears IsExporting, then a reset of
			// both progress bars; the dialog stays open for another try.
			if (results.ExportResult != ExportResult.OK)
			{
				Log.Info("Export has error");
				// GetErrorMessage maps only the two known error values; any other non-OK value
				// reaches Asserter.FailException and is thrown.
				ThreadStart showError = GetExportErrorDelegate(GetErrorMessage(results.ExportResult));
				ThreadStart resetBars = () =>
				{
					ProgressBarTotal.Value = 0;
					ProgressBarCurrentRecording.Value = 0;
				};
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, showError);
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, resetBars);
			}
			else
			{
				string digitalSignatureError = null;
				string allExportedInformation = null;

				ThreadStart displayInformation = () =>
				{
					allExportedInformation = results.AllExported
						? Properties.Resources.Export_ExportFinished
						: Properties.Resources.Export_PartialExport;

					if (IsDigitalSignatureUsed(results))
					{
						digitalSignatureError = GetDigitalSignatureError(results);
					}
				};

				// Dispatcher.Invoke waits until the delegate has run, so both strings are set
				// before GetInformationString reads them.
				Dispatcher.Invoke(DispatcherPriority.Normal, displayInformation);

				string informationString = GetInformationString(digitalSignatureError, allExportedInformation);

				ThreadStart burn = GetBurnDelegate(results, informationString);
				Dispatcher.BeginInvoke(DispatcherPriority.Normal, burn);
				// This flag is cleared after the burn delegate is queued, so the delegate shows the
				// "nothing exported" error box unless a user cancel sets the flag first.
				canceling = false;
			}
		}

		private ThreadStart GetBurnDelegate(AsfBatchExportResults results, string informationString)
		{
			// Runs on the dispatcher after completion, chooses between burning, an error box and
			// the open-folder offer, and always ends by closing the dialog.
			ThreadStart burn = () =>
			{
				if (results.AllExported)
				{
					ProgressBarTotal.Value = 100;
					ProgressBarCurrentRecording.Value = 100;
				}

				// For disc export a partial result asks whether to burn anyway; a No skips the
				// burn and the dialog still closes.
				if (RadioButtonStoreCD.IsChecked == true)
				{
					try
					{
						bool completeExport = true;
						if (!results.AllExported)
						{
							completeExport = viewService.ShowMessageBox(
								this,
								Properties.Resources.Export_PartialExportCD,
								Title, MessageBoxButton.YesNo, MessageBoxImage.Information)
								== MessageBoxResult.Yes;
						}

						if (completeExport)
						{
							// The burn is parented to this window through its native handle.
							var owner = new WindowInteropHelper(this).Handle;
							CDExport.Export(owner);
						}
					}
					catch (NullReferenceException ex)
					{
						Log.Warn(ex.Message, ex);
						ShowInformationMessage(Properties.Resources.ExportCD_No_CD_Found);
					}
					catch (NotSupportedException ex)
					{
						Log.Warn(ex.Message, ex);
						ShowInformationMessage(Properties.Resources.ExportCD_OS_Not_Supported);
					}
					catch (COMException ex)
					{
						Log.Warn(ex.Message, ex);
						ShowInformationMessage(Properties.Resources.ExportCD_ErrorCreateBurnProcess);
					}
				}
				else
				{
					// With a playlist requested and nothing exported neither branch shows a box,
					// since BuildPlaylist has already warned about the empty playlist.
					if (!cachedCreatePlaylist && IsNoneExported())
					{
						if (canceling)
						{
							canceling = false;
						}
						else
						{
							viewService.ShowMessageBox(
							this, Properties.Resources.ExportError_FilePath, Title, MessageBoxButton.OK, MessageBoxImage.Error);
						}
					}
					else if (!IsNoneExported())
					{
						// Yes opens the target folder in the shell, with its own failure text if
						// that does not work.
						if (viewService.ShowMessageBox(
							this, informationString,
							Title, MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes)
						{
							Shell.Start(selectedPath, System.Windows.Application.Current.MainWindow,
										Properties.Resources.FailedBrowsing, Properties.Resources.Export);
						}
					}
				}

				Close();
			};
			return burn;
		}

		/// <summary>
		/// Best-effort delete: a missing file or any non-fatal failure is only logged, so cleanup
		/// never replaces the original error.
		/// </summary>
		private static void CleanUpFile(string filePath)
		{
			try
			{
				File.Delete(filePath);
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn($"Failed to delete file {filePath}");
			}
		}

		/// <summary>
		/// The signature report is placed before the finished or partial text; with no report the
		/// text is returned unchanged.
		/// </summary>
		private static string GetInformationString(string digitalSignatureError, string allExportedInformation)
		{
			if (digitalSignatureError != null)
			{
				return digitalSignatureError + allExportedInformation;
			}
			return allExportedInformation;
		}

		/// <summary>
		/// True only when signing was chosen and the results list at least one signature conversion
		/// entry.
		/// </summary>
		private bool IsDigitalSignatureUsed(AsfBatchExportResults results)
		{
			return AddDigitalSignature && results.ConversionResultDigitalSignature.Count > 0;
		}

		/// <summary>
		/// Lists every file in the conversion results under the tampered-frames header, one per
		/// line; the boolean of each entry is not read.
		/// </summary>
		private string GetDigitalSignatureError(AsfBatchExportResults results)
		{
			var result = Properties.Resources.Export_TamperedFrames + Environment.NewLine;

			foreach (KeyValuePair<AsfExportRequest, bool> exportResult in results.ConversionResultDigitalSignature)
			{
				result += exportResult.Key.File + Environment.NewLine;
			}

			// Through HandleBatchExportCompleted this is reached only when AddDigitalSignature is
			// set, so the cannot-sign line is added there; two entries give the header, two file
			// lines and this line.
			if (AddDigitalSignature)
			{
				result += Properties.Resources.Export_CanNotAddDigitalSignature + Environment.NewLine;
			}

			return result;
		}

		private static string GetErrorMessage(ExportResult exportResult)
		{
			switch (exportResult)
			{
				case ExportResult.ErrorRetrievingStream:
					return Properties.Resources.ExportError_RetrievingStream;
				case ExportResult.ErrorWritingToFile:
					return Properties.Resources.ExportError_WriteToFile;
				default:
					throw Asserter.FailException();
			}
		}

		private ThreadStart GetExportErrorDelegate(string errorMessage)
		{
			ThreadStart exportError = () =>
			{
				// Clearing IsExporting first makes CanExecuteExport enable the Export command
				// again after the failure.
				IsExporting = false;
				viewService.ShowMessageBox(this, errorMessage, Properties.Resources.Export, MessageBoxButton.OK, MessageBoxImage.Error);
			};
			return exportError;
		}

		private void ShowInformationMessage(string message)
		{
			viewService.ShowMessageBox(this, message, Title, MessageBoxButton.OK, MessageBoxImage.Information);
		}

		private void AddAuditLog(AsfBatchExportResults results)
		{
			// One audit entry per exported interval, stamped with the current UTC time and
			// carrying name, start and stop as key and value pairs in invariant culture.
			var addAuditLogs = results.Intervals
				.Select(i => new AddLogObject
				{
					TimeStamp = DateTime.UtcNow,
					LogType = LogType.ExportVideo,
					LoggedObjectId = null,
					Args = new object[]
					{
						LogKey.Name,
						i.CameraName,
						LogKey.Start,
						i.Start.ToString(CultureInfo.InvariantCulture),
						LogKey.Stop,
						i.Stop.ToString(CultureInfo.InvariantCulture)
					}
				}).ToList();

			// All entries are posted in one call, under the server id given to ShowExportDialog.
			auditLogService.PostAuditLog(serverId, addAuditLogs);
		}

		/// <summary>
		/// Progress callbacks may arrive off the UI thread; BeginInvoke queues the bar update and
		/// returns at once, so the exporter is never blocked by the UI.
		/// </summary>
		private void ExportProgress(double percentageDone)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) delegate
			{
				ProgressBarCurrentRecording.Value = percentageDone;
			});
		}

		private void TotalExportProgress(double percentageDone)
		{
			Dispatcher.BeginInvoke(DispatcherPriority.Normal, (ThreadStart) delegate
			{
				ProgressBarTotal.Value = percentageDone;
			});
		}

		/// <summary>
		/// Rejects null, empty, and any backslash-separated segment starting with a dot, so both
		/// "C:\exports\.hidden" and "..\exports" fail; a missing folder is created only after the
		/// user agrees.
		/// </summary>
		private bool ValidatePath()
		{
			if (selectedPath == null)
			{
				return false;
			}

			if (selectedPath.Length == 0)
			{
				return false;
			}

			var paths = selectedPath.Split('\\');
			foreach (var path in paths)
			{
				if (path.StartsWith(".", StringComparison.Ordinal))
				{
					Log.Info("Invalid path");
					ShowErrorMessageBox(Properties.Resources.IOPath_InvalidPath);
					return false;
				}
			}

			// Short-circuit order: an existing folder passes with no prompt, and CreateDirectory
			// runs only when the prompt is answered Yes.
			return Directory.Exists(selectedPath) ||
				   (viewService.ShowMessageBox(
					   this, Properties.Resources.IOPath_FolderDoesNotExist, Title,
					   MessageBoxButton.YesNo, MessageBoxImage.Information) == MessageBoxResult.Yes &&
				   CreateDirectory()
					);
		}


		private bool CreateDirectory()
		{
			// A leading colon is rejected as well as paths FileUtilities considers invalid.
			if (FileUtilities.IsInvalidFilePath(selectedPath)
				|| selectedPath.StartsWith(":", StringComparison.OrdinalIgnoreCase))
			{
				Log.Warn(string.Format(
					   CultureInfo.InvariantCulture,
					   "Unable to create folder since the selected path {0} is empty or contains invalid path characters.",
					   selectedPath));
				ShowErrorMessageBox(Properties.Resources.IOPath_InvalidPath);
				return false;
			}

			try
			{
				Directory.CreateDirectory(selectedPath);
			}
			catch (UnauthorizedAccessException e)
			{
				Log.Warn("Unable to create folder, UnauthorizedAccessException " + e.Message);
				ShowErrorMessageBox(Properties.Resources.IOPath_NoAccess);
				return false;
			}
			catch (IOException ex)
			{
				Log.Warn("Unable to create folder, IOException " + ex.Message);
				ShowErrorMessageBox(Properties.Resources.IOPath_PathIsReadOnly);
				return false;
			}

			return true;
		}
		private void ShowErrorMessageBox(string errorString)
		{
			viewService.ShowMessageBox(this, errorString, Title, MessageBoxButton.OK, MessageBoxImage.Error);
		}

		/// <summary>
		/// During an export a No answer leaves both the export and the dialog running; Yes marks
		/// the cancel as user-made before cancelling, so the burn delegate can tell it apart.
		/// </summary>
		private void ButtonCancel_Click(object sender, RoutedEventArgs e)
		{
			Log.Info("ControlEvent - Cancel click");
			if (IsExporting)
			{
				MessageBoxResult result = viewService.ShowMessageBox(
					this, Properties.Resources.Export_CancellationConfirmation, Title,
					MessageBoxButton.YesNo, MessageBoxImage.Question);
				if (result == MessageBoxResult.No) return;
				canceling = true;
				cts.Cancel();
			}
			Close();
		}

		/// <summary>
		/// Restores the path, playlist and signature choices saved by ExportRecordings once the
		/// browse control is loaded.
		/// </summary>
		private void FolderBrowseControl_Loaded(object sender, RoutedEventArgs e)
		{
			WindowHelper.SetupResizing(this);
			folderBrowseControl.Path = recordingUserSettings.ExportVideoPath;
			CreatePlaylist = recordingUserSettings.CreatePlaylist;
			AddDigitalSignature = recordingUserSettings.AddDigitalSignature;
			ListViewRecordings.MaxHeight = double.PositiveInfinity;
		}

		/// <summary>
		/// Applies the clicked checkbox's new state to every selected row, but only when more than
		/// one row is selected; otherwise the change stays on its own row.
		/// </summary>
		private void SelectItemClicked(object sender, RoutedEventArgs e)
		{
			if (ListViewRecordings.SelectedItems.Count <= 1)
			{
				return;
			}

			var senderCheckBox = (CheckBox)sender;
			bool? newValue = senderCheckBox.IsChecked;
			foreach (ExportItemViewModel exportItemViewModel in ListViewRecordings.SelectedItems)
			{
				exportItemViewModel.IsSelected = newValue.Value;
			}
		}

		/// <summary>
		/// Space toggles ticks across the selection, using the inverse of the primary selected
		/// row's state: if that row is ticked, every selected row becomes unticked whatever its own
		/// state.
		/// </summary>
		private void OnListViewKeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Space)
			{
				return;
			}

			var selectedItem = ListViewRecordings.SelectedItem as ExportItemViewModel;
			if (selectedItem == null)
			{
				return;
			}

			bool newValue = !selectedItem.IsSelected;
			foreach (ExportItemViewModel exportItemViewModel in ListViewRecordings.SelectedItems)
			{
				exportItemViewModel.IsSelected = newValue;
			}

			// Marking the key handled stops the list view from also processing the space.
			e.Handled = true;
		}

		#endregion
	}
}
