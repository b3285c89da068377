/*
 * Drives the image health settings page for a selection of cameras: choosing cameras loads their
 * eight alarm and mobile notification flags, and Apply writes them back. Each selection change
 * calls LoadSettings, which fetches the settings of every selected camera from IImageHealthService
 * in parallel and folds them into tri-state properties, where null means the cameras disagree. The
 * loaded values then become the baseline that every property setter compares against, which keeps
 * hasDirtyChanges current and, through it, CanApply and HasUnsavedChanges. ApplyAsync sends one
 * settings object per camera, starts the ACAP once per distinct device, and copies the sent values
 * into the camera view models. Loads and applies each run under their own CancellationTokenSource
 * field, and IsLoading together with IsApplying forms IsBusy, which blocks a second apply.
 */
using System;
using Telvonex.Core.Threading.CrashOnFaulted;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Private;
using Telvonex.Core.Threading;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.Telemetering;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Management.Common.Devices;
using Client.Properties;
using WindowsClientApi.Common.UserHandling.PrincipalIdentity;
using WindowsClientApi.VideoSourceHandling.ImageHealth;

namespace Client.Configuration.Server.ImageHealth
{
	/// <summary>
	/// Configuration view model for the Image Health configuration item.
	/// </summary>
	public class ImageHealthConfigurationViewModel : AnalyticsConfigurationItemBase
	{
		private readonly IViewService viewService;
		private readonly IConfigurationFilterService configurationFilterService;
		private readonly IImageHealthService imageHealthService;

		/// <summary>
		/// Source for the load in flight. ApplyAsync compares this reference before and after an
		/// apply to tell whether a newer load has replaced it.
		/// </summary>
		private CancellationTokenSource? loadCts;
		/// <summary>
		/// Source for the current apply. OnUnloaded passes it to DisposeCancellationTokenSource,
		/// while the load source goes through CancelRequest.
		/// </summary>
		private CancellationTokenSource? applyCts;

		public ImageHealthConfigurationViewModel(
			Func<ImageHealthCameraConcurrentObservableCollection> cameraProvider,
			IConfigurationFilterService configurationFilterService,
			IImageHealthService imageHealthService,
			IViewService viewService) : base(viewService)
		{
			this.viewService = viewService;
			this.configurationFilterService = configurationFilterService;
			this.imageHealthService = imageHealthService;

			// The collection receives HasAccess as its permission check, so it admits users who
			// have CanManageCameras.
			Cameras = cameraProvider();
			Cameras.CheckPermissions = HasAccess;

			SelectedCameras = new ObservableCollection<ImageHealthCameraViewModel>();

			// Apply runs ApplyAsync and is gated by CanApply. The busy and dirty setters call
			// CommandManager.InvalidateRequerySuggested whenever an input to CanApply changes.
			ApplyCommand = new RelayCommandAsync(ApplyAsync, CanApply);
		}

		#region Properties

		public override string HelpTopic => "telvonex-image-health-monitoring";
		public override string AutomationId => "image_health_config_item";
		public override string TelemetryName => UserInteractionTelemetryResources.Configuration;
		public override string Title => Resources.ImageHealth_Title;
		public override string ToolTip => Resources.ImageHealth_Title;
		public override ConfigureItemId NavigationId => ConfigureItemId.ImageHealth;
		/// <summary>
		/// True only while at least one tri-state value differs from the baseline saved after the
		/// last load or apply.
		/// </summary>
		public override bool HasUnsavedChanges => hasDirtyChanges;

		public ImageHealthCameraConcurrentObservableCollection Cameras
		{
			get => Get<ImageHealthCameraConcurrentObservableCollection>();
			set => Set(value);
		}

		public ObservableCollection<ImageHealthCameraViewModel> SelectedCameras
		{
			get => Get<ObservableCollection<ImageHealthCameraViewModel>>();
			set => Set(value);
		}

		public bool NoCameraSelected
		{
			get => Get<bool>();
			set => Set(value);
		}

		public string? FilterText
		{
			get => Get<string?>();
			set
			{
				Set(value);
				// Each edit is also pushed to the shared filter service, so the text is still
				// there when the page is unloaded and loaded again.
				configurationFilterService.FilterText = value;
			}
		}

