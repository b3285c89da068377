using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Telvonex.Core.DependencyInjection;
using Telvonex.MediaStreaming.Codecs;

namespace Telvonex.MediaStreaming.Protocols.Sdp
{
    /// <summary>
    /// fmtp parameters per RFC 6184 (H.264), RFC 7798 (H.265), RFC 6416 (MPEG-4 video) and RFC 3640
    /// (AAC, AAC-hbr mode). Parameter sets and configs come from the track's codec data; without it
    /// only the parameters that need none are given.
    /// </summary>
    [SingleInstance]
    public class SdpFmtpService : ISdpFmtpService
    {
        private static readonly uint[] AacSampleRates = { 96000, 88200, 64000, 48000, 44100, 32000, 24000, 22050, 16000, 12000, 11025, 8000, 7350 };

        public string GetH264FmtpAttributeValue(uint payloadId, int packetizationMode, VideoInformation videoInformation)
        {
            var parameters = new List<string> { I($"packetization-mode={packetizationMode}") };
            var units = NalUnits.Split(videoInformation?.CodecData);
            var sps = units.FirstOrDefault(u => (u[0] & 0x1F) == 7);
            var pps = units.Where(u => (u[0] & 0x1F) == 8).ToList();
            if (sps != null && sps.Length >= 4)
            {
                parameters.Add("profile-level-id=" + ToHex(sps, 1, 3));
                parameters.Add("sprop-parameter-sets=" + string.Join(",", new[] { sps }.Concat(pps).Select(Convert.ToBase64String)));
            }

            return Join(payloadId, parameters);
        }

        public string GetH265FmtpAttributeValue(uint payloadId, VideoInformation videoInformation)
        {
            var parameters = new List<string>();
            var units = NalUnits.Split(videoInformation?.CodecData);
            AddH265ParameterSet(parameters, "sprop-vps", units, 32);
            AddH265ParameterSet(parameters, "sprop-sps", units, 33);
            AddH265ParameterSet(parameters, "sprop-pps", units, 34);
            return Join(payloadId, parameters);
        }

        public string GetMpeg4FmtpAttributeValue(uint payloadId, VideoInformation videoInformation)
        {
            var parameters = new List<string> { "profile-level-id=1" };
            if (videoInformation?.CodecData?.Length > 0)
            {
                parameters.Add("config=" + ToHex(videoInformation.CodecData, 0, videoInformation.CodecData.Length));
            }

            return Join(payloadId, parameters);
        }

        public string GetAacFmtpAttributeValue(uint payloadId, AudioInformation audioInformation)
        {
            var config = audioInformation?.CodecData?.Length > 0
                ? audioInformation.CodecData
                : GetAudioSpecificConfig(audioInformation?.SampleFrequency ?? 0, audioInformation?.Channels ?? 1);
            var parameters = new List<string>
            {
                "streamtype=5",
                "profile-level-id=15",
                "mode=AAC-hbr",
                "config=" + ToHex(config, 0, config.Length),
                "sizeLength=13",
                "indexLength=3",
                "indexDeltaLength=3"
            };
            return Join(payloadId, parameters);
        }

        /// <summary>
        /// AAC LC AudioSpecificConfig: 5 bits object type (2), 4 bits sampling index, 4 bits channels.
        /// </summary>
        private static byte[] GetAudioSpecificConfig(uint sampleFrequency, ushort channels)
        {
            var index = Array.IndexOf(AacSampleRates, sampleFrequency);
            if (index < 0)
            {
                index = 15;
            }

            var value = (2 << 11) | (index << 7) | ((channels == 0 ? 1 : channels) << 3);
            return new[] { (byte)(value >> 8), (byte)value };
        }

        private static void AddH265ParameterSet(List<string> parameters, string name, IReadOnlyList<byte[]> units, int nalType)
        {
            var unit = units.FirstOrDefault(u => ((u[0] >> 1) & 0x3F) == nalType);
            if (unit != null)
            {
                parameters.Add(name + "=" + Convert.ToBase64String(unit));
            }
        }

        private static string Join(uint payloadId, IEnumerable<string> parameters)
        {
            return payloadId.ToString(CultureInfo.InvariantCulture) + " " + string.Join(";", parameters);
        }

        private static string ToHex(byte[] data, int offset, int count)
        {
            var builder = new StringBuilder(count * 2);
            for (var i = offset; i < offset + count; i++)
            {
                builder.Append(data[i].ToString("X2", CultureInfo.InvariantCulture));
            }

            return builder.ToString();
        }

        private static string I(FormattableString text)
        {
            return FormattableString.Invariant(text);
        }
    }
}
