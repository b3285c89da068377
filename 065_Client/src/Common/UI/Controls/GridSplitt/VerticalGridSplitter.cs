namespace Client.Common.UI.Controls.GridSplitt
{
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// A splitter between two columns of a grid, dragged sideways.
    /// </summary>
    public class VerticalGridSplitter : GridSplitter
    {
        public VerticalGridSplitter()
        {
            Width = 5;
            HorizontalAlignment = HorizontalAlignment.Center;
            VerticalAlignment = VerticalAlignment.Stretch;
            ResizeDirection = GridResizeDirection.Columns;
            ResizeBehavior = GridResizeBehavior.PreviousAndNext;
        }
    }
}
