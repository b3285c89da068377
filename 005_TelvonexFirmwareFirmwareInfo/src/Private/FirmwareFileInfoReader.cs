/*
 * Builds a FirmwareFileInfo from a firmware image on disk or in a stream. The stream is checked
 * for a gzip prefix and, if one is found, replaced by an in-memory copy of its first 10240
 * decompressed bytes. Parsing then starts at offset 512, follows major-3 headers that redirect to
 * other offsets, and reads fixed-width fields for majors 1, 2 and 4. When the marker is missing,
 * the major is unknown or no release text is found, the injected IJffsidParserService supplies the
 * missing values.
 */
namespace Telvonex.Firmware.FirmwareInfo.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Compression;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;

    internal class FirmwareFileInfoReader : IFirmwareFileInfoReader
    {
        private const char NullTerminator = '\0';
        /// <summary>
        /// Used as an absolute seek offset: 0x200 = 512 bytes from the start, where the first
        /// header is expected.
        /// </summary>
        private const uint FirmwareInfoMagic = 0x200;
        private const int FirmwareInfoReleaseLength = 32;
        private const int FirmwareInfo1HwidLength = 8;
        private const int FirmwareInfo1HwidExtendedLength = 32;
        private const int FirmwareInfo2HwidLength = 40;
        private const int FirmwareInfo4HwidLength = 256;
        private const int FirmwareInfo4ReleaseLength = 256;
        /// <summary>
        /// Only 10 * 1024 = 10240 decompressed bytes are kept; a header lying past that reads as
        /// zeros, fails the marker check and falls back to the scan.
        /// </summary>
        private const int DefaultDecompressSize = 10 * 1024;
        private const int GZipedFileIdentifierSize = 3;
        private const int HeaderVersion4HwidOffset = 52;
        private const string FirmwareInfoNoRelease = "no release";

        private const uint FirmwareInfoMagicInitialized = 0xA930EBF3;

        private static readonly byte[] GZipedFileIdentifier = new byte[] { 0x1F, 0x8B, 0x08 };
        private readonly IJffsidParserService jffsidParserService;

        public FirmwareFileInfoReader(IJffsidParserService jffsidParserService)
        {
            this.jffsidParserService = jffsidParserService;
        }

        /// <summary>
        /// The file is opened read-only with read sharing and is disposed only after the awaited
        /// parse ends. IOException, InvalidDataException (thrown by GZipStream on corrupt data) and
        /// UnauthorizedAccessException are wrapped in FirmwareException with the original as inner
        /// exception; other exceptions pass through unchanged.
        /// </summary>
        public async Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(string path, CancellationToken ct)
        {
            try
            {
                using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    return await this.GetFirmwareFileInfoAsync(stream, ct);
                }
            }
            catch (IOException e)
            {
                throw new FirmwareException("Failed to read firmware file", e);
            }
            catch (InvalidDataException e)
            {
                throw new FirmwareException("Failed to read firmware file", e);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new FirmwareException("Access denied when trying to read firmware file", e);
            }
        }

        /// <summary>
        /// The prefix check reads from the caller's current position, but every later seek is
        /// absolute, so the 3 bytes it consumes do not affect the header read.
        /// </summary>
        public async Task<FirmwareFileInfo> GetFirmwareFileInfoAsync(Stream stream, CancellationToken ct)
        {
            if (await IsDecompressionRequiredAsync(stream, ct))
            {
                stream = await GetDecompressedStreamAsync(stream, ct);
            }

            stream.Seek(FirmwareInfoMagic, SeekOrigin.Begin);
            return await this.ReadFirmwareFileInfoAsync(stream, ct);
        }

        /// <summary>
        /// Rewinds to 0 because the prefix check has already consumed 3 bytes. The result is always
        /// 10240 bytes long, so the header parse and any fallback scan see only that buffer.
        /// </summary>
        private static async Task<Stream> GetDecompressedStreamAsync(Stream stream, CancellationToken ct)
        {
            stream.Seek(0, SeekOrigin.Begin);
            GZipStream unpackedStream = new GZipStream(stream, CompressionMode.Decompress);
            var decompressedStream = new byte[DefaultDecompressSize];
            // Reads repeat until the buffer is full or the stream ends; the rest stays zero.
            var bytesRead = 0;
            int read;
            while (bytesRead < DefaultDecompressSize &&
                   (read = await unpackedStream.ReadAsync(decompressedStream, bytesRead, DefaultDecompressSize - bytesRead, ct)) > 0)
            {
                bytesRead += read;
            }
            return new MemoryStream(decompressedStream);
        }

        /// <summary>
        /// A stream shorter than 3 bytes leaves zeros in the buffer, so the result is false.
        /// </summary>
        private static async Task<bool> IsDecompressionRequiredAsync(Stream stream, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            byte[] bytes = new byte[GZipedFileIdentifierSize];

            await stream.ReadAsync(bytes, 0, GZipedFileIdentifierSize, ct);
            return bytes.SequenceEqual(GZipedFileIdentifier);
        }

        /// <summary>
        /// Each header starts with FirmwareInfoMagicInitialized followed by 32-bit major and minor
        /// numbers, and major 3 adds the absolute offset of the next header. Example: a major-3
        /// header at 512 points to 4096, and a major-2 header there ends the loop, so its fields
        /// are read directly after its 12 bytes.
        /// </summary>
        private async Task<FirmwareFileInfo> ReadFirmwareFileInfoAsync(Stream stream, CancellationToken ct)
        {
            Version firmwareHeaderVersion;
            // A chain that revisits an offset, such as a header pointing to itself, would loop
            // forever, so it is rejected.
            var visitedPositions = new HashSet<long>();
            while (true)
            {
                if (!visitedPositions.Add(stream.Position))
                {
                    throw new UnrecognizedFormatException("Firmware info header refers to an already read position.");
                }

                // Without the marker, both values come from the scan and the header version is
                // null.
                if (await ReadUInt32Async(stream, ct) != FirmwareInfoMagicInitialized)
                {
                    stream.Seek(0, SeekOrigin.Begin);
                    var version = await this.jffsidParserService.ExtractVersionAsync(stream);
                    var hwds = await this.jffsidParserService.ExtractHardwareIdsAsync(stream);
                    return new FirmwareFileInfo(null, version, hwds);
                }

                uint major = await ReadUInt32Async(stream, ct);

                uint minor = await ReadUInt32Async(stream, ct);

                // A uint above int.MaxValue turns negative in the cast, and the Version
                // constructor then throws ArgumentOutOfRangeException.
                firmwareHeaderVersion = new Version((int)major, (int)minor);
                if (firmwareHeaderVersion.Major != 3)
                {
                    break;
                }

                // go to the new position
                var newPosition = await ReadUInt32Async(stream, ct);
                stream.Seek(newPosition, SeekOrigin.Begin);
            }

            string firmwareVersion = null;
            IList<HardwareId> hwdIds;

            // Major 1 layout: 32 skipped bytes, an 8-byte id field, a 32-byte extended id field
            // from minor 2, and a 32-byte release field from minor 3.
            if (firmwareHeaderVersion.Major == 1)
            {
                // unused
                stream.Seek(FirmwareInfoReleaseLength, SeekOrigin.Current);
                var hwdString = await ReadStringAsync(stream, FirmwareInfo1HwidLength, ct);
                if (firmwareHeaderVersion.Minor >= 2)
                {
                    var extHwdString = await ReadStringAsync(stream, FirmwareInfo1HwidExtendedLength, ct);
                    if (!string.IsNullOrWhiteSpace(extHwdString))
                    {
                        // Joining with ':' lets ParseHardwareIds split both fields in one pass.
                        hwdString += $":{extHwdString}";
                    }
                }

                hwdIds = ParseHardwareIds(hwdString);
                if (firmwareHeaderVersion.Minor >= 3)
                {
                    firmwareVersion = await ReadStringAsync(stream, FirmwareInfoReleaseLength, ct);
                    firmwareVersion = firmwareVersion.Trim();
                }
            }
            else if (firmwareHeaderVersion.Major == 2)
            {
                // unused
                stream.Seek(24, SeekOrigin.Current);
                // Major 2 layout: 24 skipped bytes, a 40-byte id field, and a 32-byte release
                // field from minor 2.
                var hwdString = await ReadStringAsync(stream, FirmwareInfo2HwidLength, ct);
                hwdIds = ParseHardwareIds(hwdString);
                if (firmwareHeaderVersion.Minor >= 2)
                {
                    firmwareVersion = await ReadStringAsync(stream, FirmwareInfoReleaseLength, ct);
                    firmwareVersion = firmwareVersion.Trim();
                }
            }
            else if (firmwareHeaderVersion.Major == 4)
            {
                // unused
                stream.Seek(HeaderVersion4HwidOffset, SeekOrigin.Current);
                // Major 4 fields are cut at the first NUL rather than trimmed, so any text after
                // it is ignored.
                var hwdString = RemoveNullTermination(
                    await ReadStringAsync(stream, FirmwareInfo4HwidLength, ct));
                hwdIds = ParseHardwareIds(hwdString);
                var releaseString = await ReadStringAsync(stream, FirmwareInfo4ReleaseLength, ct);
                firmwareVersion = RemoveNullTermination(releaseString);
            }
            else
            {
                Log.Info("Unknown version of firmware info, fallback to old parsing technique");
                firmwareVersion = await this.jffsidParserService.ExtractVersionAsync(stream);
                var hwds = await this.jffsidParserService.ExtractHardwareIdsAsync(stream);
                hwdIds = hwds;
            }

            // Also reached when a layout has no release field (major 1 below minor 3, major 2
            // below minor 2), which leaves firmwareVersion null; only layouts expected to carry a
            // release are logged.
            if (string.IsNullOrWhiteSpace(firmwareVersion)
                || string.Equals(firmwareVersion, FirmwareInfoNoRelease, StringComparison.OrdinalIgnoreCase))
            {
                if ((firmwareHeaderVersion.Major == 1 && firmwareHeaderVersion.Minor >= 3) ||
                    (firmwareHeaderVersion.Major == 2 && firmwareHeaderVersion.Minor >= 2))
                {
                    Log.Info(
                        "No release information: FirmwareInfomationVersion: {0} Release: {1}",
                        firmwareHeaderVersion,
                        firmwareVersion);
                }

                firmwareVersion = await this.jffsidParserService.ExtractVersionAsync(stream);
            }

            return new FirmwareFileInfo(firmwareHeaderVersion, firmwareVersion, hwdIds);
        }

        /// <summary>
        /// Split returns at least one element, so this yields the text before the first NUL; an
        /// all-NUL field gives an empty string.
        /// </summary>
        private static string RemoveNullTermination(string firmwareVersionString)
        {
            return firmwareVersionString.Split(NullTerminator).FirstOrDefault();
        }

        /// <summary>
        /// Example: "P1033:JPEGV1.P1033_ONLY" followed by NULs gives two ids, each upper-cased by
        /// HardwareId; a blank field gives an empty list.
        /// </summary>
        private static IList<HardwareId> ParseHardwareIds(string ids)
        {
            // Empty segments from "::" or padding are dropped; NUL padding of v1/v2 fields is
            // trimmed along with whitespace.
            return ids
                .Split(':')
                .Select(id => id.Trim().Trim(NullTerminator).Trim())
                .Where(id => !string.IsNullOrWhiteSpace(id))
                .Select(id => new HardwareId(id))
                .ToList();
        }

        /// <summary>
        /// Bytes are read in the platform's byte order by BitConverter, which is little-endian on
        /// common platforms.
        /// </summary>
        private static async Task<uint> ReadUInt32Async(Stream stream, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var b = new byte[4];
            await stream.ReadAsync(b, 0, 4, ct);
            return BitConverter.ToUInt32(b, 0);
        }

        /// <summary>
        /// NUL padding is kept for callers to strip, and ASCII decoding turns bytes above 0x7F into
        /// '?'.
        /// </summary>
        private static async Task<string> ReadStringAsync(Stream stream, int length, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            var b = new byte[length];
            await stream.ReadAsync(b, 0, length, ct);

            return Encoding.ASCII.GetString(b);
        }
    }
}
