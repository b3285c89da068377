namespace Client.Application.Hotkey.Settings;

/// <summary>
/// The numeric values are what gets stored, so existing members keep their numbers and new actions
/// go at the end.
/// </summary>
[Serializable]
public enum HotkeyName
{
	/// <summary>
	/// Zero is reserved as Error, so an unset or default value never maps to a real action.
	/// </summary>
	Error = 0,
	OpenViews = 1,
	OpenLogs = 2,
	OpenConfiguration = 3,
	OpenHotkey = 4,
	CloseTab = 5,
	NavigateLeftTab = 6,
	NavigateRightTab = 7,
	SwitchWindowFocus = 8,
	SwitchNavigationMode = 9,
	NavigateToNextCameraOrView = 10,
	NavigateToPreviousCameraOrView = 11,
	RightMouseButtonPressed = 12,
	LeftMouseButtonPressed = 13,
	InformationOverlayToggle = 14,
	/// <summary>
	/// The names from here on keep their spelling as written, because renaming a member changes its
	/// serialized name.
	/// </summary>
	TakeSnapshot = 15,
	SequenceStartStop = 16,
	SequenceNext = 17,
	SequencePrevious = 18,
	JoystickMovementToggle = 19,
	PtzRestoreZoom = 20,
	PtzZoomIn = 21,
	PtzZoomOut = 22,
	PtzPanLeft = 23,
	PtzPanRight = 24,
	PtzTiltUp = 25,
	PtzTiltDown = 26,
	ToggleMute = 27,
	/// <summary>
	/// The misspelt member name stays as it is, because it is part of the stored name.
	/// </summary>
	DeviceAssigIPAddresses = 28,
	DeviceRestoreToFactorySettings = 29,
	DeviceConfigure = 30,
	DeviceCreateConfigurationFile = 31,
	DeviceSetPassword = 32,
	DeviceAddUser = 33,
	DeviceRemoveUser = 34,
	DeviceListUsers = 35,
	DeviceUpgradeFirmware = 36,
	DeviceRestart = 37,
	DeviceInstallDeviceApplication = 38,
	DeviceCollectData = 39,
	DeviceReload = 40,
	DeviceTag = 41,
	FullScreenToggle = 42,
	PlayPauseStream = 43,
	ToggleInstantReplayMode = 44,
	TogglePlaybackMode = 45,
	TimelineZoomIn = 46,
	TimelineZoomOut = 47,
	StepForward = 48,
	StepBackward = 49,
	NextEvent = 50,
	PreviousEvent = 51,
	AnswerCall = 52,
	IgnoreCall = 53,
	TerminateCall = 54,
	EndAllCalls = 55,
	StartOrStopSpeaking = 56,
	PushToTalk = 57,
	ToggleTimelineMarkers = 58,
	AddBookmark = 59,
	GotoNextBookmark = 60,
	GotoPreviousBookmark = 61,
	RefreshTimeline = 62,
	GotoNowInTimeline = 63,
	PlaybackSpeedUp = 64,
	PlaybackSpeedDown = 65,
	ToggleActionTab = 66,
	NavigateToCameraById = 67,
	NavigateToViewById = 68,
	GotoPresetByIndex = 69,
	SplitNext = 70,
	SplitPrevious = 71,
	ToggleSingleSplitView = 72,
	ToggleManualRecording = 73,
	AddToExportList = 74,
	ShowBrowserDeveloperOptions = 75,
	InformationDebugOverlayToggle = 76,
	FocusFar = 77,
	FocusNear = 78,
	AutoFocus = 79,
	SwitchJoystickMode = 80,
	OpenNewConnection = 81,
	OpenDeviceManagement = 82
}
