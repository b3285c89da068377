using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using Telvonex.ClientCommunication.Servers;

namespace Client.Configuration.Discovery.Private.AddDevices
{
    /// <summary>
    /// Interface for the service responsible for displaying the add device manually dialog.
    /// </summary>
    internal interface IAddDeviceManuallyService
    {
        /// <summary>
        /// Executes the add device manually dialog.
        /// </summary>
        /// <param name="viewModelBase">The parent view model.</param>
        /// <param name="serverId">The currently selected server ID.</param>
        Task ExecuteAddManuallyAsync(IViewModelBase viewModelBase, ServerId serverId);
    }
}
