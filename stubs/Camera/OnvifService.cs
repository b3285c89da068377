// Stand-in for a network camera's ONVIF device and media services (SOAP 1.2), with HTTP Digest or
// WS-Security UsernameToken (password digest) authentication.
using System;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Stubs.Camera
{
    public sealed class OnvifReply
    {
        public OnvifReply(int statusCode, string body, bool isSoapFault)
        {
            StatusCode = statusCode;
            Body = body;
            IsSoapFault = isSoapFault;
        }

        public int StatusCode { get; }
        public string Body { get; }
        public bool IsSoapFault { get; }
    }

    /// <summary>
    /// Answers GetSystemDateAndTime (no authentication, as ONVIF allows), GetCapabilities,
    /// GetDeviceInformation, GetScopes and GetProfiles; other operations get an ActionNotSupported fault.
    /// Like many cameras it sends every SOAP fault with HTTP 500, and answers a wrong Digest answer
    /// with a NotAuthorized fault rather than a new challenge.
    /// </summary>
    public sealed class OnvifService
    {
        private static readonly XNamespace Soap = "http://www.w3.org/2003/05/soap-envelope";
        private static readonly XNamespace Wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        private static readonly XNamespace Wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
        private const string Tds = "http://www.onvif.org/ver10/device/wsdl";
        private const string Trt = "http://www.onvif.org/ver10/media/wsdl";
        private const string Tt = "http://www.onvif.org/ver10/schema";
        private readonly CameraDevice camera;

        public OnvifService(CameraDevice camera)
        {
            this.camera = camera;
        }

        public OnvifReply Handle(string path, string body, bool digestAuthorized, bool digestAttempted)
        {
            XDocument request;
            try
            {
                request = XDocument.Parse(body);
            }
            catch (System.Xml.XmlException)
            {
                return Fault(400, "Sender", "ter:WellFormed", "Not well-formed XML");
            }

            var operation = request.Root?.Element(Soap + "Body")?.Elements().FirstOrDefault();
            if (operation == null)
            {
                return Fault(400, "Sender", "ter:InvalidArgVal", "No operation");
            }

            var name = operation.Name.LocalName;
            if (name != "GetSystemDateAndTime" && !digestAuthorized)
            {
                var token = request.Root.Element(Soap + "Header")?.Element(Wsse + "Security")?.Element(Wsse + "UsernameToken");
                if (token == null)
                {
                    return digestAttempted
                        ? Fault(500, "Sender", "ter:NotAuthorized", "Sender not authorized")
                        : new OnvifReply(401, string.Empty, false);
                }

                if (!IsValidUsernameToken(token))
                {
                    return Fault(500, "Sender", "ter:NotAuthorized", "Sender not authorized");
                }
            }

            var content = Operation(path, name);
            return content == null
                ? Fault(500, "Receiver", "ter:ActionNotSupported", $"{name} is not supported")
                : new OnvifReply(200, Envelope(content), false);
        }

        private string Operation(string path, string name)
        {
            var device = camera.BaseUri + "onvif/device_service";
            var media = camera.BaseUri + "onvif/media_service";
            if (path == "/onvif/device_service")
            {
                switch (name)
                {
                    case "GetSystemDateAndTime":
                        var utc = camera.UtcClock();
                        return $"<tds:GetSystemDateAndTimeResponse><tds:SystemDateAndTime><tt:DateTimeType>NTP</tt:DateTimeType><tt:DaylightSavings>true</tt:DaylightSavings>" +
                               $"<tt:TimeZone><tt:TZ>{camera.PosixTimeZone}</tt:TZ></tt:TimeZone><tt:UTCDateTime><tt:Time><tt:Hour>{utc.Hour}</tt:Hour><tt:Minute>{utc.Minute}</tt:Minute><tt:Second>{utc.Second}</tt:Second></tt:Time>" +
                               $"<tt:Date><tt:Year>{utc.Year}</tt:Year><tt:Month>{utc.Month}</tt:Month><tt:Day>{utc.Day}</tt:Day></tt:Date></tt:UTCDateTime></tds:SystemDateAndTime></tds:GetSystemDateAndTimeResponse>";
                    case "GetCapabilities":
                        return $"<tds:GetCapabilitiesResponse><tds:Capabilities><tt:Device><tt:XAddr>{device}</tt:XAddr></tt:Device>" +
                               $"<tt:Media><tt:XAddr>{media}</tt:XAddr></tt:Media></tds:Capabilities></tds:GetCapabilitiesResponse>";
                    case "GetDeviceInformation":
                        return $"<tds:GetDeviceInformationResponse><tds:Manufacturer>{camera.Manufacturer}</tds:Manufacturer><tds:Model>{camera.Model}</tds:Model>" +
                               $"<tds:FirmwareVersion>{camera.FirmwareVersion}</tds:FirmwareVersion><tds:SerialNumber>{camera.SerialNumber}</tds:SerialNumber>" +
                               $"<tds:HardwareId>{camera.HardwareId}</tds:HardwareId></tds:GetDeviceInformationResponse>";
                    case "GetScopes":
                        return "<tds:GetScopesResponse>" + string.Concat(Scopes().Select(s =>
                                   $"<tds:Scopes><tt:ScopeDef>Fixed</tt:ScopeDef><tt:ScopeItem>{s}</tt:ScopeItem></tds:Scopes>")) + "</tds:GetScopesResponse>";
                }
            }
            else if (path == "/onvif/media_service" && name == "GetProfiles")
            {
                return "<trt:GetProfilesResponse><trt:Profiles token=\"profile_1_h264\" fixed=\"true\"><tt:Name>profile_1 h264</tt:Name>" +
                       "<tt:VideoSourceConfiguration token=\"0\"><tt:Name>user0</tt:Name><tt:UseCount>2</tt:UseCount><tt:SourceToken>0</tt:SourceToken>" +
                       "<tt:Bounds x=\"0\" y=\"0\" width=\"1920\" height=\"1080\"/></tt:VideoSourceConfiguration>" +
                       "<tt:VideoEncoderConfiguration token=\"default_1_h264\"><tt:Name>default_1 h264</tt:Name><tt:UseCount>1</tt:UseCount><tt:Encoding>H264</tt:Encoding>" +
                       "<tt:Resolution><tt:Width>1920</tt:Width><tt:Height>1080</tt:Height></tt:Resolution><tt:Quality>70</tt:Quality>" +
                       "<tt:RateControl><tt:FrameRateLimit>30</tt:FrameRateLimit><tt:EncodingInterval>1</tt:EncodingInterval><tt:BitrateLimit>2147483647</tt:BitrateLimit></tt:RateControl>" +
                       "<tt:H264><tt:GovLength>32</tt:GovLength><tt:H264Profile>Main</tt:H264Profile></tt:H264>" +
                       "<tt:Multicast><tt:Address><tt:Type>IPv4</tt:Type><tt:IPv4Address>0.0.0.0</tt:IPv4Address></tt:Address><tt:Port>0</tt:Port><tt:TTL>5</tt:TTL><tt:AutoStart>false</tt:AutoStart></tt:Multicast>" +
                       "<tt:SessionTimeout>PT60S</tt:SessionTimeout></tt:VideoEncoderConfiguration></trt:Profiles></trt:GetProfilesResponse>";
            }

            return null;
        }

        public string[] Scopes()
        {
            return new[]
            {
                "onvif://www.onvif.org/Profile/Streaming",
                "onvif://www.onvif.org/hardware/" + Uri.EscapeDataString(camera.Model),
                "onvif://www.onvif.org/name/" + Uri.EscapeDataString(camera.Manufacturer + " " + camera.Model),
            };
        }

        private bool IsValidUsernameToken(XElement token)
        {
            var user = (string)token.Element(Wsse + "Username");
            var password = (string)token.Element(Wsse + "Password");
            var nonce = (string)token.Element(Wsse + "Nonce");
            var created = (string)token.Element(Wsu + "Created");
            if (user != camera.UserName || password == null || nonce == null || created == null)
            {
                return false;
            }

            var nonceBytes = Convert.FromBase64String(nonce);
            var rest = Encoding.UTF8.GetBytes(created + camera.Password);
            var buffer = nonceBytes.Concat(rest).ToArray();
            using (var sha1 = SHA1.Create())
            {
                return Convert.ToBase64String(sha1.ComputeHash(buffer)) == password;
            }
        }

        private static string Envelope(string content)
        {
            return "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
                   $"<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"{Soap.NamespaceName}\" xmlns:tds=\"{Tds}\" xmlns:trt=\"{Trt}\" xmlns:tt=\"{Tt}\" " +
                   "xmlns:ter=\"http://www.onvif.org/ver10/error\">" +
                   $"<SOAP-ENV:Body>{content}</SOAP-ENV:Body></SOAP-ENV:Envelope>";
        }

        private static OnvifReply Fault(int status, string code, string subCode, string reason)
        {
            var fault = $"<SOAP-ENV:Fault xmlns:ter=\"http://www.onvif.org/ver10/error\"><SOAP-ENV:Code><SOAP-ENV:Value>SOAP-ENV:{code}</SOAP-ENV:Value><SOAP-ENV:Subcode><SOAP-ENV:Value>{subCode}</SOAP-ENV:Value></SOAP-ENV:Subcode></SOAP-ENV:Code>" +
                        $"<SOAP-ENV:Reason><SOAP-ENV:Text xml:lang=\"en\">{reason}</SOAP-ENV:Text></SOAP-ENV:Reason></SOAP-ENV:Fault>";
            return new OnvifReply(status, Envelope(fault), true);
        }
    }
}
