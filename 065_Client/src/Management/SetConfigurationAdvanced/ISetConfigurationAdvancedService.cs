using System.Collections.Generic;
using System.Threading.Tasks;
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common;

namespace Client.Management.SetConfigurationAdvanced
{
    /// <summary>
    /// Lets the user send a custom HTTP request to the selected devices.
    /// </summary>
    public interface ISetConfigurationAdvancedService
    {
        /// <summary>
        /// Opens setting VAPIX endpoint dialog:
        /// 1. It opens the dialog
        /// 2. Waits for user to choose values
        /// 3. When user accepts it, it executes HTTP request and opens HTTP history dialog
        ///    to view results
        /// When user cancels it, it just closes the dialog and does nothing.
        /// </summary>
        Task GetAndPerformVapixCommandAsync(IReadOnlyList<IdDto> devices, IViewModelBase owner);
    }
}
