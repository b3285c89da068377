using System;
using System.Collections.Generic;
using System.Linq;
using AcsCore.MediaStreaming;
using CA.Core.Security.Cryptography;
using Telvonex.DependencyInjection;
using Telvonex.MediaStreaming;
using Xunit;

namespace AcsCore.Tests
{
    /// <summary>
    /// Media frames encrypted on one side of a stream and decrypted on the other.
    /// </summary>
    public class EncryptionFilterTests
    {
        private static readonly EncryptionKey Key = new EncryptionKey(Enumerable.Range(1, 32).Select(i => (byte)i).ToArray(), Enumerable.Range(100, 16).Select(i => (byte)i).ToArray());

        [Fact]
        public void EncryptedFramesDecryptToTheOriginalAndMediaTypesPassAsTheyAre()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblyOf<IAesEncryptionService>();
            var aes = builder.Build().Resolve<IAesEncryptionService>();
            var received = new Collector();
            var encryptedSeen = new Collector { Output = new MediaFrameDecryptionFilter(aes, Key) { Output = received } };
            var encryption = new MediaFrameEncryptionFilter(aes, Key) { Output = encryptedSeen };
            var data = Enumerable.Range(0, 100).Select(i => (byte)(i * 7)).ToArray();
            var mediaType = new MediaFrame(MajorFormat.MediaType, true, false, DateTime.UtcNow, new byte[] { 1, 2, 3 });

            encryption.Start();
            encryption.Write(mediaType);
            encryption.Write(new MediaFrame(MajorFormat.Video, true, false, DateTime.UtcNow, data));

            Assert.Equal(new byte[] { 1, 2, 3 }, encryptedSeen.Frames[0].GetData());
            Assert.NotEqual(data, encryptedSeen.Frames[1].GetData());
            Assert.Equal(data, received.Frames[1].GetData());
            Assert.True(received.Frames[1].IsSyncPoint);
        }

        private sealed class Collector : IWriteFilter<MediaFrame>
        {
            public List<MediaFrame> Frames { get; } = new List<MediaFrame>();

            public IWriteFilter<MediaFrame> Output { get; set; }

            public void Start() => Output?.Start();

            public void Write(MediaFrame mediaItem)
            {
                Frames.Add(mediaItem);
                Output?.Write(mediaItem);
            }

            public void Stop() => Output?.Stop();
        }
    }
}
