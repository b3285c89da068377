namespace System.Threading.Tasks
{
    /// <summary>
    /// The task of <see cref="CatchTaskExtensions.Catch"/>, waiting for its exception handler.
    /// </summary>
    public sealed class TaskCatcher
    {
        private readonly Task task;

        internal TaskCatcher(Task task)
        {
            this.task = task;
        }

        public Task Exception(Action<Exception> handler)
        {
            return this.Exception<Exception>(handler);
        }

        public async Task Exception<TException>(Action<TException> handler) where TException : Exception
        {
            try
            {
                await this.task;
            }
            catch (TException e)
            {
                handler(e);
            }
        }
    }
}
