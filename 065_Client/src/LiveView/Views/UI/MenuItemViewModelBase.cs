/*
 * Empty shared base type that lets submenu lists hold any kind of menu entry.
 */
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.Views.UI
{
    public class MenuItemViewModelBase : ViewModelBase
    {
    }
}
