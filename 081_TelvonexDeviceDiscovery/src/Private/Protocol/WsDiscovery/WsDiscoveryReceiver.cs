/*
 * Runs WS-Discovery on one network interface and reports the devices found in probe responses. The
 * constructor creates the clients the factory returns for the interface, subscribes to their probe
 * responses and starts them. RequestAnnouncementAsync sends a probe from every client in parallel.
 * Each response is parsed on a separate task, which fills in a missing MAC address through a
 * native lookup before raising DeviceDiscovered.
 */
namespace Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery
{
    using Telvonex.Core;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Threading;
    using Telvonex.Core.Threading.CrashOnFaulted;
    using Telvonex.DeviceDiscovery.Private.Protocol.WsDiscovery.Client;
    using Telvonex.Net;
    using Telvonex.Onvif.ProfileS;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    internal sealed class WsDiscoveryReceiver : IDiscoveryProtocol
    {
        private readonly NetworkInterfaceWithAddresses networkInterface;

        private readonly WsDiscoveryParser parser;

        private readonly IList<WsDiscoveryClient> wsDiscoveryClients;

        public WsDiscoveryReceiver(
            NetworkInterfaceWithAddresses networkInterface, bool discoverTelvonexOnvifCameras, IProfileSComplianceService profileSComplianceService)
        {
            this.networkInterface = networkInterface;
            parser = new WsDiscoveryParser(discoverTelvonexOnvifCameras, profileSComplianceService);
            Log.Info("Starting WS-Discovery receiver");

            wsDiscoveryClients = WsDiscoveryClientFactory.GetWsDiscoveryClients(networkInterface).ToList();
            // If the factory yields no clients, construction still succeeds with an empty list, so
            // later probe requests and Dispose do nothing.
            if (!wsDiscoveryClients.Any())
            {
                Log.Warn("Failed starting WS-Discovery receiver");

                return;
            }

            foreach (var wsDiscoveryClient in wsDiscoveryClients)
            {
                wsDiscoveryClient.OnProbeResponse += ProcessProbeResponse;
                wsDiscoveryClient.Start();
            }

            Log.Info("Started WS-Discover receiver");
        }

        public event EventHandler<DiscoveredDeviceEventArgs> DeviceDiscovered;

        public void Dispose()
        {
            Log.Info("Stopping WS-Discovery receiver");

            foreach (var wsDiscoveryClient in wsDiscoveryClients)
            {
                wsDiscoveryClient.OnProbeResponse -= ProcessProbeResponse;
                wsDiscoveryClient.StopListening();
                wsDiscoveryClient.Dispose();
            }

            // Clearing the list makes a repeated Dispose or a later probe request a no-op.
            wsDiscoveryClients.Clear();
            Log.Info("Stopped WS-Discovery receiver");
        }

        public async Task RequestAnnouncementAsync(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            // Each probe runs on the thread pool and all are awaited together, so a failure in any
            // client faults the returned task.
            await Task.WhenAll(wsDiscoveryClients.Select(client => Task.Run(() => client.SendDiscoveryProbeAsync(false))));
        }

        private void ProcessProbeResponse(object sender, OnProbeResponseEventArgs e)
        {
            // Parsing moves off the client's event callback onto a new task, which is handed to
            // CrashOnFaulted rather than awaited.
            CrashOnFaultedTaskExtensions.CrashOnFaulted(Task.Factory.StartNew(
                () =>
                {
                    Log.Trace($"Parse WS-Discovery from {e.Endpoint}");

                    foreach (var device in parser.ParseProbeMatch(e.Message, e.ProbeMessageId, networkInterface.Id))
                    {
                        // The native lookup runs only when the parser left the MAC empty; if the
                        // lookup fails, the device is still raised without a MAC.
                        if (string.IsNullOrEmpty(device.MacAddress)
                            && TryGetMacAddress(device.IPAddress, out var macAddress))
                        {
                            device.MacAddress = macAddress;
                        }

                        Log.Trace($"Discovered {device.IPAddress}:{device.MainPort} via {e.Endpoint}");

                        DeviceDiscovered?.Invoke(this, new DiscoveredDeviceEventArgs(device));
                    }
                },
                CancellationToken.None,
                TaskCreationOptions.None,
                TaskScheduler.Current));
        }

        private static bool TryGetMacAddress(IPAddress ip, out string macAddress)
        {
            // Six bytes is the length of an Ethernet MAC; the native call receives the buffer size
            // through buffLength and updates it.
            byte[] macBytes = new byte[6];
            int buffLength = macBytes.Length;
            macAddress = null;

            // Only the first four address bytes are packed into the int that the native call
            // takes; a return of zero means success.
            if (CA.Core.Net.NativeMethods.GetMacAddress(BitConverter.ToInt32(ip.GetAddressBytes(), 0), 0, macBytes, ref buffLength)
                == 0)
            {
                var macString = BitConverter.ToString(macBytes, 0, buffLength);
                // BitConverter.ToString separates bytes with hyphens, so bytes 00 1A 2B 3C 4D 5E
                // become "00-1A-2B-3C-4D-5E" and then "001A2B3C4D5E".
                macAddress = macString.Replace("-", "", StringComparison.InvariantCulture).Replace(":", "", StringComparison.InvariantCulture);
                return true;
            }


            return false;
        }
    }
}
