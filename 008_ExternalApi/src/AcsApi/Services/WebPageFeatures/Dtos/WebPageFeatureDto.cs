/*
 * Builds a tree of web page features for serialization: a node is either a feature, with an
 * enabled flag and parameters, or a feature group holding child features. The constructor is
 * private, so code builds nodes through CreateFeature or CreateFeatureGroup and derives variants
 * through With, while Newtonsoft.Json reaches the constructor through JsonConstructor. Every
 * member is read-only, so a change always means a new instance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ExternalApi.AcsApi.Services.WebPageFeatures.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class WebPageFeatureDto
    {
        /// <summary>
        /// These are the Type values written by the factories. As const strings they are copied
        /// into calling code at compile time, so changing one means rebuilding callers in other
        /// assemblies.
        /// </summary>
        public const string FeatureType = "Feature";
        public const string FeatureGroupType = "FeatureGroup";

        /// <summary>
        /// Newtonsoft.Json matches JSON properties to these parameters by name, so renaming a
        /// parameter changes which JSON field fills it.
        /// </summary>
        [JsonConstructor]
        WebPageFeatureDto(string type, string id, IReadOnlyDictionary<string, string> names, IReadOnlyDictionary<string, string> tooltips, bool? isEnabled, IReadOnlyList<WebPageFeatureParameterDto> parameters, IReadOnlyList<WebPageFeatureDto> features)
        {
            Type = type;
            Id = id;
            Names = names;
            Tooltips = tooltips;
            IsEnabled = isEnabled;
            Parameters = parameters;
            Features = features;
        }

        [System.Runtime.Serialization.DataMember]
        public string Type { get; }
        [System.Runtime.Serialization.DataMember]
        public string Id { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyDictionary<string, string> Tooltips { get; }
        [System.Runtime.Serialization.DataMember]
        public bool? IsEnabled { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyList<WebPageFeatureParameterDto> Parameters { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyList<WebPageFeatureDto> Features { get; }

        /// <summary>
        /// Leaves Features null. Because isEnabled is a plain bool here, a feature made by this
        /// factory always has a non-null IsEnabled.
        /// </summary>
        public static WebPageFeatureDto CreateFeature(string id, IReadOnlyDictionary<string, string> names, IReadOnlyDictionary<string, string> tooltips, bool isEnabled, IReadOnlyList<WebPageFeatureParameterDto> parameters)
            => new WebPageFeatureDto(FeatureType, id, names, tooltips, isEnabled, parameters, features: null);

        /// <summary>
        /// Leaves IsEnabled and Parameters null, so a group carries only its names, tooltips and
        /// children.
        /// </summary>
        public static WebPageFeatureDto CreateFeatureGroup(string id, IReadOnlyDictionary<string, string> names, IReadOnlyDictionary<string, string> tooltips, IReadOnlyList<WebPageFeatureDto> features)
            => new WebPageFeatureDto(FeatureGroupType, id, names, tooltips, isEnabled: null, parameters: null, features);

        /// <summary>
        /// Passes the current property value to each argument's Or and builds a new instance from
        /// the results, leaving this one unchanged.
        /// </summary>
        public WebPageFeatureDto With(
            Telvonex.Core.With<string> type = default,
            Telvonex.Core.With<string> id = default,
            Telvonex.Core.With<IReadOnlyDictionary<string, string>> names = default,
            Telvonex.Core.With<IReadOnlyDictionary<string, string>> tooltips = default,
            Telvonex.Core.With<bool?> isEnabled = default,
            Telvonex.Core.With<IReadOnlyList<WebPageFeatureParameterDto>> parameters = default,
            Telvonex.Core.With<IReadOnlyList<WebPageFeatureDto>> features = default)
            => new WebPageFeatureDto(
                type.Or(Type),
                id.Or(Id),
                names.Or(Names),
                tooltips.Or(Tooltips),
                isEnabled.Or(IsEnabled),
                parameters.Or(Parameters),
                features.Or(Features));
    }
}
