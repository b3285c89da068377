namespace WindowsClientApi.AccessControl
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common.ServerManagement;

    [ServiceContract]
    public interface IAccessControlFacade
    {
        /// <summary>
        ///     Get all doors from configuration
        /// </summary>
        /// <returns>A list of all configured doors</returns>
        Task<IEnumerable<AccessControlDoorDto>> GetDoorsAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        ///     Get all access points from configuration
        /// </summary>
        /// <returns>A list of all configured access points</returns>
        Task<IEnumerable<AccessControlPointDto>> GetAccessPointsAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
