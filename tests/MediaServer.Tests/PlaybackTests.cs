using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AcsCore.MediaFileFormat;
using MediaServer.MediaStreaming.RtspOverHttp;
using MediaServer.Rtsp;
using MediaServer.Sdp;
using Server.Common.TimeHandling.Private;
using Server.Common.Transactions;
using Server.Video.Recording;
using Server.Video.Recording.Private.Adapters.Persistence;
using Server.Video.Recording.TimeUtility;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using Xunit;

namespace MediaServer.Tests
{
    /// <summary>
    /// A recording written by 038's writer, played to an RTSP client by the playback player behind the RTSP
    /// resource: DESCRIBE answers with the recording's video track, PLAY sends its frames as RTP.
    /// </summary>
    [Collection(nameof(ServiceResolver))]
    public sealed class PlaybackTests : IDisposable
    {
        private static readonly DateTime Start = new DateTime(2024, 5, 1, 12, 0, 0, DateTimeKind.Utc);

        private readonly string directory = Path.Combine(Path.GetTempPath(), "playback-" + Guid.NewGuid().ToString("N"));
        private readonly List<byte[]> recordedNals = new List<byte[]>();

        public PlaybackTests()
        {
            Directory.CreateDirectory(directory);
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<ITelvonexMediaTypeService>();
            builder.RegisterAllTypesInAssemblyOf<IMediaFileFormatHandler>();
            ServiceResolver.SetDefaultResolver(builder.Build());
            Record(10);
        }

        private string MediaPath => Path.Combine(directory, "rec.acsm");

        private string IndexPath => Path.Combine(directory, "rec.acsi");

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        [Fact]
        public void RecordingIsPlayedAsRtpAfterDescribeSetupAndPlay()
        {
            var recording = new RecordingVO { StartTime = Start, StopTime = Start.AddSeconds(1) };
            var file = new FileVO { Id = 1, StartTime = Start, StopTime = Start.AddSeconds(1) };
            var player = new PlaybackRtspOverHttpStreamPlayer(new RecordingService(MediaPath, IndexPath), new RecordingRepository(recording, file), new Database(), new TimeService(), new RecordingId(7), false);
            using (var resource = new PlaybackResource(player))
            {
                const string url = "rtsp://127.0.0.1/7d1f/";
                resource.Write(Request("DESCRIBE", url, 1));
                var describe = (RtspResponse)ReadWithin(resource);
                Assert.Equal("200", describe.StatusCode);
                var video = Assert.Single(SdpSessionDescription.Parse(describe.SdpData.ToString()).MediaDescriptions);
                Assert.Equal("96 H264/90000", video.AttributeCollection.ValueAttributes["rtpmap"].Value);

                var setup = Request("SETUP", url + "trackid=1", 2);
                setup.Headers.Transport = "RTP/AVP/TCP;unicast;interleaved=0-1";
                resource.Write(setup);
                var session = ((RtspResponse)ReadWithin(resource)).Headers.Session.Split(';')[0];
                var play = Request("PLAY", url, 3);
                play.Headers.Session = session;
                play.Headers.Range = "npt=0-";
                resource.Write(play);

                Assert.Equal("200", ((RtspResponse)ReadWithin(resource)).StatusCode);
                var payloads = new List<byte[]>();
                while (payloads.Count < recordedNals.Count)
                {
                    var packet = (RtspInterleavedData)ReadWithin(resource);
                    if (packet.Channel == 0)
                    {
                        payloads.Add(packet.GetBytes().Skip(4 + 12).ToArray());
                    }
                }

                Assert.Equal(recordedNals, payloads);
            }
        }

        [Fact]
        public void DescribeOfARecordingInProgressGivesItsLengthSoFar()
        {
            var recording = new RecordingVO { StartTime = Start, StopTime = RecordingVO.NoStopTime };
            var file = new FileVO { Id = 1, StartTime = Start, StopTime = Start.AddSeconds(1) };
            var player = new PlaybackRtspOverHttpStreamPlayer(new RecordingService(MediaPath, IndexPath), new RecordingRepository(recording, file), new Database(), new TimeService(), new RecordingId(7), false);
            using (var resource = new PlaybackResource(player))
            {
                resource.Write(Request("DESCRIBE", "rtsp://127.0.0.1/7d1f/", 1));

                var describe = (RtspResponse)ReadWithin(resource);
                Assert.Equal("200", describe.StatusCode);
                Assert.Equal(string.Format(System.Globalization.CultureInfo.InvariantCulture, "npt=0.000-{0:0.###}", player.MaxStopTime),
                    SdpSessionDescription.Parse(describe.SdpData.ToString()).AttributeCollection.ValueAttributes["range"].Value);
            }
        }

