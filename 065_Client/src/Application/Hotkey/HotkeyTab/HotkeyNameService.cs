/*
 * Turns a hotkey's enum name into display text from the localized resources: a group heading for
 * it and a label for its action. GetGroupName sorts each name into a group. GetActionName maps
 * most names straight to a fixed string. The three hotkeys that carry a target build their label
 * from the model's Id instead: camera and view hotkeys look the Id up in the camera or view cache,
 * together with the ServerId. The server's name is appended only when more than one server is
 * known. Both switch methods throw on an enum value they do not list, so a new HotkeyName needs a
 * case in each.
 */
using Client.Application.Hotkey.Settings;
using Client.Common;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Views.Data;
using System;
using Telvonex.ClientCommunication.Servers;
using System.ComponentModel;
using Client.Properties;
using System.Globalization;

namespace Client.Application.Hotkey.HotkeyTab
{
    /// <summary>
    /// Stateless apart from the three injected services, which are only read. Each call computes
    /// its text afresh from the current caches and resources.
    /// </summary>
    public class HotkeyNameService : IHotkeyNameService
    {
        #region Constructors (1) 

        /// <summary>
        /// Keeps the services for later lookups: the camera and view caches feed GetCameraName and
        /// GetViewName, and the server information feeds FormatNameWithServerName.
        /// </summary>
        public HotkeyNameService(ICameraCacheService cameraCacheService, IViewCacheService viewCacheService, IServerInformationService serverInformationService)
        {
            this.cameraCacheService = cameraCacheService;
            this.viewCacheService = viewCacheService;
            this.serverInformationService = serverInformationService;
        }

        #endregion Constructors 

        #region Fields (3) 

        /// <summary>
        /// Consulted only by GetCameraName, using a CameraId built from the hotkey's Id and
        /// ServerId.
        /// </summary>
        private readonly ICameraCacheService cameraCacheService;
        /// <summary>
        /// Consulted only by GetViewName, using a ViewId built from the hotkey's Id and ServerId.
        /// </summary>
        private readonly IViewCacheService viewCacheService;
        /// <summary>
        /// Used only by FormatNameWithServerName, to decide whether a server suffix is needed and
        /// to read the server's name.
        /// </summary>
        private readonly IServerInformationService serverInformationService;

        #endregion Fields 

        #region Methods (6) 

        // Public Methods (4) 

