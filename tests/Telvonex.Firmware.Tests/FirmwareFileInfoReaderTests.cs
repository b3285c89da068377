using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Firmware.FirmwareInfo;
using Telvonex.Firmware.FirmwareInfo.Private;
using Xunit;

namespace Telvonex.Firmware.Tests
{
    public class FirmwareFileInfoReaderTests
    {
        private const uint Magic = 0xA930EBF3;

        private static readonly FirmwareFileInfoReader Reader = new FirmwareFileInfoReader(new JffsidParserService());

        // Version 4 fields are padded with NULs; version 1 and 2 fields with spaces or NULs.
        private static byte[] Field(string text, int length, char padding = '\0')
        {
            return Encoding.ASCII.GetBytes(text.PadRight(length, padding));
        }

        private static byte[] Header(uint major, uint minor, params byte[][] body)
        {
            var image = new MemoryStream();
            image.Write(new byte[0x200], 0, 0x200);
            var writer = new BinaryWriter(image);
            writer.Write(Magic);
            writer.Write(major);
            writer.Write(minor);
            foreach (var part in body)
            {
                writer.Write(part);
            }

            writer.Write(new byte[64]);
            return image.ToArray();
        }

        private static Task<FirmwareFileInfo> Read(byte[] image) =>
            Reader.GetFirmwareFileInfoAsync(new MemoryStream(image), CancellationToken.None);

        [Fact]
        public async Task Version4Header_GivesReleaseAndHardwareIds()
        {
            var info = await Read(Header(4, 0, new byte[52], Field("P1033:etrax_100lx:JPEGV1.P1033_ONLY", 256), Field("10.12.114", 256)));

            Assert.Equal(new Version(4, 0), info.FirmwareHeaderVersion);
            Assert.Equal("10.12.114", info.FirmwareVersion);
            Assert.Equal(new[] { "P1033", "ETRAX_100LX", "JPEGV1.P1033_ONLY" }, info.HardwareIds.Select(id => id.ToString()));
        }

        [Fact]
        public async Task GzipImage_WithVersion1Header_IsReadInsideTheArchive()
        {
            var packed = new MemoryStream();
            using (var gzip = new GZipStream(packed, CompressionMode.Compress, true))
            {
                var image = Header(1, 3, new byte[32], Field("P1033:", 8, ' '), Field("Q6075", 32, ' '), Field(" 9.80.3", 32, ' '));
                gzip.Write(image, 0, image.Length);
            }

            var info = await Read(packed.ToArray());

            Assert.Equal("9.80.3", info.FirmwareVersion);
            Assert.Equal(new[] { "P1033", "Q6075" }, info.HardwareIds.Select(id => id.ToString()));
        }

        [Fact]
        public async Task Version1Header_WithNulPaddedHardwareIds_GivesThePlainIds()
        {
            var info = await Read(Header(1, 3, new byte[32], Field("P1033", 8), Field("", 32), Field("9.80.3", 32, ' ')));

            Assert.Equal(new[] { "P1033" }, info.HardwareIds.Select(id => id.ToString()));
        }

        [Fact]
        public async Task Version3Header_RedirectsToTheNextHeader_AndALoopIsRefused()
        {
            var image = Header(3, 0, BitConverter.GetBytes(0x300u));
            Array.Resize(ref image, 0x400);
            var next = Header(2, 2, new byte[24], Field("M3045", 40, ' '), Field("11.1.0", 32, ' ')).Skip(0x200).ToArray();
            next.CopyTo(image, 0x300);

            var info = await Read(image);
            Assert.Equal(new Version(2, 2), info.FirmwareHeaderVersion);
            Assert.Equal("11.1.0", info.FirmwareVersion);

            await Assert.ThrowsAsync<UnrecognizedFormatException>(() => Read(Header(3, 0, BitConverter.GetBytes(0x200u))));
        }

        [Fact]
        public async Task NoHeader_FallsBackToJffsidTextAndTheImageTail()
        {
            var image = new MemoryStream();
            var text = Encoding.ASCII.GetBytes("...JFFSID=\"id-0123-9.80.1-42\"...");
            image.Write(text, 0, text.Length);
            image.Write(new byte[0x300], 0, 0x300);
            image.Write(Field("P1375", 8), 0, 8);
            image.Write(new byte[16], 0, 16);

            var info = await Read(image.ToArray());

            Assert.Null(info.FirmwareHeaderVersion);
            Assert.Equal("9.80.1", info.FirmwareVersion);
            Assert.Equal("P1375", info.HardwareIds.Single().ToString());
        }

        [Fact]
        public async Task HeaderWithoutRelease_AndNoJffsid_IsUnrecognized()
        {
            await Assert.ThrowsAsync<UnrecognizedFormatException>(() => Read(Header(2, 2, new byte[24], Field("M3045", 40, ' '), Field("no release", 32, ' '))));
        }

        [Fact]
        public async Task MissingFile_IsAFirmwareException()
        {
            var e = await Assert.ThrowsAsync<FirmwareException>(() =>
                Reader.GetFirmwareFileInfoAsync(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bin"), CancellationToken.None));
            Assert.IsAssignableFrom<IOException>(e.InnerException);
        }

        [Fact]
        public void HardwareId_ComparesUpperCaseAndByPrimaryPart()
        {
            Assert.Equal(new HardwareId("P1033"), new HardwareId("p1033"));
            Assert.True(new HardwareId("JPEGV1.P1033_ONLY").IsPrimaryIdEqual(new HardwareId("JPEGV1")));
            Assert.Equal("A", new HardwareId("A.B.C").GetPrimary().ToString());
            Assert.False(new HardwareId("A.B").IsPrimary);
        }
    }
}
