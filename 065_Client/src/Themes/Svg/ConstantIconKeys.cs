/*
 * Named string keys for theme, status, point, badge and detection icons, exposed as static
 * read-only properties. Every value comes from nameof and so equals the property's own name; for
 * example, RedFailureIconTemplate yields the string "RedFailureIconTemplate". Any lookup that
 * matches these strings against resource keys therefore depends on the property names and the
 * resource key names staying identical.
 */
namespace Client.Themes.Svg
{
    public static class ConstantIconKeys
    {
        /// <summary>
        /// Renaming any property in this class also changes its string value, so a resource keyed
        /// by the old name would no longer be found.
        /// </summary>
        public static string TelvonexYellowLightThemeIconTemplate { get; } = nameof(TelvonexYellowLightThemeIconTemplate);

        public static string TelvonexYellowDarkThemeIconTemplate { get; } = nameof(TelvonexYellowDarkThemeIconTemplate);

	    public static string TelvonexSystemLightThemeIconTemplate { get; } = nameof(TelvonexSystemLightThemeIconTemplate);

        public static string TelvonexSystemDarkThemeIconTemplate { get; } = nameof(TelvonexSystemDarkThemeIconTemplate);

        public static string RedFailureIconTemplate { get; } = nameof(RedFailureIconTemplate);

        public static string YellowFailureIconTemplate { get; } = nameof(YellowFailureIconTemplate);

        public static string WarningIconTemplate { get; } = nameof(WarningIconTemplate);

        public static string RedTriangleIconTemplate { get; } = nameof(RedTriangleIconTemplate);

        public static string MaintenanceIconTemplate { get; } = nameof(MaintenanceIconTemplate);

        public static string SyncIconTemplate { get; } = nameof(SyncIconTemplate);

        public static string TelvonexLogoIconTemplate { get; } = nameof(TelvonexLogoIconTemplate);

        public static string PointBlueIconTemplate { get; } = nameof(PointBlueIconTemplate);

        public static string PointRedIconTemplate { get; } = nameof(PointRedIconTemplate);

		public static string PointYellowIconTemplate { get; } = nameof(PointYellowIconTemplate);

		public static string FlatPointContinuousIconTemplate { get; } = nameof(FlatPointContinuousIconTemplate);

		public static string FlatPointMotionIconTemplate { get; } = nameof(FlatPointMotionIconTemplate);

		public static string FlatPointManualIconTemplate { get; } = nameof(FlatPointManualIconTemplate);

		public static string RedTaskCanceledIconTemplate { get; } = nameof(RedTaskCanceledIconTemplate);

		public static string GreenSuccessIconTemplate { get; } = nameof(GreenSuccessIconTemplate);

		public static string BigRedFailureIconTemplate { get; } = nameof(BigRedFailureIconTemplate);

		/// <summary>
		/// The badge keys follow the same nameof rule, but their values end in BadgeTemplate rather
		/// than IconTemplate.
		/// </summary>
		public static string GooglePlayBadgeTemplate { get; } = nameof(GooglePlayBadgeTemplate);

		public static string MotionIconTemplate { get; } = nameof(MotionIconTemplate);

		public static string RecordingIconTemplate { get; } = nameof(RecordingIconTemplate);

		public static string AppStoreBadgeTemplate { get; } = nameof(AppStoreBadgeTemplate);

		/// <summary>
		/// These two keys have no IconTemplate suffix; their values are still exactly the property
		/// names.
		/// </summary>
		public static string MotionDetectionIndicator { get; } = nameof(MotionDetectionIndicator);

		public static string ObjectDetectionIndicator { get; } = nameof(ObjectDetectionIndicator);
	}
}
