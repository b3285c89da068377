/*
 * Settable commands for opening and closing a menu button's context menu.
 */
using System.Windows.Input;

namespace Client.Application.Workspace.Private
{
    public interface IMenuButtonControlViewModel
    {
        ICommand OpenContextMenuCommand { get; set; }
        ICommand CloseContextMenuCommand { get; set; }
    }
}
