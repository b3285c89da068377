using System.Windows.Input;

namespace Client.Application.Workspace.Private
{
    /// <summary>
    /// Commands that open and close a menu button's context menu.
    /// </summary>
    public interface IMenuButtonControlViewModel
    {
        ICommand OpenContextMenuCommand { get; set; }
        ICommand CloseContextMenuCommand { get; set; }

        /// <summary>
        /// The element that had the keyboard focus before Alt moved it to the menu button.
        /// </summary>
        System.Windows.IInputElement PreviousFocusElement { get; set; }
    }
}
