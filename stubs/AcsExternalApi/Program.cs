// Stands in for the ACS server's External API; see AcsExternalApiServer.
// Usage: AcsExternalApi <port> <certificate .cer path> <api key> [<device id> <plate>]
// With a device id and plate it hands one car's "update" and "lost" LicensePlateEvent to the first long poll.
using System;
using System.Threading.Tasks;

namespace AcsExternalApi
{
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            if (args.Length < 3 || !int.TryParse(args[0], out var port))
            {
                Console.Error.WriteLine("Usage: AcsExternalApi <port> <certificate .cer path> <api key> [<device id> <plate>]");
                return 2;
            }

            await using var server = new AcsExternalApiServer(args[2]);
            if (args.Length >= 5)
            {
                var now = DateTime.UtcNow;
                server.AddEvent("LicensePlateEvent", new { DeviceId = args[3], LicensePlateText = args[4], OccurenceTime = now.AddSeconds(-5), State = "update", CarId = "1" });
                server.AddEvent("LicensePlateEvent", new { DeviceId = args[3], LicensePlateText = args[4], OccurenceTime = now, State = "lost", CarId = "1" });
            }
            await server.StartAsync(port, args[1]);
            Console.WriteLine($"Listening on https://127.0.0.1:{port}/Acs/Api/, certificate in {args[1]}");

            await server.WaitForShutdownAsync();
            return 0;
        }
    }
}
