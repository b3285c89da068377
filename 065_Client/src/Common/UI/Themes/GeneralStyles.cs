namespace Client.Common.UI.Themes
{
    /// <summary>
    /// Class containing general styles keys for keys styles defined in this project.
    /// </summary>
    public static class GeneralStyles
    {
        /// <summary>
        /// Gets a style key for a Black large title <see cref="System.Windows.Controls.TextBlock"/>.
        /// </summary>
        public static string LargeBlackTitleTextBlockStyle
        {
            get
            {
                // The returned string must match the x:Key of the style in the resource
                // dictionary, or the lookup fails.
                return "LargeBlackTitleTextBlockStyle";
            }
        }

        /// <summary>
        /// Gets a style key for a Black large description <see cref="System.Windows.Controls.TextBlock"/>.
        /// </summary>
        public static string LargeBlackDescriptionTextBlockStyle
        {
            get
            {
                // The returned string must match the resource key exactly.
                return "LargeBlackDescriptionTextBlockStyle";
            }
        }
    }
}
