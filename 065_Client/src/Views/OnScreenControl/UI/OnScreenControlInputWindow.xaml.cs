/*
 * Code-behind for the input window; a drag delta moves the window by the same horizontal and
 * vertical offset.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace Client.Views.OnScreenControl.UI;

public partial class OnScreenControlInputWindow
{
    public OnScreenControlInputWindow()
        => InitializeComponent();

    /// <summary>
    /// Adding each DragDelta change to Left and Top lets the window follow the pointer while
    /// dragged.
    /// </summary>
    private void OnDragDelta(object sender, DragDeltaEventArgs e)
    {
        Left += e.HorizontalChange;
        Top += e.VerticalChange;
    }
}