        public string GetGroupName(Settings.HotkeyName name)
        {
            // Several names share one return through fall-through cases, so moving a hotkey to
            // another group means moving its case line to that block. Error is the only listed
            // name that gets no heading. Any other unlisted value reaches the default and throws,
            // with the value's text as the exception's parameter name.
            switch (name)
            {
                case Settings.HotkeyName.OpenViews:
                case Settings.HotkeyName.OpenLogs:
                case Settings.HotkeyName.OpenConfiguration:
                case Settings.HotkeyName.OpenHotkey:
                case Settings.HotkeyName.CloseTab:
                case Settings.HotkeyName.NavigateLeftTab:
                case Settings.HotkeyName.NavigateRightTab:
                case Settings.HotkeyName.SwitchWindowFocus:
                case Settings.HotkeyName.ToggleActionTab:
                case Settings.HotkeyName.OpenNewConnection:
                    // The Tab group also covers window focus, the action-tab toggle and opening a
                    // new connection, not only tab opening and closing.
                    return Resources.Hotkey_Group_Tab;

                case Settings.HotkeyName.SwitchNavigationMode:
                case Settings.HotkeyName.NavigateToNextCameraOrView:
                case Settings.HotkeyName.NavigateToPreviousCameraOrView:
                case Settings.HotkeyName.FullScreenToggle:
                    return Resources.Hotkey_Group_Navigation;

                case Settings.HotkeyName.SequenceStartStop:
                case Settings.HotkeyName.SequenceNext:
                case Settings.HotkeyName.SequencePrevious:
                    return Resources.Hotkey_Group_Sequence;

                case Settings.HotkeyName.SplitNext:
                case Settings.HotkeyName.SplitPrevious:
                case Settings.HotkeyName.ToggleSingleSplitView:
                    return Resources.Hotkey_Group_SplitView;

                case Settings.HotkeyName.InformationOverlayToggle:
                case Settings.HotkeyName.TakeSnapshot:
                case Settings.HotkeyName.PtzRestoreZoom:
                case Settings.HotkeyName.PtzZoomIn:
                case Settings.HotkeyName.PtzZoomOut:
                case Settings.HotkeyName.PtzPanLeft:
                case Settings.HotkeyName.PtzPanRight:
                case Settings.HotkeyName.PtzTiltUp:
                case Settings.HotkeyName.PtzTiltDown:
                case Settings.HotkeyName.ToggleMute:
                case Settings.HotkeyName.AnswerCall:
                case Settings.HotkeyName.IgnoreCall:
                case Settings.HotkeyName.TerminateCall:
                case Settings.HotkeyName.EndAllCalls:
                case Settings.HotkeyName.StartOrStopSpeaking:
                case Settings.HotkeyName.PushToTalk:
                case Settings.HotkeyName.ToggleManualRecording:
                case Settings.HotkeyName.InformationDebugOverlayToggle:
                case Settings.HotkeyName.FocusFar:
                case Settings.HotkeyName.FocusNear:
                case Settings.HotkeyName.AutoFocus:
                    // This group takes the general Resources.Camera string rather than a
                    // Hotkey_Group_ key. It collects PTZ, focus, overlays, snapshot, audio calls
                    // and manual recording under one heading.
                    return Resources.Camera;

                case Settings.HotkeyName.DeviceAssigIPAddresses:
                case Settings.HotkeyName.DeviceRestoreToFactorySettings:
                case Settings.HotkeyName.DeviceConfigure:
                case Settings.HotkeyName.DeviceCreateConfigurationFile:
                case Settings.HotkeyName.DeviceSetPassword:
                case Settings.HotkeyName.DeviceAddUser:
                case Settings.HotkeyName.DeviceRemoveUser:
                case Settings.HotkeyName.DeviceListUsers:
                case Settings.HotkeyName.DeviceUpgradeFirmware:
                case Settings.HotkeyName.DeviceRestart:
                case Settings.HotkeyName.DeviceInstallDeviceApplication:
                case Settings.HotkeyName.DeviceCollectData:
                case Settings.HotkeyName.DeviceReload:
                case Settings.HotkeyName.DeviceTag:
                    return Resources.Hotkey_Group_Management;

                case Settings.HotkeyName.PlayPauseStream:
                case Settings.HotkeyName.ToggleInstantReplayMode:
                case Settings.HotkeyName.TogglePlaybackMode:
                case Settings.HotkeyName.TimelineZoomIn:
                case Settings.HotkeyName.TimelineZoomOut:
                case Settings.HotkeyName.StepForward:
                case Settings.HotkeyName.StepBackward:
                case Settings.HotkeyName.NextEvent:
                case Settings.HotkeyName.PreviousEvent:
                case Settings.HotkeyName.ToggleTimelineMarkers:
                case Settings.HotkeyName.AddBookmark:
                case Settings.HotkeyName.GotoNextBookmark:
                case Settings.HotkeyName.GotoPreviousBookmark:
                case Settings.HotkeyName.RefreshTimeline:
                case Settings.HotkeyName.GotoNowInTimeline:
                case Settings.HotkeyName.PlaybackSpeedUp:
                case Settings.HotkeyName.PlaybackSpeedDown:
                case Settings.HotkeyName.AddToExportList:
                case Settings.HotkeyName.SwitchJoystickMode:
                    // SwitchJoystickMode is grouped here with playback controls, while
                    // JoystickMovementToggle is in the Other group below.
                    return Resources.Hotkey_Group_Recordings;

                case Settings.HotkeyName.RightMouseButtonPressed:
                case Settings.HotkeyName.LeftMouseButtonPressed:
                case Settings.HotkeyName.JoystickMovementToggle:
                case Settings.HotkeyName.ShowBrowserDeveloperOptions:
                    return Resources.Hotkey_Group_Other;

                // Each of these three hotkeys has a group of its own because each stands for many
                // bindings. These are one per camera, view or preset, told apart by the hotkey's
                // Id, as GetActionName shows.
                case Settings.HotkeyName.NavigateToCameraById:
                    return Resources.Hotkey_Group_NavigateToCamera;

                case Settings.HotkeyName.NavigateToViewById:
                    return Resources.Hotkey_Group_NavigateToView;

                case Settings.HotkeyName.GotoPresetByIndex:
                    return Resources.Hotkey_Group_PTZPresets;

                // An Error hotkey gets an empty heading instead of an exception. Its label from
                // GetActionName is Resources.Error.
                case Settings.HotkeyName.Error:
                    return string.Empty;

                // ArgumentOutOfRangeException here, whereas GetActionName throws
                // InvalidEnumArgumentException for the same situation; callers catching one will
                // not catch the other.
                default:
                    throw new ArgumentOutOfRangeException(name.ToString(), "Failed to assign the hotkey to a group");
            }
        }

