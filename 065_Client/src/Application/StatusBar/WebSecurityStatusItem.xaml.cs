/*
 * Code-behind for a status bar item whose content is defined in its XAML.
 */
using System.Windows.Controls.Primitives;

namespace Client.Application.StatusBar;

public partial class WebSecurityStatusItem : StatusBarItem
{
    public WebSecurityStatusItem()
    {
        InitializeComponent();
    }
}
