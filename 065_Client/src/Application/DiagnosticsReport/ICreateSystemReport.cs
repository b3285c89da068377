using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Application.DiagnosticsReport;

/// <summary>
/// Action to create system report.
/// </summary>
public interface ICreateSystemReport
{
    /// <summary>
    /// Gets and displays a server configuration sheet if successful. Otherwise display a message box with error.
    /// </summary>
    /// <param name="owner">The owner <see cref="System.Windows.Window"/>.</param>
    /// <param name="fileNamePrefix">Prefix of the filename including timestamp.</param>
    /// <param name="serverId">The <see cref="ServerId"/> of the server.</param>
    Task GetAndDisplayServerConfigurationSheetAsync(System.Windows.Window owner, string fileNamePrefix, ServerId serverId);

    /// <summary>
    /// Gets and displays a client configuration sheet if successful. Otherwise display a message box with error.
    /// </summary>
    /// <param name="owner">The owner <see cref="System.Windows.Window"/>.</param>
    /// <param name="fileNamePrefix">Prefix of the filename including timestamp.</param>
    Task GetAndDisplayClientConfigurationSheetAsync(System.Windows.Window owner, string fileNamePrefix);

    /// <summary>
    /// Gets and saves a "System Report" asynchronously.
    /// </summary>
    /// <param name="owner">The owner <see cref="IViewModelBase"/>.</param>
    /// <param name="fileNamePrefix">Prefix of the filename to be supplied to <see cref="ISaveFileDialog"/>.</param>
    Task GetAndSaveSystemReportAsync(IViewModelBase owner, string fileNamePrefix);
}
