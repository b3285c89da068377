/*
 * Central list of brush resource keys. Each property returns its own name through nameof, so the
 * key text always equals the property name and is fixed at compile time. DesignTimeOnlyStyle, for
 * example, passes DefaultBackground and DefaultForeground to FindResource. Renaming a property
 * therefore changes the key it looks up, and any dictionary entry still using the old text stops
 * matching.
 */
namespace Client.Themes.StyleKeys
{
    /// <summary>
    /// Static read-only properties rather than const fields: they can't be used in attribute
    /// arguments or switch case labels, but XAML can reach them through x:Static.
    /// </summary>
    public static class AcsBrushKeys
    {
        /// <summary>
        /// Example: ActionRulesWizardHoverBackground returns the literal
        /// "ActionRulesWizardHoverBackground"; nameof is resolved at compile time, so each call
        /// returns the same interned string with no reflection.
        /// </summary>
        public static string ActionRulesWizardHoverBackground => nameof(ActionRulesWizardHoverBackground);
        public static string AddGridComboBoxSelectedBorderBrush => nameof(AddGridComboBoxSelectedBorderBrush);
        public static string AdornerBrush => nameof(AdornerBrush);
        public static string ArrangeButtonBackground => nameof(ArrangeButtonBackground);
        public static string ArrangeButtonBorderBrush => nameof(ArrangeButtonBorderBrush);
        public static string ArrangeButtonHoverOverBackground => nameof(ArrangeButtonHoverOverBackground);
        public static string ArrangeButtonSelectedBackground => nameof(ArrangeButtonSelectedBackground);
        public static string BasicNavigationBackground => nameof(BasicNavigationBackground);
        public static string BasicNavigationBorderBrush => nameof(BasicNavigationBorderBrush);
        /// <summary>
        /// CachedTabControl keys are distinct strings from the TabControl keys further down, so
        /// "CachedTabControlHoverBackground" and "TabControlHoverBackground" name two separate
        /// resources that each need their own entry.
        /// </summary>
        public static string CachedTabControlButtonBackground => nameof(CachedTabControlButtonBackground);
        public static string CachedTabControlButtonForeground => nameof(CachedTabControlButtonForeground);
        public static string CachedTabControlDockablePanelBackground => nameof(CachedTabControlDockablePanelBackground);
        public static string CachedTabControlDockablePanelBorderBrush => nameof(CachedTabControlDockablePanelBorderBrush);
        public static string CachedTabControlHoverBackground => nameof(CachedTabControlHoverBackground);
        public static string CachedTabControlHoverForeground => nameof(CachedTabControlHoverForeground);
        public static string CachedTabControlSelectedBackground => nameof(CachedTabControlSelectedBackground);
        public static string CachedTabControlSelectedForeground => nameof(CachedTabControlSelectedForeground);
        public static string CameraStatusBorderBrush => nameof(CameraStatusBorderBrush);
        public static string ConfigurationMenuBorderBrush => nameof(ConfigurationMenuBorderBrush);
        /// <summary>
        /// Pressed, Hover and Selected states each get their own key, so the configuration menu
        /// needs one entry per state.
        /// </summary>
        public static string ConfigurationMenuGroupPressedBackground => nameof(ConfigurationMenuGroupPressedBackground);
        public static string ConfigurationMenuHoverBackground => nameof(ConfigurationMenuHoverBackground);
        public static string ConfigurationMenuHoverRectangle => nameof(ConfigurationMenuHoverRectangle);
        public static string ConfigurationMenuSelectedBackground => nameof(ConfigurationMenuSelectedBackground);
        public static string ConfigurationMenuSelectedForeground => nameof(ConfigurationMenuSelectedForeground);
        public static string ConfigurationMenuSelectedRectangle => nameof(ConfigurationMenuSelectedRectangle);
        public static string ConfigurationPanelExpanderIconForeground => nameof(ConfigurationPanelExpanderIconForeground);
        public static string ConfigurationPanelBackground => nameof(ConfigurationPanelBackground);
        public static string ConfigurationPanelBorder => nameof(ConfigurationPanelBorder);
        /// <summary>
        /// Order in this list has no effect on lookup: the ClientTheme keys here and
        /// TabControlSelectedForeground below sit outside alphabetical order and resolve the same.
        /// </summary>
        public static string ClientThemeHoverForeground => nameof(ClientThemeHoverForeground);
        public static string ClientThemeSelectedForeground => nameof(ClientThemeSelectedForeground);
        public static string DockablePanelArrowBackground => nameof(DockablePanelArrowBackground);
        public static string DockablePanelArrowForeground => nameof(DockablePanelArrowForeground);
        /// <summary>
        /// DefaultBackground and DefaultForeground are the two keys DesignTimeOnlyStyle resolves in
        /// its constructor; if the loaded theme lacks either entry, FindResource throws
        /// ResourceNotFoundException there.
        /// </summary>
        public static string DefaultBackground => nameof(DefaultBackground);
        public static string DefaultBorderBrush => nameof(DefaultBorderBrush);
        public static string DefaultForeground => nameof(DefaultForeground);
        public static string FeedbackForeground => nameof(FeedbackForeground);
        public static string FeedbackHoverForeground => nameof(FeedbackHoverForeground);
        public static string FeedbackSelectionForeground => nameof(FeedbackSelectionForeground);
        public static string FlyoutBackground => nameof(FlyoutBackground);
        public static string FlyoutBorderBrush => nameof(FlyoutBorderBrush);
        public static string GridConfigBackground => nameof(GridConfigBackground);
        public static string GridConfigBorderBrush => nameof(GridConfigBorderBrush);
        public static string InfoBorderControlBackground => nameof(InfoBorderControlBackground);
        public static string InformationBoxControlBackground => nameof(InformationBoxControlBackground);
        public static string InformationBoxControlBorderBrush => nameof(InformationBoxControlBorderBrush);
        public static string InformationBoxControlForeground => nameof(InformationBoxControlForeground);
        public static string MapItemSelectedBorderBrush => nameof(MapItemSelectedBorderBrush);
        public static string MapIconHoverForeground => nameof(MapIconHoverForeground);
        public static string MapIconSelectionForeground => nameof(MapIconSelectionForeground);
        /// <summary>
        /// No Background or Foreground suffix here; the key text is exactly
        /// "NumericUpDownDisabled".
        /// </summary>
        public static string NumericUpDownDisabled => nameof(NumericUpDownDisabled);
        public static string OverlayItemBackground => nameof(OverlayItemBackground);
        public static string OverlayItemBorderBrush => nameof(OverlayItemBorderBrush);
        /// <summary>
        /// Recording indicator keys include the Brush suffix in their text, so the entry must be
        /// named "RecordingIndicatorMotionBrush", not "RecordingIndicatorMotion".
        /// </summary>
        public static string RecordingIndicatorVideoBorderBrush => nameof(RecordingIndicatorVideoBorderBrush);
        public static string RecordingIndicatorVideoFillBrush => nameof(RecordingIndicatorVideoFillBrush);
        public static string RecordingIndicatorMotionBrush => nameof(RecordingIndicatorMotionBrush);
        public static string RecordingIndicatorObjectDetectionBrush => nameof(RecordingIndicatorObjectDetectionBrush);
        public static string RecordingIndicatorActionRuleBrush => nameof(RecordingIndicatorActionRuleBrush);
        public static string ScheduleBackground => nameof(ScheduleBackground);
        public static string ScheduleBorderBrush => nameof(ScheduleBorderBrush);
        /// <summary>
        /// The four timeslot keys cover Hover, Selected, Selecting and Unselecting as separate
        /// strings; lookup is by exact key, so an undefined one is not taken from another.
        /// </summary>
        public static string ScheduleTimeslotHoverBackground => nameof(ScheduleTimeslotHoverBackground);
        public static string ScheduleTimeslotSelectedBackground => nameof(ScheduleTimeslotSelectedBackground);
        public static string ScheduleTimeslotSelectingBackground => nameof(ScheduleTimeslotSelectingBackground);
        public static string ScheduleTimeslotUnselectingBackground => nameof(ScheduleTimeslotUnselectingBackground);        
        public static string SidePanelBackground => nameof(SidePanelBackground);
        public static string StatusBarBackground => nameof(StatusBarBackground);
        public static string StatusBarBorderBrush => nameof(StatusBarBorderBrush);
        public static string TabControlBackground => nameof(TabControlBackground);
        public static string TabControlBorderBrush => nameof(TabControlBorderBrush);
        public static string TabControlHoverBackground => nameof(TabControlHoverBackground);
        public static string TabControlHoverBorderBrush => nameof(TabControlHoverBorderBrush);
        public static string TabControlHoverForeground => nameof(TabControlHoverForeground);
        public static string TabControlSelectedBackground => nameof(TabControlSelectedBackground);
        public static string TabControlSelectedBorderBrush => nameof(TabControlSelectedBorderBrush);
        public static string TagHoverBackground => nameof(TagHoverBackground);
        public static string TagSelectedBackground => nameof(TagSelectedBackground);
        public static string TabControlSelectedForeground => nameof(TabControlSelectedForeground);
        /// <summary>
        /// Every Timeline key ends in Brush and that suffix is part of the key; e.g.
        /// TimelineBackgroundBrush looks up "TimelineBackgroundBrush".
        /// </summary>
        public static string TimelineBackgroundBrush => nameof(TimelineBackgroundBrush);
        public static string TimelineBadgeDefaultBackgroundBrush => nameof(TimelineBadgeDefaultBackgroundBrush);        
        public static string TimelineBadgeBorderBrush => nameof(TimelineBadgeBorderBrush);
        public static string TimelineBadgeDefaultForegroundBrush => nameof(TimelineBadgeDefaultForegroundBrush);
        public static string TimelineCameraNameSelectedBorderBrush => nameof(TimelineCameraNameSelectedBorderBrush);
        public static string TimelineDateFontBrush => nameof(TimelineDateFontBrush);
        public static string TimelineExportedExclusionBrush => nameof(TimelineExportedExclusionBrush);
        public static string TimelineExportMarkerBorderBrush => nameof(TimelineExportMarkerBorderBrush);
        public static string TimelineFadedRecordingBrush => nameof(TimelineFadedRecordingBrush);
        public static string TimelineFilterBookmarkIconBrush => nameof(TimelineFilterBookmarkIconBrush);
        public static string TimelineFilterSmartSearchIconBrush => nameof(TimelineFilterSmartSearchIconBrush);
        /// <summary>
        /// Future variants are separate keys from their present ones, e.g.
        /// TimelineFutureHourLineBrush versus TimelineHourLineBrush, so each needs its own entry.
        /// </summary>
        public static string TimelineFutureDateFontBrush => nameof(TimelineFutureDateFontBrush);
        public static string TimelineFutureHourLineBrush => nameof(TimelineFutureHourLineBrush);
        public static string TimelineFutureMinuteLineBrush => nameof(TimelineFutureMinuteLineBrush);
        public static string TimelineFutureTimeFontBrush => nameof(TimelineFutureTimeFontBrush);        
        public static string TimelineHourLineBrush => nameof(TimelineHourLineBrush);
        public static string TimelineKeyFrameUnselectedForegroundBrush => nameof(TimelineKeyFrameUnselectedForegroundBrush);
        public static string TimelineLoadFailedBrush => nameof(TimelineLoadFailedBrush);
        public static string TimelineLoadingBrush => nameof(TimelineLoadingBrush);
        public static string TimelineMinuteLineBrush => nameof(TimelineMinuteLineBrush);
        public static string TimelineNowMarkerBrush => nameof(TimelineNowMarkerBrush);
        public static string TimelineOutsideRangeBrush => nameof(TimelineOutsideRangeBrush);
        public static string TimelineRecordingBrush => nameof(TimelineRecordingBrush);
        /// <summary>
        /// TimelineDarkRecordingBrush and TimelineLightRecordingBrush are keys distinct from
        /// TimelineRecordingBrush, so one dictionary can hold all three side by side.
        /// </summary>
        public static string TimelineDarkRecordingBrush => nameof(TimelineDarkRecordingBrush);
        public static string TimelineLightRecordingBrush => nameof(TimelineLightRecordingBrush);
        public static string TimelineTimeFontBrush => nameof(TimelineTimeFontBrush);
        public static string UserPermissionTreeViewBackground => nameof(UserPermissionTreeViewBackground);
        /// <summary>
        /// ViewNavigation states (Highlight, Hover, Navigated, Selected) each have their own key,
        /// and Rectangle keys are separate from Background ones even for the same state.
        /// </summary>
        public static string ViewNavigationHighlightBackground => nameof(ViewNavigationHighlightBackground);
        public static string ViewNavigationHighlightForeground => nameof(ViewNavigationHighlightForeground);
        public static string ViewNavigationHoverBackground => nameof(ViewNavigationHoverBackground);
        public static string ViewNavigationHoverRectangle => nameof(ViewNavigationHoverRectangle);
        public static string ViewNavigationNavigatedRectangle => nameof(ViewNavigationNavigatedRectangle);
        public static string ViewNavigationSelectedBackground => nameof(ViewNavigationSelectedBackground);
        public static string ViewNavigationSelectedForeground => nameof(ViewNavigationSelectedForeground);
        public static string VideoRedactionBoundingBoxBorderBrush => nameof(VideoRedactionBoundingBoxBorderBrush);
        public static string VideoViewSelectedBorderBrush => nameof(VideoViewSelectedBorderBrush);
        public static string VolumeControlPopupBackground => nameof(VolumeControlPopupBackground);
        /// <summary>
        /// Adding a key means a new property whose name is the key text, plus a matching entry in
        /// any dictionary meant to supply it.
        /// </summary>
        public static string WorkspacePanelBorderBackground => nameof(WorkspacePanelBorderBackground);
    }
}
