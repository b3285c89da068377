/*
 * Declares the creation of device reports for a list of device IDs, either saved to a path or
 * returned as a string.
 */
using Telvonex.UI.Mvvm;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Services.DeviceReporting;

namespace Client.Management.DeviceReporting
{
    public interface IDeviceReportingService
    {
        Task CreateReportAsync(IViewModelBase owner, string path, IList<IdDto> deviceIds, IList<InformationType> informationTypes);
        
        /// <summary>
        /// Takes a read-only order of information types instead of a modifiable list.
        /// </summary>
        Task CreateReportWithOrderAsync(IViewModelBase owner, string path, IList<IdDto> deviceIds, IReadOnlyList<InformationType> order);
        
        Task<string> CreateReportAsStringAsync(IViewModelBase owner, IList<IdDto> deviceIds, IList<InformationType> informationTypes);
        
        Task<string> CreateReportAsStringAsync(IViewModelBase owner, IList<IdDto> deviceIds);

        /// <summary>
        /// This is the only overload without an owner view model, and it takes a cancellation token
        /// instead.
        /// </summary>
        Task<string> CreateReportAsStringAsync(IList<IdDto> deviceIds, CancellationToken ct);
    }
}
