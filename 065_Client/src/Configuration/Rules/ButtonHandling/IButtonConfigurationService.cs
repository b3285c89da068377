/*
 * Mirrors the lookups of IButtonConfigurationCache, adding a ServerId to each one. Lookups return
 * results synchronously, while fetching all configurations, setting a button state and updating
 * map positions are async.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Configuration.Rules.RuleHandling.Data;

namespace Client.Configuration.Rules.ButtonHandling
{
    public interface IButtonConfigurationService
    {
        /// <summary>
        /// Only this fetch takes a cancellation token. SetStateAsync and UpdateMapPositionsAsync
        /// take none.
        /// </summary>
        Task<IEnumerable<ButtonConfiguration>> GetAllFromServerAsync(ServerId serverId, CancellationToken ct);
        Task SetStateAsync(int buttonConfigurationId, ButtonState newButtonState, ServerId serverId);
        IEnumerable<ButtonConfiguration> GetCameraButtons(int cameraId, ServerId serverId);
        IEnumerable<ButtonConfiguration> GetMapButtons(int mapId, ServerId serverId);
        IEnumerable<int> GetCameras(int buttonId, ServerId serverId);
        IEnumerable<int> GetMaps(int buttonId, ServerId serverId);
        IEnumerable<ButtonCameraBinding> GetCameraBindings(int cameraId, ServerId serverId);
        IEnumerable<ButtonCameraBinding> GetCameraBindingsByButtonId(int buttonId, ServerId serverId);
        IEnumerable<ButtonMapBinding> GetMapBindings(int mapId, ServerId serverId);
        IEnumerable<ButtonMapBinding> GetMapBindingsByButtonId(int buttonId, ServerId serverId);
        /// <summary>
        /// Takes a single ButtonMapBindingUpdate rather than a list of positions.
        /// </summary>
        Task UpdateMapPositionsAsync(ButtonMapBindingUpdate mapBindingUpdate, ServerId serverId);
    }
}
