using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using MediaServer.Http;
using MediaServer.MediaStreaming.Filters;
using Telvonex.MediaStreaming;
using Xunit;

namespace MediaServer.Tests
{
    /// <summary>
    /// An M-JPEG stream served by the server's HTTP server on this machine and read by a client.
    /// </summary>
    public class MjpegOverHttpTests
    {
        [Fact]
        public void ClientReceivesTheJpegFramesAsMultipart()
        {
            var jpeg1 = new byte[] { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 };
            var jpeg2 = new byte[] { 0xFF, 0xD8, 4, 5, 6, 7, 0xFF, 0xD9 };
            var port = FreePort();
            HandleRequest handler = request =>
            {
                var response = request.GetResponse();
                response.StatusCode = "200";
                response.StatusPhrase = "OK";
                var filter = new MediaFrameMjpegHttpWriteFilter(response);
                filter.Start();
                filter.Write(new MediaFrame(MajorFormat.Audio, true, false, DateTime.UtcNow, new byte[] { 9, 9 }));
                filter.Write(new MediaFrame(MajorFormat.Video, true, false, DateTime.UtcNow, jpeg1));
                filter.Write(new MediaFrame(MajorFormat.Video, true, false, DateTime.UtcNow, jpeg2));
                filter.Stop();
                response.Close();
            };

            using (var server = new HttpServer(port, handler, p => { }))
            {
                server.Start();

                var request = (HttpWebRequest)WebRequest.Create("http://127.0.0.1:" + port + "/mjpg/video.mjpg");
                request.Timeout = 10000;
                using (var response = (HttpWebResponse)request.GetResponse())
                using (var body = new MemoryStream())
                {
                    var contentType = response.ContentType;
                    Assert.StartsWith("multipart/x-mixed-replace; boundary=", contentType);
                    var boundary = contentType.Substring(contentType.IndexOf('=') + 1);
                    response.GetResponseStream().CopyTo(body);

                    var parts = Encoding.GetEncoding("ISO-8859-1").GetString(body.ToArray()).Split(new[] { "--" + boundary + "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                    Assert.Equal(2, parts.Length);
                    Assert.Equal(jpeg1, JpegOf(parts[0]));
                    Assert.Equal(jpeg2, JpegOf(parts[1]));
                }
            }
        }

        private static byte[] JpegOf(string part)
        {
            Assert.StartsWith("Content-Type: image/jpeg\r\n", part);
            var headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal) + 4;
            var length = int.Parse(part.Substring(part.IndexOf("Content-length: ", StringComparison.Ordinal) + 16).Split('\r')[0]);
            return Encoding.GetEncoding("ISO-8859-1").GetBytes(part.Substring(headerEnd, length));
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
