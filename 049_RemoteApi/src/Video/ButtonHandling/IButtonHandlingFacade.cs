using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;
using WindowsClientApi.Common.ServerManagement;

namespace WindowsClientApi.Video.ButtonHandling
{
    /// <summary>
    /// Button data, state and change subscriptions per server.
    /// </summary>
    [ServiceContract]
    public interface IButtonHandlingFacade
    {
        /// <summary>
        /// Gets all button data
        /// </summary>
        Task<ButtonConfigurationDataDto> GetAllButtonDataAsync(ServerIdDto serverId, CancellationToken ct);

        /// <summary>
        /// Sets a button state
        /// </summary>
        /// <param name="buttonId">Which button to set state</param>
        /// <param name="newButtonState">State to set</param>
        Task SetButtonStateAsync(ServerIdDto serverId, int buttonId, ButtonStateDto newButtonState);
        
        /// <summary>
        /// Subscribe to changes in the buttons states
        /// </summary>
        /// <param name="partialResult">The callback to use when to publish state changes. There can only be one subscription per client.</param>
        /// <returns>The stub task</returns>
        Task SubscribeToStateChangesAsync(ServerIdDto serverId, IRemoteResults<ButtonStateUpdateDto> partialResult, CancellationToken ct);

        /// <summary>
        /// Subscribe to changes in the bindings (What is connected to the button) - buttons will still be updated, so no need to subscribe for both the BindingChanges and ButtonConfigurationUpdates (See below).
        /// </summary>
        /// <param name="partialResult">The callback to use when to publish binding changes. There can only be one subscription per client.</param>
        /// <returns>The stub task</returns>
        Task SubscribeToBindingChangesAsync(ServerIdDto serverId, IRemoteResults<BindingUpdateDto> partialResult, CancellationToken ct);
        
        /// <summary>
        /// Subscribe to changes in the button configurations (What is connected to the button)
        /// </summary>
        /// <param name="partialResult">The callback to use when to publish configuration changes. There can only be one subscription per client.</param>
        /// <returns>The stub task</returns>
        Task SubscribeToConfigurationChangesAsync(ServerIdDto serverId, IRemoteResults<ButtonConfigurationUpdateDto> partialResult, CancellationToken ct);

        /// <summary>
        /// Sets the button positions on device maps
        /// </summary>
        /// <param name="serverId">The server identifier.</param>
        /// <param name="update">The update.</param>
        Task UpdateButtonMapPositionsAsync(ServerIdDto serverId, ButtonMapBindingUpdateDto update);
        
    }
}
