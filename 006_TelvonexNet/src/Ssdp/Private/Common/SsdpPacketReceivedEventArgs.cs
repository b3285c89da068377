/*
 * Hands event handlers a received SSDP packet together with its SsdpDeviceConnectionInfo; both
 * values are fixed at construction.
 */
namespace Telvonex.Net.Ssdp.Private.Common
{
	using System;

	class SsdpPacketReceivedEventArgs : EventArgs
	{
		readonly SsdpPacket packet;
		readonly SsdpDeviceConnectionInfo connectionInfo;

		public SsdpPacketReceivedEventArgs(SsdpPacket packet, SsdpDeviceConnectionInfo connectionInfo)
		{
			this.packet = packet;
			this.connectionInfo = connectionInfo;
		}

		public SsdpPacket ReceivedPacket
		{
			get { return packet; }
		}

		public SsdpDeviceConnectionInfo ConnectionInfo
		{
			get { return connectionInfo; }
		}
	}
}
