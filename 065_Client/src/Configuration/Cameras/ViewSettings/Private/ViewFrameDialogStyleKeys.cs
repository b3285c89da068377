using System.Windows;
using Client.Common;
using Client.Configuration.Cameras.ViewSettings.Private;

namespace Client.Configuration.Cameras.ViewSettings.Private
{
    /// <summary>
    /// Only GridConfigStyle carries a View prefix in its key; the other keys match their property
    /// names. Renaming a key here must be matched in the XAML resource dictionary.
    /// </summary>
    internal static class ViewFrameDialogStyleKeys
    {
        /// <summary> Gets the name of the styleKey. </summary>
        public static string GridConfigStyle => "ViewGridConfigStyle";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string GridConfigSelectedStyle => "GridConfigSelectedStyle";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string GridConfigAddedStyle => "GridConfigAddedStyle";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string GridConfigEmptyStyle => "GridConfigEmptyStyle";
    }
}