        /// <summary>
        /// Takes the whole model rather than just the name, because the camera, view and preset
        /// labels need the hotkey's Id and, for cameras and views, its ServerId. Every other case
        /// ignores those fields.
        /// </summary>
        public string GetActionName(HotkeyModel hotkey)
        {
            // Case order here does not follow GetGroupName. Check both switches when adding a
            // name, since a name missing from either throws.
            switch (hotkey.Name)
            {
                case Settings.HotkeyName.Error:
                    return Resources.Error;
                case Settings.HotkeyName.OpenViews:
                    return Resources.Hotkey_Action_OpenViews;
                case Settings.HotkeyName.OpenLogs:
                    return Resources.Hotkey_Action_OpenLogs;
                case Settings.HotkeyName.OpenConfiguration:
                    return Resources.Hotkey_Action_OpenConfiguration;
                case Settings.HotkeyName.OpenHotkey:
                    return Resources.Hotkey_Action_OpenHotkeys;
                case Settings.HotkeyName.OpenNewConnection:
                    return Resources.Hotkey_Action_OpenNewConnection;
                case Settings.HotkeyName.CloseTab:
                    return Resources.Hotkey_Action_CloseTab;
                case Settings.HotkeyName.NavigateLeftTab:
                    return Resources.Hotkey_Action_NavigateLeftTab;
                case Settings.HotkeyName.NavigateRightTab:
                    return Resources.Hotkey_Action_NavigateRightTab;
                case Settings.HotkeyName.SwitchWindowFocus:
                    return Resources.Hotkey_Action_SwitchFocusedWindow;
                case Settings.HotkeyName.SwitchNavigationMode:
                    return Resources.Hotkey_Action_SwitchNavigationMode;
                case Settings.HotkeyName.NavigateToNextCameraOrView:
                    return Resources.Hotkey_Action_NavigateToNextCameraOrView;
                case Settings.HotkeyName.NavigateToPreviousCameraOrView:
                    return Resources.Hotkey_Action_NavigateToPreviousCameraOrView;
                // This key lacks the Hotkey_Action_ prefix used by most cases, so it is easy to
                // miss when searching the resources by that prefix.
                case Settings.HotkeyName.ShowBrowserDeveloperOptions:
                    return Resources.Hotkey_ShowHideBrowserDeveloperOptions;
                case Settings.HotkeyName.RightMouseButtonPressed:
                    return Resources.Hotkey_Action_RightMouseClick;
                case Settings.HotkeyName.LeftMouseButtonPressed:
                    return Resources.Hotkey_Action_LeftMouseClick;
                case Settings.HotkeyName.InformationOverlayToggle:
                    return Resources.Hotkey_Action_ToggleInformationOverlay;
                case Settings.HotkeyName.InformationDebugOverlayToggle:
                    return Resources.Hotkey_Action_ToggleInformationDebugOverlay;
                case Settings.HotkeyName.TakeSnapshot:
                    return Resources.Hotkey_Action_TakeSnapshot;
                case Settings.HotkeyName.SequenceStartStop:
                    return Resources.Hotkey_Action_StartStopSequence;
                // Sequence next and previous are labelled as next and previous view.
                case Settings.HotkeyName.SequenceNext:
                    return Resources.Hotkey_Action_NextView;
                case Settings.HotkeyName.SequencePrevious:
                    return Resources.Hotkey_Action_PreviousView;
                case Settings.HotkeyName.JoystickMovementToggle:
                    return Resources.Hotkey_Action_ToggleJoystickMovement;
                // The PTZ, mute, full-screen and play/pause cases take Function_ resource strings
                // rather than Hotkey_Action_ ones.
                case Settings.HotkeyName.PtzRestoreZoom:
                    return Resources.Function_RestoreZoom;
                case Settings.HotkeyName.PtzZoomIn:
                    return Resources.Function_ZoomIn;
                case Settings.HotkeyName.PtzZoomOut:
                    return Resources.Function_ZoomOut;
                case Settings.HotkeyName.PtzPanLeft:
                    return Resources.Function_PanLeft;
                case Settings.HotkeyName.PtzPanRight:
                    return Resources.Function_PanRight;
                case Settings.HotkeyName.PtzTiltUp:
                    return Resources.Function_TiltUp;
                case Settings.HotkeyName.PtzTiltDown:
                    return Resources.Function_TiltDown;
                case Settings.HotkeyName.ToggleMute:
                    return Resources.Function_ToggleMute;
                case Settings.HotkeyName.DeviceAssigIPAddresses:
                    return Resources.Hotkey_Action_AssignIPAddress;
                case Settings.HotkeyName.DeviceRestoreToFactorySettings:
                    return Resources.Hotkey_Action_RestoreToFactorySettings;
                case Settings.HotkeyName.DeviceConfigure:
                    return Resources.Hotkey_Action_ConfigureDevices;
                case Settings.HotkeyName.DeviceCreateConfigurationFile:
                    return Resources.Hotkey_Action_CreateConfigurationFile;
                case Settings.HotkeyName.DeviceSetPassword:
                    return Resources.Hotkey_Action_SetDevicePassword;
                case Settings.HotkeyName.DeviceAddUser:
                    return Resources.Hotkey_Action_AddUserToDevice;
                case Settings.HotkeyName.DeviceRemoveUser:
                    return Resources.Hotkey_Action_RemoveUserFromDevice;
                case Settings.HotkeyName.DeviceListUsers:
                    return Resources.Hotkey_Action_ListDeviceUsers;
                case Settings.HotkeyName.DeviceUpgradeFirmware:
                    return Resources.Hotkey_Action_UpgradeFirmware;
                case Settings.HotkeyName.DeviceRestart:
                    return Resources.Hotkey_Action_RestartDevice;
                case Settings.HotkeyName.DeviceInstallDeviceApplication:
                    return Resources.Hotkey_Action_InstallDeviceApplication;
                case Settings.HotkeyName.DeviceCollectData:
                    return Resources.Hotkey_Action_CollectDeviceData;
                case Settings.HotkeyName.DeviceReload:
                    return Resources.Hotkey_Action_ReloadDevice;
                case Settings.HotkeyName.DeviceTag:
                    return Resources.Hotkey_Action_TagDevice;
                case Settings.HotkeyName.FullScreenToggle:
                    return Resources.Function_ToggleFullScreen;
                case Settings.HotkeyName.PlayPauseStream:
                    return Resources.Function_PlaybackTogglePlayPause;
                case Settings.HotkeyName.TogglePlaybackMode:
                    return Resources.Hotkey_Action_TogglePlaybackMode;
                case Settings.HotkeyName.ToggleInstantReplayMode:
                    return Resources.Hotkey_Action_ToggleInstantReplayMode;
                case Settings.HotkeyName.StepForward:
                    return Resources.Hotkey_Action_StepForward;
                case Settings.HotkeyName.StepBackward:
                    return Resources.Hotkey_Action_StepBackward;
                case Settings.HotkeyName.NextEvent:
                    return Resources.Hotkey_Action_NextEvent;
                case Settings.HotkeyName.PreviousEvent:
                    return Resources.Hotkey_Action_PreviousEvent;
                case Settings.HotkeyName.TimelineZoomIn:
                    return Resources.Hotkey_Action_TimelineZoomIn;
                case Settings.HotkeyName.TimelineZoomOut:
                    return Resources.Hotkey_Action_TimelineZoomOut;
                case Settings.HotkeyName.AnswerCall:
                    return Resources.Hotkey_Action_AnswerCall;
                case Settings.HotkeyName.IgnoreCall:
                    return Resources.Hotkey_Action_IgnoreCall;
                case Settings.HotkeyName.TerminateCall:
                    return Resources.Hotkey_Action_TerminateCall;
                case Settings.HotkeyName.EndAllCalls:
                    return Resources.Hotkey_Action_EndAllCalls;
                case Settings.HotkeyName.StartOrStopSpeaking:
                    return Resources.Hotkey_Action_StartOrStopSpeaking;
                case Settings.HotkeyName.PushToTalk:
                    return Resources.HotKey_Action_PushToTalk;
                case Settings.HotkeyName.ToggleTimelineMarkers:
                    return Resources.Hotkey_Action_ToggleTimelineMarkers;
                case Settings.HotkeyName.AddBookmark:
                    return Resources.Hotkey_Action_AddBookmark;
                case Settings.HotkeyName.GotoNextBookmark:
                    return Resources.Hotkey_Action_GotoNextBookmark;
                case Settings.HotkeyName.GotoPreviousBookmark:
                    return Resources.Hotkey_Action_GotoPreviousBookmark;
                case Settings.HotkeyName.RefreshTimeline:
                    return Resources.Hotkey_Action_RefreshTimeline;
                case Settings.HotkeyName.GotoNowInTimeline:
                    return Resources.Hotkey_Action_NavigateToCurrentTime;
                case Settings.HotkeyName.PlaybackSpeedUp:
                    return Resources.Hotkey_Action_IncreasePlaybackSpeed;
                case Settings.HotkeyName.PlaybackSpeedDown:
                    return Resources.Hotkey_Action_DecreasePlaybackSpeed;
                case Settings.HotkeyName.ToggleActionTab:
                    return Resources.Hotkey_Action_ToggleIsActionTab;
                // These three delegate to helpers that depend on the model's Id. The camera and
                // view helpers return null when the hotkey has no ServerId, so this method can
                // return null for them.
                case Settings.HotkeyName.NavigateToCameraById:
                    return GetCameraName(hotkey);
                case Settings.HotkeyName.NavigateToViewById:
                    return GetViewName(hotkey);
                case Settings.HotkeyName.GotoPresetByIndex:
                    return GetPresetName(hotkey);
                case Settings.HotkeyName.SplitNext:
                    return Resources.Hotkey_Action_SplitNext;
                case Settings.HotkeyName.SplitPrevious:
                    return Resources.Hotkey_Action_SplitPrevious;
                case Settings.HotkeyName.ToggleSingleSplitView:
                    return Resources.Hotkey_Action_ToggleSingleSplitView;
                case Settings.HotkeyName.ToggleManualRecording:
                    return Resources.Hotkey_Action_StartStopManualRecording;
                case Settings.HotkeyName.AddToExportList:
                    return Resources.Hotkey_Action_AddToExportList;
                // These last cases also use keys outside the Hotkey_Action_ naming.
                case Settings.HotkeyName.SwitchJoystickMode:
                    return Resources.SwitchJoystickMode;
                case Settings.HotkeyName.FocusFar:
                    return Resources.FocusFarther;
                case Settings.HotkeyName.FocusNear:
                    return Resources.FocusNearer;
                case Settings.HotkeyName.AutoFocus:
                    return Resources.FocusControl_Autofocus;
                default:
                    throw new InvalidEnumArgumentException("Name");
            }
        }

