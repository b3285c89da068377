using System.Collections.Generic;
using System.Net;
using Makaretu.Dns;
using Telvonex.DeviceDiscovery.Private.Protocol.Bonjour;
using Telvonex.Net;
using Xunit;

namespace Telvonex.DeviceDiscovery.Tests
{
    /// <summary>VAPIX-over-HTTP Bonjour announcements, as read off the wire.</summary>
    public class BonjourParserTests
    {
        private static Message Announcement(params string[] txt)
        {
            const string instance = "TELVONEX Q1615 Mk III - ACCC8E7D0001._vapix-http._tcp.local";
            var message = new Message { QR = true, AA = true };
            message.Answers.Add(new PTRRecord { Name = "_vapix-http._tcp.local", DomainName = instance });
            message.AdditionalRecords.Add(new SRVRecord { Name = instance, Port = 8080, Target = "camera.local" });
            message.AdditionalRecords.Add(new TXTRecord { Name = instance, Strings = new List<string>(txt) });
            message.AdditionalRecords.Add(new ARecord { Name = "camera.local", Address = IPAddress.Parse("192.0.2.10") });

            var received = new Message();
            received.Read(message.ToByteArray());
            return received;
        }

        [Fact]
        public void AnAnnouncementGivesTheDeviceOnItsHttpPort()
        {
            var device = Assert.Single(BonjourServiceParser.ParseVapixHttp(Announcement("sn=accc8e7d0001", "ep=apidisc,param")));

            Assert.Equal(ApiMode.Vapix, device.ApiMode);
            Assert.Equal("ACCC8E7D0001", device.MacAddress);
            Assert.Equal(IPAddress.Parse("192.0.2.10"), device.IPAddress);
            Assert.Equal(8080, device.HttpPort);
            Assert.Equal(-1, device.HttpsPort);
            Assert.Equal("TELVONEX Q1615 Mk III", device.ModelName);
            Assert.Equal("Telvonex", device.Manufacturer);
        }

        [Fact]
        public void AnAnnouncementWithoutAUsableEndpointIsDropped()
        {
            Assert.Empty(BonjourServiceParser.ParseVapixHttp(Announcement("sn=accc8e7d0001", "ep=APIDISC")));
        }
    }
}
