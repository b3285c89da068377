using System.Windows;

namespace Client.Configuration.Rules
{
    /// <summary>
    /// Provides static read only access to resource colors in the rules configuration.
    /// </summary>
    public static class RulesColorStyleKeys
    {
        /// <summary> Gets the name of the styleKey. </summary>
        public static string ListBackgroundColorBrush => "ArrangeButtonListBackgroundBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ListBorderColorBrush => "ArrangeButtonListBorderBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ButtonBackgroundColorBrush => "ArrangeButtonBackgroundColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ButtonBorderColorBrush => "ArrangeButtonBorderColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ButtonPressedBackgroundColorBrush => "ArrangeButtonPressedBackgroundColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ButtonPressedBorderColorBrush => "ArrangeButtonPressedBorderColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ButtonMouseOverBackgroundColorBrush => "ArrangeButtonMouseOverBackgroundColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string ButtonMouseOverBorderColorBrush => "ArrangeButtonMouseOverBorderColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string RulesSelectionColorBrush => "RulesSelectionColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string RulesSelectedTextColorBrush => "RulesSelectedTextColorBrush";

        /// <summary> Gets the name of the styleKey. </summary>
        public static string RulesDialogBorderColorBrush => "RulesDialogBorderColorBrush";
    }
}
