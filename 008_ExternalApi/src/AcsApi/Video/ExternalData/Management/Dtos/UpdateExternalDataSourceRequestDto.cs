/*
 * Request to update an external data source's key and name, identified by its id; no plugin id is
 * carried, so the plugin cannot be changed through this request.
 */
using Telvonex.Core;
using Telvonex.Core.Text;

using static Telvonex.Core.NULL;

namespace ExternalApi.AcsApi.Video.ExternalData.Management.Dtos
{
    public class UpdateExternalDataSourceRequestDto
    {
        public UpdateExternalDataSourceRequestDto(ExternalDataSourceIdDto sourceId, string key, string name)
        {
            SourceId = sourceId;
            Key = key;
            Name = name;
        }

        public ExternalDataSourceIdDto SourceId { get; }
        public string Key { get; }
        public string Name { get; }

        /// <summary>
        /// Arguments left at And._ keep the current values through Or, so With(key: "k2") changes
        /// only Key.
        /// </summary>
        public UpdateExternalDataSourceRequestDto With(
            Telvonex.Core.With<ExternalDataSourceIdDto> sourceId = And._,
            Telvonex.Core.With<string> key = And._,
            Telvonex.Core.With<string> name = And._) =>
            new UpdateExternalDataSourceRequestDto(
                sourceId: sourceId.Or(SourceId),
                key: key.Or(Key),
                name: name.Or(Name));

        /// <summary>
        /// Gives e.g. "SourceId: abc, Key: k2, Name: Door", with the id printed as its bare text.
        /// </summary>
        public override string ToString() => Txt.I($@"{nameof(SourceId)}: {SourceId}, {nameof(Key)}: {Key}, {nameof(Name)}: {Name}");
    }
}
