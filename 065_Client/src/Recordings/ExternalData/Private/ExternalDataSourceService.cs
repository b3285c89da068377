/*
 * Loads the external data sources of every known server in one batched facade call and maps each
 * response to an ExternalDataSourceModel. GetExternalDataSourcesAsync builds one request per
 * server from the server information service, awaits the facade, then converts every response DTO.
 * The conversion asks that same service again to resolve each server's display name. A
 * CommunicationException is logged and yields an empty list, while any other exception propagates
 * to the caller.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Configuration.Devices.ExternalDataManagement;
using WindowsClientApi.VideoSourceHandling.ExternalData.Management;

namespace Client.Recordings.ExternalData.Private;

/// <summary>
/// Implementation of the <see cref="IExternalDataSourceService"/>.
/// </summary>
public class ExternalDataSourceService : IExternalDataSourceService
{
    private readonly IServerInformationService serverInformationService;
    private readonly IExternalDataManagementFacade externalDataManagementFacade;

    /// <summary>
    /// Initializes a new instance of the <see cref="ExternalDataSourceService"/> class.
    /// </summary>
    /// <param name="serverInformationService">The server information service</param>
    /// <param name="externalDataManagementFacade">The external data management facade.</param>
    public ExternalDataSourceService(IServerInformationService serverInformationService, IExternalDataManagementFacade externalDataManagementFacade)
    {
        this.serverInformationService = serverInformationService;
        this.externalDataManagementFacade = externalDataManagementFacade;
    }

    /// <inheritdoc/>
    public async Task<List<ExternalDataSourceModel>> GetExternalDataSourcesAsync()
    {
        // Starts empty so that a communication failure still returns an empty list rather than
        // null.
        var externalDataSources = new List<ExternalDataSourceModel>();

        try
        {
            // Every server must be queried separately, cause we can only ask the connected servers client aware
            var requestDtos = serverInformationService.GetAllServerInformation()
                .Select(server => new GetExternalDataSourceRequestDto((System.Guid)server.ServerId))
                .ToList();

            // CancellationToken.None means this call cannot be cancelled from here.
            var responseDtos = await externalDataManagementFacade.GetExternalDataSourcesAsync(requestDtos, CancellationToken.None);

            // The empty list is replaced only after every response has converted without throwing.
            externalDataSources = responseDtos.Select(ConvertDtoToExternalDataSource).ToList();
        }
        catch (System.ServiceModel.CommunicationException)
        {
            Log.Warn("Failed to load sources from server.");
        }

        return externalDataSources;
    }

    private ExternalDataSourceModel ConvertDtoToExternalDataSource(GetExternalDataSourceResponseDto dto)
    {
        // Every converted entry is marked as connected, and a null or empty view name is replaced
        // by the localized no-view-name text.
        return new ExternalDataSourceModel
        {
            Name = dto.Name,
            SourceId = dto.SourceId,
            SourceKey = dto.SourceKey,
            ViewId = dto.ViewId,
            ViewName = string.IsNullOrEmpty(dto.ViewName)
                ? Client.Properties.Resources.ExternalDataSource_NoViewName
                : dto.ViewName,
            ComponentName = dto.ComponentName,
            ServerId = dto.ServerId,
            IsServerConnected = true,
            ServerName = GetServerName(dto.ServerId)
        };
    }

    /// <summary>
    /// Returns null when no known server has this ID. Each call enumerates all server information
    /// again, so converting n responses scans the server list n times.
    /// </summary>
    private string? GetServerName(System.Guid serverGuid)
    {
        var serverId = new ServerId(serverGuid);
        var server = serverInformationService.GetAllServerInformation()
            .FirstOrDefault(s => s.ServerId == serverId);

        return server?.Name;
    }
}
