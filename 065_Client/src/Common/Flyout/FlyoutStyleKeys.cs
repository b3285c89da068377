namespace Client.Common.Flyout
{
    /// <summary>
    ///     Contains keys for all the flyout styles.
    /// </summary>
    public static class FlyoutStyleKeys
    {
        /// <summary>
        /// Base style for tree view items; there may be other different base styles in case a control need to behave differently.
        /// </summary>
        public static string TreeViewItemBaseStyleKey => "TreeViewItemBaseStyle";
    }
}
