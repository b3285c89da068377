namespace Client.Configuration.Rules.RuleHandling.Communication
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using WindowsClientApi.AccessControl;

    /// <summary>
    /// Interface for AccessControlRemoteCaller
    /// </summary>
    internal interface IAccessControlRemoteCaller
    {
        /// <summary>
        /// Gets all doors
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <returns>An awaitable task</returns>
        Task<IEnumerable<AccessControlDoorDto>> GetDoorsAsync(ServerId serverId);

        /// <summary>
        /// Gets all access points
        /// </summary>
        /// <param name="serverId">Server id</param>
        /// <returns>An awaitable task</returns>
        Task<IEnumerable<AccessControlPointDto>> GetAccessPointsAsync(ServerId serverId);
    }
}
