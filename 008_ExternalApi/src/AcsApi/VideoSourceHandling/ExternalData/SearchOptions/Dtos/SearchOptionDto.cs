/*
 * Defines a search option hierarchy: a base type carrying Id, Names and Type, and two derived
 * types, enumeration and multi-select, that each add an Options list of OptionDto. Each derived
 * constructor fixes Type to its own SearchOptionType value, so callers never choose it. JSON
 * handling of the base type is routed through SearchOptionDtoConverter. The derived types offer
 * With methods that build modified copies.
 */
using Telvonex.Core;
using ExternalApi.AcsApi.VideoSourceHandling.ExternalData.SearchOptions.Converters;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos
{
    [DataContract]
    [JsonConverter(typeof(SearchOptionDtoConverter))]
    public class SearchOptionDto
    {
        /// <summary>
        /// Protected, so in code only the derived classes construct it, each passing its own fixed
        /// type.
        /// </summary>
        [JsonConstructor]
        protected SearchOptionDto(
            string id,
            IReadOnlyDictionary<string, string> names,
            SearchOptionType type)

        {
            Id = id;
            Names = names;
            Type = type;
        }

        [DataMember]
        public string Id { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }

        [DataMember]
        [JsonProperty(Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter), typeof(DefaultNamingStrategy), new object[] { }, false)]
        public SearchOptionType Type { get; }
    }

    [DataContract]
    public class SearchOptionEnumerationDto : SearchOptionDto
    {
        public SearchOptionEnumerationDto(
            string id,
            IReadOnlyDictionary<string, string> names,
            IReadOnlyList<OptionDto> options)
            : base(id, names, SearchOptionType.Enumeration)
        {
            Options = options;
        }

        [DataMember]
        public IReadOnlyList<OptionDto> Options { get; }


        /// <summary>
        /// Returns a new instance, with each argument's Or receiving the current value. Type stays
        /// Enumeration because the constructor sets it.
        /// </summary>
        public SearchOptionEnumerationDto With(
            With<string> id = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<IReadOnlyList<OptionDto>> options = default)
        {
            return new SearchOptionEnumerationDto(id.Or(Id), names.Or(Names), options.Or(Options));
        }
    }

    [DataContract]
    public class SearchOptionMultiSelectDto : SearchOptionDto
    {
        public SearchOptionMultiSelectDto(
            string id,
            IReadOnlyDictionary<string, string> names,
            IReadOnlyList<OptionDto> options)
            : base(id, names, SearchOptionType.MultiSelect)
        {
            Options = options;
        }

        [DataMember]
        public IReadOnlyList<OptionDto> Options { get; }

        public SearchOptionMultiSelectDto With(
            With<string> id = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<IReadOnlyList<OptionDto>> options = default)
        {
            return new SearchOptionMultiSelectDto(id.Or(Id), names.Or(Names), options.Or(Options));
        }
    }
}
