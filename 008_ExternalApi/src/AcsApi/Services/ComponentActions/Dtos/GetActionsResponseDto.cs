/*
 * Wraps the read-only list of plugin actions returned by an actions request, storing the list
 * exactly as given.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.ComponentActions.Dtos
{
    public class GetActionsResponseDto
    {
        public GetActionsResponseDto(IReadOnlyList<PluginActionDto> pluginActions)
        {
            PluginActions = pluginActions;
        }
        public IReadOnlyList<PluginActionDto> PluginActions { get; }
    }
}
