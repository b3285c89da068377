// Stand-in for the ACS server's start (003_AcsService) and, with --product acm, the ACM server's (063_AcmService, whose
// log-on and event facades are not in the tree): serves the log-on and event facades on 127.0.0.1 until stdin closes
// or "quit" is read; "event" publishes a server status event.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Common.ServerManagement.Dtos;

namespace AcsServerHost
{
    public static class Program
    {
        /// <summary>
        /// AcsServerHost --cert server.pfx [--cert-password pw] --user name --password pw [--product acs|acm] [--port 55756] [--name "ACS server"] [--server-id guid]
        /// </summary>
        public static int Main(string[] args)
        {
            var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 0; i + 1 < args.Length; i += 2)
            {
                options[args[i].TrimStart('-')] = args[i + 1];
            }

            if (!options.ContainsKey("cert") || !options.ContainsKey("user") || !options.ContainsKey("password"))
            {
                Console.Error.WriteLine("usage: AcsServerHost --cert server.pfx [--cert-password pw] --user name --password pw [--product acs|acm] [--port 55756] [--name name] [--server-id guid]");
                return 2;
            }

            var certificate = new X509Certificate2(options["cert"], options.TryGetValue("cert-password", out var certPassword) ? certPassword : string.Empty);
            var product = options.TryGetValue("product", out var productText) ? productText.ToUpperInvariant() : "ACS";
            if (product != "ACS" && product != "ACM")
            {
                Console.Error.WriteLine($"unknown product {productText} (acs or acm)");
                return 2;
            }

            // The ACM client looks for its server on AcmServerDefaultValues' remoting base port (TCP offset 0)
            var port = options.TryGetValue("port", out var portText) ? int.Parse(portText, CultureInfo.InvariantCulture) : product == "ACM" ? 55762 : 55756;
            var name = options.TryGetValue("name", out var nameText) ? nameText : Environment.MachineName;
            var serverId = options.TryGetValue("server-id", out var idText) ? Guid.Parse(idText) : Guid.NewGuid();

            using (var server = new AcsServer(new IPEndPoint(IPAddress.Loopback, port), certificate, name, serverId, new NetworkCredential(options["user"], options["password"])))
            {
                server.Start();
                Console.WriteLine($"{product} server stand-in {name} ({serverId}) on net.tcp://127.0.0.1:{server.Port}, certificate {certificate.Thumbprint}");

                string line;
                while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                {
                    if (line.Trim() == "event")
                    {
                        server.Events.Publish(new ServerStatusChangedEventArgsDto(new ServerIdDto(serverId), ServerStatusDto.Ok, ServerStatusDto.NoContact));
                        Console.WriteLine($"Published server status event to {server.Events.SubscriberCount} subscriber(s)");
                    }
                }
            }

            return 0;
        }
    }
}
