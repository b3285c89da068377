/*
 * String constants that name WPF shared size groups: three for stream profile columns and one for
 * the first advanced settings column. Each value equals its constant's name.
 */
namespace Client.Configuration.Rules.Controls
{
    /// <summary>
    /// Contains shared size group names.
    /// </summary>
    internal static class SharedSizeGroups
    {
        public const string StreamProfileFirstColumn = "StreamProfileFirstColumn";
        public const string StreamProfileSecondColumn = "StreamProfileSecondColumn";
        public const string StreamProfileThirdColumn = "StreamProfileThirdColumn";
        public const string AdvancedSettingsFirstColumn = "AdvancedSettingsFirstColumn";
    }
}
