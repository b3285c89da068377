/*
 * Supplies a list of predefined device requests that starts with four entries: NTP servers, an
 * ONVIF user, Zipstream strength and an FTP recipient. The list and its flag are static, so every
 * instance reads and changes the same data. AddItem keeps one extra slot at the end for a caller's
 * own request. The first call appends that request, and each later call overwrites the last
 * element instead of growing the list.
 */
using System.Collections.Generic;

namespace Client.Management.SetConfiguration.Private
{
    public class DeviceRequestList : IDeviceRequestList
    {
        /// <summary>
        /// JSON body that is posted to the NTP CGI as application/json. It switches on the NTP
        /// client with a static server source.
        /// </summary>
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

        /// <summary>
        /// SOAP 1.2 envelope for the device service's CreateUsers call, which creates a user at
        /// Administrator level. It is posted as text/xml.
        /// </summary>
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
        /// SOAP envelope that adds an FTP recipient configuration through the action service. It
        /// supplies the recipient's parameters as name and value pairs and is posted as text/xml.
        /// </summary>
        public const string AddFtpRecipient = @"<? xml version = ""1.0"" encoding=""UTF-8""?>
  <SOAP-ENV:Envelope xmlns:SOAP-ENV=""http://www.w3.org/2003/05/soap-envelope"">
    <SOAP-ENV:Header/>
    <SOAP-ENV:Body xmlns:act=""http://www.telvonex.com/vapix/ws/action1"">
    <act:AddRecipientConfiguration>
      <act:NewRecipientConfiguration>
        <act:Name>FTP-Server</act:Name>
        <act:TemplateToken>com.telvonex.recipient.ftp</act:TemplateToken>
        <act:Parameters>
          <act:Parameter Name = ""host"" Value=""172.25.200.100""/>
          <act:Parameter Name = ""upload_path"" Value=""""/>
          <act:Parameter Name = ""port"" Value=""21""/>
          <act:Parameter Name = ""login"" Value=""test""/>
          <act:Parameter Name = ""password"" Value=""test""/>
          <act:Parameter Name = ""passive"" Value=""0""/>
          <act:Parameter Name = ""temporary"" Value=""0""/>
          <act:Parameter Name = ""qos"" Value=""0""/>
        </act:Parameters>
      </act:NewRecipientConfiguration>
    </act:AddRecipientConfiguration>
  </SOAP-ENV:Body>
</SOAP-ENV:Envelope>
";

        /// <summary>
        /// The order of these entries matters because AddItem treats the last element as its own
        /// slot once it has appended once. With the four entries here, the first AddItem brings the
        /// count to five. A second AddItem replaces index 4, so the count stays at five. The
        /// Zipstream entry is a GET whose parameters are carried in the path's query string, with
        /// an empty body and content type.
        /// </summary>
        private static readonly IList<DeviceRequest> ListDeviceRequests = new List<DeviceRequest>
        {
            new DeviceRequest(
                "Set ntp servers",
                "telvonex-cgi/ntp.cgi",
                HttpRequestMethod.Post,
                SetNtpServers,
                "application/json"),

            new DeviceRequest(
                "Set ONVIF User",
                "vapix/services",
                HttpRequestMethod.Post,
                SetOnvifUser,
                "text/xml"),

            new DeviceRequest(
                "Set Zipstream strength",
                "telvonex-cgi/zipstream/setstrength.cgi?schemaversion=1&strength=30&camera=1",
                HttpRequestMethod.Get,
                string.Empty,
                string.Empty),

            new DeviceRequest(
                "Add FTP recipient",
                "vapix/services",
                HttpRequestMethod.Post,
                AddFtpRecipient,
                "text/xml"),
        };

        /// <summary>
        /// Becomes true on the first AddItem and is never reset. It is static, so it is shared by
        /// all instances for the life of the process.
        /// </summary>
        private static bool hasSentRequest;

        /// <summary>
        /// Returns the shared list object itself and not a copy. Callers therefore see AddItem's
        /// changes and can also change the list directly.
        /// </summary>
        public IList<DeviceRequest> Get()
        {
            return ListDeviceRequests;
        }

        public void AddItem(DeviceRequest sentRequest)
        {
            if (hasSentRequest)
            {
                ListDeviceRequests[ListDeviceRequests.Count - 1] = sentRequest;
            }
            else
            {
                ListDeviceRequests.Add(sentRequest);
            }

            hasSentRequest = true;
        }
    }
}
