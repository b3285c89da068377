/*
 * Describes a feature parameter as either an integer with a WebPageFeatureRangeDto or an
 * enumeration with a list of options. The private constructor is reached through the two
 * factories, through With for copies, and by Newtonsoft.Json through JsonConstructor. Type records
 * which kind the instance is, and with it which of Options or Range is filled.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ExternalApi.AcsApi.Services.WebPageFeatures.Dtos
{
    [System.Runtime.Serialization.DataContract]
    public class WebPageFeatureParameterDto
    {
        /// <summary>
        /// These are the Type values set by the factories. The const values are compiled into
        /// callers, so changing one requires rebuilding them.
        /// </summary>
        public const string IntegerParameterType = "Integer";
        public const string EnumerationParameterType = "Enumeration";

        [JsonConstructor]
        private WebPageFeatureParameterDto(string type, IReadOnlyDictionary<string, string> names, string id, IReadOnlyList<WebPageFeatureEnumOptionDto> options, WebPageFeatureRangeDto range)
        {
            Type = type;
            Names = names;
            Id = id;
            Options = options;
            Range = range;
        }

        [System.Runtime.Serialization.DataMember]
        public string Type { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }
        [System.Runtime.Serialization.DataMember]
        public string Id { get; }
        [System.Runtime.Serialization.DataMember]
        public IReadOnlyList<WebPageFeatureEnumOptionDto> Options { get; }
        [System.Runtime.Serialization.DataMember]
        public WebPageFeatureRangeDto Range { get; }

        /// <summary>
        /// Sets Range to null. The factory takes names before the id, matching the constructor's
        /// order after Type.
        /// </summary>
        public static WebPageFeatureParameterDto CreateEnumeration(IReadOnlyDictionary<string, string> names, string parameterId, IReadOnlyList<WebPageFeatureEnumOptionDto> options)
            => new WebPageFeatureParameterDto(EnumerationParameterType, names, parameterId, options, range: null);
        
        /// <summary>
        /// Sets Options to null, so an integer parameter's bounds live only in Range.
        /// </summary>
        public static WebPageFeatureParameterDto CreateInteger(IReadOnlyDictionary<string, string> names, string parameterId, WebPageFeatureRangeDto range)
            => new WebPageFeatureParameterDto(IntegerParameterType, names, parameterId, options: null, range);

        /// <summary>
        /// Rebuilds the parameter from each argument's Or on the current value. Unlike with the
        /// factories, Type can be changed here.
        /// </summary>
        public WebPageFeatureParameterDto With(
            Telvonex.Core.With<string> type = default,
            Telvonex.Core.With<IReadOnlyDictionary<string, string>> names = default,
            Telvonex.Core.With<string> id = default,
            Telvonex.Core.With<IReadOnlyList<WebPageFeatureEnumOptionDto>> options = default,
            Telvonex.Core.With<WebPageFeatureRangeDto> range = default)
            => new WebPageFeatureParameterDto(
                type.Or(Type),
                names.Or(Names),
                id.Or(Id),
                options.Or(Options),
                range.Or(Range));
    }
}
