using System.IO;
using System.Text;
using MediaServer.Http;
using MediaServer.Http.Filters;
using Xunit;

namespace MediaServer.Tests
{
    /// <summary>
    /// The two HTTP halves of an RTSP tunnel: the POST body is base64, and the cookie header pairs POST with GET.
    /// </summary>
    public class RtspOverHttpTests
    {
        [Fact]
        public void Base64TailShorterThanTheReadIsStillDecoded()
        {
            var decoder = new Base64DecoderFilter(new StreamFilter("QUJDREVG\r\nR0g="));
            var buffer = new byte[8];

            var read = decoder.Read(buffer, 0, 6);
            read += decoder.Read(buffer, read, 6);

            Assert.Equal("ABCDEFGH", Encoding.ASCII.GetString(buffer, 0, read));
        }

        [Fact]
        public void HeaderNamesMatchWhateverTheirCase()
        {
            var headers = new HttpHeaderCollection();
            headers.Add("X-SessionCookie", "abc");

            Assert.True(headers.Contains("x-sessioncookie"));
            Assert.Equal("abc", headers["x-sessioncookie"].Value);
        }

        private sealed class StreamFilter : IByteReadFilter
        {
            private readonly Stream stream;

            public StreamFilter(string text)
            {
                stream = new MemoryStream(Encoding.ASCII.GetBytes(text));
            }

            public int Read(byte[] buffer, int offset, int length) => stream.Read(buffer, offset, length);
        }
    }
}
