/*
 * The external data source list as deserialized and cached on Configuration, along with its
 * containsLastExternalDataSource flag.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Lpr.Plugin.ExternalData
{
    public class ExternalDataSources
    {
        [JsonProperty("externalDataSources")]
        public IEnumerable<ExternalDataSource> ExternalDataSourceList { get; set; }

        [JsonProperty("containsLastExternalDataSource")]
        public bool ContainsLastExternalDataSource { get; set; }
    }
}
