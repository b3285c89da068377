/*
 * Builds and maintains the context-menu items for a live camera view, among them a mechanical PTZ
 * toggle, optical or digital PTZ preset submenus, an absolute PTZ move item and a focus item.
 * SetOwner binds the service to a LiveCameraViewModule, takes its camera and frame, subscribes to
 * the camera's Updated event and builds the list, and each later camera update rebuilds it from
 * scratch. A rebuild clears and refills the shared menuItems list under a lock. It then starts
 * ONVIF queries for the PTZ node and focus modes without awaiting them, and these append their
 * items later through AddMenuItem under the same lock. Changes are announced through
 * MenuItemsUpdated, and consumers read a snapshot through GetMenuItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Telvonex.MediaEngine.Streaming;
using Telvonex.MediaEngine.Streaming.Data;
using Telvonex.UI.Mvvm;
using Client.Common.Cache.Permission;
using Client.Common.Cameras.Data;
using Client.Common.Telemetering;
using Client.Common.UI;
using Client.Common.UI.Controls.Streaming.Live.MechanicalPtz;
using Client.Configuration.Cameras.PtzSettings;
using Client.Configuration.Cameras.ViewSettings;
using Client.Properties;
using Client.Views.Cameras.Modules.Live.Private.Onvif;
using Client.Views.Data;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.VideoSourceHandling.Onvif;
using CA.Core.Text;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Views.Cameras.Modules.Live.Private
{
    /// <summary>
    /// Holds one camera's menu state for one owner at a time, while the two dialog windows below
    /// are static and shared by every instance.
    /// </summary>
    public class LiveModuleMenuItemService : ILiveModuleMenuItemService
    {
        private readonly IPtzService ptzService;
        private readonly IOnvifPtzService onvifPtzService;
        private readonly IPtzSettingsService ptzSettingsService;
        private readonly IViewService viewService;
        /// <summary>
        /// Top-level menu list, also used as the lock object for every read and write, because
        /// async continuations append to it outside the rebuild.
        /// </summary>
        private readonly IList<MenuItemViewModel> menuItems;

        private readonly Func<CameraModel, FocusToolWindowViewModel> focusToolProvider;
        private readonly Func<MoveOptions20Dto, CameraModel, OnvifFocusControlViewModel> onvifFocusControlProvider;
        private readonly IUserPermissionsCacheService permissionsCacheService;
        /// <summary>
        /// The Func&lt;string, bool&gt; given to the dialog tells it whether a preset name is
        /// already taken.
        /// </summary>
        private readonly Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel> addPtzPresetDialogViewModelProvider;
        private readonly Func<NodeDto, CameraModel, AbsolutePtzMoveViewModel> absolutePtzMoveViewModelProvider;
        /// <summary>
        /// Static, so at most one absolute-move dialog exists across all cameras and services; null
        /// while none is open.
        /// </summary>
        private static AbsolutePtzMoveDialog staticInstance;
        /// <summary>
        /// Static for the same reason: one ONVIF focus window at a time, null while none is open.
        /// </summary>
        private static OnvifFocusControlWindow focusControlStaticInstance;

        /// <summary>
        /// Set by SetOwner. After UnsetOwner, camera and cameraViewFrame stay set while
        /// liveCameraViewModule becomes null, so the null-conditional predicates below then
        /// evaluate to false.
        /// </summary>
        private CameraModel camera;
        private CameraViewFrame cameraViewFrame;
        private LiveCameraViewModule liveCameraViewModule;

        /// <summary>
        /// Raised after each rebuild and after each late async addition; the rebuild and focus
        /// paths pass null as the EventArgs, the absolute-move paths pass EventArgs.Empty.
        /// </summary>
        public event EventHandler<EventArgs> MenuItemsUpdated;

        public LiveModuleMenuItemService(
            IViewModelBase owner,
            IPtzService ptzService,
            IOnvifPtzService onvifPtzService,
            IPtzSettingsService ptzSettingsService,
            IViewService viewService,
            Func<CameraModel, FocusToolWindowViewModel> focusToolProvider,
            Func<MoveOptions20Dto, CameraModel, OnvifFocusControlViewModel> onvifFocusControlProvider,
            Func<IViewService, CameraModel, Func<string, bool>, IAddPtzPresetDialogViewModel> addPtzPresetDialogViewModelProvider,
            IUserPermissionsCacheService permissionsCacheService,
            Func<NodeDto, CameraModel, AbsolutePtzMoveViewModel> absolutePtzMoveViewModelProvider)
        {
            this.ptzService = ptzService;
            this.onvifPtzService = onvifPtzService;
            this.ptzSettingsService = ptzSettingsService;
            this.viewService = viewService;
            this.focusToolProvider = focusToolProvider;
            this.onvifFocusControlProvider = onvifFocusControlProvider;
            this.addPtzPresetDialogViewModelProvider = addPtzPresetDialogViewModelProvider;
            this.permissionsCacheService = permissionsCacheService;
            this.absolutePtzMoveViewModelProvider = absolutePtzMoveViewModelProvider;

            menuItems = new List<MenuItemViewModel>();
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while a rebuild or
        /// async addition changes the live list.
        /// </summary>
        public IList<MenuItemViewModel> GetMenuItems()
        {
            lock (menuItems)
            {
                return menuItems.ToList();
            }
        }

        /// <summary>
        /// Precondition: viewModel and its CameraViewFrame.Camera are non-null. The first build is
        /// started rather than awaited, so items can arrive after this returns.
        /// </summary>
        public void SetOwner(LiveCameraViewModule viewModel)
        {
            liveCameraViewModule = viewModel;
            camera = viewModel.CameraViewFrame.Camera;
            cameraViewFrame = viewModel.CameraViewFrame;
            camera.Updated += OnCameraUpdated;
            CreateMenuItemsAsync().CrashOnFaulted();
        }

        /// <summary>
        /// Must follow SetOwner, because camera is dereferenced to detach the handler. Built items
        /// are kept, and their predicates that read liveCameraViewModule then report disabled.
        /// </summary>
        public void UnsetOwner()
        {
            camera.Updated -= OnCameraUpdated;
            liveCameraViewModule = null;
        }

        private void OnCameraUpdated(object sender, EventArgs e)
        {
            CreateMenuItemsAsync().CrashOnFaulted();
        }

        /// <summary>
        /// The ONVIF preset-support query is awaited before taking the lock, since C# forbids await
        /// inside a lock block. It defaults to true, so cameras that are not ONVIF, lack PTZ or
        /// lack access skip the query.
        /// </summary>
        private async Task CreateMenuItemsAsync()
        {
            var changedDevicePresetsSupport = true;
            if (camera.Capabilities.HasPtz && camera.UserPrivileges.HasPtzAccess && camera.Device.ApiMode == ApiModeDto.Onvif)
            {
                changedDevicePresetsSupport = await GetIfDeviceSupportsPresetsAsync();
            }

            lock (menuItems)
            {
                // Each rebuild starts from an empty list.
                menuItems.Clear();

                // Mechanical PTZ toggle: flips the frame's flag, shows the flag's current value as
                // its check state, and is hidden whenever IsMechanicalPtz is false.
                menuItems.Add(new MenuItemViewModel(Resources.Views_UseMechanicalPtz, UserInteractionTelemetryResources.UseMechanicalPtz, _ =>
                {
                    cameraViewFrame.IsMechanicalPtzUsed = !cameraViewFrame.IsMechanicalPtzUsed;
                }, _ => IsMechanicalPtz())
                {
                    IsCheckedFunc = () => cameraViewFrame.IsMechanicalPtzUsed,
                    IsHiddenOnDisabled = true
                });

                // Case choice: PTZ with access on ONVIF gets presets only if the device reports
                // support, plus an absolute-move lookup; PTZ with access on another API always
                // gets presets; PTZ without access gets nothing here; no PTZ gets digital presets.
                if (camera.Capabilities.HasPtz && camera.UserPrivileges.HasPtzAccess)
                {
                    if (camera.Device.ApiMode == ApiModeDto.Onvif)
                    {
                        if (changedDevicePresetsSupport)
                        {
                            menuItems.Add(AddPresetsMenuItems());
                        }
                        else
                        {
                            // Without preset support, only the predicate-only item that
                            // AddPresetsMenuItems would have put first is added, and no Presets
                            // submenu.
                            menuItems.Add(new MenuItemViewModel(_ => IsMechanicalPtz())
                            {
                                IsHiddenOnDisabled = true
                            });
                        }

                        // Started without awaiting; the absolute-move item is appended later, once
                        // the node query returns.
                        GetNodeAndAddAbsoluteMoveMenuItemAsync().CrashOnFaulted();
                    }
                    else
                    {
                        menuItems.Add(AddPresetsMenuItems());
                    }
                }
                else if (!camera.Capabilities.HasPtz)
                {
                    menuItems.Add(AddDigitalPresetsMenuItems());
                }

                // For cameras that are not ONVIF this runs synchronously inside the lock and
                // re-enters it through AddMenuItem, which Monitor allows on the same thread; for
                // ONVIF cameras the item arrives after the focus-mode query.
                GetAndAddFocusControlCommandMenuItemAsync().CrashOnFaulted();
            }

            // Raised outside the lock; the late async additions raise their own notifications.
            MenuItemsUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// ONVIF cameras get the item only when the device returns at least one of absolute,
        /// continuous or relative focus options, and the item is then always enabled. Other cameras
        /// always get it, hidden unless the stream runs, the module is enabled and the camera
        /// reports focus.
        /// </summary>
        private async Task GetAndAddFocusControlCommandMenuItemAsync()
        {

            if (camera.Device.ApiMode == ApiModeDto.Onvif)
            {
                var focusOptions = await onvifPtzService.TryGetFocusModesAsync(camera, CancellationToken.None);

                if (focusOptions == null
                    || (focusOptions.AbsoluteFocusOptions == null
                       && focusOptions.ContinuousFocusOptions == null
                        && focusOptions.RelativeFocusOptions == null))
                {
                    Log.Info($"No FocusOptions for camera {camera}, cancelling action.");
                    return;
                }
                var menuItemViewModel = new MenuItemViewModel(
                    Resources.Views_SetFocus,
                    Resources.Views_SetFocus,
                    _ => OpenSetFocusDialog(focusOptions),
                    _ => true);
                // onlyIfMissingHeader stops a second SetFocus item when the queries of two
                // rebuilds both finish after the same clear.
                AddMenuItem(menuItemViewModel, true);
            }
            else
            {
                AddMenuItem(new MenuItemViewModel(Resources.Views_SetFocus, UserInteractionTelemetryResources.SetFocus, _ => viewService.Show<FocusToolWindow>(liveCameraViewModule, focusToolProvider(camera)), _ => IsRunning() && liveCameraViewModule?.IsEnabled == true && camera.Capabilities.HasFocus)
                {
                    IsHiddenOnDisabled = true
                }, false);
            }
            MenuItemsUpdated?.Invoke(this, null);
        }

        /// <summary>
        /// Reuses the single static window: if one is open it swaps in a view model for this camera
        /// and activates it; otherwise it creates one owned by the main window and tracks its
        /// closing.
        /// </summary>
        private void OpenSetFocusDialog(MoveOptions20Dto focusOptions)
        {
            var viewModel = onvifFocusControlProvider(focusOptions, camera);
            if (focusControlStaticInstance != null)
            {
                focusControlStaticInstance.DataContext = viewModel;
                focusControlStaticInstance.Activate();
                return;
            }

            focusControlStaticInstance = new OnvifFocusControlWindow
            {
                DataContext = viewModel,
                Owner = System.Windows.Application.Current.MainWindow
            };
            focusControlStaticInstance.Closed += OnFocusControlDialogClosed;
            focusControlStaticInstance.Show();
        }

        /// <summary>
        /// Detaches the handler and clears the static reference, so the next click creates a fresh
        /// window.
        /// </summary>
        private void OnFocusControlDialogClosed(object sender, EventArgs e)
        {
            if (focusControlStaticInstance == null)
            {
                return;
            }

            focusControlStaticInstance.Closed -= OnFocusControlDialogClosed;
            focusControlStaticInstance = null;
        }

        /// <summary>
        /// Appends a predicate-only item straight to menuItems (the caller holds the lock), then
        /// returns the Presets submenu for the caller to add right after it. The submenu holds
        /// numbered go-to items, a predicate-only item enabled when any preset exists, an Add item
        /// for users who can manage cameras, and Refresh.
        /// </summary>
        private MenuItemViewModel AddPresetsMenuItems()
        {
            menuItems.Add(new MenuItemViewModel(_ => IsMechanicalPtz())
            {
                IsHiddenOnDisabled = true
            });

            var presetMenuItem = new MenuItemViewModel(Resources.Views_Presets)
            {
                IsHiddenOnDisabled = true
            };

            var presetCount = 0;
            foreach (var preset in camera.PtzPresets)
            {
                // Presets lacking a name or token are skipped and not numbered, e.g. [A, unnamed,
                // B] yields "1. A" and "2. B".
                if (preset?.Name == null || preset.Token == null)
                {
                    continue;
                }

                presetCount += 1;

                presetMenuItem.Items.Add(new MenuItemViewModel($"{presetCount}. {FormatPresetName(preset.Name.EncodeFromUnicodeToUtf8())}", UserInteractionTelemetryResources.PresetsGoToPreset,
                    _ => ptzService.TryGotoPresetAsync(camera, preset.Name, preset.Token).CrashOnFaulted(),
                    _ => IsMechanicalPtz()));
            }

            presetMenuItem.Items.Add(new MenuItemViewModel(_ => camera.PtzPresets.Any())
            {
                IsHiddenOnDisabled = true
            });

            if (permissionsCacheService.TotalPermissions.CanManageCameras)
            {
                presetMenuItem.Items.Add(new MenuItemViewModel(Resources.LiveModuleMenuItemService_Add_Preset, UserInteractionTelemetryResources.PresetsAddPreset, _ => AddPtzPreset(liveCameraViewModule), _ => liveCameraViewModule?.StreamController != null));
            }

            // Refresh starts the preset list request without awaiting it.
            presetMenuItem.Items.Add(new MenuItemViewModel(Resources.LiveView_Tools_RefreshPtzPresets, UserInteractionTelemetryResources.PresetsRefreshPreset,
                _ => ptzService.ListPresetsAsync(camera).CrashOnFaulted(),
                _ => IsMechanicalPtz(),
                Resources.RefreshThePresetList));

            return presetMenuItem;
        }

        /// <summary>
        /// Digital counterpart for cameras without PTZ: the leading predicate-only item and the
        /// go-to items need a live stream controller, go-to restores pan, tilt and zoom through
        /// SetDigitalPtzState, and presets are sorted by encoded name.
        /// </summary>
        private MenuItemViewModel AddDigitalPresetsMenuItems()
        {
            menuItems.Add(new MenuItemViewModel(_ => liveCameraViewModule?.StreamController != null)
            {
                IsHiddenOnDisabled = true
            });

            var presetMenuItem = new MenuItemViewModel(Resources.Views_Presets)
            {
                IsHiddenOnDisabled = true
            };

            var digitalPresets = camera.DigitalPtzPresets.ToList().OrderBy(p => p.Name.EncodeFromUnicodeToUtf8());

            foreach (var preset in digitalPresets)
            {
                presetMenuItem.Items.Add(new MenuItemViewModel(FormatPresetName(preset.Name.EncodeFromUnicodeToUtf8()), UserInteractionTelemetryResources.DigitalPresetsGoTo,
                    _ => liveCameraViewModule?.SetDigitalPtzState(preset.Pan, preset.Tilt, preset.Zoom),
                    _ => liveCameraViewModule?.StreamController != null));
            }

            // Enabled only when presets exist and the user can manage cameras.
            presetMenuItem.Items.Add(new MenuItemViewModel(_ => camera.DigitalPtzPresets.Any() && permissionsCacheService.TotalPermissions.CanManageCameras)
            {
                IsHiddenOnDisabled = true
            });

            if (permissionsCacheService.TotalPermissions.CanManageCameras)
            {
                presetMenuItem.Items.Add(new MenuItemViewModel(Resources.LiveModuleMenuItemService_Add_Preset, UserInteractionTelemetryResources.DigitalPresetsAdd,
                    _ => AddDigitalPtzPresetAsync(liveCameraViewModule).CrashOnFaulted(),
                    _ => liveCameraViewModule?.StreamController != null));
            }

            return presetMenuItem;
        }

        /// <summary>
        /// Adds the absolute-move item only for a node with a non-empty absolute pan-tilt space;
        /// the notification is raised here rather than inside AddAbsoluteMoveMenuItem.
        /// </summary>
        private async Task GetNodeAndAddAbsoluteMoveMenuItemAsync()
        {
            var ptzNode = await onvifPtzService.TryGetPtzNodeAsync(camera, CancellationToken.None);
            if (ptzNode != null && IsNodeValid(ptzNode))
            {
                AddAbsoluteMoveMenuItem(ptzNode, false);
                MenuItemsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        private async Task<bool> GetIfDeviceSupportsPresetsAsync()
        {
            return await onvifPtzService.TryGetIfSupportsPtzPresetsAsync(camera, CancellationToken.None);
        }

        /// <summary>
        /// A null node or a missing space counts as invalid; any non-fatal exception while reading
        /// the node is logged and also counts as invalid.
        /// </summary>
        private bool IsNodeValid(NodeDto ptzNode)
        {
            try
            {
                return ptzNode?.AbsolutePanTiltPositionSpace?.Length > 0;
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Warn("Failed to validate PTZ node for camera {0}: {1}", camera, ex);
                return false;
            }
        }

        /// <summary>
        /// onlyIfMissingHeader keeps a single absolute-move item even if several node queries
        /// complete after the same rebuild.
        /// </summary>
        private void AddAbsoluteMoveMenuItem(NodeDto ptzNode, bool raiseMenuItemsUpdated = true)
        {
            var menuItemViewModel = new MenuItemViewModel(
                Resources.AbsolutePtzMove,
                "Absolute PTZ Move",
                _ => SendAbsolutePTZMoveCommand(ptzNode),
                _ => true);
            AddMenuItem(menuItemViewModel, onlyIfMissingHeader: true);

            if (raiseMenuItemsUpdated)
            {
                MenuItemsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Locks because async continuations call it; with onlyIfMissingHeader, the item is dropped
        /// when an existing top-level item has an equal header under invariant-culture comparison.
        /// </summary>
        private void AddMenuItem(MenuItemViewModel menuItem, bool onlyIfMissingHeader = false)
        {
            lock (menuItems)
            {
                if (onlyIfMissingHeader)
                {
                    if (menuItems.Any(m => m.Header.Equals(menuItem.Header, StringComparison.InvariantCulture)))
                    {
                        return;
                    }
                }

                menuItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Same single-window reuse as OpenSetFocusDialog, with a view model built from the node
        /// and the camera.
        /// </summary>
        private void SendAbsolutePTZMoveCommand(NodeDto ptzNode)
        {
            var viewModel = absolutePtzMoveViewModelProvider(ptzNode, camera);
            if (staticInstance != null)
            {
                staticInstance.DataContext = viewModel;
                staticInstance.Activate();
                return;
            }

            staticInstance = new AbsolutePtzMoveDialog
            {
                DataContext = viewModel,
                Owner = System.Windows.Application.Current.MainWindow
            };
            staticInstance.Closed += OnAbsolutePtzMoveDialogClosed;
            staticInstance.Show();
        }

        private void OnAbsolutePtzMoveDialogClosed(object sender, EventArgs e)
        {
            if (staticInstance == null)
            {
                return;
            }

            staticInstance.Closed -= OnAbsolutePtzMoveDialogClosed;
            staticInstance = null;
        }

        /// <summary>
        /// The name check accepts a match on either the raw or the EncodeFromUnicodeToUtf8 form of
        /// a stored name, the form the menu displays. On dialog OK the add request is started but
        /// not awaited.
        /// </summary>
        private void AddPtzPreset(IViewModelBase parent)
        {
            var dialog = addPtzPresetDialogViewModelProvider(viewService, camera, (presetName) => camera.PtzPresets.Any(p => p?.Name == presetName)
                || camera.PtzPresets.Any(p => p?.Name?.EncodeFromUnicodeToUtf8() == presetName));

            var result = viewService.ShowDialog<AddPtzPresetDialogView>(parent, dialog);
            if (result == true)
            {
                ptzSettingsService.AddPresetAsync(camera, dialog.PresetName, parent);
            }
        }

        /// <summary>
        /// Steps run in order: ask for a name, read the current view position, delete any preset
        /// with that name, add the new one, reload the list and rebuild the menu.
        /// </summary>
        private async Task AddDigitalPtzPresetAsync(IViewModelBase parent)
        {
            var dialog = addPtzPresetDialogViewModelProvider(viewService, camera, (presetName) => camera.DigitalPtzPresets.Any(p => p?.Name == presetName)
                || camera.DigitalPtzPresets.Any(p => p?.Name?.EncodeFromUnicodeToUtf8() == presetName));
            var result = viewService.ShowDialog<AddPtzPresetDialogView>(parent, dialog);
            if (result == true)
            {
                // With no stream controller or PTZ state no preset is saved, though the list
                // reload and rebuild still happen.
                var digitalPtzState = liveCameraViewModule?.StreamController?.PtzState;
                if (digitalPtzState != null)
                {
                    // Dewarp values take precedence; when the stream has no dewarp state, the
                    // digital center offset X and Y and the zoom level are used.
                    var pan = digitalPtzState?.DewarpPtzState?.Pan ?? digitalPtzState.DigitalPtzState.CenterOffset.X;
                    var tilt = digitalPtzState?.DewarpPtzState?.Tilt ?? digitalPtzState.DigitalPtzState.CenterOffset.Y;
                    var zoom = digitalPtzState?.DewarpPtzState?.Zoom ?? digitalPtzState.DigitalPtzState.ZoomLevel;

                    // Overwriting works as delete-then-add, matching the stored name in raw or
                    // encoded form.
                    if (dialog.PresetExists)
                    {
                        var presetId = camera.DigitalPtzPresets.First(p => p?.Name == dialog.PresetName
                            || p?.Name?.EncodeFromUnicodeToUtf8() == dialog.PresetName).Id;
                        await ptzSettingsService.RemoveDigitalPresetsAsync(camera, new List<int> { presetId });
                    }
                    await ptzSettingsService.AddDigitalPresetAsync(camera, dialog.PresetName, pan, tilt, zoom, parent);
                }

                //update presets
                var digitalPresets = (await ptzSettingsService.ListDigitalPresetsAsync(camera, CancellationToken.None)).ToList();
                // An empty result leaves the current presets in place rather than clearing them.
                if (digitalPresets.Any())
                {
                    camera.DigitalPtzPresets = digitalPresets.Select(p => new DigitalPreset(p.Id, p.Name, p.Pan, p.Tilt, p.Zoom)).ToList();
                }

                // Rebuilds so the new preset shows up in the submenu.
                CreateMenuItemsAsync().CrashOnFaulted();
            }
        }

        /// <summary>
        /// True only for an enabled module on a PTZ camera the user may control, with the stream
        /// graph running.
        /// </summary>
        private bool IsMechanicalPtz()
        {
            return liveCameraViewModule?.IsEnabled == true
                   && camera.Capabilities.HasPtz
                   && camera.UserPrivileges.HasPtzAccess
                   && IsRunning();
        }

        private bool IsRunning()
        {
            var streamController = liveCameraViewModule?.StreamController;
            return streamController != null && streamController.GraphState == FilterGraphState.Running;
        }

        /// <summary>
        /// Doubles every underscore, e.g. "Gate_1" becomes "Gate__1", so a WPF menu header shows a
        /// literal underscore instead of an access-key marker; null or empty gives an empty string.
        /// </summary>
        private static string FormatPresetName(string presetName) => string.IsNullOrEmpty(presetName) ? string.Empty : presetName.Replace("_", "__", StringComparison.Ordinal);
    }
}
