/*
 * Drives the camera configuration page: it binds a camera collection, tracks the user's selection,
 * and runs the edit and remove workflows through progress dialogs, message boxes and the camera
 * configuration service. OnLoaded subscribes the collection, hooks selection changes and restores
 * the filter text from the shared filter service; OnUnloaded reverses these steps and writes the
 * filter back. Editing first fetches device usernames, then opens CameraDialog and submits only
 * confirmed, changed cameras, offering a resubmit path for invalid results. Removal skips cameras
 * whose maintenance status is not Undefined, and adds a warning when any removed virtual camera is
 * linked to a body-worn user.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Telemetry;
using Telvonex.UI.UIDispatcher;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.Buttons;
using Client.Configuration.Tab;
using Client.Configuration.Tab.ConfigurationItems;
using Client.Properties;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;
using WindowsClientApi.VideoSourceHandling.Bodyworn;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.CameraInstallation;

namespace Client.Configuration.Cameras.CameraConfiguration;

internal class CameraConfigurationViewModel : DeviceConfigurationItemBase
{
	private readonly IConfigureCamerasService configureCamerasService;

	private readonly IViewService viewService;

	private readonly IDispatcherService dispatcherService;

	private readonly IProgressService progressService;

	private readonly WindowsClientApi.DeviceHandling.Devices.IDeviceFacade deviceFacade;

	private readonly IBodyWornUserCameraFacade bodyWornUserCameraFacade;

	private readonly IConfigurationFilterService configurationFilterService;

	/// <summary>
	/// Stores the services and wires the commands. Remove is gated by CanRemoveCameras, while Edit
	/// is given no CanExecute predicate.
	/// </summary>
	public CameraConfigurationViewModel(
		ICameraConcurrentObservableCollection cameraConcurrentObservableCollection,
		IConfigureCamerasService configureCamerasService,
		IViewService viewService,
		IDispatcherService dispatcherService,
		IProgressService progressService,
		WindowsClientApi.DeviceHandling.Devices.IDeviceFacade deviceFacade,
		IBodyWornUserCameraFacade bodyWornUserCameraFacade,
		IConfigurationFilterService configurationFilterService) : base(viewService)
	{
		this.configureCamerasService = configureCamerasService;
		this.viewService = viewService;
		this.dispatcherService = dispatcherService;
		this.progressService = progressService;
		this.deviceFacade = deviceFacade;
		this.bodyWornUserCameraFacade = bodyWornUserCameraFacade;
		this.configurationFilterService = configurationFilterService;
		Cameras = cameraConcurrentObservableCollection;
		Cameras.CheckPermissions = HasAccess;
		SelectedCameras = new System.Collections.ObjectModel.ObservableCollection<object>();
		RemoveCamerasCommand = new RelayCommandAsync(RemoveCamerasAsync, CanRemoveCameras);
		EditCamerasCommand = new RelayCommandAsync(EditCamerasAsync);
	}

	public override string HelpTopic => "cameras";

	public override string AutomationId => "cameras_config_item";

	public override string TelemetryName => UserInteractionTelemetryResources.Cameras;

	public override string Title => Client.Properties.Resources.Cameras;

	public override string ToolTip => Client.Properties.Resources.Configuration_Cameras_Infotext;

	public override ConfigureItemId NavigationId => ConfigureItemId.Cameras;

	public ICameraConcurrentObservableCollection? Cameras
	{
		get
		{
			return Get<ICameraConcurrentObservableCollection>("Cameras");
		}
		set
		{
			Set(value, "Cameras");
		}
	}

	public System.Collections.ObjectModel.ObservableCollection<object>? SelectedCameras
	{
		get
		{
			return Get<System.Collections.ObjectModel.ObservableCollection<object>>("SelectedCameras");
		}
		set
		{
			Set(value, "SelectedCameras");
		}
	}

	public ICommand? RemoveCamerasCommand
	{
		get
		{
			return Get<ICommand>("RemoveCamerasCommand");
		}
		set
		{
			Set(value, "RemoveCamerasCommand");
		}
	}

	public ICommand? EditCamerasCommand
	{
		get
		{
			return Get<ICommand>("EditCamerasCommand");
		}
		set
		{
			Set(value, "EditCamerasCommand");
		}
	}

	/// <summary>
	/// Setting the filter also copies it into the shared filter service, which is how it survives
	/// OnUnloaded and is restored by OnLoaded.
	/// </summary>
	public string? FilterText
	{
		get
		{
			return Get<string>("FilterText");
		}
		set
		{
			Set(value, "FilterText");
			configurationFilterService.FilterText = value;
		}
	}

	/// <summary>
	/// Camera management permission alone decides access to this page; the same check is handed to
	/// the camera collection in the constructor.
	/// </summary>
	public override bool HasAccess(WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto permissions)
	{
		return permissions.CanManageCameras;
	}

	public override void OnLoaded()
	{
		base.OnLoaded();
		Cameras.Subscribe();
		SelectedCameras.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(UpdateButtons);
		FilterText = configurationFilterService.FilterText;
	}

	/// <summary>
	/// The selection handler is removed before SelectedCameras is cleared, so clearing does not
	/// call UpdateButtons. The filter text is pushed back to the service for the next OnLoaded.
	/// </summary>
	public override void OnUnloaded()
	{
		base.OnUnloaded();
		SelectedCameras.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(UpdateButtons);
		Cameras.Unsubscribe();
		Cameras.Clear();
		configurationFilterService.FilterText = FilterText;
		SelectedCameras.Clear();
	}

	private async Task EditCamerasAsync()
	{
		Log.Info("ControlEvent - Editing camera");
		// The typed range variable casts each selected item, so every item must be a
		// CameraViewModel or an InvalidCastException is thrown.
		List<CameraModel> selectedCameras = (from CameraViewModel c in SelectedCameras
			select c.Camera).ToList();
		IList<CameraConfigDto> cameras = DtoDOConverter.ConvertToCameraDtoList(selectedCameras);
		// If even one selected camera has maintenance status Queued, the whole edit is refused
		// with a warning and nothing is fetched or shown. For example, three selected cameras with
		// one queued means no dialog opens.
		if (selectedCameras.Any((CameraModel camera) => camera.Device.MaintenanceStatus == MaintenanceStatus.Queued))
		{
			dispatcherService.DispatchOnUIThread(delegate
			{
				viewService.ShowMessageBoxWithTelemetry(System.Windows.Application.Current.MainWindow, Client.Properties.Resources.Camera_EditMainenanceWarning, Title, MessageBoxButton.OK, MessageBoxImage.Asterisk, UserInteractionTelemetryResources.EditMaintenanceStatus);
			});
			return;
		}
		await progressService.ShowProgressWithTelemetryAsync(this, async delegate(IProgressViewModel model, CancellationToken ct)
		{
			model.Title = Client.Properties.Resources.Cameras;
			model.Message = Client.Properties.Resources.Camera_Edit;
			model.AddErrorMessage<Exception>(Client.Properties.Resources.Camera_Failed_Edit);
			// Only cameras with a device id are looked up; each IdDto pairs the camera's server id
			// with that device id.
			List<IdDto> select = selectedCameras.Where((CameraModel x) => x.Device.Id.HasValue).Select((CameraModel x) => new IdDto((Guid)x.ServerId, x.Device.Id.Value)).ToList();
			IReadOnlyList<DeviceUsernameDto> devicesWithUsernames = await deviceFacade.GetDeviceUsernamesAsync(select, ct);
			foreach (CameraConfigDto camera in cameras)
			{
				// Returned usernames are matched to each DTO by both server id and device id. A
				// camera without a match, including one skipped for lacking a device id, is logged
				// and gets an empty username.
				DeviceUsernameDto deviceUsernameDto = devicesWithUsernames?.FirstOrDefault((DeviceUsernameDto x) => ((Dto)x.DeviceId).ServerId == ((Dto)camera).ServerId && x.DeviceId.Id == camera.DeviceId);
				if (deviceUsernameDto == null)
				{
					Log.Warn(FormattableStringFactory.Create("Could not find device username for device {0}", new object[1] { camera.DeviceId }));
				}
				camera.DeviceCredentialsDto.Username = deviceUsernameDto?.Username ?? string.Empty;
			}
		}, UserInteractionTelemetryResources.EditCamera);
		IReadOnlyList<VideoView> videoViews = GetVideoViews();
		CameraDialogViewModel viewModel = new CameraDialogViewModel(cameras, videoViews);
		// Changes are submitted only if the dialog returns true and the view model reports pending
		// changes; Cancel or an unchanged OK ends the edit here.
		if (viewService.ShowDialog<CameraDialog>(this, viewModel) != true || !viewModel.HasPendingChanges)
		{
			return;
		}
		IList<CameraResultDto> list = await configureCamerasService.EditAsync(this, viewModel.Cameras.ToList());
		// Invalid entries in the edit results go to InvalidResultsDialog, with a callback that
		// resubmits DTOs through the same EditAsync path.
		InvalidResultsDialog.ShowInvalid(System.Windows.Application.Current.MainWindow, list, delegate(Window owner, IList<CameraConfigDto> dtos)
		{
			return configureCamerasService.EditAsync(this, dtos);
		});
	}

	private async Task RemoveCamerasAsync()
	{
		Log.Info("ControlEvent - Remove camera");
		// Only cameras with maintenance status Undefined are kept. For example, if four cameras
		// are selected and one is Queued, three are removed and the queued one is skipped without
		// notice.
		List<CameraModel> camerasToRemove = (from CameraViewModel c in SelectedCameras
			select c.Camera into c
			where c.Device.MaintenanceStatus == MaintenanceStatus.Undefined
			select c).ToList();
		IReadOnlyList<CameraIdDto> virtualCameras = (from c in camerasToRemove
			where c.IsVirtualCamera
			select c).Select(DtoDOConverter.ConvertToCameraIdDto).Evaluate();
		bool isBodyWornCamera = false;
		// The body-worn lookup runs only when at least one virtual camera is being removed. If it
		// throws a non-fatal exception, a warning is logged and isBodyWornCamera stays false, so
		// the confirmation simply omits the body-worn paragraph.
		try
		{
			isBodyWornCamera = await progressService.ShowProgressWithTelemetryAsync(this, async (IProgressViewModel model, CancellationToken ct) => virtualCameras.Count > 0 && await AnyBodyWornCamerasAsync(virtualCameras), UserInteractionTelemetryResources.RemoveSelectedCamera);
		}
		catch (Exception ex) when (ex.IsNotFatal())
		{
			Log.Warn(Txt.I($"{ex.Message}. {ex.InnerException?.Message}", FormattableStringFactory.Create("Could not check for body worn user connection to camera")));
		}
		// The message is laid out as the delete confirmation and a blank line, then the body-worn
		// warning plus a blank line when it applies, then the proceed question.
		string messageText = Client.Properties.Resources.ListCamerasDialog_Delete_Confirm + Environment.NewLine + Environment.NewLine + (isBodyWornCamera ? (Client.Properties.Resources.ListCamerasDialog_DeleteBodyWornCamera_Confirm + Environment.NewLine + Environment.NewLine) : string.Empty) + Client.Properties.Resources.DoProceedRemove;
		MessageBoxResult result = MessageBoxResult.Yes;
		dispatcherService.DispatchOnUIThread(delegate
		{
			result = viewService.ShowMessageBoxWithTelemetry(this, messageText, Client.Properties.Resources.RemoveCameras, MessageBoxButton.YesNo, MessageBoxImage.Exclamation, MessageBoxResult.No, UserInteractionTelemetryResources.RemoveCamera);
		});
		if (result == MessageBoxResult.Yes)
		{
			// The delete is not awaited: the method returns once the request starts, and a faulted
			// task goes to CrashOnFaulted rather than to this method's caller.
			configureCamerasService.DeleteAsync(this, DtoDOConverter.ConvertToCameraDtoList(camerasToRemove)).CrashOnFaulted();
		}
	}

	/// <summary>
	/// True when at least one selected camera has maintenance status Undefined, the same filter
	/// RemoveCamerasAsync applies. A selection made only of cameras in maintenance therefore
	/// disables removal.
	/// </summary>
	private bool CanRemoveCameras()
	{
		return SelectedCameras.Cast<CameraViewModel>().Select((CameraViewModel c) => c.Camera).ToList().Any((CameraModel c) => c.Device.MaintenanceStatus == MaintenanceStatus.Undefined);
	}

	/// <summary>
	/// Collects every video view of every selected camera's device into one flat list for
	/// CameraDialogViewModel.
	/// </summary>
	private IReadOnlyList<VideoView> GetVideoViews()
	{
		List<VideoView> videoViews = new List<VideoView>();
		foreach (CameraViewModel item in (IEnumerable)SelectedCameras)
		{
			videoViews.AddRange(item.Camera.Device.VideoViews);
		}
		return videoViews;
	}

	/// <summary>
	/// True when the facade reports any of the given cameras as connected to a body-worn user.
	/// </summary>
	private async Task<bool> AnyBodyWornCamerasAsync(IReadOnlyList<CameraIdDto> cameras)
	{
		return (await bodyWornUserCameraFacade.CamerasConnectedToBodyWornUserAsync(cameras)).Any();
	}

	/// <summary>
	/// Raises CommandManager.RequerySuggested so that bound commands re-check CanExecute, letting
	/// the remove command follow the current selection.
	/// </summary>
	private void UpdateButtons(object sender, NotifyCollectionChangedEventArgs e)
	{
		CommandManager.InvalidateRequerySuggested();
	}
}
