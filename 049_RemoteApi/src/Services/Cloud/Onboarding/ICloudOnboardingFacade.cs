using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common.ServerManagement;
using WindowsClientApi.Services.Cloud.Onboarding.Dtos;

namespace WindowsClientApi.Services.Cloud.Onboarding
{
    /// <summary>
    /// Connects a server to the cloud services: the secure remote access and uplink switches and the addresses of
    /// their pages.
    /// </summary>
    [ServiceContract]
    public interface ICloudOnboardingFacade
    {
        Task<OnboardingToggleStatusDto> ToggleStatusAsync(ServerIdDto serverId, CancellationToken ct);

        Task ToggleRemoteAccessV2Async(OnboardingToggleRequestDto request, CancellationToken ct);

        Task ToggleUplinkAsync(OnboardingToggleRequestDto request, CancellationToken ct);

        Task<(bool Success, string Url)> TryGetUplinkUrlAsync(ServerIdDto serverId, CancellationToken ct);

        Task<string> GetAcsProLauncherUrlAsync(ServerIdDto serverId, CancellationToken ct);
    }
}
