/*
 * Maps a remote-access connection type to its display text. None gives an empty string, Relay and
 * PeerToPeer give their localized strings, and any other value throws ArgumentOutOfRangeException.
 */
namespace Client.Application.RemoteAccess
{
	using System;
	using Client.Common.RemoteAccess;

	public static class ConnectionTypeToStringConverter
	{
		public static string GetString(RemoteAccessConnectionType remoteAccessConnectionType)
		{
			switch (remoteAccessConnectionType)
			{
				case RemoteAccessConnectionType.None:
					return string.Empty;

				case RemoteAccessConnectionType.Relay:
					return Properties.Resources.ConnectionTypeToStringConverter_Relay;

				case RemoteAccessConnectionType.PeerToPeer:
					return Properties.Resources.ConnectionTypeToStringConverter_Peer_to_peer;

				default:
					throw new ArgumentOutOfRangeException(nameof(remoteAccessConnectionType), remoteAccessConnectionType, null);
			}
		}
	}
}
