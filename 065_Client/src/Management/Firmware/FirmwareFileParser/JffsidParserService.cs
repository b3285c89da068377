/*
 * Extracts version and hardware identifiers from a raw firmware stream without relying on any
 * header. Hardware ids come from an 8-byte field just before the 16-byte checksum at the end of
 * the stream. The version comes from a JFFSID="..." text marker, found by scanning from the start
 * in 1 MiB chunks. Both public methods reject streams over 200 MiB before starting background
 * work, and each sets the stream position itself.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace Client.Management.Firmware.FirmwareFileParser
{
    public class JffsidParserService : IJffsidParserService
    {
        private const int MaxFirmwareSize = 200 * 1024 * 1024;
        private const int FirmwareChecksumLength = 16;
        private const int HardwareIdLength = 8;
        private const int FirmwareTailLength = HardwareIdLength + FirmwareChecksumLength;
        private const RegexOptions JffsidRegexOptions = RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant;

        private static readonly Regex PartNumberAndVersionRegExp =
            new Regex("id-[^\"-]*-(?<version>[^\"]*)", JffsidRegexOptions);

        private static readonly Regex JffsidRegExp =
            new Regex("JFFSID=\"(?<value>[^\"]+)\"", JffsidRegexOptions);

        private const int DataCheckSize = 1024 * 1024;

        private static readonly Regex OfficialVersionWithBuildNumberRegExp =
            new Regex(@"(?<version>^[0-9]+([.][0-9]+)+)[-][0-9]+$", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public Task<IList<HardwareId>> ExtractHardwareIdsAsync(Stream sourceStream)
        {
            // Checked synchronously, so the exception is thrown by the call itself rather than
            // stored in the returned task.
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
            if (sourceStream.Length < FirmwareTailLength)
            {
                throw new UnrecognizedFormatException("Not enough content to locate identifier.");
            }

            // Example: a 1000-byte stream is read from position 976, the 8 bytes before the
            // trailing 16-byte checksum.
            sourceStream.Position = sourceStream.Length - FirmwareTailLength;

            var bytesRead = new byte[HardwareIdLength];
            sourceStream.Read(bytesRead, 0, HardwareIdLength);

            var scannedValue = Encoding.ASCII.GetString(bytesRead);
            // Null padding is removed before whitespace; splitting on colons then allows several
            // ids, such as "ab:cd".
            scannedValue = scannedValue.Trim('\0');
            scannedValue = scannedValue.Trim();
            var hardwareIds = scannedValue.Split(':');
            var possibleIdentifiers = hardwareIds
                    .Where(id => !string.IsNullOrEmpty(id))
                    .Select(id => new HardwareId(id.Trim()))
                    .ToList();

            if (!possibleIdentifiers.Any())
            {
                throw new UnrecognizedFormatException("No hardware identifier found in file.");
            }

            return possibleIdentifiers;
        }

        private static string ExtractVersionInternal(Stream sourceStream)
        {
            byte[] bytesRead = new byte[DataCheckSize];
            var residue = string.Empty;
            sourceStream.Position = 0;

            var foundVersions = new List<string>();

            int read;
            // Each chunk is matched together with the previous one, so a marker split across a
            // boundary is still found; only the first marker in each pair is examined, and a
            // repeat is caught by the duplicate check.
            while ((read = sourceStream.Read(bytesRead, 0, DataCheckSize)) != 0)
            {
                var textValue = Encoding.ASCII.GetString(bytesRead, 0, read);

                var match = JffsidRegExp.Match(residue + textValue);
                if (match.Success)
                {
                    var version = match.Groups["value"].Value;

                    // Example: the value "id-ABC-10.12.101-23454" yields "10.12.101-23454", which
                    // is shortened to "10.12.101"; that parses as a Version and is returned at
                    // once.
                    var versionMatch = PartNumberAndVersionRegExp.Match(version);
                    if (versionMatch.Success)
                    {
                        version = RemoveBuildNumberIfOfficialVersion(versionMatch.Groups["version"].Value);
                    }

                    if (System.Version.TryParse(version, out _))
                    {
                        return version;
                    }

                    // Pattern-matched candidates are inserted at the front, so the last one found
                    // is returned; raw values are appended and are used only when no pattern
                    // matched.
                    if (!foundVersions.Contains(version))
                    {
                        if (versionMatch.Success)
                        {
                            foundVersions.Insert(0, version);
                        }
                        else
                        {
                            foundVersions.Add(version);
                        }
                    }
                }

                residue = textValue;
            }

            if (foundVersions.Any())
            {
                if (foundVersions.Count > 1)
                {
                    Log.Warn("Firmware file has multiple different versions numbers: {0}", string.Join(", ", foundVersions));
                }

                return foundVersions.First();
            }

            throw new UnrecognizedFormatException("End of file without finding version identifier.");
        }

        // Remove the build number for official versions, for example 10.12.101-23454.
        // For all others, like build versions and special versions for example 316.12.1-rc2
        // that only exists in development environments, sources and test firmware, return the
        // whole version.
        private static string RemoveBuildNumberIfOfficialVersion(string versionText)
        {
            var match = OfficialVersionWithBuildNumberRegExp.Match(versionText);
            if (!match.Success)
            {
                return versionText;
            }

            return match.Groups["version"].Value;
        }
    }
}
