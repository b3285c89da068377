namespace WindowsClientApi.DeviceHandling.Reload
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;

    /// <summary>
    /// Reload API
    /// </summary>
    [Acm]
    [ServiceContract]
    public interface IReloadFacade
    {
        /// <summary>
        /// Reloads the specified device.
        /// </summary>
        /// <param name="idDtos">The device id.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>An asynchronous task.</returns>
        Task ReloadAsync(IEnumerable<IdDto> idDtos, System.Threading.CancellationToken ct);
    }
}
