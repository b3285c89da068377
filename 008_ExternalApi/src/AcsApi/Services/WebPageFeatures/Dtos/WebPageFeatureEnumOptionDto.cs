/*
 * One choice of an enumeration parameter: an id and its display names keyed by string, both
 * serialized through DataMember and read-only.
 */
using System.Collections.Generic;

namespace ExternalApi.AcsApi.Services.WebPageFeatures.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class WebPageFeatureEnumOptionDto
    {
        public WebPageFeatureEnumOptionDto(string id, IReadOnlyDictionary<string, string> names)
        {
            Id = id;
            Names = names;
        }

        [System.Runtime.Serialization.DataMember]
        public string Id { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }

        /// <summary>
        /// Builds a new option from each argument's Or applied to the current value; this instance
        /// is not modified.
        /// </summary>
        public WebPageFeatureEnumOptionDto With(Telvonex.Core.With<string> id = default, Telvonex.Core.With<IReadOnlyDictionary<string, string>> names = default)
            => new WebPageFeatureEnumOptionDto(id.Or(Id), names.Or(Names));
    }
}