		public bool IsLoading
		{
			get => Get<bool>();
			private set
			{
				Set(value);
				// IsBusy is computed, so its change notification has to be raised here by hand.
				OnPropertyChanged(nameof(IsBusy));
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool IsApplying
		{
			get => Get<bool>();
			private set
			{
				Set(value);
				OnPropertyChanged(nameof(IsBusy));
				CommandManager.InvalidateRequerySuggested();
			}
		}

		public bool IsBusy => IsLoading || IsApplying;

		/// <summary>
		/// Tri-state: true, false, or null (mixed).
		/// </summary>
		public bool? BlockRaiseAlarm
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				// Every set re-runs the dirty check, including the sets made during a load. Those
				// count as dirty until LoadSettingsAsync replaces the baseline.
				UpdateDirtyState();
			}
		}

		/// <summary>
		/// Same pattern as BlockRaiseAlarm. The eight flags pair Block, Blur, Redirect and
		/// UnderExposure with raise alarm and with mobile notification.
		/// </summary>
		public bool? BlockMobileNotification
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		public bool? BlurRaiseAlarm
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		public bool? BlurMobileNotification
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		public bool? RedirectRaiseAlarm
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		public bool? RedirectMobileNotification
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		public bool? UnderExposureRaiseAlarm
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		public bool? UnderExposureMobileNotification
		{
			get => Get<bool?>();
			set
			{
				Set(value);
				UpdateDirtyState();
			}
		}

		#endregion

		#region Permissions

		public override bool HasAccess(TotalUserPermissionsDto permissions)
		{
			return permissions.CanManageCameras;
		}

		#endregion

		#region Lifecycle

		public override void OnLoaded()
		{
			base.OnLoaded();

			// Paired with Unsubscribe and Clear in OnUnloaded.
			Cameras.Subscribe();

			// Clear stale selection, then subscribe to selection changes
			SelectedCameras.Clear();
			// Clearing before attaching keeps that Clear from reaching OnSelectedCamerasChanged.
			// The handler is removed again in OnUnloaded, so repeated loads do not attach it
			// twice.
			SelectedCameras.CollectionChanged += OnSelectedCamerasChanged;

			NoCameraSelected = true;
			// Restores the filter text that OnUnloaded stored in the service.
			FilterText = configurationFilterService.FilterText;
		}

		public override void OnUnloaded()
		{
			base.OnUnloaded();

			Cameras.Unsubscribe();
			Cameras.Clear();

			SelectedCameras.CollectionChanged -= OnSelectedCamerasChanged;
			SelectedCameras.Clear();

			configurationFilterService.FilterText = FilterText;
			// Cancelling the load makes its finally skip resetting IsLoading, so the flag is
			// cleared on the next line instead.
			CancellationTokenHandler.CancelRequest(ref loadCts);
			IsLoading = false;
			CancellationTokenHandler.DisposeCancellationTokenSource(ref applyCts);
		}

		private void OnSelectedCamerasChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			// Null entries and entries without a Camera are ignored. If none remain, no load
			// starts and the page is marked clean, while the tri-state values keep whatever they
			// last held.
			var selected = SelectedCameras.Where(c => c?.Camera != null).ToList();

			if (selected.Count == 0)
			{
				NoCameraSelected = true;
				ClearDirty();
				return;
			}

			NoCameraSelected = false;
			// Any add or remove that leaves a camera reloads the whole selection, not just the
			// changed item.
			LoadSettings();
		}

		#endregion

		#region Load settings

		private void LoadSettings()
		{
			// Each load gets a fresh source, and the token passed on is the only link between this
			// run and loadCts.
			CancellationTokenHandler.RenewCancellationTokenSource(ref loadCts);
			// Not awaited, so the collection event returns at once. Non-fatal errors are handled
			// inside LoadSettingsAsync.
			LoadSettingsAsync(loadCts.Token).CrashOnFaulted();
		}

