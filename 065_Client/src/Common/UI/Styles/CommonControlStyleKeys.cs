namespace Client.Common.UI.Styles
{
    /// <summary>
    /// Class containing style keys for custom controls defined in this project.
    /// </summary>
    public static class CommonControlStyleKeys
    {
        /// <summary>
        /// Gets a style key for the default dialog border.
        /// </summary>
        public static string DialogBorderStyleKey
        {
            get
            {
                // The returned string must match the x:Key of the dialog border style.
                return "DialogBorderStyleKey";
            }
        }
    }
}
