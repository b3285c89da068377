/*
 * Builds SSDP clients, each wrapping a SharedUdpClient bound to one local unicast address and
 * tagged with the packet type it expects to handle. Active clients bind a port the OS chooses and
 * handle search responses. Server clients bind the multicast port and handle searches, and a
 * passive client binds a given port and handles notifications. All three paths go through
 * TryCreateClient, which logs a bind failure and returns null, so the list builders skip that
 * address and keep the rest.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System.Collections.Generic;
	using System.Net;
	using System.Net.NetworkInformation;
	using System.Net.Sockets;

	interface ISsdpClientFactory
	{
		IEnumerable<ISsdpClient> CreateActiveClients(IEnumerable<UnicastIPAddressInformation> listenAddresses);

		IEnumerable<ISsdpClient> CreateServerClients(IEnumerable<UnicastIPAddressInformation> listenAddresses, int multicastPort);

		ISsdpClient TryCreatePassiveClient(UnicastIPAddressInformation address, int port);
	}

	class SsdpClientFactory : ISsdpClientFactory
	{
		public IEnumerable<ISsdpClient> CreateActiveClients(IEnumerable<UnicastIPAddressInformation> listenAddresses)
		{
			var clients = new List<ISsdpClient>();
			foreach (var listenAddress in listenAddresses)
			{
				var client = TryCreateClient(
					listenAddress,
					0, // 0 for any
					SsdpPacketType.SearchResponse);

				// Addresses whose bind failed are left out, so the result can be shorter than the
				// input or empty.
				if (client != null)
					clients.Add(client);
			}

			return clients;
		}

		public IEnumerable<ISsdpClient> CreateServerClients(IEnumerable<UnicastIPAddressInformation> listenAddresses, int multicastPort)
		{
			if (listenAddresses == null)
			{
				Telvonex.Core.Logging.Log.Warn("No addresses to create clients for");
				return new List<ISsdpClient>();
			}

			var clients = new List<ISsdpClient>();
			foreach (var listenAddress in listenAddresses)
			{
				var client = TryCreateClient(
					listenAddress,
					multicastPort,
					SsdpPacketType.Search);

				if (client != null)
					clients.Add(client);
			}

			return clients;
		}

		public ISsdpClient TryCreatePassiveClient(UnicastIPAddressInformation address, int port)
		{
			return TryCreateClient(address, port, SsdpPacketType.Notify);
		}

		static ISsdpClient TryCreateClient(UnicastIPAddressInformation address, int port, SsdpPacketType ssdpPacketType)
		{
			// Only SocketException is caught here; any other exception from building the client
			// reaches the caller.
			try
      {
        Telvonex.Core.Logging.Log.Info("Creating SSDP client on: " + address.Address);
        return new SsdpClient(new SharedUdpClient(new IPEndPoint(address.Address, port)), address.IPv4Mask, ssdpPacketType);
			}
			catch (SocketException ex)
			{
        Telvonex.Core.Logging.Log.Error("Failed to bind client of packet type {0} on address {1}: {2}", ssdpPacketType, address.Address, ex);
			}

			return null;
		}
	}
}
