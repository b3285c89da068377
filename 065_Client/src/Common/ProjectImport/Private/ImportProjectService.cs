/*
 * Forwards a site designer project request to IImportProjectFacade, converting ServerId to
 * ServerIdDto by explicit cast and passing the token and cancellation token unchanged. The
 * facade's string result is returned as is.
 */
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using System.Threading;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ProjectImport;

namespace Client.Common.ProjectImport.Private;

public class ImportProjectService : IImportProjectService
{
    private readonly IImportProjectFacade importProjectFacade;

    public ImportProjectService(IImportProjectFacade facade)
    {
        importProjectFacade = facade;
    }

    public async Task<string> GetSiteDesignerProjectAsync(ServerId serverId, string token, CancellationToken ct)
    {
        return await importProjectFacade.GetSiteDesignerProjectAsync((ServerIdDto)serverId, token, ct);
    }
}
