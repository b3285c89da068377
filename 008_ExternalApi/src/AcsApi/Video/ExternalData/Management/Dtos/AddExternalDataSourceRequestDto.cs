/*
 * Request to add an external data source by key, name and plugin id; With returns a changed copy
 * and ToString lists all three fields.
 */
using Telvonex.Core;
using Telvonex.Core.Text;

using static Telvonex.Core.NULL;

namespace ExternalApi.AcsApi.Video.ExternalData.Management.Dtos
{
    public class AddExternalDataSourceRequestDto
    {
        public AddExternalDataSourceRequestDto(
            string key,
            string name,
            string pluginId)
        {
            Key = key;
            Name = name;
            PluginId = pluginId;
        }

        public string Key { get; }
        public string Name { get; }
        public string PluginId { get; }

        /// <summary>
        /// Each argument defaults to And._ and is resolved with Or against the current value, so
        /// With(name: "Gate") copies Key and PluginId unchanged.
        /// </summary>
        public AddExternalDataSourceRequestDto With(
            Telvonex.Core.With<string> key = And._,
            Telvonex.Core.With<string> name = And._,
            Telvonex.Core.With<string> pluginId = And._) =>
            new AddExternalDataSourceRequestDto(
                key: key.Or(Key),
                name: name.Or(Name),
                pluginId: pluginId.Or(PluginId));

        /// <summary>
        /// For Key "k1", Name "Door" and PluginId "p7" this gives "Key: k1, Name: Door, PluginId:
        /// p7".
        /// </summary>
        public override string ToString() => Txt.I($@"{nameof(Key)}: {Key}, {nameof(Name)}: {Name}, {nameof(PluginId)}: {PluginId}");
    }
}
