using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.UI.Modules.Progress
{
    /// <summary>
    /// Shows a modal progress dialog over the owner (a window or a view model shown in one) until a running task
    /// ends. With a cancellation source the dialog can cancel the task.
    /// </summary>
    public interface ITaskProgressService
    {
        void ShowProgress(object owner, Task task, TaskProgressOptions options, UncertainProgressFaker progressFaker, CancellationTokenSource cancellationTokenSource = null);
    }
}
