/*
 * Obtains a command and performs it on the given devices asynchronously, taking an owner view
 * model.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading.Tasks;
using WindowsClientApi.Common;

namespace Client.Management.SetConfiguration.Private
{
    public interface ISetConfigurationService
    {
        Task GetAndPerformVapixCommandAsync(
            IReadOnlyList<IdDto> devices,
            IViewModelBase owner);
    }
}
