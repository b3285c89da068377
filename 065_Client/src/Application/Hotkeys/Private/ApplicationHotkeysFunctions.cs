/*
 * Defines the catalogue of client hotkey actions and a default set of key bindings for keyboard,
 * keypad and joystick. GetHotkeyFunctions builds a list of HotkeyFunctionDO entries. Each entry
 * pairs an integer id from the private enum with a delegate that takes an optional parameter and
 * returns whether the action was carried out. GetDefaultHotkeys then binds key patterns to entries
 * looked up by id in that stored list, so it must be called after GetHotkeyFunctions. The
 * delegates route to workspace selection, live-view or monitor-window navigation, the alarm log,
 * cursor control, full screen and user or rendering settings. Where both are possible, navigation
 * chooses between the main window and monitor windows by whether the main window is active.
 */
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Application.Alarms;
using Client.Application.Hotkeys.Private.Data;
using Client.Application.Settings;
using Client.Application.ViewNavigation;
using Client.Application.Workspace;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Data;
using Client.Common.Cameras.Process;
using Client.Common.Flyout;
using Client.Common.UI.Controls.CameraList;
using Client.Tabs.FullScreen;
using Client.LiveView.Settings;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using Client.LiveView.WorkspaceLiveView.Monitor;
using Client.Properties;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Client.Application.Hotkeys.Private
{
    using IFullScreenService = Client.LiveView.FullScreen.Private.IFullScreenService;
    /// <summary>
    /// Implements both hotkey function interfaces with one object; the only state that changes
    /// after construction is the function list that GetHotkeyFunctions rebuilds.
    /// </summary>
    [SingleInstance]
    public class ApplicationHotkeysFunctions : IApplicationHotkeysFunctions, IHotkeysFunctions
    {
        private readonly ILiveViewControl liveViewControl;
        private readonly IWorkspaceService workspaceService;
        private readonly ISelectedWorkspaceService selectedWorkspaceService;
        private readonly IAlarmLogHotKeyService alarmLogHotKeyService;
        private readonly IHotkeyJoystickHandler hotkeyJoystickHandler;
        private readonly IFullScreenService fullScreenService;
        private readonly IFlyoutService flyOutService;
        private readonly IViewNavigationService viewNavigationService;
        private readonly ICacheService cacheService;
        private readonly IServerSelectionService serverSelectionService;
        /// <summary>
        /// Injected monitor service used by GotoView, GotoCamera and ToggleWindows; NavigateBack
        /// and NavigateForward go through the static MonitorService.Instance instead.
        /// </summary>
        private readonly IMonitorService monitorService;
        private readonly ICameraListPopupService cameraListPopupService;
        private readonly ITreeViewControlService treeViewControlService;
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly IRenderingClientSettings renderingClientSettings;


        /// <summary>
        /// Assigned by each GetHotkeyFunctions call and read by GetHotkeyFunction; it stays null
        /// until the first call, and default hotkeys point at entries of the most recent list.
        /// </summary>
        private IList<HotkeyFunctionDO> hotkeyFunctions;
        /// <summary>
        /// Captured once when the instance is created, so the joystick button labels in
        /// GetDefaultHotkeys are formatted with the culture current at construction, not at the
        /// time of the call.
        /// </summary>
        private CultureInfo culture = CultureInfo.CurrentCulture;

        /// <summary>
        /// Only stores the injected services; no hotkey list exists until GetHotkeyFunctions is
        /// called.
        /// </summary>
        public ApplicationHotkeysFunctions(ILiveViewControl liveViewControl, IWorkspaceService workspaceService,
            ISelectedWorkspaceService selectedWorkspaceService, IAlarmLogHotKeyService alarmLogHotKeyService,
            IHotkeyJoystickHandler hotkeyJoystickHandler, IFullScreenService fullScreenService, IFlyoutService flyOutService,
            IViewNavigationService viewNavigationService, ICacheService cacheService, IServerSelectionService serverSelectionService,
            IMonitorService monitorService, ICameraListPopupService cameraListPopupService, ITreeViewControlService treeViewControlService,
            IGeneralUserSettings generalUserSettings, IRenderingClientSettings renderingClientSettings)
        {
            this.liveViewControl = liveViewControl;
            this.workspaceService = workspaceService;
            this.selectedWorkspaceService = selectedWorkspaceService;
            this.alarmLogHotKeyService = alarmLogHotKeyService;
            this.hotkeyJoystickHandler = hotkeyJoystickHandler;
            this.fullScreenService = fullScreenService;
            this.flyOutService = flyOutService;
            this.viewNavigationService = viewNavigationService;
            this.cacheService = cacheService;
            this.serverSelectionService = serverSelectionService;
            this.monitorService = monitorService;
            this.cameraListPopupService = cameraListPopupService;
            this.treeViewControlService = treeViewControlService;
            this.generalUserSettings = generalUserSettings;
            this.renderingClientSettings = renderingClientSettings;
        }

        /// <summary>
        /// Ids are cast to int and stored in HotkeyFunctionDO.FunctionId, where GetHotkeyFunction
        /// matches them; no member has the value 7.
        /// </summary>
        private enum HotkeyFunctionId
        {
            Configurations = 1,
            LiveView = 2,
            Logs = 3,
            NavigationBack = 4,
            NavigationForward = 5,
            Recordings = 6,
            GotoView = 8,
            GotoCamera = 9,
            AlarmNext = 10,
            AlarmPrevious = 11,
            AlarmPlayRecording = 12,
            AlarmAcknowledge = 13,
            AlarmRemove = 14,
            MouseLeftButtonClick = 15,
            MouseRightButtonClick = 16,
            ToggleJoystickPtz = 17,
            ToggleFullScreen = 18,
            ToggleWindows = 19,
            OpenCameraListPopup = 20,
            SelectAllItemsInTreeView = 21,
            ToggleTreeBasicNavigation = 22,
            InformationOverlay = 23,
        }

        /// <summary>
        /// Builds a new list on every call and stores it in hotkeyFunctions, replacing the previous
        /// entries. Every delegate ignores its parameter except those for GotoView and GotoCamera,
        /// which cast it to ViewGroupItem and CameraModel; a parameter of another type throws
        /// InvalidCastException when the hotkey fires. Those two entries start with an empty
        /// AvailableParameters list. Only the two mouse-click entries set Device to Joystick.
        /// </summary>
        public IList<HotkeyFunctionDO> GetHotkeyFunctions()
        {
            hotkeyFunctions = new List<HotkeyFunctionDO>()
            {
                new HotkeyFunctionDO {
                    // The four workspace entries all go through NavigateToWorkspace, which returns
                    // false when the workspace is absent, or for Configuration while full screen
                    // is on.
                    FunctionId = (int)HotkeyFunctionId.LiveView,
                    Function = parameter => NavigateToWorkspace(WorkspaceIdentifier.LiveView),
                    FunctionName = Resources.Workspace_NavigateToLiveView,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO
                {
                    FunctionId = (int)HotkeyFunctionId.Recordings,
                    Function = parameter => NavigateToWorkspace(WorkspaceIdentifier.Recordings),
                    FunctionName = Resources.Workspace_NavigateToRecordings,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.Logs,
                    Function = parameter => NavigateToWorkspace(WorkspaceIdentifier.Log),
                    FunctionName = Resources.Workspace_NavigateToLogs,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.Configurations,
                    Function = parameter => NavigateToWorkspace(WorkspaceIdentifier.Configuration),
                    FunctionName = Resources.Workspace_NavigateToConfiguration,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.NavigationBack,
                    Function = parameter => NavigateBack(),
                    FunctionName = Resources.Function_NavigationBack,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.NavigationForward,
                    Function = parameter => NavigateForward(),
                    FunctionName = Resources.Function_NavigationForward,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.GotoView,
                    AvailableParameters = new List<object>(),
                    Function = parameter => GotoView(((ViewGroupItem)parameter).Id),
                    FunctionName = Resources.Function_GotoView,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                 new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.GotoCamera,
                    AvailableParameters = new List<object>(),
                    Function = parameter => GotoCamera(new CameraId((CameraModel)parameter)),
                    FunctionName = Resources.Function_GotoCamera,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.AlarmNext,
                    Function = parameter => AlarmNext(),
                    FunctionName = Resources.Function_AlarmNext,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.AlarmPrevious,
                    Function = parameter => AlarmPrevious(),
                    FunctionName = Resources.Function_AlarmPrevious,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.AlarmPlayRecording,
                    Function = parameter => AlarmPlayRecording(),
                    FunctionName = Resources.Function_AlarmPlayRecording,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.AlarmAcknowledge,
                    Function = parameter => AlarmAcknowledge(),
                    FunctionName = Resources.Function_AlarmAcknowledge,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.AlarmRemove,
                    Function = parameter => AlarmRemove(),
                    FunctionName =  Resources.Function_AlarmRemove,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.MouseLeftButtonClick,
                    Function = parameter => MouseLeftButtonClick(),
                    FunctionName = Resources.Function_LeftMouseButton,
                    Workspace = Resources.Hotkeys_AllWorkspaces,
                    Device = HotkeyDeviceType.Joystick
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.MouseRightButtonClick,
                    Function = parameter => MouseRightButtonClick(),
                    FunctionName = Resources.Function_RightMouseButton,
                    Workspace = Resources.Hotkeys_AllWorkspaces,
                    Device = HotkeyDeviceType.Joystick
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.ToggleJoystickPtz,
                    Function = parameter => ToggleJoystickPtz(),
                    FunctionName = Resources.Function_JoystickPtzOnOff,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.ToggleFullScreen,
                    Function = parameter => ToggleFullScreen(),
                    FunctionName = Resources.Function_ToggleFullScreen,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.ToggleWindows,
                    Function = parameter => ToggleWindows(),
                    FunctionName = Resources.Function_ToggleWindows,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.OpenCameraListPopup,
                    Function = parameter => OpenCameraListPopup(),
                    FunctionName = Resources.Function_OpenCameraListPopup,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.SelectAllItemsInTreeView,
                    Function = parameter =>
                    {
                        // Runs inline with no workspace or full-screen guard and reports true
                        // whatever the tree view service does.
                        treeViewControlService.SelectAllItems();
                        return true;
                    },
                    FunctionName = Resources.Hotkeys_Function_SelectAllItems,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.ToggleTreeBasicNavigation,
                    Function = parameter => ToggleTreeBasicNavigation(),
                    FunctionName = Resources.Hotkeys_Function_ToggleTreeBasicNavigation,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                },
                new HotkeyFunctionDO {
                    FunctionId = (int)HotkeyFunctionId.InformationOverlay,
                    Function = parameter =>
                    {
                        // Flips the rendering setting in place, so two presses restore the
                        // original value; the action never reports failure.
                        renderingClientSettings.ShowRenderInformationOverlay
                            = !renderingClientSettings.ShowRenderInformationOverlay;
                        return true;
                    },
                    FunctionName = Resources.Hotkey_Action_ToggleInformationOverlay,
                    Workspace = Resources.Hotkeys_AllWorkspaces
                }
            };

            // The caller receives the same list instance held in the field, so later changes to it
            // are seen by GetHotkeyFunction.
            return hotkeyFunctions;
        }

        /// <summary>
        /// Builds a fresh list of default bindings on every call. Each entry fetches its
        /// HotkeyFunctionDO through GetHotkeyFunction, so GetHotkeyFunctions must have run first.
        /// Joystick entries are keyed by formatted button labels. Keypad entries use a keypad
        /// button number, or a digit followed by button 16, so the three alarm actions share button
        /// 16 with AlarmNext and differ by the digit. Keyboard entries use key lists passed through
        /// the Ctrl-prefix rule in GetKeyPattern.
        /// </summary>
        public IList<HotkeyDO> GetDefaultHotkeys()
        {
            return new List<HotkeyDO>()
            {
                new HotkeyDO() {
                    // Joystick labels come from the Hotkeys_Button format string filled with the
                    // button number (5, 6 and 9 here) and are stored as the pattern unchanged.
                    DeviceType = HotkeyDeviceType.Joystick,
                    DisplayName = Resources.Function_LeftMouseButton,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.MouseLeftButtonClick),
                    KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 5))
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Joystick,
                    DisplayName = Resources.Function_RightMouseButton,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.MouseRightButtonClick),
                    KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 6))
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Joystick,
                    DisplayName = Resources.Function_NavigationBack,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.NavigationBack),
                    KeyPattern = GetKeyPattern(string.Format(culture, Resources.Hotkeys_Button, 9))
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Workspace_NavigateToLiveView,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.LiveView),
                    KeyPattern = GetKeyPattern(17)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Workspace_NavigateToRecordings,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.Recordings),
                    KeyPattern = GetKeyPattern(18)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Workspace_NavigateToLogs,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.Logs),
                    KeyPattern = GetKeyPattern(19)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Workspace_NavigateToConfiguration,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.Configurations),
                    KeyPattern = GetKeyPattern(20)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Function_AlarmNext,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.AlarmNext),
                    KeyPattern = GetKeyPattern(16)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Function_AlarmPlayRecording,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.AlarmPlayRecording),
                    KeyPattern = GetKeyPattern("1", 16)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Function_AlarmAcknowledge,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.AlarmAcknowledge),
                    KeyPattern = GetKeyPattern("2", 16)
                },
                new HotkeyDO {
                    DeviceType = HotkeyDeviceType.Keypad,
                    DisplayName = Resources.Function_AlarmRemove,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.AlarmRemove),
                    KeyPattern = GetKeyPattern("3", 16)
                },
                new HotkeyDO() {
                    DeviceType = HotkeyDeviceType.Keyboard,
                    DisplayName = Resources.Function_ToggleFullScreen,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.ToggleFullScreen),
                    KeyPattern = GetKeyPattern(new List<Key>() {Key.F11})
                },
                new HotkeyDO() {
                    DeviceType = HotkeyDeviceType.Keyboard,
                    DisplayName = Resources.Function_OpenCameraListPopup,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.OpenCameraListPopup),
                    KeyPattern = GetKeyPattern(new List<Key>() {Key.F})
                },
                new HotkeyDO() {
                    DeviceType = HotkeyDeviceType.Keyboard,
                    DisplayName = string.Empty,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.SelectAllItemsInTreeView),
                    KeyPattern = GetKeyPattern(new List<Key>() {Key.A}),
                },
                new HotkeyDO() {
                    DeviceType = HotkeyDeviceType.Keyboard,
                    DisplayName = Resources.Hotkey_Action_ToggleInformationOverlay,
                    FunctionParameter = null,
                    HotkeyFunction = GetHotkeyFunction((int)HotkeyFunctionId.InformationOverlay),
                    KeyPattern = GetKeyPattern(new List<Key>() {Key.I}),
                }
            };
        }

        /// <summary>
        /// Returns the first entry whose FunctionId matches. First throws InvalidOperationException
        /// when no entry matches, and ArgumentNullException when hotkeyFunctions has not been built
        /// yet.
        /// </summary>
        private HotkeyFunctionDO GetHotkeyFunction(int functionId)
        {
            return hotkeyFunctions.First(function => function.FunctionId == functionId);
        }

        /// <summary>
        /// Builds a keyboard pattern from a key list, testing only the first key. If that key is a
        /// direct key, the pattern is its name alone and any further keys are dropped. An empty
        /// list throws from First.
        /// </summary>
        private static KeyPatternDO GetKeyPattern(IEnumerable<Key> keys)
        {
            if (HotkeyDirectKeys.IsDirectKey(keys.First()))
            {
                var directKeyPattern = KeyNameHelper.GetKeyName(keys.First());

                return new KeyPatternDO()
                {
                    WorkspaceId = Resources.Hotkeys_AllWorkspaces,
                    Pattern = directKeyPattern
                };
            }

            // A non-direct first key yields a Ctrl combination: the LeftCtrl name comes first, and
            // every listed key follows, including the first.
            var combinedKeyPattern = KeyNameHelper.GetKeyName(Key.LeftCtrl);
            foreach (var key in keys)
            {
                // Example: {Key.A}, when A is not a direct key, gives name(LeftCtrl) + Separator +
                // name(A); a two-key list appends a second Separator and name.
                combinedKeyPattern += KeyPatternDO.Separator + KeyNameHelper.GetKeyName(key);
            }

            return new KeyPatternDO()
            {
                WorkspaceId = Resources.Hotkeys_AllWorkspaces,
                Pattern = combinedKeyPattern
            };
        }

        /// <summary>
        /// Used for joystick buttons: the already formatted label becomes the pattern as is.
        /// </summary>
        private static KeyPatternDO GetKeyPattern(string button)
        {
            return new KeyPatternDO()
            {
                WorkspaceId = Resources.Hotkeys_AllWorkspaces,
                Pattern = button
            };

        }

        /// <summary>
        /// A single keypad button: the pattern is the name that KeyNameHelper gives for that button
        /// number.
        /// </summary>
        private static KeyPatternDO GetKeyPattern(int keypadButton)
        {
            return new KeyPatternDO()
            {
                WorkspaceId = Resources.Hotkeys_AllWorkspaces,
                Pattern = KeyNameHelper.GetKeyName(keypadButton)
            };
        }

        /// <summary>
        /// A typed number followed by a button: for ("1", 16) the pattern is "1" + Separator + the
        /// name of button 16.
        /// </summary>
        private static KeyPatternDO GetKeyPattern(string numeric, int keypadExecuteButton)
        {
            return new KeyPatternDO()
            {
                WorkspaceId = Resources.Hotkeys_AllWorkspaces,
                Pattern = numeric + KeyPatternDO.Separator + KeyNameHelper.GetKeyName(keypadExecuteButton)
            };

        }

        /// <summary>
        /// Selects the workspace as though the user had chosen it. Returns false and changes
        /// nothing when the identifier is not in workspaceService.Workspaces.
        /// </summary>
        private bool NavigateToWorkspace(WorkspaceIdentifier workspaceIdentifier)
        {
            // Configuration must not be allowed in full screen (Bug 51900, 53019)
            if (fullScreenService.IsFullScreenMode && workspaceIdentifier == WorkspaceIdentifier.Configuration)
            {
                return false;
            }

            var identifier = workspaceService.Workspaces.FirstOrDefault(ws => ws.Identifier == workspaceIdentifier);
            if (identifier != null)
            {
                // The flyout close is requested only once the workspace is known to exist, and
                // before the selection changes.
                flyOutService.RequestCloseFlyout();
                selectedWorkspaceService.SelectWorkspaceByUser(identifier);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends Back to the live view only when LiveView is the selected workspace and the main
        /// window is active. In any other workspace, or when the main window is not active, the
        /// static MonitorService.Instance handles it. The chosen target's result is returned.
        /// </summary>
        private bool NavigateBack()
        {
            if (selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.LiveView &&
                System.Windows.Application.Current.MainWindow.IsActive)
            {
                return liveViewControl.NavigateBack();
            }

            // This static accessor is used here instead of the injected monitorService field.
            return MonitorService.Instance.NavigateBack();
        }

        /// <summary>
        /// Same routing rule as NavigateBack, applied to forward navigation.
        /// </summary>
        private bool NavigateForward()
        {
            if (selectedWorkspaceService.SelectedWorkspace.Identifier == WorkspaceIdentifier.LiveView &&
                System.Windows.Application.Current.MainWindow.IsActive)
            {
                return liveViewControl.NavigateForward();
            }

            return MonitorService.Instance.NavigateForward();
        }

        /// <summary>
        /// Switches to LiveView unless LiveView or Recordings is already selected, so view and
        /// camera navigation started in Recordings stays there.
        /// </summary>
        private void GotoLiveViewAsDefault()
        {
            if (selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.LiveView
                && selectedWorkspaceService.SelectedWorkspace.Identifier != WorkspaceIdentifier.Recordings)
            {
                selectedWorkspaceService.SelectWorkspaceByIdentifier(WorkspaceIdentifier.LiveView);
            }
        }

        /// <summary>
        /// Looks up the layout item by id and accepts only a ViewGroupLayoutItem; a null result or
        /// any other item type returns false. With the main window active, the view opens there
        /// after the LiveView default switch; otherwise it goes to the monitor service. Either way
        /// it returns true.
        /// </summary>
        private bool GotoView(int id)
        {
            // The view id is resolved against the view cache of the currently selected server
            // only.
            var cache = this.cacheService.GetCache<IViewCache>(this.serverSelectionService.SelectedServerId);
            var item = cache.RootViewFrame.FindLayoutItemById(id);
            var viewGroup = item as ViewGroupLayoutItem;

            if (viewGroup == null)
            {
                return false;
            }

            if (System.Windows.Application.Current.MainWindow.IsActive)
            {
                GotoLiveViewAsDefault();
                viewNavigationService.Navigate(viewGroup, null);
            }
            else
            {
                monitorService.NavigateToView(viewGroup);
            }
            return true;
        }

        /// <summary>
        /// Returns false unless the main window is active or a monitor window is open. The camera
        /// must be found in its server's camera cache, otherwise the result is false. With the main
        /// window inactive, the camera goes to a monitor window and that call's result is returned.
        /// Otherwise LiveView is selected by default and the camera opens in the main window.
        /// </summary>
        private bool GotoCamera(CameraId cameraId)
        {
            var mainWindowActive = System.Windows.Application.Current.MainWindow.IsActive;

            if (!mainWindowActive && !monitorService.IsAnyMonitorWindowOpen)
            {
                return false;
            }

            // If the hotkey is not linked to a server, we use the default selected server.
            if (cameraId.ServerId == ServerId.Empty)
            {
                // Example: an id with database id 42 and an empty server becomes (42, selected
                // server id); ids that already name a server keep it.
                cameraId = new CameraId(cameraId.DatabaseId, this.serverSelectionService.SelectedServerId);
            }

            // TryGetCache may give null for a server without a camera cache; the null-conditional
            // on the next line then yields null, and the method returns false.
            var cache = this.cacheService.TryGetCache<ICameraCache>(cameraId.ServerId);

            var cameraModel = cache?.FindById(cameraId);

            if (cameraModel == null)
            {
                return false;
            }

            // After the guard above, an inactive main window implies that a monitor window is
            // open, so this branch covers every inactive-main-window case.
            if (!mainWindowActive && monitorService.IsAnyMonitorWindowOpen)
            {
                return monitorService.NavigateToCamera(cameraModel, null);
            }

            GotoLiveViewAsDefault();
            viewNavigationService.Navigate(cameraModel);
            return true;
        }

        /// <summary>
        /// The alarm actions here and below delegate to the alarm log hotkey service and return
        /// true regardless of what that service did.
        /// </summary>
        private bool AlarmNext()
        {
            alarmLogHotKeyService.SelectNextAlarm();
            return true;
        }

        private bool AlarmPrevious()
        {
            alarmLogHotKeyService.SelectPreviousAlarm();
            return true;
        }

        private bool AlarmPlayRecording()
        {
            alarmLogHotKeyService.PlayRecording();
            return true;
        }

        private bool AlarmAcknowledge()
        {
            alarmLogHotKeyService.AcknowledgeAlarm();
            return true;
        }

        private bool AlarmRemove()
        {
            alarmLogHotKeyService.RemoveAlarm();
            return true;
        }

        /// <summary>
        /// Needs no instance state, so it is static; it issues only the button-down command through
        /// CursorControl and returns true.
        /// </summary>
        private static bool MouseLeftButtonClick()
        {
            CursorControl.MouseButtonCommand(MouseButtonTypes.MouseLeftButtonDown);
            return true;
        }

        /// <summary>
        /// Right-button counterpart of MouseLeftButtonClick.
        /// </summary>
        private static bool MouseRightButtonClick()
        {
            CursorControl.MouseButtonCommand(MouseButtonTypes.MouseRightButtonDown);
            return true;
        }

        private bool ToggleJoystickPtz()
        {
            // Delegates the PTZ toggle to the joystick handler and reports success
            // unconditionally.
            hotkeyJoystickHandler.ToggleJoystickPtz();
            return true;
        }

        /// <summary>
        /// Flips full screen either way; NavigateToWorkspace and ToggleTreeBasicNavigation check
        /// the resulting IsFullScreenMode.
        /// </summary>
        private bool ToggleFullScreen()
        {
            fullScreenService.ToggleFullScreen();
            return true;
        }

        /// <summary>
        /// Returns false and does nothing when no monitor window is open; otherwise delegates the
        /// toggle and returns true.
        /// </summary>
        private bool ToggleWindows()
        {
            if (!monitorService.IsAnyMonitorWindowOpen)
            {
                return false;
            }

            monitorService.ToggleWindows();
            return true;
        }

        private bool OpenCameraListPopup()
        {
            cameraListPopupService.OpenCameraListPopup();
            return true;
        }

        /// <summary>
        /// Reads the workspace through SelectedWorkspaceByIdentifier, unlike the
        /// SelectedWorkspace.Identifier used by the other methods here.
        /// </summary>
        private bool ToggleTreeBasicNavigation()
        {
            // This hotkey should only be enabled when we are on the LiveView or Recording workspace and not in full screen
            if (fullScreenService.IsFullScreenMode ||
                (selectedWorkspaceService.SelectedWorkspaceByIdentifier != WorkspaceIdentifier.LiveView &&
                 selectedWorkspaceService.SelectedWorkspaceByIdentifier != WorkspaceIdentifier.Recordings))
            {
                // When refused, the tree-view navigation setting is left untouched.
                return false;
            }

            // Flips the user setting, so two presses restore its previous value.
            generalUserSettings.IsTreeViewNavigation = !generalUserSettings.IsTreeViewNavigation;
            return true;
        }
    }
}
