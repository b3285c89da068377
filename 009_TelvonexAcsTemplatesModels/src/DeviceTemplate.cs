/*
 * Models a device template read from JSON with Newtonsoft.Json: a device model owns capture-mode
 * profiles, each holding high, medium and low streaming profiles with resolution, frame rates and
 * zip-stream settings. Properties marked JsonRequired make deserialization throw when their key is
 * missing or null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Telvonex.Acs.Templates.Models
{
    public class DeviceTemplate
    {
        [JsonProperty("deviceModel")]
        [JsonRequired]
        public string DeviceModel { get; set; }

        [JsonProperty("captureModeProfiles")]
        [JsonRequired]
        public IEnumerable<CaptureModeProfiles> CaptureModeProfiles { get; set; }
    }

    public class CaptureModeProfiles
    {
        [JsonProperty("captureMode")]
        [JsonRequired]
        public string CaptureMode { get; set; }

        [JsonProperty("streamingProfiles")]
        [JsonRequired]
        public StreamingProfiles StreamingProfiles { get; set; }

        /// <summary>
        /// Optional, unlike the required streamingProfiles, so it is null when the key is absent.
        /// </summary>
        [JsonProperty("viewAreaStreamingProfiles")]
        public StreamingProfiles ViewAreaStreamingProfiles { get; set; }
    }

    public class StreamingProfiles
    {
        [JsonProperty("high")]
        [JsonRequired]
        public StreamingProfile High { get; set; }

        [JsonProperty("medium")]
        [JsonRequired]
        public StreamingProfile Medium { get; set; }

        [JsonProperty("low")]
        [JsonRequired]
        public StreamingProfile Low { get; set; }
    }

    public class StreamingProfile
    {
        [JsonProperty("resolution")]
        [JsonRequired]
        public string Resolution { get; set; }

        /// <summary>
        /// Keys starting with digits need this mapping to a valid C# name, and an absent rate
        /// deserializes as 0.
        /// </summary>
        [JsonProperty("50HzFps")]
        public int FiftyHzFps { get; set; }

        [JsonProperty("60HzFps")]
        public int SixtyHzFps { get; set; }

        [JsonProperty("zipStream")]
        [JsonRequired]
        public ZipStream ZipStream { get; set; }
    }

    public class ZipStream
    {
        /// <summary>
        /// Both fields are optional and stay null when absent.
        /// </summary>
        [JsonProperty("strength")]
        public string Strength { get; set; }

        [JsonProperty("profile")]
        public string Profile { get; set; }
    }
}
