using System.ComponentModel;
using Telvonex.UI.Mvvm;

namespace Client.Application.AlarmsAndTasks;

/// <summary>
/// Exposes properties for the <see cref="WorkspacePanelViewModel"/>.
/// </summary>
public interface IWorkspacePanelViewModel : IViewModelBase, INotifyPropertyChanged
{
    /// <summary>
    /// Gets or sets a value indicating
    /// if the panel is expanded (grid splitter opened) or closed (grid splitter closed).
    /// </summary>
    bool IsExpanded { get; set; }

    /// <summary>
    /// Gets or sets the selected tab item, e.g. <see cref="TabHeaderType"/>.
    /// </summary>
    int SelectedTabItem { get; set; }

    /// <summary>
    /// Gets a value indicating if the alarms can be accessed.
    /// </summary>
    bool CanAccessAlarms { get; }
}
