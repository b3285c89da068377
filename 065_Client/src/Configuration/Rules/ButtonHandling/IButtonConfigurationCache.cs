/*
 * Cache contract for button configurations and their bindings to cameras and maps, keyed by
 * integer ids. Lookups run both ways, from a camera or map to its buttons or bindings, and from a
 * button to its cameras, maps or bindings. Changes come in as bulk adds, single associations,
 * removals, configuration updates and state changes.
 */
using System.Collections.Generic;
using Client.Common.Cache;

namespace Client.Configuration.Rules.ButtonHandling
{
    public interface IButtonConfigurationCache : IBaseCache
    {
        IEnumerable<ButtonConfiguration> GetButtons(int id, BindingType type);
        IEnumerable<int> GetCameras(int buttonId);
        IEnumerable<int> GetMaps(int buttonId);
        IEnumerable<ButtonCameraBinding> GetCameraBindings(int cameraId);
        IEnumerable<ButtonCameraBinding> GetCameraBindingsByButtonId(int buttonId);
        IEnumerable<ButtonMapBinding> GetMapBindings(int mapId);
        IEnumerable<ButtonMapBinding> GetMapBindingsByButtonId(int buttonId);

        /// <summary>
        /// Takes the configurations together with their camera and map bindings in a single call.
        /// </summary>
        void AddButtonConfigurations(IReadOnlyList<ButtonConfiguration> buttonConfigurations,
            IReadOnlyList<ButtonCameraBinding> buttonCameraBindings,
            IReadOnlyList<ButtonMapBinding> buttonMapBindings);

        void AddButtonAssociation(ButtonBinding buttonBinding, BindingType type);
        /// <summary>
        /// Removal names the binding id, the owning button configuration id and the binding type.
        /// </summary>
        void RemoveButtonBinding(int id, int buttonConfigurationId, BindingType type);
        void UpdateButtonConfiguration(ButtonConfigurationUpdate newButtonConfigurationUpdate);
        void SetState(int buttonId, ButtonState newState);
    }
}
