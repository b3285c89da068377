/*
 * Declares a one-call service contract that fetches a ServerInformationDto for a server addressed
 * by Uri rather than by ServerIdDto.
 */
namespace WindowsClientApi.Common.Remoting
{
	using Telvonex.Remoting.Wcf.Verifier;
	using WindowsClientApi.Common.Remoting;
	using System;
	using System.CodeDom.Compiler;
	using System.Diagnostics.CodeAnalysis;
	using System.ServiceModel;
	using System.Threading.Tasks;

	[ServiceContract()]
	[Acm]
	public interface IServerInformationFacade
	{
		Task<ServerInformationDto> GetServerInformationAsync(Uri uri, System.Threading.CancellationToken ct);
	}
}
