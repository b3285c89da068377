using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.PluginActions.Dtos;

namespace WindowsClientApi.Services.PluginActions
{
    /// <summary>
    /// The actions that plug-ins offer to rules and users, per server, texts in the language asked for.
    /// </summary>
    [ServiceContract]
    public interface IPluginActionFacade
    {
        Task<IReadOnlyList<GetPluginActionResponseDto>> GetPluginActionsAsync(ServerIdDto serverId, string languageCode, CancellationToken ct);

        /// <summary>
        /// One action of a plug-in; null when the server has no such action.
        /// </summary>
        Task<GetPluginActionResponseDto> TryGetPluginActionAsync(PluginActionRequestDto request);
    }
}
