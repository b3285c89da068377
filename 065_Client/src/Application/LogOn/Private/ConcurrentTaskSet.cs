/*
 * A thread-safe set of tasks built on a ConcurrentDictionary whose keys are the tasks and whose
 * values are unused nulls.
 */
namespace Client.Application.LogOn.Private
{
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    internal class ConcurrentTaskSet : IEnumerable<Task>
    {
        private readonly ConcurrentDictionary<Task, object> tasks = new ConcurrentDictionary<Task, object>();

        public void TryAdd(Task task)
        {
            // Adding a task that is already in the set does nothing, and TryRemove likewise
            // ignores tasks that are absent.
            this.tasks.TryAdd(task, null);
        }

        public void TryRemove(Task task)
        {
            this.tasks.TryRemove(task, out _);
        }

        public IEnumerator<Task> GetEnumerator()
        {
            return this.tasks.Keys.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
