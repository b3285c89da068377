using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Common.ServerLanguage
{
    /// <summary>
    /// The languages installed on a server and the one it uses.
    /// </summary>
    [ServiceContract]
    public interface ILanguageFacade
    {
        Task<IReadOnlyList<ServerLanguageDto>> GetInstalledLanguagesAsync(ServerIdDto serverId, CancellationToken ct = default);

        Task<ServerLanguageDto> GetServerLanguageAsync(ServerIdDto serverId, CancellationToken ct);

        Task SetServerLanguageAsync(ServerLanguageDto serverLanguage, CancellationToken ct);
    }
}
