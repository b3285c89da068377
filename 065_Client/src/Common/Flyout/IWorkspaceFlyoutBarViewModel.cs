using Telvonex.UI.Mvvm;
using System.Windows.Input;
using System.ComponentModel;

namespace Client.Common.Flyout
{
    /// <summary>
    /// Bar of workspace flyouts where one item can be selected and one pinned; the two may differ.
    /// </summary>
    public interface IWorkspaceFlyoutBarViewModel
    {
        SelectableCollection<IFlyoutItemViewModel> WorkspaceFlyouts { get; }

        IFlyoutItemViewModel SelectedFlyoutItem { get; }

        IFlyoutItemViewModel PinnedFlyoutItem { get; }

        ICommand PinFlyoutCommand { get; }

        ICommand CloseFlyoutCommand { get; }
    }

    /// <summary>
    /// Flyout entry shown in the bar; Width and IsResizingToLeft are settable so a resize can
    /// update them.
    /// </summary>
    public interface IFlyoutItemViewModel : ISelectable, IViewModelBase, INotifyPropertyChanged
    {
        FlyoutId Id { get; }

        string Name { get; }

        string TelemetryName { get; }

        double Width { get; set; }

        IViewModelBase FlyoutContentViewModel { get; }

        bool IsPinned { get; set; }

        string Tooltip { get; set; }

        ICommand ResizeCommand { get; }

        /// <summary>
        /// Tells which edge a resize drags from, which decides whether width grows to the left or
        /// right.
        /// </summary>
        bool IsResizingToLeft { get; set; }

        /// <summary>
        /// True while the workspace the flyout belongs to is the selected one (always, for a flyout of no workspace).
        /// </summary>
        bool IsAssociatedWorkspaceSelected { get; }

        /// <summary>
        /// Selecting the flyout pins it instead of opening it over the workspace.
        /// </summary>
        bool IsAlwaysPinnedWhenSelected { get; }
    }
}
