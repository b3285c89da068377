namespace CA.Core.Remoting
{
    using System;
    using WindowsClientApi.Common;

    /// <summary>
    /// A partial result that hands each reported value to a callback.
    /// </summary>
    public class RemotePartialResult<T> : IRemotePartialResult<T>, Telvonex.Core.Threading.IPartialResult<T>
    {
        private readonly Action<T> onResult;

        public RemotePartialResult(Action<T> onResult)
        {
            this.onResult = onResult ?? throw new ArgumentNullException(nameof(onResult));
        }

        public void Report(T result)
        {
            onResult(result);
        }
    }
}
