/*
 * Provides a flat set of string keys, one per icon, as static read-only properties on a static
 * class. Each getter except one returns its own identifier through nameof, so the value is fixed
 * at compile time and equals the property name letter for letter. The class holds no state and
 * needs no setup or call order, and every access yields the same string. The one exception returns
 * a different literal, so there the name written in source and the string handed to callers
 * differ.
 */
namespace Client.Themes.Svg;

/// <summary>
/// Being static, the class cannot be instantiated or subclassed, so members are read through the
/// type name. They are properties rather than const fields, so none of these values can appear in a
/// switch case label or an attribute argument, even though each getter evaluates to a compile-time
/// constant string.
/// </summary>
public static class IconKeys
{
    /// <summary>
    /// Every nameof entry follows the same pattern: nameof(ResizeIconTemplate) becomes the string
    /// "ResizeIconTemplate" at compile time. Renaming the property with a refactoring tool also
    /// renames the returned string. Anything that stored or compared against the old text then
    /// stops matching.
    /// </summary>
    public static string ResizeIconTemplate => nameof(ResizeIconTemplate);
    public static string IgnoreIconTemplate => nameof(IgnoreIconTemplate);
    public static string AlertIconTemplate => nameof(AlertIconTemplate);
    public static string TimelineMarkersIconTemplate => nameof(TimelineMarkersIconTemplate);
    public static string IncidentReportIconTemplate => nameof(IncidentReportIconTemplate);
    public static string ExportRecordingsIconTemplate => nameof(ExportRecordingsIconTemplate);
    public static string LockedRecordingIconTemplate => nameof(LockedRecordingIconTemplate);
    public static string AddBookmarkIconTemplate => nameof(AddBookmarkIconTemplate);
    public static string ListBookmarksIconTemplate => nameof(ListBookmarksIconTemplate);
    public static string ListBodyWornMetadataIconTemplate => nameof(ListBodyWornMetadataIconTemplate);
    public static string StepForwardIconTemplate => nameof(StepForwardIconTemplate);
    public static string StepBackwardIconTemplate => nameof(StepBackwardIconTemplate);
    public static string GoToNextEventIconTemplate => nameof(GoToNextEventIconTemplate);
    /// <summary>
    /// Returns "GoToPreviusEventIconTemplate" spelled exactly as the identifier is. Whatever is
    /// matched against this value must use the same spelling, and changing the identifier changes
    /// the string.
    /// </summary>
    public static string GoToPreviusEventIconTemplate => nameof(GoToPreviusEventIconTemplate);
    public static string LeftFullIconTemplate => nameof(LeftFullIconTemplate);
    public static string RightFullIconTemplate => nameof(RightFullIconTemplate);
    public static string ServerIconTemplate => nameof(ServerIconTemplate);
    public static string PauseIconTemplate => nameof(PauseIconTemplate);
    /// <summary>
    /// The six task keys that follow differ only by the state word in the middle. Nothing in this
    /// class builds a name from a state, so code choosing one per state has to refer to each
    /// property explicitly.
    /// </summary>
    public static string TaskIdleIconTemplate => nameof(TaskIdleIconTemplate);
    public static string TaskRunningIconTemplate => nameof(TaskRunningIconTemplate);
    public static string TaskCanceledIconTemplate => nameof(TaskCanceledIconTemplate);
    public static string TaskCancelingIconTemplate => nameof(TaskCancelingIconTemplate);
    public static string TaskNoContactIconTemplate => nameof(TaskNoContactIconTemplate);
    public static string TaskReconnectIconTemplate => nameof(TaskReconnectIconTemplate);
    /// <summary>
    /// Open and closed variants exist for warning folders and tag folders, and separately for plain
    /// folders at FolderOpenIconTemplate and FolderClosedIconTemplate. The plain-folder keys put
    /// the state word after "Folder" instead of before it. That word order is part of the returned
    /// string, so it has to be matched exactly.
    /// </summary>
    public static string OpenWarningFolderIconTemplate => nameof(OpenWarningFolderIconTemplate);
    public static string ClosedWarningFolderIconTemplate => nameof(ClosedWarningFolderIconTemplate);
    public static string OpenTagFolderIconTemplate => nameof(OpenTagFolderIconTemplate);
    public static string ClosedTagFolderIconTemplate => nameof(ClosedTagFolderIconTemplate);
    public static string PinIconTemplate => nameof(PinIconTemplate);
    public static string TagIconTemplate => nameof(TagIconTemplate);
    public static string CameraManagementIconTemplate => nameof(CameraManagementIconTemplate);
    public static string SaveDeviceReportIconTemplate => nameof(SaveDeviceReportIconTemplate);
    public static string AddDeviceFromAddressIconTemplate => nameof(AddDeviceFromAddressIconTemplate);
    public static string AddDevicesIconTemplate => nameof(AddDevicesIconTemplate);
    public static string AddDevicesFromRangeIconTemplate => nameof(AddDevicesFromRangeIconTemplate);
    public static string UpgradeFirmwareIconTemplate => nameof(UpgradeFirmwareIconTemplate);
    public static string SetPasswordIconTemplate => nameof(SetPasswordIconTemplate);
    public static string SetDateAndTimeIconTemplate => nameof(SetDateAndTimeIconTemplate);
    public static string ReloadIconTemplate => nameof(ReloadIconTemplate);
    public static string InstallAcapIconTemplate => nameof(InstallAcapIconTemplate);
    public static string RestartIconTemplate => nameof(RestartIconTemplate);
    public static string RestoreIconTemplate => nameof(RestoreIconTemplate);
    public static string AssignIpIconTemplate => nameof(AssignIpIconTemplate);
    public static string HelpIconTemplate => nameof(HelpIconTemplate);
    public static string FeedbackIconTemplate => nameof(FeedbackIconTemplate);
    public static string HouseIconTemplate => nameof(HouseIconTemplate);
    public static string AddCameraViewIconTemplate => nameof(AddCameraViewIconTemplate);
    public static string AddMapViewIconTemplate => nameof(AddMapViewIconTemplate);
    public static string AddWebViewIconTemplate => nameof(AddWebViewIconTemplate);
    public static string AddFolderIconTemplate => nameof(AddFolderIconTemplate);
    public static string AddSequenceViewIconTemplate => nameof(AddSequenceViewIconTemplate);
    public static string AddSplitViewIconTemplate => nameof(AddSplitViewIconTemplate);
    public static string CancelIconTemplate => nameof(CancelIconTemplate);
    public static string InfoIconTemplate => nameof(InfoIconTemplate);
    public static string CloseFullscreenIconTemplate => nameof(CloseFullscreenIconTemplate);
    public static string OpenFullscreenIconTemplate => nameof(OpenFullscreenIconTemplate);
    public static string MenuIconTemplate => nameof(MenuIconTemplate);
    public static string AlarmProcedureIconTemplate => nameof(AlarmProcedureIconTemplate);
    public static string PlayIconTemplate => nameof(PlayIconTemplate);
    /// <summary>
    /// Returns "Play2IconTemplate", a value distinct from "PlayIconTemplate"; nothing here links or
    /// derives one from the other.
    /// </summary>
    public static string Play2IconTemplate => nameof(Play2IconTemplate);
    public static string WebViewIconTemplate => nameof(WebViewIconTemplate);
    public static string SaveIconTemplate => nameof(SaveIconTemplate);
    public static string SuccessIconTemplate => nameof(SuccessIconTemplate);
    public static string LogIconTemplate => nameof(LogIconTemplate);
    public static string AlarmLogIconTemplate => nameof(AlarmLogIconTemplate);
    public static string AuditLogIconTemplate => nameof(AuditLogIconTemplate);
    public static string EventLogIconTemplate => nameof(EventLogIconTemplate);
    public static string HotkeyIconTemplate => nameof(HotkeyIconTemplate);
    public static string MapIconTemplate => nameof(MapIconTemplate);
    public static string GoBackIconTemplate => nameof(GoBackIconTemplate);
    public static string ProxyGoBackIconTemplate => nameof(ProxyGoBackIconTemplate);
    public static string DeleteIconTemplate => nameof(DeleteIconTemplate);
    public static string EditIconTemplate => nameof(EditIconTemplate);
    public static string SequenceIconTemplate => nameof(SequenceIconTemplate);
    public static string FolderOpenIconTemplate => nameof(FolderOpenIconTemplate);
    public static string FolderClosedIconTemplate => nameof(FolderClosedIconTemplate);
    public static string SearchIconTemplate => nameof(SearchIconTemplate);
    public static string StorageReuseIconTemplate => nameof(StorageReuseIconTemplate);
    public static string SmartSearchIconTemplate => nameof(SmartSearchIconTemplate);
    public static string EventSearchIconTemplate => nameof(EventSearchIconTemplate);
    public static string ExternalEventsIconTemplate => nameof(ExternalEventsIconTemplate);
    public static string LicensePlateIconTemplate => nameof(LicensePlateIconTemplate);
    public static string SmartSearchResultIconTemplate => nameof(SmartSearchResultIconTemplate);
    public static string ExternalDataIconTemplate => nameof(ExternalDataIconTemplate);
    public static string DownArrowIconTemplate => nameof(DownArrowIconTemplate);
    public static string UpArrowIconTemplate => nameof(UpArrowIconTemplate);
    public static string LeftArrowIconTemplate => nameof(LeftArrowIconTemplate);
    public static string RightArrowIconTemplate => nameof(RightArrowIconTemplate);
    public static string CloseIconTemplate => nameof(CloseIconTemplate);
    public static string AddIconTemplate => nameof(AddIconTemplate);
    public static string CameraIconTemplate => nameof(CameraIconTemplate);
    public static string CustomizeIconTemplate => nameof(CustomizeIconTemplate);
    public static string ImageConfigurationIconTemplate => nameof(ImageConfigurationIconTemplate);
    public static string LicensesIconTemplate => nameof(LicensesIconTemplate);
    public static string LiveIconTemplate => nameof(LiveIconTemplate);
    public static string PtzIconTemplate => nameof(PtzIconTemplate);
    public static string RecordingsIconTemplate => nameof(RecordingsIconTemplate);
    /// <summary>
    /// As with GoToPreviusEventIconTemplate, the value reproduces this identifier's spelling
    /// exactly.
    /// </summary>
    public static string SceduleExportIconTemplate => nameof(SceduleExportIconTemplate);
    public static string SchedulesIconTemplate => nameof(SchedulesIconTemplate);
    public static string SettingsIconTemplate => nameof(SettingsIconTemplate);
    public static string StorageIconTemplate => nameof(StorageIconTemplate);
    public static string UserIconTemplate => nameof(UserIconTemplate);
    public static string UserVirtualCameraIconTemplate => nameof(UserVirtualCameraIconTemplate);
    public static string ClientIconTemplate => nameof(ClientIconTemplate);
    public static string UserGroupIconTemplate => nameof(UserGroupIconTemplate);
    public static string VideoAudioSettingsIconTemplate => nameof(VideoAudioSettingsIconTemplate);
    public static string ResetIconTemplate => nameof(ResetIconTemplate);
    public static string PrintIconTemplate => nameof(PrintIconTemplate);
    public static string SplitIconTemplate => nameof(SplitIconTemplate);
    public static string HotspotIconTemplate => nameof(HotspotIconTemplate);
    public static string LabelIconTemplate => nameof(LabelIconTemplate);
    public static string InstantReplayIconTemplate => nameof(InstantReplayIconTemplate);
    public static string OnScreenControlsIconTemplate => nameof(OnScreenControlsIconTemplate);
    public static string PlaceholderIconTemplate => nameof(PlaceholderIconTemplate);

