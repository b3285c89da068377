using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Services.ComponentActions.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.ComponentActions
{
    /// <summary>
    /// ACS external API operations related to component action task.
    /// </summary>
    [ServiceContract]
    public interface IPluginActionFacade
    {
        /// <summary>
        /// Gets the plugin actions the specified plugin has access to.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.6.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin to get the actions for.</param>
        /// <returns>The result.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetActionsResponseDto> GetActionsAsync(string pluginId, CancellationToken ct);

        /// <summary>
        /// Adds a plugin action.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.6.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin to which the action should be added.</param>
        /// <param name="pluginActionId">The identifier of the plugin action. Must not contain any of ( ) [ ] { } / , ; or whitespace.</param>
        /// <param name="helpTopicId">(optional) The identifier for the help page of the action.</param>
        /// <param name="groupNames">The names of the group the action should be shown in, based on the locale. Must contain english name with en-US locale.</param>
        /// <param name="groupDescriptions">(optional) The descriptions of the group the action should be shown in.</param>
        /// <param name="groupProductionStatus">The status of the action.</param>
        /// <param name="names">The names of the action, based on the locale. Must contain english name with en-US locale.</param>
        /// <param name="parameters">The parameters that produce the names of the action.</param>
        [HttpPost]
        Task AddActionAsync(string pluginId,
                            string pluginActionId,
                            string helpTopicId,
                            IReadOnlyDictionary<string, string> groupNames,
                            IReadOnlyDictionary<string, string> groupDescriptions,
                            string groupProductionStatus,
                            IReadOnlyDictionary<string, string> names,
                            IReadOnlyList<PluginActionParameterDto> parameters,
                            CancellationToken ct);

        /// <summary>
        /// Updates a plugin action.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.6.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin to which the action belongs.</param>
        /// <param name="pluginActionId">The identifier of the plugin action. Must not contain any of ( ) [ ] { } / , ; or whitespace.</param>
        /// <param name="helpTopicId">(optional) The identifier for the help page of the action.</param>
        /// <param name="groupNames">The names of the group the action should be shown in, based on the locale. Must contain english name with en-US locale.</param>
        /// <param name="groupDescriptions">(optional) The descriptions of the group the action should be shown in.</param>
        /// <param name="groupProductionStatus">The status of the action.</param>
        /// <param name="names">The names of the action, based on the locale. Must contain english name with en-US locale.</param>
        /// <param name="parameters">The parameters that produce the names of the action.</param>
        [HttpPost]
        Task UpdateActionAsync(string pluginId,
                               string pluginActionId,
                               string helpTopicId,
                               IReadOnlyDictionary<string, string> groupNames,
                               IReadOnlyDictionary<string, string> groupDescriptions,
                               string groupProductionStatus,
                               IReadOnlyDictionary<string, string> names,
                               IReadOnlyList<PluginActionParameterDto> parameters,
                               CancellationToken ct);

        /// <summary>
        /// Removes a plugin action.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.6.
        /// </remarks>
        /// <param name="pluginId">The identifier of the plugin to which the action belongs.</param>
        /// <param name="pluginActionId">The identifier of the plugin action.</param>
        [HttpPost]
        Task RemoveActionAsync(string pluginId, string pluginActionId, CancellationToken ct);
    }
}
