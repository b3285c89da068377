/*
 * Fetches doors and access points for one server through the access-control facade and maps each
 * returned DTO to the client's data models.
 */
using WindowsClientApi.AccessControl;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Client.Configuration.Rules.RuleHandling.Data;
using JetBrains.Annotations;

namespace Client.Configuration.Rules.RuleHandling.Private
{
    [UsedImplicitly]
    [SingleInstance]
    internal class AccessControlService : IAccessControlService
    {
        private readonly IAccessControlFacade accessControlFacade;

        public AccessControlService(IAccessControlFacade accessControlFacade)
        {
            this.accessControlFacade = accessControlFacade;
        }

        /// <summary>
        /// The cancellation token goes straight to the facade; the results are mapped with the
        /// Convert extension, using the DtoModelConverter.To overload that fits the element type.
        /// </summary>
        public async Task<IEnumerable<AccessControlDoor>> GetDoorsAsync(ServerId serverId, CancellationToken ct)
        {
            var doors = await accessControlFacade.GetDoorsAsync(serverId, ct);
            return doors.Convert(Data.Triggers.DtoModelConverter.To);
        }

        /// <summary>
        /// Uses the same pattern as GetDoorsAsync; the access-point overload of
        /// DtoModelConverter.To picks the matching conversion.
        /// </summary>
        public async Task<IEnumerable<Data.AccessControlPoint>> GetAccessPointsAsync(ServerId serverId, CancellationToken ct)
        {
            var accessPoints = await accessControlFacade.GetAccessPointsAsync(serverId, ct);
            return accessPoints.Convert(Data.Triggers.DtoModelConverter.To);
        }
    }
}