    public static string ConnectedServicesIconTemplate => nameof(ConnectedServicesIconTemplate);
    public static string SecurityIconTemplate => nameof(SecurityIconTemplate);
    public static string CertificateInvalidIconTemplate => nameof(CertificateInvalidIconTemplate);
    /// <summary>
    /// Show and hide password are two independent keys. Switching between them means swapping one
    /// whole string for the other, because neither is derived from the other.
    /// </summary>
    public static string ShowPasswordIconTemplate => nameof(ShowPasswordIconTemplate);
    public static string HidePasswordIconTemplate => nameof(HidePasswordIconTemplate);
    /// <summary>
    /// The returned string ends in "Templete", exactly as the identifier does. It therefore does
    /// not follow the "IconTemplate" suffix shared by every other nameof entry, and matching on
    /// that suffix would miss this key.
    /// </summary>
    public static string MicrophoneIconTemplete => nameof(MicrophoneIconTemplete);
    public static string SpeakerIconTemplate => nameof(SpeakerIconTemplate);
    public static string ZoneIconTemplate => nameof(ZoneIconTemplate);
    public static string AamDeviceIconTemplate => nameof(AamDeviceIconTemplate);
    /// <summary>
    /// The three sound keys are separate strings, one per state. This class provides no mapping
    /// from a muted flag or a volume level to any of them.
    /// </summary>
    public static string SoundMuteIconTemplate => nameof(SoundMuteIconTemplate);
    public static string SoundOnIconTemplate => nameof(SoundOnIconTemplate);
    public static string SoundNoneIconTemplate => nameof(SoundNoneIconTemplate);
    public static string InputArrowIconTemplate => nameof(InputArrowIconTemplate);
    public static string OutputArrowIconTemplate => nameof(OutputArrowIconTemplate);
    /// <summary>
    /// Unlike every other entry, this getter returns the literal "ClockIconTemplate" instead of
    /// using nameof. Reading BellIconTemplate therefore yields "ClockIconTemplate", and anything
    /// registered under "BellIconTemplate" is never reached through it. Because the value is a
    /// plain literal, renaming the property leaves it unchanged. No property in this class is named
    /// ClockIconTemplate, so the value does not collide with any other key here.
    /// </summary>
    public static string BellIconTemplate => "ClockIconTemplate";
    /// <summary>
    /// From this entry on, the getters use nameof again, so the rule that each value equals its
    /// property name applies once more.
    /// </summary>
    public static string FilterIconTemplate => nameof(FilterIconTemplate);
    public static string ZoomInIconTemplate => nameof(ZoomInIconTemplate);
    public static string ZoomOutIconTemplate => nameof(ZoomOutIconTemplate);
    public static string MagnifyInIconTemplate => nameof(MagnifyInIconTemplate);
    public static string MagnifyOutIconTemplate => nameof(MagnifyOutIconTemplate);
    public static string CopyArrowRightIconTemplate => nameof(CopyArrowRightIconTemplate);
    public static string AcceptCallIconTemplate => nameof(AcceptCallIconTemplate);
    public static string DeclineCallIconTemplate => nameof(DeclineCallIconTemplate);
    public static string OpenDoorIconTemplate => nameof(OpenDoorIconTemplate);
    public static string ColorPickerIconTemplate => nameof(ColorPickerIconTemplate);
    public static string CameraCircleIconTemplate => nameof(CameraCircleIconTemplate);
    public static string CameraPtzIconTemplate => nameof(CameraPtzIconTemplate);
    public static string CircleIconTemplate => nameof(CircleIconTemplate);
    public static string DirectionIconTemplate => nameof(DirectionIconTemplate);
    public static string ExportNotesIconTemplate => nameof(ExportNotesIconTemplate);
    public static string ExclusiveKeyFrameIconTemplate => nameof(ExclusiveKeyFrameIconTemplate);
    public static string KeyFrameIconTemplate => nameof(KeyFrameIconTemplate);
    public static string BoundingBoxIconTemplate => nameof(BoundingBoxIconTemplate);
    public static string VideoRedactionIconTemplate => nameof(VideoRedactionIconTemplate);
    public static string LockedLockIconTemplate => nameof(LockedLockIconTemplate);
    public static string CheckMarkIconTemplate => nameof(CheckMarkIconTemplate);
    public static string ComponentIconTemplate => nameof(ComponentIconTemplate);
    public static string OpenedDoorIconTemplate => nameof(OpenedDoorIconTemplate);
    public static string MicrophoneMutedIconTemplate => nameof(MicrophoneMutedIconTemplate);
    public static string HeadphonesIconTemplate => nameof(HeadphonesIconTemplate);
    public static string HeadphonesMutedIconTemplate => nameof(HeadphonesMutedIconTemplate);
    public static string AutotrackingIconTemplate => nameof(AutotrackingIconTemplate);
    public static string CopyIconTemplate => nameof(CopyIconTemplate);
    public static string ImageIconTemplate => nameof(ImageIconTemplate);
    public static string SearchOptionsIconTemplate => nameof(SearchOptionsIconTemplate);
    public static string FocusOnContentIconTemplate => nameof(FocusOnContentIconTemplate);
    public static string TableSettingsIconTemplate => nameof(TableSettingsIconTemplate);
    public static string InVehicleIconTemplate => nameof(InVehicleIconTemplate);
    
    /// <summary>
    /// New keys should keep the nameof form, so that each value tracks its name. Identifiers within
    /// a class are unique, so nameof also keeps every value distinct from the others here.
    /// </summary>
    public static string AnalyticsIconTemplate => nameof(AnalyticsIconTemplate);
}
