using System;

namespace Telvonex.Core.Threading
{
    /// <summary>Hands each report to the handler; a null handler drops the reports.</summary>
    public class Progress<T> : IPartialResult<T>, IProgress<T>
    {
        private readonly Action<T> handler;

        public Progress(Action<T> handler)
        {
            this.handler = handler;
        }

        public void Report(T value)
        {
            handler?.Invoke(value);
        }
    }
}