		private async Task LoadSettingsAsync(CancellationToken ct)
		{
			try
			{
				IsLoading = true;
				ct.ThrowIfCancellationRequested();

				// This filter is stricter than the handler's: a camera also needs an Id, because
				// the service is called with Id.Value.
				var selected = SelectedCameras.Where(c => c?.Camera?.Id != null).ToList();
				if (selected.Count == 0)
					return;

				// Requests run concurrently. If any of them throws, WhenAll throws and the generic
				// catch shows the load failure box, leaving the properties unchanged.
				var tasks = selected.Select(c => imageHealthService.GetCameraSettingsAsync(c.Camera.ServerId, c.Camera.Id.Value, ct)).ToList();
				var settings = await Task.WhenAll(tasks);

				ct.ThrowIfCancellationRequested();

				// Derive tri-state from ACAP results, or fall back to cached values
				var acapResults = settings.Where(s => s != null).ToList();

				// Null results are dropped, so the tri-state covers only cameras that answered.
				// With results true, false and one null for a flag, only true and false count,
				// giving null. The cached values are used only when every result is null.
				if (acapResults.Count > 0)
				{
					BlockRaiseAlarm = ToNullableBool(acapResults, s => s.BlockRaiseAlarmEnabled);
					BlockMobileNotification = ToNullableBool(acapResults, s => s.BlockMobileNotificationEnabled);
					BlurRaiseAlarm = ToNullableBool(acapResults, s => s.BlurRaiseAlarmEnabled);
					BlurMobileNotification = ToNullableBool(acapResults, s => s.BlurMobileNotificationEnabled);
					RedirectRaiseAlarm = ToNullableBool(acapResults, s => s.RedirectRaiseAlarmEnabled);
					RedirectMobileNotification = ToNullableBool(acapResults, s => s.RedirectMobileNotificationEnabled);
					UnderExposureRaiseAlarm = ToNullableBool(acapResults, s => s.UnderExposureRaiseAlarmEnabled);
					UnderExposureMobileNotification = ToNullableBool(acapResults, s => s.UnderExposureMobileNotificationEnabled);
				}
				else
				{
					// Fallback to cached camera values
					BlockRaiseAlarm = ToNullableBool(selected, c => c.ImageHealthBlockRaiseAlarmEnabled);
					BlockMobileNotification = ToNullableBool(selected, c => c.ImageHealthBlockMobileNotificationEnabled);
					BlurRaiseAlarm = ToNullableBool(selected, c => c.ImageHealthBlurRaiseAlarmEnabled);
					BlurMobileNotification = ToNullableBool(selected, c => c.ImageHealthBlurMobileNotificationEnabled);
					RedirectRaiseAlarm = ToNullableBool(selected, c => c.ImageHealthRedirectRaiseAlarmEnabled);
					RedirectMobileNotification = ToNullableBool(selected, c => c.ImageHealthRedirectMobileNotificationEnabled);
					UnderExposureRaiseAlarm = ToNullableBool(selected, c => c.ImageHealthUnderExposureRaiseAlarmEnabled);
					UnderExposureMobileNotification = ToNullableBool(selected, c => c.ImageHealthUnderExposureMobileNotificationEnabled);
				}

				// The setters above compared against the old baseline and may have marked the page
				// dirty. Saving the new values first and then clearing leaves the freshly loaded
				// state clean.
				SaveOriginalState();
				ClearDirty();
			}
			catch (OperationCanceledException)
			{
				// Expected when cancelled
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn(ex);
				viewService.ShowMessageBoxWithTelemetry(
					this,
					Resources.ImageHealth_FailedToLoadSettings,
					Title,
					MessageBoxButton.OK,
					MessageBoxImage.Warning,
					UserInteractionTelemetryResources.FailedToLoadImageHealthSettings);
			}
			finally
			{
				// Only a run whose token is still live clears IsLoading. A cancelled run leaves
				// the flag to OnUnloaded or to the newer load, which has set it true again.
				if (!ct.IsCancellationRequested)
					IsLoading = false;
			}
		}

		#endregion

		#region Apply

