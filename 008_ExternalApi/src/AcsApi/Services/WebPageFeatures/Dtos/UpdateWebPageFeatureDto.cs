/*
 * Holds a requested change to one web page feature, including nested parameters and child
 * features, as an immutable object. Newtonsoft builds it through the marked constructor when
 * reading JSON, and With derives altered copies without touching the original.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core;
using Newtonsoft.Json;

namespace ExternalApi.AcsApi.Services.WebPageFeatures.Dtos
{
    [DataContract]
    public class UpdateWebPageFeatureDto
    {
        /// <summary>
        /// JsonConstructor makes Newtonsoft.Json bind incoming JSON properties to these parameters
        /// by name, because the get-only properties have no setters it could fill.
        /// </summary>
        [JsonConstructor]
        public UpdateWebPageFeatureDto(
            string id,
            IReadOnlyDictionary<string, string> names,
            IReadOnlyDictionary<string, string> tooltips,
            bool? isEnabled,
            IReadOnlyList<WebPageFeatureParameterDto> parameters,
            IReadOnlyList<WebPageFeatureDto> features)
        {
            Id = id;
            Names = names;
            Tooltips = tooltips;
            IsEnabled = isEnabled;
            Parameters = parameters;
            Features = features;
        }

        [DataMember]
        public string Id { get; }
        [DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }
        [DataMember]
        public IReadOnlyDictionary<string, string> Tooltips { get; }
        /// <summary>
        /// Null when the request gives no value, which is kept distinct from false.
        /// </summary>
        [DataMember]
        public bool? IsEnabled { get; }
        [DataMember]
        public IReadOnlyList<WebPageFeatureParameterDto> Parameters { get; }
        [DataMember]
        public IReadOnlyList<WebPageFeatureDto> Features { get; }

        /// <summary>
        /// Each argument is resolved with Or against the current property, so a caller can name
        /// only the fields to change; the result is a new instance.
        /// </summary>
        public UpdateWebPageFeatureDto With(
            With<string> id = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<IReadOnlyDictionary<string, string>> tooltips = default,
            With<bool?> isEnabled = default,
            With<IReadOnlyList<WebPageFeatureParameterDto>> parameters = default,
            With<IReadOnlyList<WebPageFeatureDto>> features = default)
        {
            return new(
                id.Or(Id),
                names.Or(Names),
                tooltips.Or(Tooltips),
                isEnabled.Or(IsEnabled),
                parameters.Or(Parameters),
                features.Or(Features));
        }
    }
}
