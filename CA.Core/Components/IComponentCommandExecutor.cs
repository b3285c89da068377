using System.Threading;
using System.Threading.Tasks;

namespace CA.Core.Components
{
    public interface IComponentCommandExecutor
    {
        /// <summary>
        /// Runs the command to its end; nothing for a null command. Throws ComponentCommandException when it can't
        /// start or exits with a code other than 0.
        /// </summary>
        Task ExecuteCommandAsync(ComponentCommand command, ComponentContext context, CancellationToken cancellationToken);
    }
}
