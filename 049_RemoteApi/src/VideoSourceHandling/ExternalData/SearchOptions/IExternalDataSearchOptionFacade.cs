namespace WindowsClientApi.VideoSourceHandling.ExternalData.SearchOptions
{
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;

    using WindowsClientApi.Common.ServerManagement;

    /// <summary>
    /// The search options of the components that send external data to a server.
    /// </summary>
    [ServiceContract]
    public interface IExternalDataSearchOptionFacade
    {
        Task<IReadOnlyList<ExternalDataSearchOptionConfigDto>> GetAllExternalDataSearchOptionConfigAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);
    }
}