		private async Task ApplyAsync()
		{
			// Guards against the command running while CanApply is stale.
			if (IsBusy)
			{
				Log.Debug("Image Health settings are already loading or being applied.");
				return;
			}

			var selected = SelectedCameras.Where(c => c?.Camera?.Id != null).ToList();

			if (selected.Count == 0)
				return;

			CancellationTokenHandler.RenewCancellationTokenSource(ref applyCts);
			var ct = applyCts.Token;
			// Reference snapshot used after the save to detect a load started during the apply.
			var loadCtsAtApply = loadCts;

			try
			{
				IsApplying = true;

				// Resolve all durable device identifiers before applying changes
				var devices = selected
					.Select(c => c.Camera.Device)
					.Where(d => d?.Id != null)
					.Select(d => (d!.ServerId, d.Id!.Value))
					.Distinct()
					.ToList();

				// These cameras still get their settings update below; only the device start is
				// skipped for them.
				foreach (var camera in selected.Where(c => c.Camera.Device?.Id == null))
				{
					Log.Warn("Cannot start Image Health for camera {0}: device ID is unavailable.", camera.Camera.Id);
				}

				var updateTasks = selected.Select(c =>
				{
					// A null tri-state falls back to each camera's own cached flag. With
					// BlurRaiseAlarm null and cameras holding true and false, the first is sent
					// true and the second false, while an explicit false is sent to both.
					var s = new ImageHealthCameraSettingsDto
					{
						BlockRaiseAlarmEnabled = BlockRaiseAlarm ?? c.ImageHealthBlockRaiseAlarmEnabled,
						BlockMobileNotificationEnabled = BlockMobileNotification ?? c.ImageHealthBlockMobileNotificationEnabled,
						BlurRaiseAlarmEnabled = BlurRaiseAlarm ?? c.ImageHealthBlurRaiseAlarmEnabled,
						BlurMobileNotificationEnabled = BlurMobileNotification ?? c.ImageHealthBlurMobileNotificationEnabled,
						RedirectRaiseAlarmEnabled = RedirectRaiseAlarm ?? c.ImageHealthRedirectRaiseAlarmEnabled,
						RedirectMobileNotificationEnabled = RedirectMobileNotification ?? c.ImageHealthRedirectMobileNotificationEnabled,
						UnderExposureRaiseAlarmEnabled = UnderExposureRaiseAlarm ?? c.ImageHealthUnderExposureRaiseAlarmEnabled,
						UnderExposureMobileNotificationEnabled = UnderExposureMobileNotification ?? c.ImageHealthUnderExposureMobileNotificationEnabled
					};

					// The camera and its DTO are kept with the task so the sent values can be
					// copied into the view model once every update succeeds.
					return (Camera: c, Settings: s, Task: imageHealthService.UpdateCameraSettingsAsync(c.Camera.ServerId, c.Camera.Id.Value, s, ct));
				}).ToList();

				// Wait for all camera updates; if any fail, stop here
				await Task.WhenAll(updateTasks.Select(x => x.Task));

				// Start/update ACAP on durable device refs — not camera IDs
				foreach (var (serverId, deviceId) in devices)
				{
					// The start calls are fire-and-forget with no cancellation, so leaving the
					// page does not abort them. A fault is logged and shown in the save warning box.
					_ = imageHealthService.StartAcapAsync(serverId, deviceId, CancellationToken.None).ContinueWith(t => ShowSaveFailed(t.Exception), CancellationToken.None, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
				}

				// Checked after the device starts. If the apply was cancelled meanwhile, the
				// camera view models and the baseline stay untouched.
				ct.ThrowIfCancellationRequested();

				// Update camera view models
				foreach (var (camera, settings, _) in updateTasks)
				{
					// A mixed (null) field was sent as each camera's own value, so cameras keep their
					// individual values and the page stays mixed.
					camera.ImageHealthBlockRaiseAlarmEnabled = settings.BlockRaiseAlarmEnabled;
					camera.ImageHealthBlockMobileNotificationEnabled = settings.BlockMobileNotificationEnabled;
					camera.ImageHealthBlurRaiseAlarmEnabled = settings.BlurRaiseAlarmEnabled;
					camera.ImageHealthBlurMobileNotificationEnabled = settings.BlurMobileNotificationEnabled;
					camera.ImageHealthRedirectRaiseAlarmEnabled = settings.RedirectRaiseAlarmEnabled;
					camera.ImageHealthRedirectMobileNotificationEnabled = settings.RedirectMobileNotificationEnabled;
					camera.ImageHealthUnderExposureRaiseAlarmEnabled = settings.UnderExposureRaiseAlarmEnabled;
					camera.ImageHealthUnderExposureMobileNotificationEnabled = settings.UnderExposureMobileNotificationEnabled;
				}

				// The current tri-state values become the new baseline, so the page is clean right
				// after a successful save, unless a newer load has already set its own baseline.
				if (loadCts == loadCtsAtApply)
				{
					SaveOriginalState();
					ClearDirty();
				}
			}
			catch (OperationCanceledException)
			{
				// Expected when cancelled
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				ShowSaveFailed(ex);
			}
			finally
			{
				// Unlike IsLoading, this flag is always cleared, because no other run takes it
				// over.
				IsApplying = false;
			}
		}

		/// <summary>
		/// Called from ApplyAsync's catch and from the StartAcapAsync continuation. That
		/// continuation runs on the synchronization context current when the start was called, so a
		/// failed start can show this box after an otherwise successful save.
		/// </summary>
		private void ShowSaveFailed(Exception exception)
		{
			Log.Warn(exception);
			viewService.ShowMessageBoxWithTelemetry(
				this,
				Resources.ImageHealth_FailedToSaveSettings,
				Title,
				MessageBoxButton.OK,
				MessageBoxImage.Warning,
				UserInteractionTelemetryResources.FailedToSaveImageHealthSettings);
		}

		private bool CanApply()
		{
			// Requires only a non-null Camera. ApplyAsync additionally drops cameras without an Id
			// and returns quietly if none remain.
			return hasDirtyChanges && !IsBusy && SelectedCameras.Any(c => c?.Camera != null);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Returns the shared value when every item agrees and null otherwise: true, true gives
		/// true, while true, false, true gives null. items[0] throws on an empty list, so both
		/// callers pass a list already checked to be non-empty.
		/// </summary>
		private static bool? ToNullableBool<T>(IReadOnlyList<T> items, Func<T, bool> selector)
		{
			var first = selector(items[0]);
			return items.All(x => selector(x) == first) ? first : null;
		}

		#region Dirty tracking

		/// <summary>
		/// The original fields hold the baseline that IsMatchingOriginalState compares the
		/// tri-state properties against.
		/// </summary>
		private bool hasDirtyChanges;
		private bool? originalBlockRaiseAlarm;
		private bool? originalBlockMobileNotification;
		private bool? originalBlurRaiseAlarm;
		private bool? originalBlurMobileNotification;
		private bool? originalRedirectRaiseAlarm;
		private bool? originalRedirectMobileNotification;
		private bool? originalUnderExposureRaiseAlarm;
		private bool? originalUnderExposureMobileNotification;

		private void MarkDirty()
		{
			hasDirtyChanges = true;
			// Lets the Apply command recheck CanApply, which reads this flag.
			CommandManager.InvalidateRequerySuggested();
		}

		private void ClearDirty()
		{
			hasDirtyChanges = false;
			CommandManager.InvalidateRequerySuggested();
		}

		private void SaveOriginalState()
		{
			originalBlockRaiseAlarm = BlockRaiseAlarm;
			originalBlockMobileNotification = BlockMobileNotification;
			originalBlurRaiseAlarm = BlurRaiseAlarm;
			originalBlurMobileNotification = BlurMobileNotification;
			originalRedirectRaiseAlarm = RedirectRaiseAlarm;
			originalRedirectMobileNotification = RedirectMobileNotification;
			originalUnderExposureRaiseAlarm = UnderExposureRaiseAlarm;
			originalUnderExposureMobileNotification = UnderExposureMobileNotification;
		}

		private void UpdateDirtyState()
		{
			// Comparing against the baseline means a value changed and changed back leaves the
			// page clean, for example true to false and back to true.
			if (IsMatchingOriginalState())
				ClearDirty();
			else
				MarkDirty();
		}

		private bool IsMatchingOriginalState()
		{
			// Equals on two null bool? values returns true, so a flag that stays mixed counts as
			// unchanged.
			return Equals(BlockRaiseAlarm, originalBlockRaiseAlarm) &&
				   Equals(BlockMobileNotification, originalBlockMobileNotification) &&
				   Equals(BlurRaiseAlarm, originalBlurRaiseAlarm) &&
				   Equals(BlurMobileNotification, originalBlurMobileNotification) &&
				   Equals(RedirectRaiseAlarm, originalRedirectRaiseAlarm) &&
				   Equals(RedirectMobileNotification, originalRedirectMobileNotification) &&
				   Equals(UnderExposureRaiseAlarm, originalUnderExposureRaiseAlarm) &&
				   Equals(UnderExposureMobileNotification, originalUnderExposureMobileNotification);
		}

		#endregion

		#endregion
	}
}
