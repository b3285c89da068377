/*
 * Contract for obtaining the ACS server id as a string, honoring a cancellation token.
 */
namespace Lannetor.Component.Config.AcsSystemInfo.Services
{
    public interface IAcsSystemInfoService
    {
        Task<string> GetServerIdAsync(CancellationToken ct);
    }
}
