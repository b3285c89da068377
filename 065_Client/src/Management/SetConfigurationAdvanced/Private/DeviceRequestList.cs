/*
 * Keeps one static list of predefined device requests, each built from a resource display name, a
 * device path, a method, a body and a content type. Two bodies are JSON, one is a SOAP XML
 * envelope, and one GET request carries its settings in the query string with no body. Get hands
 * out the shared list itself. AddItem adds a single caller-supplied request to the end of that
 * list. Because the list and its flag are static, every instance sees the same entries and the
 * same added request.
 */
using System.Collections.Generic;
using Client.Properties;

namespace Client.Management.SetConfigurationAdvanced.Private
{
    public class DeviceRequestList : IDeviceRequestList
    {
        public const string SetOverlay = @"{
  ""apiVersion"": ""1.0"",
  ""context"": ""abc"",
  ""method"": ""addText"",
  ""params"":
  {
    ""camera"": 1,
    ""text"": ""%c"",
    ""textBGColor"": ""semiTransparent"",
    ""textColor"": ""white"",
    ""textOLColor"": ""black"",
    ""position"": ""topLeft""
  }
}
";

        public const string SetNtpServers = @"{
  ""apiVersion"": ""1.0"",
  ""context"": ""abc"",
  ""method"": ""setNTPClientConfiguration"",
  ""params"":
  {
    ""enabled"": true,
    ""serversSource"": ""static"",
    ""staticServers"":
    [
      ""192.168.0.91"",
      ""192.168.0.92""
    ]
  }
}
";

        public const string SetOnvifUser = @"<?xml version=""1.0"" encoding=""utf-8""?>
<soap:Envelope
xmlns:xsi=""http://www.w3.org/2001/XMLSchema-instance""
xmlns:xsd=""http://www.w3.org/2001/XMLSchema""
xmlns:tt=""http://www.onvif.org/ver10/schema""
xmlns:tds=""http://www.onvif.org/ver10/device/wsdl""
xmlns:tev=""http://www.onvif.org/ver10/event/wsdl""
xmlns:ter=""http://www.onvif.org/ver10/error""
xmlns:wsnt=""http://docs.oasis-open.org/wsn/b-2""
xmlns:soap=""http://www.w3.org/2003/05/soap-envelope"">
<soap:Body>
<tds:CreateUsers xmlns=""http://www.onvif.org/ver10/device/wsdl"">
<User><tt:Username>ONVIF_USER</tt:Username>
<tt:Password>PASS</tt:Password>
<tt:UserLevel>Administrator</tt:UserLevel>
</User></tds:CreateUsers>
</soap:Body>
</soap:Envelope>
";

        /// <summary>
        /// Paired with the JSON bodies; the SOAP body uses ContentTypeXml.
        /// </summary>
        private const string ContentTypeJson = "application/json";
        private const string ContentTypeXml = "text/xml";

        /// <summary>
        /// Static and shared across all instances, and Get returns this same object, so lists
        /// already handed out also show later AddItem changes.
        /// </summary>
        private static readonly IList<DeviceRequest> ListDeviceRequests = new List<DeviceRequest>
        {
            new(Resources.SetOverlay, "telvonex-cgi/dynamicoverlay/dynamicoverlay.cgi", HttpRequestMethod.Post, SetOverlay, ContentTypeJson),
            new(Resources.SetNtpServers, "telvonex-cgi/ntp.cgi", HttpRequestMethod.Post, SetNtpServers, ContentTypeJson),
            new(Resources.SetOnvifUser, "vapix/services", HttpRequestMethod.Post, SetOnvifUser, ContentTypeXml),
            new(Resources.SetZipstreamStrength, "telvonex-cgi/zipstream/setstrength.cgi?schemaversion=1&strength=30&camera=1", HttpRequestMethod.Get, string.Empty, string.Empty),
        };

        /// <summary>
        /// Set by the first AddItem and never cleared, so it tells later calls that the last slot
        /// already holds an added request.
        /// </summary>
        private static bool hasSentRequest;

        public IList<DeviceRequest> Get()
        {
            return ListDeviceRequests;
        }

        public void AddItem(DeviceRequest sentRequest)
        {
            if (hasSentRequest)
            {
                // Example: the list starts with 4 entries; the first AddItem appends and makes 5,
                // and every later call overwrites index 4, so the count stays 5.
                ListDeviceRequests[^1] = sentRequest;
            }
            else
            {
                ListDeviceRequests.Add(sentRequest);
            }
            hasSentRequest = true;
        }
    }
}
