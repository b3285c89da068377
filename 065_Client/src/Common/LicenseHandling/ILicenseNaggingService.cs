/*
 * Waits for nagging within a maximum time, or creates a disposable non-nagging scope.
 */
using System;
using System.Threading.Tasks;

namespace Client.Common.LicenseHandling
{
    public interface ILicenseNaggingService
    {
        Task WaitForNaggingAsync(TimeSpan maxWaitingTime);

        IDisposable CreateNonNaggingScope();
    }
}