        /// <summary>
        /// Resolves a camera hotkey's label. The result is null without a ServerId, the camera's
        /// name (possibly with a server suffix) when the cache has it, and the no-permission text
        /// otherwise.
        /// </summary>
        public string GetCameraName(HotkeyModel hotkey)
        {
            // A hotkey with no server cannot form a CameraId, so the result is null rather than a
            // message. Callers displaying the label must cope with null.
            if (!hotkey.ServerId.HasValue)
                return null;

            // The key pairs the hotkey's Id with its server, so the same Id on two servers
            // resolves to different cameras.
            CameraModel camera = cameraCacheService.FindCamera(new CameraId(hotkey.Id, hotkey.ServerId.Value));

            if (camera != null)
                return FormatNameWithServerName(camera.Name, hotkey.ServerId.Value);

            // A camera absent from the cache is reported as a lack of permission, not as an
            // unknown camera.
            return Resources.Hotkey_NoPermission;
        }

        /// <summary>
        /// Same pattern as GetCameraName, using the view cache and ViewId. It gives null without a
        /// ServerId, the view's name when found, and the no-permission text when the view is not
        /// cached.
        /// </summary>
        public string GetViewName(HotkeyModel hotkey)
        {
            if (!hotkey.ServerId.HasValue)
                return null;

            ViewFrame viewFrame = viewCacheService.FindView(new ViewId(hotkey.Id, hotkey.ServerId.Value));

            if (viewFrame != null)
                return FormatNameWithServerName(viewFrame.Name, hotkey.ServerId.Value);

            return Resources.Hotkey_NoPermission;
        }

