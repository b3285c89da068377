/*
 * Immutable request that carries the key, name and plugin id used to register a new external data
 * source through AddExternalDataSourceAsync.
 */
using Telvonex.Core;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos {
    public class AddExternalDataSourceRequestDto {
        public AddExternalDataSourceRequestDto(string key, string name, string pluginId) {
            Key = key;
            Name = name;
            PluginId = pluginId;
        }

        public string Key { get; }

        public string Name { get; }

        public string PluginId { get; }

        /// <summary>
        /// Returns a new request and leaves this one unchanged; each argument's Or receives the
        /// current value as its fallback.
        /// </summary>
        public AddExternalDataSourceRequestDto With(With<string> key = default, With<string> name = default, With<string> pluginId = default) =>
            new AddExternalDataSourceRequestDto(key.Or(Key), name.Or(Name), pluginId.Or(PluginId));
    }
}
