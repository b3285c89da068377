/*
 * Declares the session contract and the transport kinds a client names when it logs on. LogOnAsync
 * addresses the server by Uri and returns a LogOnDto. The two log-off calls differ in addressing:
 * LogOffAsync takes a ServerIdDto and LogOff2Async takes a Uri.
 */
namespace WindowsClientApi.Common.Remoting
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common.Remoting;
	using WindowsClientApi.Common.ServerManagement;
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface ISessionFacade
	{
		Task<LogOnDto> LogOnAsync(Uri uri, ClientInformationDto clientInformation, CommunicationType communicationType, System.Threading.CancellationToken ct);
		Task LogOffAsync(ServerIdDto serverId, System.Threading.CancellationToken ct);
		Task LogOff2Async(Uri uri, System.Threading.CancellationToken ct);
	}

	/// <summary>
	/// Unknown is 2, between the transport values, so default(CommunicationType) is HttpPolling
	/// rather than Unknown.
	/// </summary>
	[System.Runtime.Serialization.DataContractAttribute()]
	public enum CommunicationType
	{
		[System.Runtime.Serialization.EnumMemberAttribute()]
		HttpPolling = 0,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		SingleChannelTcpDuplex = 1,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Unknown = 2,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Http = 3,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		Tcp = 4,

		[System.Runtime.Serialization.EnumMemberAttribute()]
		TcpViaApiGateway = 5,
	}
}
