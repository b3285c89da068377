/*
 * Reads the version and hardware identifiers from a firmware file. It checks the first four bytes
 * for zstd or gzip, and for a compressed file it decompresses only the leading 10240 bytes into
 * memory. It then parses a binary info header at byte 512, whose layout depends on its major
 * version. When the header marker is absent, the release field is blank, or the major version is
 * unknown, it falls back to the injected IJffsidParserService, which scans the same stream.
 * File-open failures are rewrapped as FirmwareException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using ZstdSharp;

namespace Client.Management.Firmware.FirmwareFileParser
{
    public class FirmwareFileInfoReader : IFirmwareFileInfoReader
    {
        private const char NullTerminator = '\0';

        /// <summary>
        /// Checked by GetCompressionAlgorithmAsync: the byte array is matched as a prefix, and the
        /// UInt32 is compared against all four leading bytes in platform byte order.
        /// </summary>
        private static readonly byte[] GZipedFileIdentifier = new byte[] { 0x1F, 0x8B, 0x08 };
        private static readonly UInt32 ZStandardFileIdentifier = 0xFD2FB528;

        private const uint FirmwareInfoMagic = 0x00000200;
        private const int FirmwareInfoReleaseLength = 32;
        private const int FirmwareInfo1HwidLength = 8;
        private const int FirmwareInfo1HwidExtendedLength = 32;
        private const int FirmwareInfo2HwidLength = 40;
        private const int FirmwareInfo4HwidLength = 256;
        private const int FirmwareInfo4ReleaseLength = 256;
        /// <summary>
        /// Only this many decompressed bytes are kept, so the header parser and the jffsid fallback
        /// see nothing beyond them.
        /// </summary>
        private const int DefaultDecompressSize = 10240;
        private const int MaximumCompressedFileIdentifierSize = 4;
        private const int HeaderVersion4HwidOffset = 52;
        private const string FirmwareInfoNoRelease = "no release";
        /// <summary>
        /// The four bytes at offset 512 must equal this for the structured header to be parsed; any
        /// other value selects the older layout without a header.
        /// </summary>
        private const uint FirmwareInfoMagicInitialized = 0xA930EBF3;

        private readonly IJffsidParserService jffsidParserService;

        public FirmwareFileInfoReader(IJffsidParserService jffsidParserService)
        {
            this.jffsidParserService = jffsidParserService;
        }

        public async Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(string path, CancellationToken ct)
        {
            try
            {
                using (var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return await GetFirmwareFileInfoAsync(stream, ct);
                }
            }
            catch (IOException ex)
            {
                // Only I/O, invalid-data and access errors are wrapped; a FirmwareException from
                // the jffsid parser, such as UnrecognizedFormatException, passes through
                // unchanged.
                throw new FirmwareException("Failed to read firmware file", ex);
            }
            catch (InvalidDataException ex)
            {
                throw new FirmwareException("Failed to read firmware file", ex);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new FirmwareException("Access denied when trying to read firmware file", ex);
            }
        }

        private async Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(Stream stream, CancellationToken ct)
        {
            // Consumes four bytes, but every later step seeks explicitly, so the position left
            // here does not matter.
            var compressionAlgorithm = await GetCompressionAlgorithmAsync(stream, ct).ConfigureAwait(false);

            switch (compressionAlgorithm)
            {
                case CompressionAlgorithm.None:
                    Log.Info("Firmware is not compressed");
                    break;
                case CompressionAlgorithm.GZip:
                    Log.Info("Firmware is compressed using gzip");
                    // From here the stream is an in-memory copy; the file stream stays open
                    // because the decompressors leave it open, and the caller's using block closes
                    // it.
                    stream = await GetDecompressedGzipStreamAsync(stream, ct);
                    break;
                case CompressionAlgorithm.ZStd:
                    Log.Info("Firmware is compressed using zstd");
                    stream = await GetDecompressedZstdStreamAsync(stream, ct);
                    break;
            }

            // The offset is absolute in either the raw file or the decompressed copy; if a copy is
            // shorter than 512 bytes, the reads there return nothing, the magic reads as zero and
            // the old path is taken.
            stream.Seek(512, SeekOrigin.Begin);
            return await ReadFirmwareFileInfoAsync(stream, ct).ConfigureAwait(false);
        }

        private static async Task<Stream> GetDecompressedGzipStreamAsync(Stream stream, CancellationToken ct)
        {
            stream.Seek(0, SeekOrigin.Begin);

            using (var gZipStream = new GZipStream(stream, CompressionMode.Decompress, true))
            {
                var buffer = new byte[DefaultDecompressSize];
                // Reads repeat until the buffer is full or the stream ends, so the result holds at
                // most DefaultDecompressSize bytes.
                var bytesRead = 0;
                int read;
                while (bytesRead < buffer.Length &&
                       (read = await gZipStream.ReadAsync(buffer, bytesRead, buffer.Length - bytesRead, ct).ConfigureAwait(false)) > 0)
                {
                    bytesRead += read;
                }

                // Wraps only the filled part of the buffer, so Length equals the bytes actually
                // decompressed, which the jffsid parser uses for its size and tail checks.
                return new MemoryStream(buffer, 0, bytesRead);
            }
        }

        private static async Task<Stream> GetDecompressedZstdStreamAsync(Stream stream, CancellationToken ct)
        {
            stream.Seek(0, SeekOrigin.Begin);

            using (var zstdStream = new ZstdSharp.DecompressionStream(stream, leaveOpen: true))
            {
                var buffer = new byte[DefaultDecompressSize];
                var bytesRead = 0;
                int read;
                while (bytesRead < buffer.Length &&
                       (read = await zstdStream.ReadAsync(buffer, bytesRead, buffer.Length - bytesRead, ct).ConfigureAwait(false)) > 0)
                {
                    bytesRead += read;
                }

                return new MemoryStream(buffer, 0, bytesRead);
            }
        }

        private static async Task<CompressionAlgorithm> GetCompressionAlgorithmAsync(Stream stream, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            var identifier = new byte[MaximumCompressedFileIdentifierSize];
            // A file shorter than four bytes leaves the rest of the array zero, which matches
            // neither identifier and gives None.
            await stream.ReadAsync(identifier, 0, MaximumCompressedFileIdentifierSize, ct).ConfigureAwait(false);

            var fourByteIdentifier = BitConverter.ToUInt32(identifier, 0);

            if (fourByteIdentifier == ZStandardFileIdentifier)
            {
                return CompressionAlgorithm.ZStd;
            }
            else if (identifier.Take(GZipedFileIdentifier.Length).SequenceEqual(GZipedFileIdentifier))
            {
                return CompressionAlgorithm.GZip;
            }

            return CompressionAlgorithm.None;
        }

        /// <summary>
        /// Magic, major and minor are consecutive UInt32 values; each major branch then skips
        /// reserved bytes and reads fixed-width ASCII fields for the ids and the release.
        /// </summary>
        private async Task<FirmwareFileInfo> ReadFirmwareFileInfoAsync(Stream stream, CancellationToken ct)
        {
            var magic = await ReadUInt32Async(stream, ct).ConfigureAwait(false);
            if (magic != FirmwareInfoMagicInitialized)
            {
                // Old firmware, no firmware header version.
                stream.Seek(0, SeekOrigin.Begin);

                var oldFirmwareVersion = await jffsidParserService.ExtractVersionAsync(stream).ConfigureAwait(false);
                var oldHardwareIds = await jffsidParserService.ExtractHardwareIdsAsync(stream).ConfigureAwait(false);

                return new FirmwareFileInfo(null, oldFirmwareVersion, oldHardwareIds);
            }

            var major = await ReadUInt32Async(stream, ct).ConfigureAwait(false);
            var minor = await ReadUInt32Async(stream, ct).ConfigureAwait(false);
            // Values above Int32.MaxValue turn negative in the cast, and Version's constructor
            // then throws ArgumentOutOfRangeException, which the public method does not wrap.
            var firmwareHeaderVersion = new Version((int) major, (int) minor);

            string firmwareVersion = null;
            IList<HardwareId> hwdIds;

            if (firmwareHeaderVersion.Major == 1)
            {
                // Skip reserved section.
                stream.Seek(FirmwareInfoReleaseLength, SeekOrigin.Current);
                // After the skipped 32 bytes come an 8-byte id, a 32-byte extension from minor 2
                // and a 32-byte release from minor 3; e.g. "abc" with extension "def" becomes
                // "abc:def", which parses to ABC and DEF.
                var firmwareId = await ReadStringAsync(stream, FirmwareInfo1HwidLength, ct).ConfigureAwait(false);
                if (firmwareHeaderVersion.Minor >= 2)
                {
                    var additionalFirmwareId = await ReadStringAsync(stream, FirmwareInfo1HwidExtendedLength, ct).ConfigureAwait(false);
                    if (!string.IsNullOrWhiteSpace(additionalFirmwareId))
                    {
                        firmwareId = firmwareId + ":" + additionalFirmwareId;
                    }
                }

                hwdIds = ParseHardwareIds(firmwareId);

                if (firmwareHeaderVersion.Minor >= 3)
                {
                    firmwareVersion = await ReadStringAsync(stream, FirmwareInfoReleaseLength, ct).ConfigureAwait(false);
                    firmwareVersion = firmwareVersion.Trim();
                }
            }
            else if (firmwareHeaderVersion.Major == 2)
            {
                // Skip reserved section.
                stream.Seek(24, SeekOrigin.Current);
                // Major 2 has a 40-byte id field and, from minor 2, a 32-byte release; below minor
                // 2 the version comes from the fallback at the end.
                var firmwareId = await ReadStringAsync(stream, FirmwareInfo2HwidLength, ct).ConfigureAwait(false);

                hwdIds = ParseHardwareIds(firmwareId);

                if (firmwareHeaderVersion.Minor >= 2)
                {
                    firmwareVersion = await ReadStringAsync(stream, FirmwareInfoReleaseLength, ct).ConfigureAwait(false);
                    firmwareVersion = firmwareVersion.Trim();
                }
            }
            else if (firmwareHeaderVersion.Major == 3)
            {
                // The UInt32 is an absolute offset where another complete header, with its own
                // magic, is parsed recursively; e.g. 1024 seeks there and reads magic, major and
                // minor again.
                var newOffset = await ReadUInt32Async(stream, ct).ConfigureAwait(false);
                stream.Seek(newOffset, SeekOrigin.Begin);

                return await ReadFirmwareFileInfoAsync(stream, ct);
            }
            else if (firmwareHeaderVersion.Major == 4)
            {
                // Skip reserved section.
                stream.Seek(HeaderVersion4HwidOffset, SeekOrigin.Current);
                // Major 4 fields are 256 bytes each and are cut at their first null before use.
                var firmwareId = await ReadStringAsync(stream, FirmwareInfo4HwidLength, ct).ConfigureAwait(false);
                var cleanFirmwareId = RemoveNullTermination(firmwareId);
                hwdIds = ParseHardwareIds(cleanFirmwareId);

                var release = await ReadStringAsync(stream, FirmwareInfo4ReleaseLength, ct).ConfigureAwait(false);
                firmwareVersion = RemoveNullTermination(release);
            }
            else
            {
                Log.Info("Unknown version of firmware info, fallback to old parsing technique");

                // The jffsid parser sets its own stream positions, so the current position is
                // irrelevant here.
                firmwareVersion = await jffsidParserService.ExtractVersionAsync(stream).ConfigureAwait(false);
                hwdIds = await jffsidParserService.ExtractHardwareIdsAsync(stream).ConfigureAwait(false);
            }

            // Fall back to pre-header version if there isn't any information available about version.
            if (string.IsNullOrWhiteSpace(firmwareVersion) || string.Equals(firmwareVersion, FirmwareInfoNoRelease, StringComparison.OrdinalIgnoreCase))
            {
                // Logs only for header versions that carry a release field; for the others a
                // missing release is expected.
                if ((firmwareHeaderVersion.Major == 1 && firmwareHeaderVersion.Minor >= 3) ||
                    (firmwareHeaderVersion.Major == 2 && firmwareHeaderVersion.Minor >= 2))
                {
                    Log.Info("No release information: FirmwareInfomationVersion: {0} Release: {1}", firmwareHeaderVersion, firmwareVersion);
                }

                // Replaces an empty or "no release" value with the jffsid scan; hardware ids
                // already parsed are kept.
                firmwareVersion = await jffsidParserService.ExtractVersionAsync(stream).ConfigureAwait(false);
            }

            return new FirmwareFileInfo(firmwareHeaderVersion, firmwareVersion, hwdIds);
        }

        private static string RemoveNullTermination(string firmwareVersionString)
        {
            // Split always yields at least one element, so this returns the text before the first
            // null, e.g. "4.2\0\0" gives "4.2", or the whole string when there is no null.
            return firmwareVersionString.Split(NullTerminator).FirstOrDefault();
        }

        private static IList<HardwareId> ParseHardwareIds(string ids)
        {
            // Example: " ab: :cd" gives AB and CD, uppercased by HardwareId.
            return ids.Split(':')
                .Where(id => !string.IsNullOrWhiteSpace(id.Trim()))
                .Select(id => new HardwareId(id.Trim()))
                .ToList();
        }

        private static async Task<uint> ReadUInt32Async(Stream stream, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var bytes = new byte[4];
            await stream.ReadAsync(bytes, 0, 4, ct).ConfigureAwait(false);
            return BitConverter.ToUInt32(bytes, 0);
        }

        private static async Task<string> ReadStringAsync(Stream stream, int length, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var bytes = new byte[length];
            await stream.ReadAsync(bytes, 0, length, ct).ConfigureAwait(false);
            // ASCII decoding keeps null padding as '\0' characters and turns bytes above 127 into
            // '?'.
            return Encoding.ASCII.GetString(bytes);
        }

        private enum CompressionAlgorithm
        {
            None,
            GZip,
            ZStd
        }
    }
}
