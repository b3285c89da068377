namespace Client.Common.UI.Controls.Themes.Search
{
    /// <summary>
    /// Class containing style keys for the default search control.
    /// </summary>
    public static class SearchControlStyleKeys
    {
        /// <summary>
        /// Gets a style key for the background brush of the clear button.
        /// </summary>
        public static string ClearButtonBackgroundBrush
        {
            get
            {
                // Resource key for the brush; it must match the dictionary entry exactly.
                return "ClearButtonBackgroundBrush";
            }
        }

        /// <summary>
        /// Gets a style key for the clear symbol brush of the clear button.
        /// </summary>
        public static string ClearSymbolBrush
        {
            get
            {
                // The returned key must match the brush's resource key exactly.
                return "ClearSymbolBrush";
            }
        }

        /// <summary>
        /// Gets a style key for the clear symbol brush of the clear button when hovered.
        /// </summary>
        public static string ClearSymbolMouseOverBrush
        {
            get
            {
                // The returned key must match the brush's resource key exactly.
                return "ClearSymbolMouseOverBrush";
            }
        }
    }
}
