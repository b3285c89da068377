/*
 * Carries the identifier of the server whose certificate values changed, so subscribers can ignore
 * other servers.
 */
using System;
using Telvonex.ClientCommunication.Servers;

namespace Client.Management.Certificates.GlobalSettings
{
	public class CertificateUpdateEventArgs : EventArgs
	{
		public CertificateUpdateEventArgs(ServerId serverId)
		{
			this.ServerId = serverId;
		}

		public ServerId ServerId { get; }
	}
}
