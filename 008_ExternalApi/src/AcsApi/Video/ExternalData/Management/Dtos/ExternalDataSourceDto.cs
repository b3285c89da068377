/*
 * Stored external data source as returned by the API: its id along with its key, name and plugin
 * id, all read-only.
 */
namespace ExternalApi.AcsApi.Video.ExternalData.Management.Dtos
{
    public class ExternalDataSourceDto
    {
        public ExternalDataSourceDto(ExternalDataSourceIdDto sourceId, string key, string name, string pluginId)
        {
            SourceId = sourceId;
            Key = key;
            Name = name;
            PluginId = pluginId;
        }

        public ExternalDataSourceIdDto SourceId { get; }
        public string Key { get; }
        public string Name { get; }
        public string PluginId { get; }
    }
}
