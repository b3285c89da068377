// Stand-in for a network camera: its HTTP server (CGI/JSON APIs and ONVIF SOAP, behind Digest) and
// its WS-Discovery answer, on 127.0.0.1.
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Stubs.Camera
{
    /// <summary>
    /// One camera with one account. Start() binds a free HTTP port and a free UDP port on
    /// 127.0.0.1; every HTTP request needs Digest (ONVIF also takes a WS-Security UsernameToken).
    /// </summary>
    public sealed class CameraDevice : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly DigestAuthentication digest;
        private readonly OnvifService onvif;
        private WsDiscoveryResponder discovery;

        public CameraDevice(string userName, string password)
        {
            UserName = userName;
            Password = password;
            digest = new DigestAuthentication(userName, password);
            onvif = new OnvifService(this);
        }

        public string UserName { get; }
        public string Password { get; }
        public string Manufacturer { get; set; } = "TELVONEX";
        public string Model { get; set; } = "Q1615 Mk III";
        public string FirmwareVersion { get; set; } = "11.9.60";
        public string SerialNumber { get; set; } = "ACCC8E7D0001";
        public string HardwareId { get; set; } = "9A1";
        public string TimeZone { get; set; } = "Europe/Stockholm";
        public string PosixTimeZone { get; set; } = "CET-1CEST,M3.5.0,M10.5.0/3";
        public TimeSpan UtcOffset { get; set; } = TimeSpan.FromHours(1);

        /// <summary>The camera clock; settable so a test can know what the camera will answer.</summary>
        public Func<DateTime> UtcClock { get; set; } = () => DateTime.UtcNow;

        public const string UpnpDeviceType = "urn:schemas-upnp-org:device:Basic:1";

        public int HttpPort { get; private set; }
        public Uri BaseUri => new Uri($"http://127.0.0.1:{HttpPort}/");
        public IPEndPoint DiscoveryEndPoint => discovery?.LocalEndPoint;
        public string EndpointUuid { get; } = "urn:uuid:" + Guid.NewGuid();

        public void Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            HttpPort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            listener.Prefixes.Add($"http://127.0.0.1:{HttpPort}/");
            listener.Start();
            Task.Run(AcceptLoopAsync);
            discovery = new WsDiscoveryResponder(this);
            discovery.Start();
        }

        public void Dispose()
        {
            discovery?.Dispose();
            if (listener.IsListening)
            {
                listener.Stop();
            }

            listener.Close();
        }

        private async Task AcceptLoopAsync()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }

                _ = Task.Run(() => Handle(context));
            }
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                var path = context.Request.Url.AbsolutePath;
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }

                if (path == "/rootdesc1.xml")
                {
                    Write(context, 200, "text/xml", DeviceDescription());
                    return;
                }

                var digestAuthorized = digest.IsAuthorized(context.Request.Headers["Authorization"], context.Request.HttpMethod);
                if (path.StartsWith("/onvif/", StringComparison.Ordinal))
                {
                    var reply = onvif.Handle(path, body, digestAuthorized, context.Request.Headers["Authorization"] != null);
                    if (reply.StatusCode == 401 && !reply.IsSoapFault)
                    {
                        Challenge(context);
                        return;
                    }

                    Write(context, reply.StatusCode, "application/soap+xml; charset=utf-8", reply.Body);
                    return;
                }

                if (!digestAuthorized)
                {
                    Challenge(context);
                    return;
                }

                if (path == "/telvonex-cgi/time.cgi" && context.Request.HttpMethod == "POST")
                {
                    Write(context, 200, "application/json", TimeApi(body));
                }
                else if (Regex.IsMatch(path, "^/telvonex-cgi/(view|operator|admin)/param\\.cgi$"))
                {
                    Write(context, 200, "text/plain", ParamList(context.Request.QueryString["group"]));
                }
                else
                {
                    Write(context, 404, "text/plain", "Not found");
                }
            }
            catch (Exception e)
            {
                Write(context, 500, "text/plain", e.Message);
            }
        }

        private void Challenge(HttpListenerContext context)
        {
            context.Response.AddHeader("WWW-Authenticate", digest.CreateChallenge());
            Write(context, 401, "text/plain", "Unauthorized");
        }

        private static void Write(HttpListenerContext context, int status, string contentType, string text)
        {
            var bytes = Encoding.UTF8.GetBytes(text);
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.OutputStream.Close();
        }

        /// <summary>Time API (JSON): getDateTimeInfo; any other method is answered with an error.</summary>
        private string TimeApi(string requestJson)
        {
            var method = Regex.Match(requestJson, "\"method\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            var apiVersion = Regex.Match(requestJson, "\"apiVersion\"\\s*:\\s*\"([^\"]*)\"").Groups[1].Value;
            if (method != "getDateTimeInfo")
            {
                return $"{{\"apiVersion\":\"{apiVersion}\",\"method\":\"{method}\",\"error\":{{\"code\":2002,\"message\":\"Method not supported\"}}}}";
            }

            var utc = UtcClock();
            var local = new DateTimeOffset(utc.Ticks, TimeSpan.Zero).ToOffset(UtcOffset);
            return "{\"apiVersion\":\"" + apiVersion + "\",\"method\":\"getDateTimeInfo\",\"data\":{" +
                   $"\"dateTime\":\"{utc.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture)}\"," +
                   $"\"localDateTime\":\"{local.ToString("yyyy-MM-ddTHH:mm:sszzz", CultureInfo.InvariantCulture)}\"," +
                   $"\"timeZone\":\"{TimeZone}\",\"posixTimeZone\":\"{PosixTimeZone}\",\"dstEnabled\":true}}}}";
        }

        /// <summary>UPnP device description (public, as UPnP has it), read after SSDP discovery.</summary>
        private string DeviceDescription()
        {
            return "<?xml version=\"1.0\"?><root xmlns=\"urn:schemas-upnp-org:device-1-0\"><specVersion><major>1</major><minor>0</minor></specVersion>" +
                   $"<device><deviceType>{UpnpDeviceType}</deviceType><friendlyName>{Manufacturer} {Model} - {SerialNumber}</friendlyName>" +
                   $"<manufacturer>{Manufacturer}</manufacturer><modelName>{Model}</modelName><modelNumber>{Model}</modelNumber>" +
                   $"<serialNumber>{SerialNumber}</serialNumber><UDN>uuid:{EndpointUuid.Substring(9)}</UDN><presentationURL>{BaseUri}</presentationURL></device></root>";
        }

        /// <summary>param.cgi action=list: the known parameters of the asked groups.</summary>
        private string ParamList(string groups)
        {
            var known = new[]
            {
                "Properties.System.SerialNumber=" + SerialNumber,
                "Brand.ProdShortName=" + Model,
                "Properties.Firmware.Version=" + FirmwareVersion,
                "Network.BootProto=dhcp",
            };
            var builder = new StringBuilder();
            foreach (var group in (groups ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var found = false;
                foreach (var line in known)
                {
                    if (line.StartsWith(group + "=", StringComparison.Ordinal) || line.StartsWith(group + ".", StringComparison.Ordinal))
                    {
                        builder.Append("root.").Append(line).Append('\n');
                        found = true;
                    }
                }

                if (!found)
                {
                    builder.Append($"# Error: Error -1 getting param in group '{group}'\n");
                }
            }

            return builder.ToString();
        }
    }
}
