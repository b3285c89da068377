/*
 * View model contract for a workspace flyout bar. It holds a selectable collection of flyouts, the
 * selected and pinned items, and commands to pin or close a flyout.
 */
namespace Client.Common.Flyout.Private
{
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    public interface IWorkspaceFlyoutBarViewModel
    {
        SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; }

        IFlyoutItemViewModel SelectedFlyoutItem { get; }

        IFlyoutItemViewModel PinnedFlyoutItem { get; }

        ICommand PinFlyoutCommand { get; }

        ICommand CloseFlyoutCommand { get; }
    }
}
