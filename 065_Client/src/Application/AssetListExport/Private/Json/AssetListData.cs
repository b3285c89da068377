namespace Client.Application.AssetListExport.Private.Json
{
    using System;
    using System.Collections.Generic;
    using Newtonsoft.Json;

    /// <summary>
    /// The asset list dialog uses a json payload defined in the device inventory API.
    /// Example of json payload
    /// <code>
    /// {
    ///     "apiVersion": "1.0",
    ///     "data": [
    ///         {
    ///             "serialNumber": "E827XXXXXXX0",
    ///             "product": "ACS",
    ///             "model": "ACS",
    ///             "status": "ONLINE",
    ///             "name":  "PribeVo"
    /// 
    ///         },
    ///         {
    ///             "serialNumber": "E827XXXXXXX1",
    ///             "product": "desktop",
    ///             "model": "ACS",
    ///             "status": "ONLINE",
    ///             "name":  "Workstation-01"
    /// 
    ///         },
    ///         {
    ///             "serialNumber": "E827XXXXXXX2",
    ///             "product": "device",
    ///             "model": "P3272",
    ///             "status": "ONLINE",
    ///             "name":  "Diner"
    ///         },
    ///         {
    ///             "serialNumber": "E827XXXXXXX3",
    ///             "product": "device",
    ///             "model": "Q8644-E",
    ///             "status": "OFFLINE",
    ///             "name":  "Reception"
    /// 
    ///         },
    ///         {
    ///             "serialNumber": "",
    ///             "product": "ACS",
    ///             "model": "",
    ///             "status": "OFFLINE",
    ///             "name":  "ACS with insufficient permissions"
    /// 
    ///         },
    ///     ],
    /// 
    ///     "exportDate": "2023-07-08T18:07:12.069Z"
    /// }
    /// </code>
    /// </summary>
#pragma warning disable S3459 // Unassigned fields
    [Serializable]
    [JsonObject]
    internal class AssetListData
    {
        /// <summary>
        /// Field initialisers fix apiVersion at "1.0" and set exportDate in UTC when the object is
        /// constructed, not when it is serialised.
        /// </summary>
        [JsonProperty("apiVersion")]
        public string ApiVersion = "1.0";

        /// <summary>
        /// Must be assigned before serialising; null! only silences nullable analysis.
        /// </summary>
        [JsonProperty("data")]
        public List<ProductData> Data { get; set; } = null!;

        [JsonProperty("exportDate")]
        public DateTime DateTime = DateTime.UtcNow;
    }

    /// <summary>
    /// All values are strings. The export service fills product and status with enum names
    /// lower-cased using invariant culture, and leaves model and serial empty for servers it cannot
    /// query.
    /// </summary>
    public class ProductData
    {
        [JsonProperty("serialNumber")]
        public string Serial { get; set; } = null!;

        [JsonProperty("product")]
        public string Product { get; set; } = null!;

        [JsonProperty("model")]
        public string Model { get; set; } = null!;

        [JsonProperty("status")]
        public string Status { get; set; } = null!;

        [JsonProperty("name")]
        public string Name { get; set; } = null!;
    }
}
#pragma warning restore S3459 // Unassigned fields
