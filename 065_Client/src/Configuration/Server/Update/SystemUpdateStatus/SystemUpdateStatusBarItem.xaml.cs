/*
 * Code-behind for the status bar item XAML; it only loads the markup.
 */
using System.Windows.Controls.Primitives;

namespace Client.Configuration.Server.Update.SystemUpdateStatus;

public partial class SystemUpdateStatusBarItem : StatusBarItem
{
    public SystemUpdateStatusBarItem()
    {
        InitializeComponent();
    }
}
