using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.ComponentPermissions.Dtos;

namespace WindowsClientApi.Services.ComponentPermissions
{
    /// <summary>
    /// The permissions that the components of a server declare, named in the client's language.
    /// </summary>
    [ServiceContract]
    public interface IComponentPermissionFacade
    {
        Task<IReadOnlyList<ComponentPermissionDto>> GetAllComponentPermissionAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);
    }
}
