/*
 * Two service contracts for version queries: one exposes product and protocol versions as
 * getter-only operations, the other returns a VersionDto asynchronously for a given Uri.
 */
namespace WindowsClientApi.Common.Versions
{
    using System;
    using System.ServiceModel;
    using System.Threading;
    using System.Threading.Tasks;
    using WindowsClientApi.Common;
    using WindowsClientApi.Common.Versions;
    using WindowsClientApi.Common.ServerManagement;

    [ServiceContract]
	[Acm]
	public interface IVersionFacade
	{
		Version ProductVersion { [OperationContract] get; }

		Version ProtocolVersion { [OperationContract] get; }
	}

    [ServiceContract]
    [Acm]
    public interface IVersionFacade2
    {
        Task<VersionDto> GetVersionAsync(Uri uri, CancellationToken ct);
    }
}