        // Private Methods (2) 

        private static string GetPresetName(HotkeyModel hotkey)
        {
            // The Id is zero-based and shown one-based with at least two digits. For example, Id 0
            // gives "01", Id 9 gives "10", and Id 99 gives "100", because "00" sets a minimum
            // width, not a maximum. The number is passed as the first format argument of the
            // Hotkey_Action_Preset resource.
            return string.Format(CultureInfo.InvariantCulture, Resources.Hotkey_Action_Preset, (hotkey.Id + 1).ToString("00", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Adds the server name in parentheses only in multi-server setups. For example, camera
        /// "Gate" on server "North" gives "Gate (North)" when several servers exist, and just
        /// "Gate" with one server.
        /// </summary>
        private string FormatNameWithServerName(string name, ServerId serverId)
        {
            // Stays null in single-server setups, which makes the check below return the bare name
            // without touching server information.
            string serverName = null;

            if (serverInformationService.HasMoreThanOneServer)
            {
                serverName = serverInformationService.TryGetServerInformation(serverId).Name;
            }

            // A null or empty server name also falls back to the bare name, so no empty "()"
            // suffix appears.
            if (!string.IsNullOrEmpty(serverName))
            {
                // The pattern is fixed and does not come from the resources, so every language
                // shows the server name in parentheses after the item name.
                return string.Format(CultureInfo.InvariantCulture, "{0} ({1})", name, serverName);
            }

            return name;
        }

        #endregion Methods 

    }
}
