namespace Client.Common.UI.Controls.GridIcon
{
    /// <summary>
    /// The icon of a view (grid) on a map.
    /// </summary>
    public class ViewIconControl : GridIconControl
    {
    }
}
