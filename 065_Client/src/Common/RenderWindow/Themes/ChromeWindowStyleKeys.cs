namespace Client.Common.RenderWindow.Themes
{
    /// <summary>
    /// Provides static read only access to the styles of the ChromeWindowStyle and ChromeDialogStyle.
    /// </summary>
    public static class ChromeWindowStyleKeys
    {
        /// <summary> Gets the name of the style key for ChromeWindow windows. </summary>
        public static string ChromeWindowStyle => "ChromeWindowStyle";

        /// <summary> Gets the name of the style key for ChromeWindow dialog windows. </summary>
        public static string ChromeDialogStyle => "ChromeDialogStyle";
    }
}
