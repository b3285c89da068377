namespace Client.Management.DeviceManagement.Flyout;

using Client.Common.Flyout;

/// <summary>
/// Flyouts in the workspace. SelectedFlyoutItem is the one currently open, and PinnedFlyoutItem is
/// the one kept open. The Pin and Close commands act on these items.
/// </summary>
public interface IFlyoutBarViewModel
{
    /// <summary>
    /// Gets the workspace flyouts.
    /// </summary>
    /// <value>
    /// The workspace flyouts.
    /// </value>
    Telvonex.UI.Mvvm.SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; }

    /// <summary>
    /// Gets the selected flyout.
    /// </summary>
    /// <value>
    /// The selected flyout.
    /// </value>
    IFlyoutItemViewModel SelectedFlyoutItem { get; }

    /// <summary>
    /// Gets the pinned flyout.
    /// </summary>
    /// <value>
    /// The pinned flyout.
    /// </value>
    IFlyoutItemViewModel PinnedFlyoutItem { get; }

    /// <summary>
    /// Gets the pin flyout command.
    /// </summary>
    System.Windows.Input.ICommand PinFlyoutCommand { get; }

    /// <summary>
    /// Gets the close flyout command.
    /// </summary>
    System.Windows.Input.ICommand CloseFlyoutCommand { get; }
}
