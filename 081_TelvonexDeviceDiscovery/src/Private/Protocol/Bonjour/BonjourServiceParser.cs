/*
 * Turns a Bonjour (mDNS) response message from the Makaretu.Dns library into discovered devices
 * for six service types. Each parse method first calls TryExtractRecords to collect the message's
 * A records and the SRV and TXT records matching its service name. It then reads a MAC from a TXT
 * key and applies its own acceptance checks. On any failure it returns an empty list; on success
 * it returns one device per A record. The VAPIX and Telvonex parsers derive the model from the
 * instance name through ParseModelName and the manufacturer through ParseManufacturer, while the
 * 2N parsers read the model from the TXT record and fix the manufacturer to "2N". The class holds
 * no state, and every method reads only its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;
using Telvonex.Net;
using Makaretu.Dns;

namespace Telvonex.DeviceDiscovery.Private.Protocol.Bonjour
{
    internal static class BonjourServiceParser
    {
        /// <summary>
        /// Ranked Medium, with the SRV port in the sixth constructor argument and -1 in the fifth,
        /// which is the reverse of ParseVapixHttp.
        /// </summary>
        internal static IList<DiscoveredDevice> ParseVapixHttps(Message message)
        {
            // Failure gives an empty list, never null, so callers can enumerate the result without
            // a null check.
            if (!TryExtractRecords(message, BonjourServiceNames.VapixHttpsService, out var aRecords, out var srvRecord, out var txtRecord))
            {
                Log.Trace("Could not extract required records");
                return new List<DiscoveredDevice>();
            }

            // The "sn=" value is used as the MAC and the discovery id with no length check, unlike
            // the Telvonex and 2N parsers which require 12 characters.
            var mac = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("sn=", StringComparison.OrdinalIgnoreCase))?.Substring(3).ToUpperInvariant();
            // The key is matched case-insensitively and only the first "sn=" string counts; a
            // missing key, or an empty or blank value, rejects the whole message.
            if (string.IsNullOrWhiteSpace(mac))
            {
                Log.Trace("Could not parse MAC address");
                return new List<DiscoveredDevice>();
            }

            // The endpoint check runs after the MAC check, so a message failing both logs only the
            // MAC message.
            if (!HasValidEndPoint(txtRecord))
            {
                Log.Trace("No valid endpoint defined");
                return new List<DiscoveredDevice>();
            }

            // The first label of the TXT record's name is taken as the instance name that
            // ParseModelName cuts down; it can be null if the name has no labels.
            var instanceName = txtRecord.Name.Labels.FirstOrDefault();
            var modelName = ParseModelName(instanceName, mac);
            var manufacturer = ParseManufacturer(modelName);

            // Every A record in the additional section is used, not only those tied to the SRV
            // target, so a message with two A records yields two devices with the same MAC and
            // discovery id.
            return aRecords.Select(aRecord => new DiscoveredDevice(
                ApiMode.Vapix,
                new DiscoveryId(mac),
                mac,
                aRecord.Address,
                -1,
                srvRecord.Port,
                null,
                modelName,
                null,
                manufacturer,
                DiscoveredDevicePriority.Medium)).ToList();
        }

        /// <summary>
        /// Same checks and ranking as ParseVapixHttps; only the port placement differs, with the
        /// SRV port in the fifth argument.
        /// </summary>
        internal static IList<DiscoveredDevice> ParseVapixHttp(Message message)
        {
            if (!TryExtractRecords(message, BonjourServiceNames.VapixHttpService, out var aRecords, out var srvRecord, out var txtRecord))
            {
                Log.Trace("Could not extract required records");
                return new List<DiscoveredDevice>();
            }

            var mac = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("sn=", StringComparison.OrdinalIgnoreCase))?.Substring(3).ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(mac))
            {
                Log.Trace("Could not parse MAC address");
                return new List<DiscoveredDevice>();
            }

            if (!HasValidEndPoint(txtRecord))
            {
                Log.Trace("No valid endpoint defined");
                return new List<DiscoveredDevice>();
            }

            var instanceName = txtRecord.Name.Labels.FirstOrDefault();
            var modelName = ParseModelName(instanceName, mac);
            var manufacturer = ParseManufacturer(modelName);

            return aRecords.Select(aRecord => new DiscoveredDevice(
                ApiMode.Vapix,
                new DiscoveryId(mac),
                mac,
                aRecord.Address,
                srvRecord.Port,
                -1,
                null,
                modelName,
                null,
                manufacturer,
                DiscoveredDevicePriority.Medium)).ToList();
        }

        /// <summary>
        /// Telvonex services are ranked Low and do not require the "ep=" endpoint check the VAPIX
        /// services do.
        /// </summary>
        internal static IList<DiscoveredDevice> ParseTelvonexVideo(Message message)
        {
            if (!TryExtractRecords(message, BonjourServiceNames.TelvonexVideoService, out var aRecords, out var srvRecord, out var txtRecord))
            {
                Log.Trace("Could not extract required records");
                return new List<DiscoveredDevice>();
            }

            // The prefix "macaddress=" is 11 characters, so Substring(11) keeps only the value:
            // "macaddress=aabbccddeeff" becomes "AABBCCDDEEFF", and any value whose length is not
            // exactly 12 is rejected.
            var mac = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("macaddress=", StringComparison.OrdinalIgnoreCase))?.Substring(11).ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(mac) || mac.Length != 12)
            {
                Log.Trace("Could not parse MAC address");
                return new List<DiscoveredDevice>();
            }

            var instanceName = txtRecord.Name.Labels.FirstOrDefault();
            var modelName = ParseModelName(instanceName, mac);
            var manufacturer = ParseManufacturer(modelName);

            return aRecords.Select(aRecord => new DiscoveredDevice(
                ApiMode.Vapix,
                new DiscoveryId(mac),
                mac,
                aRecord.Address,
                srvRecord.Port,
                -1,
                null,
                modelName,
                null,
                manufacturer,
                DiscoveredDevicePriority.Low)).ToList();
        }

        /// <summary>
        /// Identical to ParseTelvonexVideo except for the service name matched in the records.
        /// </summary>
        internal static IList<DiscoveredDevice> ParseTelvonexNvr(Message message)
        {
            if (!TryExtractRecords(message, BonjourServiceNames.TelvonexNvrService, out var aRecords, out var srvRecord, out var txtRecord))
            {
                Log.Trace("Could not extract required records");
                return new List<DiscoveredDevice>();
            }

            var mac = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("macaddress=", StringComparison.OrdinalIgnoreCase))?.Substring(11).ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(mac) || mac.Length != 12)
            {
                Log.Trace("Could not parse MAC address");
                return new List<DiscoveredDevice>();
            }

            var instanceName = txtRecord.Name.Labels.FirstOrDefault();
            var modelName = ParseModelName(instanceName, mac);
            var manufacturer = ParseManufacturer(modelName);

            return aRecords.Select(aRecord => new DiscoveredDevice(
                ApiMode.Vapix,
                new DiscoveryId(mac),
                mac,
                aRecord.Address,
                srvRecord.Port,
                -1,
                null,
                modelName,
                null,
                manufacturer,
                DiscoveredDevicePriority.Low)).ToList();
        }

        /// <summary>
        /// Returns devices ranked High, with the manufacturer fixed to "2N" and the SRV port in the
        /// fifth constructor argument.
        /// </summary>
        internal static IList<DiscoveredDevice> ParseHttp2nOs(Message message)
        {
            if (!TryExtractRecords(message, BonjourServiceNames.Http2nOs, out var aRecords, out var srvRecord, out var txtRecord))
            {
                Log.Trace("Could not extract required records");
                return new List<DiscoveredDevice>();
            }

            // The flags value is split on commas and must contain "acs" exactly, case-sensitively.
            // So "flags=acs,xyz" passes, a missing flags key gives null, and "flags=ACS" gives
            // false; both of the last two are rejected.
            var isCompatible = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("flags=", StringComparison.OrdinalIgnoreCase))?.Substring(6).Split(',').Contains("acs");
            if (!(isCompatible ?? false))
            {
                Log.Trace("2N device is not compatible");
                return new List<DiscoveredDevice>();
            }

            // Compatibility is checked before the MAC; "mac=" is 4 characters long, and the
            // upper-cased value must be exactly 12 characters.
            var mac = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("mac=", StringComparison.OrdinalIgnoreCase))?.Substring(4).ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(mac) || mac.Length != 12)
            {
                Log.Trace("Could not parse MAC address");
                return new List<DiscoveredDevice>();
            }

            // The model is optional: without a "devname=" key it stays null and the device is
            // still returned.
            var modelName = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("devname=", StringComparison.OrdinalIgnoreCase))?.Substring(8).Trim();

            return aRecords.Select(aRecord => new DiscoveredDevice(
                ApiMode.Vapix,
                new DiscoveryId(mac),
                mac,
                aRecord.Address,
                srvRecord.Port,
                -1,
                null,
                modelName,
                null,
                "2N",
                DiscoveredDevicePriority.High)).ToList();
        }

        /// <summary>
        /// Differs from ParseHttp2nOs only in the service name and in putting the SRV port in the
        /// sixth argument.
        /// </summary>
        internal static IList<DiscoveredDevice> ParseHttps2nOs(Message message)
        {
            if (!TryExtractRecords(message, BonjourServiceNames.Https2nOs, out var aRecords, out var srvRecord, out var txtRecord))
            {
                Log.Trace("Could not extract required records");
                return new List<DiscoveredDevice>();
            }

            var isCompatible = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("flags=", StringComparison.OrdinalIgnoreCase))?.Substring(6).Split(',').Contains("acs");
            if (!(isCompatible ?? false))
            {
                Log.Trace("2N device is not compatible");
                return new List<DiscoveredDevice>();
            }

            var mac = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("mac=", StringComparison.OrdinalIgnoreCase))?.Substring(4).ToUpperInvariant();
            if (string.IsNullOrWhiteSpace(mac) || mac.Length != 12)
            {
                Log.Trace("Could not parse MAC address");
                return new List<DiscoveredDevice>();
            }

            var modelName = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("devname=", StringComparison.OrdinalIgnoreCase))?.Substring(8).Trim();

            return aRecords.Select(aRecord => new DiscoveredDevice(
                ApiMode.Vapix,
                new DiscoveryId(mac),
                mac,
                aRecord.Address,
                -1,
                srvRecord.Port,
                null,
                modelName,
                null,
                "2N",
                DiscoveredDevicePriority.High)).ToList();
        }

        /// <summary>
        /// Searches only the message's additional records section. A records are taken whatever
        /// their name, while the SRV and TXT records must have a canonical name containing
        /// serviceName, compared case-insensitively; the first match of each kind wins.
        /// </summary>
        private static bool TryExtractRecords(Message message, string serviceName, out IReadOnlyList<ARecord> aRecords, out SRVRecord srvRecord, out TXTRecord txtRecord)
        {
            aRecords = null;
            srvRecord = null;
            txtRecord = null;

            // The checks run A, then SRV, then TXT, and stop at the first missing kind, so after a
            // false result some out values may already be set.
            aRecords = message.AdditionalRecords.OfType<ARecord>().ToList();
            if (aRecords.IsEmpty())
            {
                Log.Trace("No 'ARecord' found");
                return false;
            }

            srvRecord = message.AdditionalRecords.OfType<SRVRecord>().FirstOrDefault(r => r.CanonicalName.Contains(serviceName, StringComparison.OrdinalIgnoreCase));
            if (srvRecord == null)
            {
                Log.Trace("No 'SRVRecord' found");
                return false;
            }

            txtRecord = message.AdditionalRecords.OfType<TXTRecord>().FirstOrDefault(r => r.CanonicalName.Contains(serviceName, StringComparison.OrdinalIgnoreCase));
            if (txtRecord == null)
            {
                Log.Trace("No 'TXTRecord' found");
                return false;
            }

            return true;
        }

        private static bool HasValidEndPoint(TXTRecord txtRecord)
        {
            // Only the first "ep=" string counts, and its value after the 3-character prefix must
            // not be blank.
            var epString = txtRecord.Strings.FirstOrDefault(s => s.StartsWith("ep=", StringComparison.OrdinalIgnoreCase))?.Substring(3);
            if (string.IsNullOrWhiteSpace(epString))
            {
                return false;
            }

            // Endpoint names match exactly and case-sensitively after splitting on commas.
            // "ep=apidisc,param" passes and "ep=ApiDisc" fails. In "ep=foo, param" the leading
            // space makes " param" miss.
            var endpoints = epString.Split(',').ToList();
            return endpoints.Contains("apidisc") || endpoints.Contains("param");
        }

        /// <summary>
        /// Example: "TELVONEX M1065-L - AABBCCDDEEFF (1)" first loses the bracket part, then ends
        /// with the MAC, so it is cut at the last '-' to give "TELVONEX M1065-L".
        /// </summary>
        private static string ParseModelName(string instanceName, string mac)
        {
            // A null, empty or blank instance name gives a null model, which ParseManufacturer
            // then turns into a null manufacturer.
            if (string.IsNullOrWhiteSpace(instanceName))
            {
                return null;
            }

            try
            {
                var modelName = instanceName.Trim();

                // Everything from the first '(' onward is dropped, together with the spaces before
                // it.
                if (modelName.Contains('(', StringComparison.Ordinal))
                {
                    modelName = modelName.Substring(0, modelName.IndexOf('(', StringComparison.Ordinal)).TrimEnd();
                }

                // The MAC comparison is case-insensitive and happens after the bracket cut, so the
                // MAC must sit at the very end of the remaining text.
                if (modelName.EndsWith(mac, StringComparison.OrdinalIgnoreCase))
                {
                    // If the name ends with the MAC but has no '-', LastIndexOf returns -1 and
                    // Substring throws. For example, an instance name of just "AABBCCDDEEFF"
                    // reaches the catch below.
                    modelName = modelName.Substring(0, modelName.LastIndexOf('-')).TrimEnd();
                }

                return modelName;
            }
            catch (ArgumentOutOfRangeException)
            {
                // Catching only this exception turns the missing-dash case into a null model
                // instead of a failed parse.
                return null;
            }
        }

        private static string ParseManufacturer(string modelName)
        {
            // Manufacturer is set only when the model starts with "TELVONEX " including the
            // trailing space, so a bare "TELVONEX" gives null.
            if (modelName?.StartsWith("TELVONEX ", StringComparison.OrdinalIgnoreCase) == true)
            {
                return "Telvonex";
            }

            return null;
        }
    }
}
