using System;
using System.IO;
using System.Linq;
using AcsCore.MediaFileFormat;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using Xunit;

namespace RecordingToAsfConverter.Tests
{
    /// <summary>
    /// A recording written by 038's MultipleFileWriter, converted by the program's Main into an ASF file
    /// (written by the LanreRen stand-in: ASF header and data objects, one sample per video frame).
    /// </summary>
    public sealed class ConverterTests : IDisposable
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);
        private static readonly byte[] AsfHeaderObject = new Guid("75B22630-668E-11CF-A6D9-00AA0062CE6C").ToByteArray();
        private static readonly byte[] AsfDataObject = new Guid("75B22636-668E-11CF-A6D9-00AA0062CE6C").ToByteArray();

        private readonly string directory = Path.Combine(Path.GetTempPath(), "asfconv-" + Guid.NewGuid().ToString("N"));

        public ConverterTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void RecordingFileIsConvertedToAsfBesideIt()
        {
            var recording = Record("short", 12);

            Program.Main(new[] { recording });

            var asf = File.ReadAllBytes(Path.Combine(directory, "short.asf"));
            Assert.Equal(AsfHeaderObject, asf.Take(16));
            var data = IndexOf(asf, AsfDataObject);
            Assert.Equal((ulong)(asf.Length - data), BitConverter.ToUInt64(asf, data + 16));
            Assert.Equal(12UL, BitConverter.ToUInt64(asf, data + 24));
            // The first sample: video stream 1 at time 0, the first frame's data.
            Assert.Equal(1, BitConverter.ToUInt16(asf, data + 32));
            Assert.Equal(0UL, BitConverter.ToUInt64(asf, data + 34));
            Assert.Equal(50, BitConverter.ToInt32(asf, data + 46));
        }

        [Fact]
        public void FolderConvertsOnlyItsRecordings()
        {
            Record("a", 4);
            Record("b", 4);
            File.WriteAllText(Path.Combine(directory, "notes.txt"), "not a recording");

            Program.Main(new[] { directory });

            Assert.True(File.Exists(Path.Combine(directory, "a.asf")));
            Assert.True(File.Exists(Path.Combine(directory, "b.asf")));
            Assert.False(File.Exists(Path.Combine(directory, "notes.asf")));
        }

        private string Record(string name, int frameCount)
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ITelvonexMediaTypeService>();
            builder.RegisterAllTypesInAssemblyOf<IMediaFileFormatHandler>();
            var container = builder.Build();
            var mediaTypeService = container.Resolve<ITelvonexMediaTypeService>();
            var mediaPath = Path.Combine(directory, name + ".acsm");
            var writer = new MultipleFileWriter(new FileRecordingStreamProvider(mediaPath), new NeverSplit(), mediaTypeService, container.Resolve<IMediaFileFormatHandler>());
            try
            {
                writer.Start();
                var videoType = TelvonexMediaType.CreateVideoType(VideoEncoding.H264, new Resolution(640, 360), 25, new byte[] { 0, 0, 0, 1, 0x67, 0x42, 0xC0, 0x1E, 0, 0, 0, 1, 0x68, 0xCE });
                writer.Write(new MediaFrame(MajorFormat.MediaType, true, false, Start, mediaTypeService.CreateMediaTypeFrame(videoType).Data));
                for (var i = 0; i < frameCount; i++)
                {
                    writer.Write(new MediaFrame(MajorFormat.Video, i % 4 == 0, false, Start.AddMilliseconds(40 * i), Enumerable.Range(0, 50 + i).Select(b => (byte)(b + i)).ToArray()));
                }

                writer.Stop();
            }
            finally
            {
                writer.Dispose();
            }

            return mediaPath;
        }

        private static int IndexOf(byte[] bytes, byte[] pattern)
        {
            for (var i = 0; i + pattern.Length <= bytes.Length; i++)
            {
                if (bytes.Skip(i).Take(pattern.Length).SequenceEqual(pattern))
                {
                    return i;
                }
            }

            return -1;
        }

        private sealed class NeverSplit : IFileSplittingStrategyExtended
        {
            public bool ShouldSplitFile(IMediaFormatWriter writer) => false;

            public bool MustSplitFile(IMediaFormatWriter writer) => false;
        }

        private sealed class FileRecordingStreamProvider : IRecordingStreamProvider
        {
            private readonly string mediaPath;

            public FileRecordingStreamProvider(string mediaPath)
            {
                this.mediaPath = mediaPath;
            }

            public event EventHandler<RenewalRequestEventArgs> RenewalRequested;

            public FileWriterId CurrentFileWriterId => new FileWriterId(1);

            public Stream ProvideMediaStream() => new FileStream(mediaPath, FileMode.Create, FileAccess.ReadWrite);

            public Stream ProvideIndexStream() => new FileStream(Path.ChangeExtension(mediaPath, "acsi"), FileMode.Create, FileAccess.ReadWrite);

            public Stream ProvideMetadataStream() => Stream.Null;

            public void RequestRenewal(DateTime endTime)
            {
            }

            public void ResetStreams()
            {
            }
        }
    }
}
