/*
 * Asynchronously decides from a log-on result whether a licence is present.
 */
namespace Client.Application.LogOn.Private
{
    using System.Threading.Tasks;

    public interface ILicenseChecker
    {
        Task<bool> CheckHasLicenseAsync(LogOnResult logOnResult);
    }
}
