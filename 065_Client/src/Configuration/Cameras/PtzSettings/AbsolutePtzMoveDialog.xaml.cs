/*
 * Centres the absolute PTZ move window on the mouse cursor once it has loaded, dividing the
 * cursor's screen-pixel position by the factor that GetDpi returns.
 */
using Client.Common.UI;
using System.Windows;

namespace Client.Configuration.Cameras.PtzSettings;

public partial class AbsolutePtzMoveDialog
{
    public AbsolutePtzMoveDialog()
    {
        InitializeComponent();
    }

    private void WindowsLoaded(object sender, RoutedEventArgs e)
    {
        var factor = this.GetDpi();
        this.Top = System.Windows.Forms.Cursor.Position.Y / factor.Height - this.ActualHeight / 2;
        this.Left = System.Windows.Forms.Cursor.Position.X / factor.Width - this.ActualWidth / 2;
    }
}
