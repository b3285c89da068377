namespace Client.Application.StatusBar
{
    /// <summary>
    /// Typed static class containing keys for all resources used in the Client.StatusBar
    /// </summary>
    public static class StatusBarResourceKeys
    {
        /// <summary>
        /// Gets the combo box style key.
        /// </summary>
        public static string ComboBoxStyleKey
        {
            // This key must match the x:Key of the style in the XAML resource dictionary, or
            // lookups by this key find no style.
            get { return "StatusBarComboBoxStyleKey"; }
        }
    }
}
