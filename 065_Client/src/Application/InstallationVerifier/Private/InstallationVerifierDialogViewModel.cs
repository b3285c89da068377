/*
 * View model for the dialog that runs installation verification tests on one server and shows
 * their progress. When loaded, it reads the cached progress for that server and then listens for
 * progress events and connection-state changes. It also fetches the supported and total device
 * counts. Start and cancel share one cancellation token source. Progress events update the overall
 * state, the run date and the test phase list, then ask WPF to re-check command availability.
 * Reports are fetched from the service and either saved where the user picks or written to a temp
 * file, opened, and deleted later.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using CA.Core.FileSystem;
using Client.Common.Cache;
using Client.Common.OS;
using Client.Common.Telemetering;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Services.InstallationVerifier;
using CA.Core.IO;
using static CA.Core.Properties.ResourceStringExtensions;
using MessageBox = System.Windows.MessageBox;

namespace Client.Application.InstallationVerifier.Private;

internal class InstallationVerifierDialogViewModel
	: DialogViewModelBase, IInstallationVerifierDialogViewModel
{
	private readonly IViewService viewService;
	private readonly IInstallationVerifierService installationVerifierService;
	private readonly IEventMessenger eventMessenger;
	private readonly IServerInformationService serverInformationService;
	private readonly ICacheService cacheService;
	private readonly Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService;
	/// <summary>
	/// Every service call uses this id, and events for any other server are ignored.
	/// </summary>
	private readonly ServerId serverId;
	private bool isConnectedToServer;
	private bool isRunningTests;
	private bool disposedValue;
	/// <summary>
	/// Set only by StartTestsAsync, and cleared when a not-running progress event arrives or on
	/// dispose; CanCancelTests needs it to be non-null.
	/// </summary>
	private CancellationTokenSource? cts;
	/// <summary>
	/// Caption built from both device counts and shown once device collection ends.
	/// </summary>
	private string? devicesInTestWarning;

	public InstallationVerifierDialogViewModel(
		IViewService viewService,
		IInstallationVerifierService installationVerifierService,
		IEventMessenger eventMessenger,
		IServerInformationService serverInformationService,
		ICacheService cacheService,
		Telvonex.UI.UIDispatcher.IDispatcherService dispatcherService,
		ServerId serverId)
	{
		this.viewService = viewService;
		this.installationVerifierService = installationVerifierService;
		this.eventMessenger = eventMessenger;
		this.serverInformationService = serverInformationService;
		this.cacheService = cacheService;
		this.dispatcherService = dispatcherService;
		this.serverId = serverId;

		// Start and cancel pass CanExecute predicates, so the buttons follow connection,
		// permission and token state; the report and close commands are always enabled.
		StartTestsCommand = new RelayCommandAsync(StartTestsAsync, () => CanStartTests);
		CancelTestsCommand = new RelayCommand(CancelTests, () => CanCancelTests);
		SaveReportCommand = new RelayCommandAsync(SaveReportAsync);
		ViewReportCommand = new RelayCommandAsync(ViewReportAsync);
		CloseCommand = new RelayCommandAsync(CloseDialogAsync);
		CanBeClosed = true;
		TestPhases = new ObservableCollection<TestPhaseViewModel>();
	}

	public string InfoText
	{
		get => Get<string>(nameof(InfoText));
		set => Set(value, nameof(InfoText));
	}

	public bool CollectingAvailableDevices
	{
		get => Get<bool>(nameof(CollectingAvailableDevices));
		set
		{
			_ = Set(value, nameof(CollectingAvailableDevices));

			// While collecting, the caption says information is being gathered. After that it
			// shows the device summary, unless there is no supported device, which shows the
			// no-devices warning instead.
			string? warningCaption = value ? Resources.InstallationVerifierDialog_GatheringInformation : devicesInTestWarning;
			if (!value && SupportedDeviceCount <= 0)
			{
				warningCaption = Resources.InstallationVerifierDialog_NoSupportedDevicesAddedWarning;
			}

			InfoText = warningCaption;
		}
	}

	public int SupportedDeviceCount
	{
		get => Get<int>(nameof(SupportedDeviceCount));
		private set
		{
			_ = Set(value, nameof(SupportedDeviceCount));
			// The caption is rebuilt from both counts on each set, so it is only complete once
			// both setters have run.
			devicesInTestWarning = Resources.InstallationVerifierDialog_DevicesInTestWarning.FormatUI(SupportedDeviceCount, TotalDeviceCount);
		}
	}

	public int TotalDeviceCount
	{
		get => Get<int>(nameof(TotalDeviceCount));
		private set
		{
			_ = Set(value, nameof(TotalDeviceCount));
			devicesInTestWarning = Resources.InstallationVerifierDialog_DevicesInTestWarning.FormatUI(SupportedDeviceCount, TotalDeviceCount);
		}
	}

	/// <summary>
	/// Needs a live connection and the manage-system permission from this server's cached
	/// permissions; a missing cache counts as no permission.
	/// </summary>
	public bool CanStartTests => isConnectedToServer
		&& (cacheService.TryGetCache<IUserPermissionCache>(serverId)?.Permissions.CanManageSystem ?? false);

	public bool CanCancelTests => isConnectedToServer
		&& (cacheService.TryGetCache<IUserPermissionCache>(serverId)?.Permissions.CanManageSystem ?? false)
		&& cts != null;

	public string Title { get; private set; } = null!;

	public string? LatestRun
	{
		get => Get<string>(nameof(LatestRun));
		private set => Set(value, nameof(LatestRun));
	}

	public int OverallProgress
	{
		get => Get<int>(nameof(OverallProgress));
		set => Set(value, nameof(OverallProgress));
	}

	public ObservableCollection<TestPhaseViewModel> TestPhases
	{
		get => Get<ObservableCollection<TestPhaseViewModel>>(nameof(TestPhases));
		set => Set(value, nameof(TestPhases));
	}

	public InstallationVerifierState OverallState
	{
		get => Get<InstallationVerifierState>(nameof(OverallState));
		set => Set(value, nameof(OverallState));
	}

	public ICommand StartTestsCommand { get; }

	public ICommand CancelTestsCommand { get; }

	public ICommand ViewReportCommand { get; }

	public ICommand SaveReportCommand { get; }

	public ICommand CloseCommand { get; }

	public bool CanBeClosed
	{
		get => Get<bool>(nameof(CanBeClosed));
		set => Set(value, nameof(CanBeClosed));
	}

	private bool IsRunningTests
	{
		get => isRunningTests;
		set
		{
			isRunningTests = value;
			// Keeps the dialog from closing normally while tests run; CloseDialogAsync sets
			// CanBeClosed back to true after the user confirms.
			CanBeClosed = !value;
		}
	}

	public override async Task OnLoadedAsync()
	{
		isConnectedToServer = HasInitialConnection();
		SetWindowTitle();

		// Cached progress is applied before subscribing, so the dialog shows the current state at
		// once instead of waiting for the next event.
		HandleTestProgressInfo(await installationVerifierService.GetCachedTestInfoAsync(serverId));
		HookUpTestProgressInfo();

		serverInformationService.ServerConnectionStateChanged += HandleServerConnectionChanged;

		CollectingAvailableDevices = true;

		// Both counts must be set before CollectingAvailableDevices becomes false, because that
		// setter reads the caption the counts produce.
		SupportedDeviceCount = await installationVerifierService.GetSupportedDeviceCountAsync(serverId);
		TotalDeviceCount = await installationVerifierService.GetTotalDeviceCountAsync(serverId);

		CollectingAvailableDevices = false;

		// Clears the disposed flag, so unloading after a reload still releases the token source.
		disposedValue = false;
	}

	public override void OnUnloaded()
	{
		base.OnUnloaded();
		// Unsubscribes from events before disposing, so no handler touches the token source once
		// it is released.
		eventMessenger.Unsubscribe<InstallationVerifierEventArgs>(HandleTestProgressInfo);
		serverInformationService.ServerConnectionStateChanged -= HandleServerConnectionChanged;
		Dispose();
	}

	public void Dispose()
	{
		Dispose(disposing: true);
	}

	protected virtual void Dispose(bool disposing)
	{
		// Guarded by disposedValue, so repeated calls do nothing until OnLoadedAsync clears the
		// flag.
		if (!disposedValue)
		{
			if (disposing)
			{
				cts?.Dispose();
				cts = null;
			}
			disposedValue = true;
		}
	}

	private void HookUpTestProgressInfo()
	{
		eventMessenger.Subscribe<InstallationVerifierEventArgs>(HandleTestProgressInfo);
	}

	private bool HasInitialConnection()
	{
		return serverInformationService.IsConnected(serverId);
	}

	private void HandleServerConnectionChanged(object? sender, ServerConnectionStateChangedEventArgs e)
	{
		if (e.ServerId != serverId)
		{
			return;
		}

		// Any state other than Connected counts as disconnected.
		isConnectedToServer = e.NewConnectionState == ServerConnectionState.Connected;

		if (isConnectedToServer)
		{
			// On reconnect, progress is fetched again and the event subscription is renewed.
			ResumeServerDisconnectedAsync().CrashOnFaulted();
		}
		else
		{
			foreach (TestPhaseViewModel item in TestPhases)
			{
				// Finished and canceled phases keep their state. A running phase becomes Retrying,
				// and any other unfinished phase becomes Suspended.
				if (item.State is not InstallationVerifierState.Finished and not InstallationVerifierState.Canceled)
				{
					item.State = item.State == InstallationVerifierState.Running ? InstallationVerifierState.Retrying : InstallationVerifierState.Suspended;
				}
			}
		}
	}

	private async Task StartTestsAsync()
	{
		// Returns without a message when there is no supported device; the info text already warns
		// about this.
		if (SupportedDeviceCount == 0)
		{
			return;
		}

		try
		{
			OverallState = InstallationVerifierState.Starting;
			IsRunningTests = true;
			OverallProgress = 0;
			TestPhases.Clear();

			// Replaces any earlier source so each run gets a fresh token.
			cts?.Dispose();
			cts = new CancellationTokenSource();

			// Raises change notification for every property, so CanCancelTests, which depends on
			// the new token source, is re-evaluated.
			NotifyAllPropertiesChanged();

			await installationVerifierService.StartTestsAsync(serverId, cts.Token);
		}
		catch (NoValidDevicesException)
		{
			Log.Info("No valid devices to run Brividor on.");
			StartTestsError(Resources.InstallationVerifier_StartTestsAsync_No_valid_devices, UserInteractionTelemetryResources.NoValidDevices);
		}
		catch (UnsupportedPlatformException)
		{
			Log.Info("Brividor only supports 64-bit platforms.");
			StartTestsError(Resources.InstallationVerifier_StartTestsAsync_UnsupportedPlatfromMessage, UserInteractionTelemetryResources.NoSupportForThirtyTwoBitServers);
		}
		catch (Exception ex) when (ex.IsNotFatal())
		{
			Log.Error($"Brividor could not start. {ex.StackTrace}");
			StartTestsError(Resources.InstallationVerifier_StartTestsAsync_Unable_to_start_BRIVIDOR_Tests, UserInteractionTelemetryResources.UnableToStartInstallationVerifierTest);
		}
	}

	private void StartTestsError(string messageBoxText, string telemetryName)
	{
		// Rolls the dialog back to the not-started state and enables closing before showing the
		// error.
		OverallState = InstallationVerifierState.NotStarted;
		IsRunningTests = false;
		viewService.ShowMessageBoxWithTelemetry(
			this,
			messageBoxText,
			Resources.InstallationVerifierDialogViewModel_TelvonexInstallationVerifier,
			MessageBoxButton.OK,
			MessageBoxImage.Error,
			string.Empty,
			string.Empty,
			telemetryName);
	}

	private void CancelTests()
	{
		OverallState = InstallationVerifierState.Canceling;
		// Only signals the token passed to the service; the final state comes later from progress
		// events.
		cts?.Cancel();
	}

	private async Task ResumeServerDisconnectedAsync()
	{
		HandleTestProgressInfo(await installationVerifierService.GetCachedTestInfoAsync(serverId));
		HookUpTestProgressInfo();
	}

	private void SetRunDateTime(DateTime? date)
	{
		// A null date leaves LatestRun unchanged.
		if (date is not DateTime localTime)
		{
			return;
		}

		localTime = localTime.ToLocalTime();

		// IsRunningTests is set from the same event just before this call, so the text picks
		// between started and last run for that event.
		LatestRun = IsRunningTests
			? Resources.InstallationVerifierDialogViewModel_TestStartedRun.FormatUI(localTime)
			: Resources.InstallationVerifierDialogViewModel_TestLastRun.FormatUI(localTime);
	}

	private void HandleTestProgressInfo(InstallationVerifierEventArgs? args)
	{
		// Null cached info and events for other servers are both ignored.
		if (args == null || args.ServerId != serverId)
		{
			return;
		}

		IsRunningTests = args.IsRunning;

		OverallProgress = args.Progress;

		SetRunDateTime(args.LatestRun);

		OverallState = args.State;

		// Once a run ends, the token source is released and all properties are re-notified, which
		// turns off the cancel command.
		if (!IsRunningTests)
		{
			cts?.Dispose();
			cts = null;
			NotifyAllPropertiesChanged();
		}
		Log.Debug(args.ToString());

		// The first batch replaces the collection on the UI thread, sorted by Order.
		if (!TestPhases.Any())
		{
			dispatcherService.DispatchOnUIThread(() => TestPhases = new ObservableCollection<TestPhaseViewModel>(args.TestPhases
				.Select(testPhase => new TestPhaseViewModel(testPhase))
				.OrderBy(p => p.Order)));
		}
		else
		{
			// When more phases arrive than are shown, they are merged on the UI thread by StepId.
			// Known phases are updated and new ones are appended at the end without re-sorting.
			if (TestPhases.Count < args.TestPhases.Count)
			{
				dispatcherService.DispatchOnUIThread(() =>
				{
					foreach (InstallationVerifierTestPhaseDto phase in args.TestPhases)
					{
						TestPhaseViewModel? testPhase = TestPhases.FirstOrDefault(p => p.StepId == phase.StepId);
						if (testPhase == null)
						{
							TestPhases.Add(new TestPhaseViewModel(phase));
						}
						else
						{
							testPhase.Update(phase);
						}
					}
				});
			}
			else
			{
				// Otherwise, the shown phases are updated in place by StepId. Shown phases missing
				// from the event keep their values.
				foreach (TestPhaseViewModel testPhase in TestPhases)
				{
					InstallationVerifierTestPhaseDto? phase = args.TestPhases.FirstOrDefault(n => n.StepId == testPhase.StepId);
					if (phase != null)
					{
						testPhase.Update(phase);
					}
				}
			}
		}

		// Makes WPF re-query CanExecute, because command availability depends on state changed
		// above.
		dispatcherService.DispatchOnUIThread(CommandManager.InvalidateRequerySuggested);
	}

	private void SetWindowTitle()
	{
		ServerInformation? serverInformation = serverInformationService.TryGetServerInformation(serverId);
		// With no server information, Title keeps its initial value.
		if (serverInformation == null)
		{
			return;
		}

		Title = Resources.InstallationVerifier_MultiServer_Title.FormatUI(serverInformation.Name);
	}

	private async Task SaveReportAsync()
	{
		Log.Info("ControlEvent - Save BRIVIDOR report");
		InstallationVerifierReportDto? result = await installationVerifierService.GetReportAsync(serverId);

		// Does nothing when the service returns no report.
		if (result == null)
		{
			return;
		}

		// The suggested name has no extension; AddExtension together with the html filter supplies
		// one.
		SaveFileDialogSettings settings = GetSaveFileDialogSettings(BuildReportFileName(result));

		var showDialog = viewService.ShowSaveFileDialog(this, settings);
		// A null or false dialog result means the user cancelled, so nothing is written.
		if (showDialog != true)
		{
			return;
		}

		var fileName = settings.FileName;
		File.WriteAllBytes(fileName, result.Document);
		Log.Debug("Wrote PDF report file to disk: {0}", fileName);
	}

	private async Task ViewReportAsync()
	{
		Log.Info("ControlEvent - View BRIVIDOR report");
		InstallationVerifierReportDto? result = await installationVerifierService.GetReportAsync(serverId);

		if (result == null)
		{
			return;
		}

		// Each view gets a new temp file, so opening the report again does not hit a file that is
		// still locked.
		string filePath = GetTempFilePathWithExtension(result, "html");
		File.WriteAllBytes(filePath, result.Document);
		Log.Debug("Wrote PDF report file to disk: {0}", filePath);

		ShellProcess.Start(filePath,
		   owner: View.FindOwner()!,
		   errorMessage: Resources.OpenInstallationVerifierReportError,
		   errorTitle: Resources.InstallationVerifierDialogViewModel_TelvonexInstallationVerifier);

		// Runs in the background to delete the temp file once the viewer releases it.
		ReportFileOpenedAsync(filePath).CrashOnFaulted();
	}

	private Task CloseDialogAsync()
	{
		if (!IsRunningTests)
		{
			// Closing goes through a background task that queues DialogResultCommand back on the
			// UI thread.
			return Task.Run(() =>
			  {
				  dispatcherService.BeginDispatchOnUIThread(() => DialogResultCommand.Execute(true));
			  });
		}

		// With no token source, such as when the running state came only from progress events, the
		// dialog closes without asking.
		var result = MessageBoxResult.Yes;
		if (cts != null)
		{
			result = viewService.ShowMessageBoxWithTelemetry(
				messageBoxText: Resources.InstallationVerifierDialogViewModel_CloseWarning,
				caption: Resources.InstallationVerifierDialogViewModel_WarningTitle,
				button: MessageBoxButton.YesNo,
				icon: MessageBoxImage.Warning,
				dialogTelemetryName: UserInteractionTelemetryResources.ClosingTheDialogWillCancelRunningTests,
				hostViewModel: this);
		}

		if (result == MessageBoxResult.Yes)
		{
			CanBeClosed = true;
			return Task.Run(() =>
			   {
				   // Cancels the run first, then closes the dialog.
				   CancelTests();
				   dispatcherService.BeginDispatchOnUIThread(() => DialogResultCommand.Execute(true));
			   });
		}
		else
		{
			return Task.CompletedTask;
		}
	}

	private static async Task ReportFileOpenedAsync(string filePath)
	{
		// Waits 30 seconds, then checks every 10 seconds up to 120 times, so the file may be
		// deleted up to about 20.5 minutes after it was opened.
		await Task.Delay(30_000);
		int counter = 0;
		while (!IsFileClosed(filePath) && counter < 120)
		{
			counter++;
			await Task.Delay(10_000);
		}

		try
		{
			File.Delete(filePath);
			Log.Info("Deleted BRIVIDOR report file {0}", filePath);
		}
		catch (SystemException e)
		{
			Log.Info("Could not delete Brividor report file {0}. {1}", filePath, e);
		}
	}

	private static bool IsFileClosed(string filePath)
	{
		try
		{
			// Opening with FileShare.None only succeeds when no other process has the file open;
			// any IOException counts as still open.
			using (var stream =
			 new FileStream(filePath, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
			{
				return true;
			}
		}
		catch (IOException)
		{
			return false;
		}
	}

	private static string GetTempFilePathWithExtension(InstallationVerifierReportDto report, string extension)
	{
		string? path = Path.GetTempPath();
		var stringBuilder = new StringBuilder();
		stringBuilder.Append(BuildReportFileName(report));
		stringBuilder.Append('_');
		// Adds the first 5 characters of a new GUID, giving a name like the report name plus an
		// underscore, five characters and the extension.
		stringBuilder.Append(Guid.NewGuid().ToString().Substring(0, 5));
		stringBuilder.Append('.');
		stringBuilder.Append(extension);
		return Path.Combine(path, stringBuilder.ToString());
	}

	private static string BuildReportFileName(InstallationVerifierReportDto report)
	{
		var stringBuilder = new StringBuilder();
		stringBuilder.Append("Telvonex_Brividor_report_");
		// The creation date is converted to local time as year-month-day, then hour and minute
		// joined by underscores, so the name has no colons.
		stringBuilder.Append(report.CreationDate.ToLocalTime().ToString("yyyy-MM-dd_HH_mm", CultureInfo.CurrentCulture));
		return stringBuilder.ToString();
	}

	private static SaveFileDialogSettings GetSaveFileDialogSettings(string fileName)
	{
		// Starts in the user's documents folder and returns to the previous directory after the
		// dialog closes.
		string initialDirectory = PathUtilities.GetSafePath(PathUtilities.GetMyDocumentsPath());

		return new SaveFileDialogSettings
		{
			AddExtension = true,
			Filter = "*.html|*.html|" + Resources.FileFilter_All_Files + "|*.*",
			InitialDirectory = initialDirectory,
			FileName = fileName,
			OverwritePrompt = true,
			RestoreDirectory = true,
			Title = Resources.InstallationVerifierDialogViewModel_SaveReport_Title,
			ValidateNames = true
		};
	}
}
