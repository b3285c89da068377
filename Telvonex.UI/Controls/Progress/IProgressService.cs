using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// Runs work while its progress is shown over the owner. A failure is shown with the model's
    /// (else the global) error message and the result is default, unless the model rethrows.
    /// A delay keeps quick work from flashing the progress up.
    /// </summary>
    public interface IProgressService
    {
        Task ShowProgressAsync(Func<IProgressViewModel, CancellationToken, Task> work);

        Task ShowProgressAsync(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> work);

        Task<T> ShowProgressAsync<T>(Func<IProgressViewModel, CancellationToken, Task<T>> work);

        Task<T> ShowProgressAsync<T>(TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<T>> work);

        Task ShowProgressAsync(object owner, Func<IProgressViewModel, CancellationToken, Task> work);

        Task ShowProgressAsync(object owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> work);

        Task<T> ShowProgressAsync<T>(object owner, Func<IProgressViewModel, CancellationToken, Task<T>> work);

        Task<T> ShowProgressAsync<T>(object owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<T>> work);
    }
}
