using System;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License
{
    /// <summary>
    /// The licence operations of a server, each shown with a progress dialog over <c>owner</c>.
    /// </summary>
    public interface ILicenseManagement
    {
        Task<KeyLicenseOperationOutcomeDto> StartDemoModeAsync(Window owner, ServerId serverId);

        Task<KeyLicenseOperationOutcomeDto> StartOneModeAsync(Window owner, ServerId serverId);

        Task<KeyLicenseOperationOutcomeDto> AddLicenseAsync(Window owner, ServerId serverId, string licenseKey,
            LicenseFormInfoDto formInfoDto, ProxyConfigurationDto proxyUri);

        Task<AddGraceLicenseResultDto> AddGraceLicenseAsync(Window owner, ServerId serverId, string licenseKey);

        Task<KeyLicenseOperationOutcomeDto> ConvertGraceToLicensedAsync(Window owner, ServerId serverId,
            string licenseKey, string accessCode);

        Task<DateTime> GetDemoEndDateUtcAsync(Window owner, ServerId serverId);

        Task<LicenseFormInfoDto> PersonalInfoFormAsync(Window owner, ServerId serverId);

        Task<LicenseSupportDto> GetLicenseSupportAsync(Window owner, ServerId serverId);

        Task<ProxyConfigurationDto> ServerProxyAsync(Window owner, ServerId serverId);
    }
}
