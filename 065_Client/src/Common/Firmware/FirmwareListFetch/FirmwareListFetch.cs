/*
 * Fetches the firmware list from a web API and turns it into FirmwareData records. Initialize
 * stores the bearer key and base address, and GetFirmwaresAsync reads both on every call, so
 * Initialize has to run first. The JSON body is deserialized into the internal Json* classes and
 * then mapped to FirmwareData. In that mapping, hardware entries become plain id strings and the
 * download path is built from the firmware id. A failed status is logged when its body parses as
 * an error object, and then thrown as an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;

using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using Newtonsoft.Json;

namespace Client.Common.Firmware.FirmwareListFetch
{
    /// <summary>
    /// Immutable record of one firmware entry, in which Path holds the download address built by
    /// the fetcher from the id.
    /// </summary>
    public class FirmwareData
    {
        public FirmwareData(int id, IReadOnlyList<string> hardwareIds, string version, string path, string track, string externalName, string hash)
        {
            Id = id;
            HardwareIds = hardwareIds;
            Version = version;
            Path = path;
            Track = track;
            ExternalName = externalName;
            Hash = hash;
        }

        public int Id { get; }

        public IReadOnlyList<string> HardwareIds { get; }

        public string Version { get; }

        public string Path { get; }

        public string Track { get; }

        public string ExternalName { get; }

        public string Hash { get; }
    }

    [SingleInstance]
    internal class FirmwareListFetcher : IFirmwareListFetcher
    {
        /// <summary>
        /// The firmware id fills {0}, so an entry with id 42 gets this template with 42 as its last
        /// path segment.
        /// </summary>
        private const string FirmwareUrlTemplate = "https://downloads.example/firmwares/{0}";

        private string FirmwareApiKey
        {
            get;
            set;
        }

        private Uri BaseUrl
        {
            get;
            set;
        }

        /// <summary>
        /// Must be called before GetFirmwaresAsync, which uses these values for the Authorization
        /// header and the request address.
        /// </summary>
        public void Initialize(string firmwareApiKey, Uri baseUrl)
        {
            FirmwareApiKey = firmwareApiKey;
            BaseUrl = baseUrl;
        }

        public async Task<IReadOnlyList<FirmwareData>> GetFirmwaresAsync(CancellationToken ct)
        {
            // A new client is created per call and disposed when the using block ends, together
            // with the headers set on it.
            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Bearer", FirmwareApiKey);

                // Asks for page 0 with a page size of int.MaxValue, so the whole list arrives in
                // one page, sorted ascending by id.
                Uri uri = new Uri(BaseUrl
                                      + "?page=0&size="
                                      + int.MaxValue
                                      + "&sortDirection=ASC&sortField=id");
                var response = await httpClient.GetAsync(uri, ct).ConfigureAwait(continueOnCapturedContext: false);

                // The body is read before the status check, so the same string serves for the
                // error log on failure and for deserializing on success.
                string responseString = await response.Content.ReadAsStringAsync().ConfigureAwait(continueOnCapturedContext: false);
                if (!response.IsSuccessStatusCode)
                {
                    // if the API happens to give as an error content which can be deserialized, log it as a warning.
                    try
                    {
                        JsonErrorContent errorContent = JsonConvert.DeserializeObject<JsonErrorContent>(responseString);
                        Log.Warn($"Get firmwares failed\npath: {errorContent?.Path}\nstatus: {errorContent?.Status}\nerror: {errorContent?.Error}\nmessage: {errorContent?.Message}\nexception: {errorContent?.Exception}\n");
                    }
                    catch (JsonException)
                    {
                    }
                }
                // A non-success status throws HttpRequestException here after the optional
                // warning, so callers get an exception rather than an empty list.
                response.EnsureSuccessStatusCode();

                JsonFirmwareDataList jsonFirmwares = JsonConvert.DeserializeObject<JsonFirmwareDataList>(responseString);
                // A null body, a missing content array or an empty array all give an empty list
                // instead of an error.
                if (jsonFirmwares?.Content?.Any() != true)
                {
                    return new List<FirmwareData>();
                }
                // Null entries are skipped, and each remaining entry yields one FirmwareData in
                // the order the API returned them.
                return jsonFirmwares.Content.Where(x => x != null).Select(
                    x =>
                    new FirmwareData(
                    x.Id,
                    x.Hardwares.Select(h => h.HardwareId).ToList(),
                    x.Version,
                    string.Format(CultureInfo.InvariantCulture, FirmwareUrlTemplate, x.Id), x.Track, x.ExternalName, x.Hash)).ToList();
            }
        }
    }

    /// <summary>
    /// Shape of an API error body; its fields are used only in the warning log.
    /// </summary>
    [DataContract]
    internal class JsonErrorContent
    {
        [JsonProperty(PropertyName = "timestamp")]
        public string Timestamp { get; set; }

        [JsonProperty(PropertyName = "status")]
        public string Status { get; set; }

        [JsonProperty(PropertyName = "error")]
        public string Error { get; set; }

        [JsonProperty(PropertyName = "exception")]
        public string Exception { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; set; }

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }
    }

    /// <summary>
    /// One firmware entry as it appears in the JSON content array.
    /// </summary>
    [DataContract]
    internal class JsonFirmwareData
    {
        [JsonProperty(PropertyName = "id")]
        public int Id { get; set; }

        [JsonProperty(PropertyName = "hardwares")]
        public List<JsonHardwareId> Hardwares { get; set; }

        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        [JsonProperty(PropertyName = "path")]
        public string Path { get; set; }

        [JsonProperty(PropertyName = "track")]
        public string Track { get; set; }

        [JsonProperty(PropertyName = "externalName")]
        public string ExternalName { get; set; }

        [JsonProperty(PropertyName = "hash")]
        public string Hash { get; set; }
    }

    /// <summary>
    /// Paged response wrapper; only its content array is read.
    /// </summary>
    [DataContract]
    internal class JsonFirmwareDataList
    {
        [JsonProperty(PropertyName = "content")]
        public List<JsonFirmwareData> Content { get; set; }
    }

    /// <summary>
    /// Hardware entry of a firmware, of which only the hwId string is kept.
    /// </summary>
    [DataContract]
    internal class JsonHardwareId
    {
        [JsonProperty(PropertyName = "hwId")]
        public string HardwareId { get; set; }
    }
}
