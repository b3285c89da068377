using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Services.ServerReport
{
    /// <summary>
    /// The server's configuration sheet: made on the server, fetched by the file transfer with the handle returned.
    /// </summary>
    [ServiceContract]
    public interface IConfigurationSheetFacade
    {
        Task<Guid> GenerateConfigurationSheetAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
