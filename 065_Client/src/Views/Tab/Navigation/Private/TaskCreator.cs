/*
 * Runs the given action on the thread pool through Task.Run and returns its task.
 */
using System;
using System.Threading.Tasks;

namespace Client.Views.Tab.Navigation.Private
{
    internal sealed class TaskCreator : ITaskCreator
    {
        public Task RunAsync(Action action)
        {
            return Task.Run(action);
        }
    }
}
