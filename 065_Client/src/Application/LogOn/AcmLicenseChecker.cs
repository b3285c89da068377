/*
 * Reports every logon result as licensed without inspecting it, returning an already completed
 * task that holds true.
 */
namespace Client.Application.LogOn
{
    using System.Threading.Tasks;

    using Client.Application.LogOn.Private;

    [Telvonex.Core.DependencyInjection.AcmOnly]
    public class AcmLicenseChecker : ILicenseChecker
    {
        public Task<bool> CheckHasLicenseAsync(LogOnResult logOnResult)
        {
            return Task.FromResult(true);
        }
    }
}
