using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;
using Client.Configuration.Rules.RuleHandling.Data;
using WindowsClientApi.Video.ButtonHandling;

namespace Client.Configuration.Rules.ButtonHandling.Private
{
    /// <summary>
    /// Button configurations per server: the Get methods read the server's button configuration
    /// cache (nothing while the server has none), the others call the button handling facade.
    /// </summary>
    public class ButtonConfigurationService : IButtonConfigurationService
    {
        private readonly IButtonHandlingFacade buttonHandlingFacade;
        private readonly ICacheService cacheService;

        public ButtonConfigurationService(IButtonHandlingFacade buttonHandlingFacade, ICacheService cacheService)
        {
            this.buttonHandlingFacade = buttonHandlingFacade;
            this.cacheService = cacheService;
        }

        public async Task<IEnumerable<ButtonConfiguration>> GetAllFromServerAsync(ServerId serverId, CancellationToken ct)
        {
            ButtonConfigurationDataDto buttonData = await buttonHandlingFacade.GetAllButtonDataAsync(serverId, ct);
            return buttonData.ButtonConfigurations.FromDto().ToList();
        }

        public Task SetStateAsync(int buttonConfigurationId, ButtonState newButtonState, ServerId serverId)
        {
            return buttonHandlingFacade.SetButtonStateAsync(serverId, buttonConfigurationId, Converter.ConvertButtonStateToDto(newButtonState));
        }

        public IEnumerable<ButtonConfiguration> GetCameraButtons(int cameraId, ServerId serverId)
        {
            return GetCache(serverId)?.GetButtons(cameraId, BindingType.Camera) ?? Enumerable.Empty<ButtonConfiguration>();
        }

        public IEnumerable<ButtonConfiguration> GetMapButtons(int mapId, ServerId serverId)
        {
            return GetCache(serverId)?.GetButtons(mapId, BindingType.Map) ?? Enumerable.Empty<ButtonConfiguration>();
        }

        public IEnumerable<int> GetCameras(int buttonId, ServerId serverId)
        {
            return GetCache(serverId)?.GetCameras(buttonId) ?? Enumerable.Empty<int>();
        }

        public IEnumerable<int> GetMaps(int buttonId, ServerId serverId)
        {
            return GetCache(serverId)?.GetMaps(buttonId) ?? Enumerable.Empty<int>();
        }

        public IEnumerable<ButtonCameraBinding> GetCameraBindings(int cameraId, ServerId serverId)
        {
            return GetCache(serverId)?.GetCameraBindings(cameraId) ?? Enumerable.Empty<ButtonCameraBinding>();
        }

        public IEnumerable<ButtonCameraBinding> GetCameraBindingsByButtonId(int buttonId, ServerId serverId)
        {
            return GetCache(serverId)?.GetCameraBindingsByButtonId(buttonId) ?? Enumerable.Empty<ButtonCameraBinding>();
        }

        public IEnumerable<ButtonMapBinding> GetMapBindings(int mapId, ServerId serverId)
        {
            return GetCache(serverId)?.GetMapBindings(mapId) ?? Enumerable.Empty<ButtonMapBinding>();
        }

        public IEnumerable<ButtonMapBinding> GetMapBindingsByButtonId(int buttonId, ServerId serverId)
        {
            return GetCache(serverId)?.GetMapBindingsByButtonId(buttonId) ?? Enumerable.Empty<ButtonMapBinding>();
        }

        public Task UpdateMapPositionsAsync(ButtonMapBindingUpdate mapBindingUpdate, ServerId serverId)
        {
            return buttonHandlingFacade.UpdateButtonMapPositionsAsync(serverId, Converter.ToButtonMapBindingUpdateDto(mapBindingUpdate));
        }

        private IButtonConfigurationCache GetCache(ServerId serverId)
        {
            return cacheService.TryGetCache<IButtonConfigurationCache>(serverId);
        }
    }
}
