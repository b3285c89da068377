/*
 * Request to change an existing external data source, identified by SourceId, to a new key, name
 * and group names. It has no plugin id or view id, so an update built from this type cannot carry
 * them. With returns modified copies, and ToString lists the fields with the group names
 * comma-joined.
 */
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Telvonex.Core.Text;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.Management.Dtos
{
    public class UpdateExternalDataSourceRequestDto
    {
        public UpdateExternalDataSourceRequestDto(
            ExternalDataSourceIdDto sourceId,
            string key,
            string name,
            IReadOnlyList<string> groupNames)
        {
            SourceId = sourceId;
            Key = key;
            Name = name;
            GroupNames = groupNames;
        }

        public ExternalDataSourceIdDto SourceId { get; }
        public string Key { get; }
        public string Name { get; }
        public IReadOnlyList<string> GroupNames { get; }

        /// <summary>
        /// Builds a fresh request from the chosen values through the constructor and leaves this
        /// instance untouched.
        /// </summary>
        public UpdateExternalDataSourceRequestDto With(
            With<ExternalDataSourceIdDto> sourceId = default,
            With<string> key = default,
            With<string> name = default,
            With<IReadOnlyList<string>> groupNames = default)
        {
            return new UpdateExternalDataSourceRequestDto(
                sourceId.Or(SourceId),
                key.Or(Key),
                name.Or(Name),
                groupNames.Or(GroupNames));
        }

        /// <summary>
        /// The summary is passed in two interpolated parts; the id text comes from
        /// ExternalDataSourceIdDto.ToString, and the group names from GetGroupNamesString.
        /// </summary>
        public override string ToString()
        {
            return Txt.I($"{nameof(SourceId)}: {SourceId}, {nameof(Key)}: {Key}, ",
                   $"{nameof(Name)}: {Name}, {nameof(GroupNames)}: {GetGroupNamesString()}");
        }

        private string GetGroupNamesString()
        {
            // Null or empty GroupNames produce an empty string, so the summary ends with
            // GroupNames: and nothing after it, while x and y produce x,y.
            if (!(GroupNames?.Any() ?? false))
            {
                return string.Empty;
            }

            return string.Join(",", GroupNames);
        }
    }
}
