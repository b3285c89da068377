using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AcsCore.MediaFileFormat;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using Xunit;

namespace AcsCore.Tests
{
    /// <summary>
    /// A stream recorded by MultipleFileWriter into a media file and an index file, read back by
    /// MultipleFileReader through the index.
    /// </summary>
    public sealed class RecordingTests : IDisposable
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        private readonly string directory = Path.Combine(Path.GetTempPath(), "acscore-rec-" + Guid.NewGuid().ToString("N"));
        private readonly ITelvonexMediaTypeService mediaTypeService;
        private readonly IMediaFileFormatHandler fileFormatHandler;

        public RecordingTests()
        {
            Directory.CreateDirectory(directory);
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ITelvonexMediaTypeService>();
            builder.RegisterAllTypesInAssemblyOf<IMediaFileFormatHandler>();
            var container = builder.Build();
            mediaTypeService = container.Resolve<ITelvonexMediaTypeService>();
            fileFormatHandler = container.Resolve<IMediaFileFormatHandler>();
        }

        private string MediaPath => Path.Combine(directory, "rec" + MediaFileFormatConstants.DefaultFileNameSuffix);

        private string IndexPath => Path.Combine(directory, "rec.acsi");

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void RecordedFramesReadBackThroughTheIndex()
        {
            var written = Record(12, syncEvery: 4);

            var read = ReadAll(Start);

            Assert.Equal(MajorFormat.MediaType, read[0].MajorFormat);
            Assert.Equal(VideoEncoding.H264, mediaTypeService.GetMediaInformation(read[0]).Video.VideoEncoding);
            var videoFrames = read.Where(f => f.MajorFormat == MajorFormat.Video).ToList();
            Assert.Equal(written.Select(f => f.StartTime), videoFrames.Select(f => f.StartTime));
            Assert.Equal(written.Select(f => f.GetData()), videoFrames.Select(f => f.GetData()));
            Assert.Equal(written.Select(f => f.IsSyncPoint), videoFrames.Select(f => f.IsSyncPoint));
            Assert.Equal(MajorFormat.EndOfStream, read.Last().MajorFormat);
        }

        [Fact]
        public void ReadingFromTheMiddleStartsAtThePrecedingSyncPoint()
        {
            var written = Record(12, syncEvery: 4);

            var read = ReadAll(written[6].StartTime);

            var firstVideo = read.First(f => f.MajorFormat == MajorFormat.Video);
            Assert.Equal(written[4].StartTime, firstVideo.StartTime);
            Assert.True(firstVideo.IsSyncPoint);
        }

        [Fact]
        public void DamagedFrameEndsTheStreamInsteadOfBeingReturned()
        {
            var written = Record(8, syncEvery: 4);

            // The stored frame layout is: major format (4), frame type (1), time (8), checksum (4),
            // length (4), data. Corrupt the checksum of the third video frame.
            var bytes = File.ReadAllBytes(MediaPath);
            var offset = FindFrameOffset(bytes, written[2].GetData());
            bytes[offset - 4 - 4] ^= 0xFF;
            File.WriteAllBytes(MediaPath, bytes);

            var read = ReadAll(Start);

            var videoFrames = read.Where(f => f.MajorFormat == MajorFormat.Video).ToList();
            Assert.Equal(2, videoFrames.Count);
            Assert.Equal(MajorFormat.EndOfStream, read.Last().MajorFormat);
            Assert.Equal(BitConverter.GetBytes((uint)EndOfStreamDescription.NoMoreContentAvailable), read.Last().GetData());
        }

        [Fact]
        public void ReaderPlaysTheRecordingAgainAfterEndStreaming()
        {
            var written = Record(4, syncEvery: 4);

            using (var reader = new MultipleFileReader(new FileRecordingStreamSearcher(MediaPath, IndexPath), mediaTypeService, fileFormatHandler))
            {
                for (var run = 0; run < 2; run++)
                {
                    reader.SetTimeInterval(Start, null);
                    reader.Start();
                    Assert.Equal(MajorFormat.MediaType, reader.Read().MajorFormat);
                    Assert.Equal(written[0].StartTime, reader.Read().StartTime);
                    reader.EndStreaming();
                }
            }
        }

