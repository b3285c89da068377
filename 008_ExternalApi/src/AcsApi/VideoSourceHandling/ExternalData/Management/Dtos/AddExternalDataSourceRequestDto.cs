/*
 * Request to register an external data source by key, name, plugin id, optional view id and group
 * names. With builds modified copies, and ToString produces a single-line summary of all five
 * fields.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Text;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class AddExternalDataSourceRequestDto
    {
        public AddExternalDataSourceRequestDto(
            string key,
            string name,
            string pluginId,
            string viewId,
            IReadOnlyList<string> groupNames)
        {
            Key = key;
            Name = name;
            PluginId = pluginId;
            ViewId = viewId;
            GroupNames = groupNames;
        }

        public string Key { get; }
        public string Name { get; }
        public string PluginId { get; }
        public string ViewId { get; }
        public IReadOnlyList<string> GroupNames { get; }

        /// <summary>
        /// Returns a new instance built through the constructor and never modifies the current one,
        /// so other holders of this request see no change.
        /// </summary>
        public AddExternalDataSourceRequestDto With(
            With<string> key = default,
            With<string> name = default,
            With<string> pluginId = default,
            With<string> viewId = default,
            With<IReadOnlyList<string>> groupNames = default)
        {
            return new AddExternalDataSourceRequestDto(
                key.Or(Key),
                name.Or(Name),
                pluginId.Or(PluginId),
                viewId.Or(ViewId),
                groupNames.Or(GroupNames));
        }

        /// <summary>
        /// A null ViewId is replaced by an empty string before formatting, and the group names come
        /// from GetGroupNamesString.
        /// </summary>
        public override string ToString()
        {
            return Txt.I($"{nameof(Key)}: {Key}, {nameof(Name)}: {Name}, {nameof(PluginId)}: {PluginId}, ",
                $"{nameof(ViewId)}: {ViewId ?? string.Empty}, {nameof(GroupNames)}: {GetGroupNamesString()}");
        }

        private string GetGroupNamesString()
        {
            // Null and empty group lists both yield an empty string; otherwise the names are
            // joined with a bare comma, so a and b become a,b.
            if (!(GroupNames?.Any() ?? false))
            {
                return string.Empty;
            }

            return string.Join(",", GroupNames);
        }
    }
}
