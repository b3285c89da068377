/*
 * Request to add one external data record: occurrence time, source, type and a loosely typed field
 * map. The constructor converts that map at once into typed field values and keeps them in
 * ParsedData. ParsedData is excluded from JSON, so only the raw Data serializes. With rebuilds a
 * copy through the constructor, so ParsedData is always derived again from the Data the copy ends
 * up with.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core;
using Newtonsoft.Json;

namespace ExternalApi.AcsApi.VideoSourceHandling.ExternalData.List.Dtos.AddExternalData
{
    public class AddExternalDataRequestDto
    {
        public AddExternalDataRequestDto(DateTime? occurrenceTime, string source, string externalDataType, IReadOnlyDictionary<string, object> data)
        {
            OccurrenceTime = occurrenceTime;
            Source = source;
            ExternalDataType = externalDataType;
            Data = data;
            // Reads only the argument; if converting any field throws, the exception leaves the
            // constructor and no instance is created.
            ParsedData = GetParsedData(data);
        }

        public DateTime? OccurrenceTime { get; }

        public string Source { get; }

        public string ExternalDataType { get; }

        public IReadOnlyDictionary<string, object> Data { get; }

        [JsonIgnore]
        public IReadOnlyDictionary<string, ExternalDataFieldValueDto> ParsedData { get; }

        /// <summary>
        /// Builds a new instance through the constructor instead of copying fields, so ParsedData
        /// is derived afresh from whichever data the copy receives, and this instance stays
        /// untouched.
        /// </summary>
        public AddExternalDataRequestDto With(
            With<DateTime?> occurrenceTime = default,
            With<string> source = default,
            With<string> externalDataType = default,
            With<IReadOnlyDictionary<string, object>> data = default)
        {
            return new AddExternalDataRequestDto(
                occurrenceTime.Or(OccurrenceTime),
                source.Or(Source),
                externalDataType.Or(ExternalDataType),
                data.Or(Data));
        }

        private static IReadOnlyDictionary<string, ExternalDataFieldValueDto> GetParsedData(IReadOnlyDictionary<string, object> data)
        {
            if (data == null)
            {
                // A null map gives a null ParsedData rather than an empty one, so readers of
                // ParsedData must allow for null.
                return null;
            }

            // Keys carry over unchanged and one-to-one, because the source is already a dictionary
            // and cannot hold duplicate keys.
            return data.ToDictionary(kvp => kvp.Key, kvp => ConvertToExternalDataFieldValueDto(kvp.Value));
        }

        private static ExternalDataFieldValueDto ConvertToExternalDataFieldValueDto(object value)
        {
            // A null value stays null; strings and booleans become Text, doubles and longs become Number.
            switch (value)
            {
                case null:
                    return null;
                case string _:
                    return new ExternalDataFieldValueDto(ExternalDataFieldValueTypeDto.Text, value.ToString());
                case double _:
                case long _:
                    return new ExternalDataFieldValueDto(ExternalDataFieldValueTypeDto.Number, value.ToString());
                // Booleans are written in lowercase and typed as Text, giving true or false rather
                // than the True and False that bool.ToString produces.
                case bool b:
                    return new ExternalDataFieldValueDto(ExternalDataFieldValueTypeDto.Text, b ? "true" : "false");
                default:
                    // Any other value, such as a JSON object holding dataType and value
                    // properties, is turned into text and deserialized as a field value; text that
                    // does not parse as JSON makes Newtonsoft throw.
                    return JsonConvert.DeserializeObject<ExternalDataFieldValueDto>(value.ToString());
            }
        }
    }
}