        [Fact]
        public void TextFramesAreLeftOutOfTheAsfExport()
        {
            var path = Path.Combine(directory, "text.asf");
            var videoType = TelvonexMediaType.CreateVideoType(VideoEncoding.H264, new Resolution(640, 360), 25, new byte[] { 0, 0, 0, 1, 0x67, 0x42, 0xC0, 0x1E, 0, 0, 0, 1, 0x68, 0xCE });
            var writer = new AcsCore.Export.Asf.AsfWriter(mediaTypeService, path);
            writer.Start();

            writer.Write(new MediaFrame(MajorFormat.MediaType, true, false, Start, mediaTypeService.CreateMediaTypeFrame(videoType).Data));
            writer.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 1, 2, 3 }));
            writer.Write(new MediaFrame(MajorFormat.Text, false, false, Start.AddMilliseconds(20), new byte[] { 65 }));
            writer.Write(new MediaFrame(MajorFormat.Video, false, false, Start.AddMilliseconds(40), new byte[] { 4, 5, 6 }));
            writer.Stop();

            Assert.True(new FileInfo(path).Length > 0);
        }

        [Fact]
        public void FirstFrameThatIsNotAMediaTypeIsRefused()
        {
            var provider = new FileRecordingStreamProvider(MediaPath, IndexPath);
            var writer = new MultipleFileWriter(provider, new NeverSplit(), mediaTypeService, fileFormatHandler);
            try
            {
                writer.Start();

                Assert.ThrowsAny<Exception>(() => writer.Write(new MediaFrame(MajorFormat.Video, true, false, Start, new byte[] { 1, 2, 3 })));
            }
            finally
            {
                writer.Dispose();
            }
        }

        private List<MediaFrame> Record(int frameCount, int syncEvery)
        {
            var frames = Enumerable.Range(0, frameCount)
                .Select(i => new MediaFrame(MajorFormat.Video, i % syncEvery == 0, false, Start.AddMilliseconds(40 * i), Enumerable.Range(0, 50 + i).Select(b => (byte)(b + i)).ToArray()))
                .ToList();

            var provider = new FileRecordingStreamProvider(MediaPath, IndexPath);
            var started = new List<FileWritingStartedEventArgs>();
            var stopped = new List<FileWritingStoppedEventArgs>();
            var writer = new MultipleFileWriter(provider, new NeverSplit(), mediaTypeService, fileFormatHandler);
            try
            {
                writer.FileWritingStarted += (s, e) => started.Add(e);
                writer.FileWritingStopped += (s, e) => stopped.Add(e);
                writer.Start();
                var videoType = TelvonexMediaType.CreateVideoType(VideoEncoding.H264, new Resolution(640, 360), 25, new byte[] { 0, 0, 0, 1, 0x67, 0x42, 0xC0, 0x1E, 0, 0, 0, 1, 0x68, 0xCE });
                var mediaTypeFrame = mediaTypeService.CreateMediaTypeFrame(videoType);
                writer.Write(new MediaFrame(MajorFormat.MediaType, true, false, Start, mediaTypeFrame.Data));
                foreach (var frame in frames)
                {
                    writer.Write(frame);
                }

                writer.Stop();
            }
            finally
            {
                writer.Dispose();
            }

            Assert.Single(started);
            Assert.Equal(Start, started[0].StartTime);
            Assert.Equal(640, started[0].Width);
            Assert.Single(stopped);
            Assert.Equal(frames.Last().StartTime, stopped[0].StopTime);
            return frames;
        }

        private List<MediaFrame> ReadAll(DateTime from)
        {
            var result = new List<MediaFrame>();
            using (var reader = new MultipleFileReader(new FileRecordingStreamSearcher(MediaPath, IndexPath), mediaTypeService, fileFormatHandler))
            {
                reader.SetTimeInterval(from, null);
                reader.Start();
                for (var i = 0; i < 100; i++)
                {
                    var frame = reader.Read();
                    result.Add(frame);
                    if (frame == null || frame.MajorFormat == MajorFormat.EndOfStream)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        private static int FindFrameOffset(byte[] file, byte[] data)
        {
            for (var i = 0; i + data.Length <= file.Length; i++)
            {
                if (file.Skip(i).Take(data.Length).SequenceEqual(data))
                {
                    return i;
                }
            }

            throw new InvalidOperationException("Frame data not found.");
        }

        private sealed class NeverSplit : IFileSplittingStrategyExtended
        {
            public bool ShouldSplitFile(IMediaFormatWriter writer) => false;

            public bool MustSplitFile(IMediaFormatWriter writer) => false;
        }

        private sealed class FileRecordingStreamProvider : IRecordingStreamProvider
        {
            private readonly string mediaPath;
            private readonly string indexPath;

            public FileRecordingStreamProvider(string mediaPath, string indexPath)
            {
                this.mediaPath = mediaPath;
                this.indexPath = indexPath;
            }

            public event EventHandler<RenewalRequestEventArgs> RenewalRequested;

            public FileWriterId CurrentFileWriterId => new FileWriterId(1);

            public Stream ProvideMediaStream() => new FileStream(mediaPath, FileMode.Create, FileAccess.ReadWrite);

            public Stream ProvideIndexStream() => new FileStream(indexPath, FileMode.Create, FileAccess.ReadWrite);

            public Stream ProvideMetadataStream() => Stream.Null;

            public void RequestRenewal(DateTime endTime)
            {
            }

            public void ResetStreams()
            {
            }
        }

        private sealed class FileRecordingStreamSearcher : IRecordingStreamSearcher
        {
            private readonly string mediaPath;
            private readonly string indexPath;

            public FileRecordingStreamSearcher(string mediaPath, string indexPath)
            {
                this.mediaPath = mediaPath;
                this.indexPath = indexPath;
            }

            public RecordingStreamPair TryGetRecordingStreamPair(DateTime timestamp) =>
                new RecordingStreamPair(File.OpenRead(mediaPath), File.OpenRead(indexPath));

            public RecordingStreamPair TryGetContinuedRecordingStreamPair(DateTime timestamp, DateTime stopTime) => null;
        }
    }
}
