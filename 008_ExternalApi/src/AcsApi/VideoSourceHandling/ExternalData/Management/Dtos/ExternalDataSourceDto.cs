/*
 * Describes one registered external data source: its id, key, name, plugin id, group names and
 * view id. All values are stored as passed and read-only. The constructor takes groupNames before
 * viewId, the reverse of AddExternalDataSourceRequestDto, so keep this order when mapping between
 * them.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class ExternalDataSourceDto
    {
        public ExternalDataSourceDto(
            ExternalDataSourceIdDto sourceId,
            string key,
            string name,
            string pluginId,
            IReadOnlyList<string> groupNames,
            string viewId)
        {
            SourceId = sourceId;
            Key = key;
            Name = name;
            PluginId = pluginId;
            GroupNames = groupNames;
            ViewId = viewId;
        }

        public ExternalDataSourceIdDto SourceId { get; }
        public string Key { get; }
        public string Name { get; }
        public string PluginId { get; }
        public IReadOnlyList<string> GroupNames { get; }
        public string ViewId { get; }
    }
}
