namespace Client.Common.UI.Controls.TimeLine
{
    using System.Windows.Controls;

    /// <summary>
    /// The items panel of the timeline's rows: all rows have the same height, and only the rows in view are made.
    /// </summary>
    public class VirtualizingUniformedPanel : VirtualizingStackPanel
    {
    }
}
