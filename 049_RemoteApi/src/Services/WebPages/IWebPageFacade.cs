using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.WebPages.Dtos;

namespace WindowsClientApi.Services.WebPages
{
    /// <summary>
    /// The web pages that plug-ins and components add to the client, per server.
    /// </summary>
    [ServiceContract]
    public interface IWebPageFacade
    {
        /// <summary>
        /// The web pages of the server, texts in the given language.
        /// </summary>
        Task<IReadOnlyList<GetWebPageResponseDto>> GetWebPagesAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);

        /// <summary>
        /// One web page, texts in the given language.
        /// </summary>
        Task<GetWebPageResponseDto> TryGetWebPageAsync(WebPageIdDto webPageId, string languageCode);

        /// <summary>
        /// Reports the ids of added, updated and removed web pages of the server until cancelled.
        /// </summary>
        Task SubscribeToWebPageChangesAsync(ServerIdDto serverId, IRemoteResults<IReadOnlyList<WebPageIdDto>> webPageAdded, IRemoteResults<IReadOnlyList<WebPageIdDto>> webPageUpdated, IRemoteResults<IReadOnlyList<WebPageIdDto>> webPageRemoved, CancellationToken ct);
    }
}
