/*
 * Flyout bar view model with a selectable set of flyouts, the selected and pinned items, and
 * commands to pin or close a flyout.
 */
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Common.Flyout;

namespace Client.Management.CameraManagementTab.Flyout
{
    public interface IFlyoutBarViewModel
    {
        SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; }
        IFlyoutItemViewModel SelectedFlyoutItem { get; }
        IFlyoutItemViewModel PinnedFlyoutItem { get; }
        ICommand PinFlyoutCommand { get; }
        ICommand CloseFlyoutCommand { get; }
    }
}
