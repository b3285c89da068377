/*
 * Declares the asynchronous licensing operations a client calls on one server, each taking a
 * ServerIdDto as its first argument. They read license status and support, add full or grace
 * licenses, convert grace licenses, and start One or Demo mode. They also read the demo end date
 * and days left, and fetch the registration form and the proxy settings.
 */
using WindowsClientApi.Common.ServerManagement;
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsClientApi.Video.Licensing
{
    [ServiceContract]
    public interface ILicensingFacade
    {
        Task<LicenseStatusDto> GetLicenseStatusAsync (ServerIdDto serverId, CancellationToken ct);
        Task<LicenseSupportDto> GetLicenseSupportAsync (ServerIdDto serverId, CancellationToken ct);
        /// <summary>
        /// AddLicenseAsync alone takes no CancellationToken. Along with the key, it carries the
        /// filled registration form and the proxy settings.
        /// </summary>
        Task<KeyLicenseOperationOutcomeDto> AddLicenseAsync (ServerIdDto serverId, string licenseKey, LicenseFormInfoDto formInfo, ProxyConfigurationDto proxyConfiguration); 
        Task<AddGraceLicenseResultDto> AddGraceLicenseAsync (ServerIdDto serverId, string licenseKey, CancellationToken ct);
        Task<KeyLicenseOperationOutcomeDto> ConvertGraceToLicensedAsync (ServerIdDto serverId, string licenseKey, string accessCode, CancellationToken ct);
        Task<LicenseFormInfoDto> GetPersonalInfoFormAsync (ServerIdDto serverId, CancellationToken ct);
        Task<KeyLicenseOperationOutcomeDto> StartOneModeAsync (ServerIdDto serverId, CancellationToken ct);
        Task<KeyLicenseOperationOutcomeDto> StartDemoModeAsync (ServerIdDto serverId, CancellationToken ct);
        Task<DateTime> GetDemoEndDateUtcAsync (ServerIdDto serverId, CancellationToken ct);
        Task<int> GetDemoDaysLeftAsync (ServerIdDto serverId, CancellationToken ct);
        Task<ProxyConfigurationDto> GetServerProxyAsync (ServerIdDto serverId, CancellationToken ct);
    }
}
