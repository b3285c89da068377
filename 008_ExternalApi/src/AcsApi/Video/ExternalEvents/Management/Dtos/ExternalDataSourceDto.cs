/*
 * One registered external data source as listed in GetExternalDataSourceResponseDto: its
 * identifier, together with the key, name and plugin id that an add request supplies. All four
 * values are set once in the constructor.
 */
using ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos;

namespace ExternalApi.AcsApi.Video.ExternalEvents.Management.Dtos {
    public class ExternalDataSourceDto {
        public ExternalDataSourceDto(ExternalDataSourceIdDto externalDataSourceId, string key, string name, string pluginId) {
            ExternalDataSourceId = externalDataSourceId;
            Key = key;
            Name = name;
            PluginId = pluginId;
        }

        public ExternalDataSourceIdDto ExternalDataSourceId { get; }
        public string Key { get; }
        public string Name { get; }
        public string PluginId { get; }
    }
}
