namespace Client.Common.UI.Styles.ContextMenu
{
    /// <summary>
    /// Class containing style keys for custom controls defined in this project.
    /// </summary>
    public static class ContextMenuStyleKeys
    {
        /// <summary>
        /// Gets a style key for controls using the <see cref="System.Windows.Controls.Menu"/> style in the default view.
        /// </summary>
        public static string MenuContextMenuStyle
        {
            get
            {
                // The returned key carries a prefix that the property name lacks, so it must match
                // the resource key as written here.
                return "TelvonexMenuContextMenuStyle";
            }
        }

        /// <summary>
        /// Gets a style key for controls using the default <see cref="System.Windows.Controls.ContextMenu"/> style in the default view.
        /// </summary>
        public static string ContextMenuItemStyle
        {
            get
            {
                // This key also carries the prefix and must match the resource key exactly.
                return "TelvonexContextMenuItemStyle";
            }
        }
    }
}
