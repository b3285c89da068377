/*
 * Reads polymorphic search options from JSON. Each object is loaded, deserialized first as the
 * base SearchOptionDto to learn its Type, then deserialized again from the same JSON as the
 * matching subtype. The private serializer uses a contract resolver that drops converters for
 * SearchOptionDto types, so these inner calls do not re-enter this converter. Writing is not
 * supported.
 */
using System;
using ExternalApi.AcsApi.VideoSourceHandling.ExternalData.SearchOptions.Dtos;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.SearchOptions.Converters
{
    public class SearchOptionDtoConverter : JsonConverter
    {
        /// <summary>
        /// A separate serializer, built once per converter and used for every inner deserialization
        /// instead of the serializer passed in by the caller.
        /// </summary>
        private readonly JsonSerializer searchOptionDtoSerializer;

        public SearchOptionDtoConverter()
        {
            // TypeNameHandling None means no $type metadata is read, so the subtype is chosen only
            // from the Type property; NullValueHandling Ignore leaves members whose JSON value is
            // null unset.
            var jsonSettings = new JsonSerializerSettings
            {
                ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
                Formatting = Formatting.Indented,
                NullValueHandling = NullValueHandling.Ignore,
                ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
                TypeNameHandling = TypeNameHandling.None,
                ContractResolver = new SearchOptionDtoContractResolver()
            };

            searchOptionDtoSerializer = JsonSerializer.Create(jsonSettings);
        }

        public override bool CanConvert(Type objectType)
        {
            // Only the exact base type matches; derived types such as SearchOptionTextDto are not
            // claimed through this check.
            return typeof(SearchOptionDto) == objectType;
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // A JSON null token, for example, goes straight to the private serializer and comes
            // back as null.
            if (reader.TokenType != JsonToken.StartObject)
            {
                // We really do not know what the object is so we just forward it to the serializer.
                return searchOptionDtoSerializer.Deserialize<SearchOptionDto>(reader);
            }

            // Loading into a JObject lets the same JSON be read twice, once for the Type
            // discriminator and once for the concrete subtype, each time with a fresh reader.
            var obj = JObject.Load(reader);
            var result = searchOptionDtoSerializer.Deserialize<SearchOptionDto>(obj.CreateReader());

            // For example, an object whose Type resolves to Text becomes a SearchOptionTextDto,
            // while a Type outside the three listed cases returns the base instance already built.
            switch (result.Type)
            {
                case SearchOptionType.Enumeration:
                    return searchOptionDtoSerializer.Deserialize<SearchOptionEnumerationDto>(obj.CreateReader());
                case SearchOptionType.MultiSelect:
                    return searchOptionDtoSerializer.Deserialize<SearchOptionMultiSelectDto>(obj.CreateReader());
                case SearchOptionType.Text:
                    return searchOptionDtoSerializer.Deserialize<SearchOptionTextDto>(obj.CreateReader());
                default:
                    // We really do not know what the object is so we just forward it to the serializer.
                    return result;
            }
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // We do not implement writing, we only need to be able to read.
            throw new NotImplementedException();
        }

        /// <summary>
        /// Returns null for SearchOptionDto and every subtype, which hides any converter declared
        /// on those types, so the private serializer falls back to plain contract deserialization;
        /// all other types keep their usual converters.
        /// </summary>
        private sealed class SearchOptionDtoContractResolver : DefaultContractResolver
        {
            protected override JsonConverter ResolveContractConverter(Type objectType)
            {
                return typeof(SearchOptionDto).IsAssignableFrom(objectType)
                    ? null
                    : base.ResolveContractConverter(objectType);
            }
        }
    }
}
