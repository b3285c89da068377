using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Telvonex.BRIVIDOR.RecordingEngineAMP;
using Telvonex.BRIVIDOR.RecordingEngineAMP.Streaming;
using Xunit;

namespace Telvonex.BrividorRecordingService.Tests
{
    public class MediaParserTests
    {
        [Fact]
        public void Parser_samples_become_video_buffers_in_seconds_and_the_end_of_stream_an_error()
        {
            var source = Path.GetTempFileName();
            var frame = new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 };
            File.WriteAllBytes(source, Concat(frame, frame, frame));
            var buffers = new List<Telvonex.BRIVIDOR.RecordingEngineAMP.Buffer>();
            var errors = new List<Error>();
            using (var ended = new ManualResetEventSlim())
            {
                var parser = new MediaParser(source, null, null, 5);
                parser.OnMediaData += (s, b) => buffers.Add(b);
                parser.OnError += (s, e) => { errors.Add(e); ended.Set(); };

                parser.Open(DateTime.Now);
                Assert.True(ended.Wait(5000));
                parser.Close();
            }
            File.Delete(source);

            Assert.Equal(new[] { 0.0, 0.04, 0.08 }, buffers.ConvertAll(b => Math.Round(b.Timestamp, 3)));
            Assert.All(buffers, b => Assert.Equal(MediaType.Video, b.MediaType));
            Assert.Equal(frame, buffers[0].Data);
            Assert.Equal("End of stream", Assert.Single(errors).Message);
        }

        [Fact]
        public void Media_types_name_the_stream_kind_and_unknown_versions_are_refused()
        {
            var header = new Guid(3469643, 17740, 16398, 160, 117, 216, 186, 94, 20, 146, 200).ToByteArray();
            var audio = Concat(header, new byte[] { 1, 1 }, MediaTypeArray.MEDIATYPE_Audio.ToByteArray(), Guid.NewGuid().ToByteArray(),
                BitConverter.GetBytes(1), BitConverter.GetBytes(0), BitConverter.GetBytes(0), Guid.NewGuid().ToByteArray(), BitConverter.GetBytes(0), new byte[4]);

            var media = new MediaTypeArray(audio);

            Assert.True(media.IsAudio);
            Assert.False(media.IsVideo);
            Assert.Equal(0, media.TargetFrameDuration);
            Assert.ThrowsAny<Exception>(() => new MediaTypeArray(Concat(header, new byte[] { 2, 1 })));
        }

        private static byte[] Concat(params byte[][] parts)
        {
            var all = new List<byte>();
            foreach (var part in parts)
            {
                all.AddRange(part);
            }
            return all.ToArray();
        }
    }
}
