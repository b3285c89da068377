/*
 * Recovers firmware metadata by searching raw content. The version comes from scanning the whole
 * stream in 1 MiB chunks for JFFSID="..." text, and the hardware ids come from a fixed 8-byte
 * field near the end. Both public methods reject streams larger than 200 MiB and then run the work
 * through Task.Run, and the internal methods move the stream position.
 */
namespace Telvonex.Firmware.FirmwareInfo.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    internal class JffsidParserService : IJffsidParserService
    {
        /// <summary>
        /// 200 * 1048576 = 209715200 bytes.
        /// </summary>
        private const int MaxFirmwareSize = 200 * DataSize.Megabyte;
        private const int FirmwareChecksumLength = 16;
        private const int HardwareIdLength = 8;
        /// <summary>
        /// The id field sits 24 bytes before the end, followed by 16 trailing bytes.
        /// </summary>
        private const int FirmwareTailLength = FirmwareChecksumLength + HardwareIdLength;

        private const RegexOptions JffsidRegexOptions = RegexOptions.Singleline
                                                        | RegexOptions.Compiled
                                                        | RegexOptions.CultureInvariant
                                                        | RegexOptions.IgnoreCase;
        /// <summary>
        /// Example: a value "FW-id-PN12-5.40.1-7" gives the version group "5.40.1-7"; the part
        /// between the dashes cannot contain a dash or a quote.
        /// </summary>
        private static readonly Regex PartNumberAndVersionRegExp = new Regex(
            $"id-[^\"-]*-(?<version>[^\"]*)",
            JffsidRegexOptions);
        private static readonly Regex JffsidRegExp = new Regex(
            $"JFFSID=\"(?<value>[^\"]+)\"",
            JffsidRegexOptions);
        /// <summary>
        /// "5.40.1-7" becomes "5.40.1", while "5.40.1-beta" or "5-7" does not match.
        /// </summary>
        private static readonly Regex OfficialVersionWithBuildNumberRegExp = new Regex(
                $"(?<version>^[0-9]+([.][0-9]+)+)[-][0-9]+$",
                RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private const int DataCheckSize = DataSize.Megabyte;

        public Task<IList<HardwareId>> ExtractHardwareIdsAsync(Stream sourceStream)
        {
            // This check runs before a Task exists, so the exception, or a NotSupportedException
            // from Length on a non-seekable stream, is thrown directly by the call.
            if (sourceStream.Length > MaxFirmwareSize)
            {
                throw new UnrecognizedFormatException("File too large to be a firmware.");
            }

            return Task.Run(() => ExtractHardwareIdInternal(sourceStream));
        }

        public Task<string> ExtractVersionAsync(Stream sourceStream)
        {
            if (sourceStream.Length > MaxFirmwareSize)
            {
                throw new UnrecognizedFormatException("File too large to be a firmware.");
            }

            return Task.Run(() => ExtractVersionInternal(sourceStream));
        }

        private static IList<HardwareId> ExtractHardwareIdInternal(Stream sourceStream)
        {
            Parameter.Requires(sourceStream.CanSeek);
            if (sourceStream.Length < FirmwareTailLength)
            {
                throw new UnrecognizedFormatException("Not enough content to locate identifier.");
            }

            sourceStream.Position = sourceStream.Length - FirmwareTailLength;

            var hwdIdsBuffer = new byte[HardwareIdLength];
            sourceStream.Read(hwdIdsBuffer, 0, HardwareIdLength);

            // Example: "P1033" followed by three NULs gives one id. An 8-byte field holding only
            // NULs or spaces gives none and throws below.
            var hardwareIdStrings = Encoding.ASCII
                .GetString(hwdIdsBuffer)
                .Trim('\0')
                .Trim()
                .Split(':')
                .Where(id => !string.IsNullOrEmpty(id))
                .Select(id => new HardwareId(id.Trim()))
                .ToList();

            if (hardwareIdStrings.Count == 0)
            {
                throw new UnrecognizedFormatException("No hardware identifier found in file.");
            }

            return hardwareIdStrings;
        }

        private static string ExtractVersionInternal(Stream sourceStream)
        {
            Parameter.Requires(sourceStream.CanSeek);

            var buffer = new byte[DataCheckSize];
            string previousBuffer = string.Empty;

            // The scan always starts at 0, wherever the caller left the position.
            sourceStream.Position = 0;
            IList<string> versionCandidates = new List<string>();

            while (sourceStream.Read(buffer, 0, DataCheckSize) != 0)
            {
                var currentBufferString = Encoding.ASCII.GetString(buffer);
                // Prefixing the previous chunk finds a match that spans a chunk boundary. The same
                // match can be found again in the next window, and the Contains check stops it
                // from being added twice.
                var match = JffsidRegExp.Match(previousBuffer + currentBufferString);
                if (match.Success)
                {
                    var value = match.Groups["value"].Value;
                    var partNumberAndVersionMatch = PartNumberAndVersionRegExp.Match(value);
                    if (partNumberAndVersionMatch.Success)
                    {
                        value = RemoveBuildNumberIfOfficialVersion(
                            partNumberAndVersionMatch.Groups["version"].Value);
                    }

                    // A value with 2 to 4 numeric parts, such as "5.40.1", is returned at once;
                    // "5" or "5.40-rc" becomes a candidate instead.
                    if (Version.TryParse(value, out _))
                    {
                        return value;
                    }

                    if (!versionCandidates.Contains(value))
                    {
                        // Insert at 0 puts a later part-number candidate ahead of an earlier one,
                        // so First() returns the last one found.
                        if (partNumberAndVersionMatch.Success)
                        {
                            // If there's a part number there is more reason to believe it is correct
                            // than regexps that only matches the version text.
                            versionCandidates.Insert(0, value);
                        }
                        else
                        {
                            versionCandidates.Add(value);
                        }
                    }
                }

                previousBuffer = currentBufferString;
            }

            if (versionCandidates.Any())
            {
                if (versionCandidates.Count > 1)
                {
                    Log.Warn("Firmware file has multiple different versions numbers: {0}",
                        string.Join(", ", versionCandidates));
                }

                // Without a part-number candidate, this is the first text found.
                return versionCandidates.First();
            }

            throw new UnrecognizedFormatException("End of file without finding version identifier.");
        }

        private static string RemoveBuildNumberIfOfficialVersion(string versionText)
        {
            var officialBuildMatch = OfficialVersionWithBuildNumberRegExp.Match(versionText);
            if (!officialBuildMatch.Success)
            {
                return versionText;
            }

            return officialBuildMatch.Groups["version"].Value;
        }
    }
}
