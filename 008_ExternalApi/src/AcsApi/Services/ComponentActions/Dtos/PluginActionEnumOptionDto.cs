/*
 * One selectable option of an enumeration parameter: an id plus string-keyed names, both get-only,
 * with With producing changed copies.
 */
using System.Collections.Generic;
using Telvonex.Core;

namespace ExternalApi.AcsApi.Services.ComponentActions.Dtos
{
    public class PluginActionEnumOptionDto
    {
        public PluginActionEnumOptionDto(string id, IReadOnlyDictionary<string, string> names)
        {
            Id = id;
            Names = names;
        }

        public string Id { get; }
        
        public IReadOnlyDictionary<string, string> Names { get; }

        /// <summary>
        /// Builds a new instance from each argument's Or, passing the current property as the
        /// fallback, so the original instance is never modified.
        /// </summary>
        public PluginActionEnumOptionDto With(
            With<string> id = default,
            With<IReadOnlyDictionary<string, string>> names = default)
        {
            return new PluginActionEnumOptionDto(
                id: id.Or(Id),
                names: names.Or(Names));
        }
    }
}
