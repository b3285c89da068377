/*
 * Shapes the body that ExternalDataService posts to register vehicle search filters: a component
 * with localized names and a list of filters. Each filter is either free text with one expression
 * or multi-select with a list of options. JSON names are written exactly as given in JsonProperty,
 * which match the C# names.
 */
using System.Collections.Generic;
using Telvonex.Vehicle.Data.Common.Model;
using Newtonsoft.Json;

namespace Telvonex.Vehicle.Data.ExternalData.Model
{
    internal class AddExternalDataSearchOptionRequest
    {
        [JsonProperty("ComponentId")]
        public string ComponentId { get; set; }

        [JsonProperty("ComponentTypeNames")]
        public LanguageContainer ComponentTypeNames { get; set; }

        [JsonProperty("SourceNames")]
        public LanguageContainer SourceNames { get; set; }

        [JsonProperty("SearchOptions")]
        public IList<SearchOption> SearchOptions { get; set; }
    }

    internal class SearchOption
    {
        [JsonProperty("Id")]
        public string Id { get; set; }

        [JsonProperty("Names")]
        public LanguageContainer Names { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("Options")]
        public IList<Option> Options { get; set; }

        /// <summary>
        /// Initialized with default!, so it is null at run time unless set; the service only ever
        /// sets Expression, on both filters and options.
        /// </summary>
        [JsonProperty("Expressions")]
        public IDictionary<string, string> Expressions { get; set; } = default!;

        [JsonProperty("Expression")]
        public string Expression { get; set; }
    }

    internal class Option
    {
        [JsonProperty("Names")]
        public LanguageContainer Names { get; set; }

        [JsonProperty("Expressions")]
        public IDictionary<string, string> Expressions { get; set; } = default!;

        [JsonProperty("Expression")]
        public string Expression { get; set; }
    }
}
