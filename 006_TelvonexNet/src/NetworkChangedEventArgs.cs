/*
 * Event data carrying one read-only flag that tells whether the server address changed.
 */
using System;

namespace Telvonex.Net
{
	public class NetworkChangedEventArgs : EventArgs
	{
		public NetworkChangedEventArgs(bool isServerAddressChanged)
		{
			IsServerAddressChanged = isServerAddressChanged;
		}

		public bool IsServerAddressChanged { get; }
	}
}
