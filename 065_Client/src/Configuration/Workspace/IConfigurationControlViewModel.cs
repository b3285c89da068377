using Telvonex.UI.Mvvm.ConcurrentObservableCollection;
using Client.Application.Workspace;
using Client.Configuration.Tab;

namespace Client.Configuration.Workspace
{
    /// <summary>
    /// The configuration workspace: its menu of configuration items, filtered by <see cref="Filter"/>,
    /// and the item shown.
    /// </summary>
    public interface IConfigurationControlViewModel : IWorkspaceControlViewModel
    {
        string Filter { get; set; }

        IConcurrentObservableCollection<IConfigurationItem> ConfigurationItems { get; }

        IConfigurationItem SelectedItem { get; set; }

        IConfigurationItem CurrentConfigurationItem { get; set; }
    }
}