        private static RtspRequest Request(string method, string url, int cseq)
        {
            var request = new RtspRequest { Method = method, RequestUri = new RtspUri(url) };
            request.Headers.CSeq = cseq.ToString();
            return request;
        }

        private static RtspPacket ReadWithin(RtspOverHttpResource resource)
        {
            var read = Task.Run(() => resource.Read());
            Assert.True(read.Wait(TimeSpan.FromSeconds(20)), "no packet within 20 s");
            Assert.NotNull(read.Result);
            return read.Result;
        }

        private void Record(int frameCount)
        {
            var mediaTypeService = ServiceResolver.Resolve<ITelvonexMediaTypeService>();
            var writer = new MultipleFileWriter(new FileRecordingStreamProvider(MediaPath, IndexPath), new NeverSplit(), mediaTypeService, ServiceResolver.Resolve<IMediaFileFormatHandler>());
            try
            {
                writer.Start();
                var videoType = TelvonexMediaType.CreateVideoType(VideoEncoding.H264, new Resolution(640, 360), 25, new byte[] { 0, 0, 0, 1, 0x67, 0x42, 0xC0, 0x1E, 0, 0, 0, 1, 0x68, 0xCE });
                writer.Write(new MediaFrame(MajorFormat.MediaType, true, false, Start, mediaTypeService.CreateMediaTypeFrame(videoType).Data));
                for (var i = 0; i < frameCount; i++)
                {
                    var nal = new[] { (byte)(i == 0 ? 0x65 : 0x41) }.Concat(Enumerable.Range(1, 30 + i).Select(b => (byte)(b + i))).ToArray();
                    recordedNals.Add(nal);
                    writer.Write(new MediaFrame(MajorFormat.Video, i == 0, false, Start.AddMilliseconds(40 * i), new byte[] { 0, 0, 1 }.Concat(nal).ToArray()));
                }

                writer.Stop();
            }
            finally
            {
                writer.Dispose();
            }
        }

        private sealed class PlaybackResource : RtspOverHttpResource
        {
            public PlaybackResource(MediaFrameStreamPlayer player)
                : base(player)
            {
            }
        }

        private sealed class RecordingService : IRecordingService
        {
            private readonly string mediaPath;
            private readonly string indexPath;

            public RecordingService(string mediaPath, string indexPath)
            {
                this.mediaPath = mediaPath;
                this.indexPath = indexPath;
            }

            public IRecordingStreamSearcher GetRecordingStreamSearcher(RecordingId recordingId) => new StreamSearcher(mediaPath, indexPath);
        }

        private sealed class StreamSearcher : IRecordingStreamSearcher
        {
            private readonly string mediaPath;
            private readonly string indexPath;

            public StreamSearcher(string mediaPath, string indexPath)
            {
                this.mediaPath = mediaPath;
                this.indexPath = indexPath;
            }

            public RecordingStreamPair TryGetRecordingStreamPair(DateTime timestamp) => new RecordingStreamPair(File.OpenRead(mediaPath), File.OpenRead(indexPath));

            public RecordingStreamPair TryGetContinuedRecordingStreamPair(DateTime timestamp, DateTime stopTime) => null;
        }

        private sealed class RecordingRepository : IRecordingRepository
        {
            private readonly RecordingVO recording;
            private readonly FileVO file;

            public RecordingRepository(RecordingVO recording, FileVO file)
            {
                this.recording = recording;
                this.file = file;
            }

            public RecordingVO TryGetRecording(RecordingId recordingId, ILegacyReadSession session) => recordingId.Value == 7 ? recording : null;

            public IEnumerable<FileVO> GetFilesOrderedByStartTime(RecordingId recordingId, TimeInterval interval, ILegacyReadSession session) =>
                new[] { file }.Where(f => f.StartTime <= interval.Stop && f.StopTime >= interval.Start);
        }

        private sealed class Database : IDatabase, ILegacyDatabase, ILegacyReadSession
        {
            public ILegacyDatabase Legacy => this;

            public IMainDatabase Main => null;

            public ILegacyReadSession BeginReadSession() => this;

            public void Dispose()
            {
            }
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
    }
}
