/*
 * Describes one parameter of a plugin action as either an enumeration or an integer, told apart by
 * the Type string. Outside the class, code builds instances through CreateEnumeration or
 * CreateInteger, which fill the fields of their kind and pass null for the rest. Json.NET reaches
 * the private constructor through JsonConstructor, and With builds copies through that same
 * constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Telvonex.Core;
using Newtonsoft.Json;

namespace ExternalApi.AcsApi.Services.ComponentActions.Dtos
{
    [DataContract]
    public class PluginActionParameterDto
    {
        /// <summary>
        /// The factories write these values into Type. Enumeration comes with Options and
        /// DefaultOptionId filled, and Integer comes with Range and DefaultValue filled.
        /// </summary>
        public const string IntegerParameterType = "Integer";
        public const string EnumerationParameterType = "Enumeration";

        /// <summary>
        /// Json.NET matches constructor parameters to JSON properties by name, ignoring case, so
        /// renaming a parameter here changes which JSON field fills it.
        /// </summary>
        [JsonConstructor]
        private PluginActionParameterDto(
            string type,
            IReadOnlyDictionary<string, string> names,
            string id,
            IReadOnlyList<PluginActionEnumOptionDto> options,
            PluginActionRangeDto range,
            string defaultOptionId,
            int? defaultValue)
        {
            Type = type;
            Names = names;
            Id = id;
            Options = options;
            Range = range;
            DefaultOptionId = defaultOptionId;
            DefaultValue = defaultValue;
        }

        /// <summary>
        /// Range and DefaultValue are null. defaultOptionId is not checked against the ids in
        /// options, so an id missing from the list is stored as given.
        /// </summary>
        public static PluginActionParameterDto CreateEnumeration(
            IReadOnlyDictionary<string, string> names,
            string parameterId,
            IReadOnlyList<PluginActionEnumOptionDto> options,
            string defaultOptionId = null)
        {
            return new PluginActionParameterDto(EnumerationParameterType, names, parameterId, options, null, 
                defaultOptionId, null);
        }

        /// <summary>
        /// Options and DefaultOptionId are null. defaultValue is not checked against range, so
        /// CreateInteger(names, "p", new PluginActionRangeDto(0, 10), 20) is accepted.
        /// </summary>
        public static PluginActionParameterDto CreateInteger(
            IReadOnlyDictionary<string, string> names,
            string parameterId,
            PluginActionRangeDto range,
            int? defaultValue = null)
        {
            return new PluginActionParameterDto(IntegerParameterType, names, parameterId, null, range, null,
                defaultValue);
        }

        [DataMember]
        public string Type { get; }

        [DataMember]
        public IReadOnlyDictionary<string, string> Names { get; }

        [DataMember]
        public string Id { get; }

        [DataMember]
        public IReadOnlyList<PluginActionEnumOptionDto> Options { get; }

        [DataMember]
        public PluginActionRangeDto Range { get; }

        [DataMember]
        public string DefaultOptionId { get; }

        [DataMember]
        public int? DefaultValue { get; }

        /// <summary>
        /// Passes each field through its Or with the current value as fallback. Nothing here
        /// restores the pairing between Type and the fields each factory fills, so a copy can
        /// change Type while keeping the other kind's fields.
        /// </summary>
        public PluginActionParameterDto With(
            With<string> type = default,
            With<IReadOnlyDictionary<string, string>> names = default,
            With<string> id = default,
            With<IReadOnlyList<PluginActionEnumOptionDto>> options = default,
            With<PluginActionRangeDto> range = default,
            With<string> defaultOptionId = default,
            With<int?> defaultValue = default)
        {
            return new PluginActionParameterDto(
                type: type.Or(Type),
                names: names.Or(Names),
                id: id.Or(Id),
                options: options.Or(Options),
                range: range.Or(Range),
                defaultOptionId: defaultOptionId.Or(DefaultOptionId),
                defaultValue: defaultValue.Or(DefaultValue));
        }
    }
}
