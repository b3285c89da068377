namespace CA.Core.Remoting
{
    using WindowsClientApi.Common;

    public static class RemotePartialResultExtensions
    {
        /// <summary>
        /// The partial result as the results sink a facade posts to: each posted value is reported to it.
        /// </summary>
        public static IRemoteResults<T> ToRemoteResultUI<T>(this IRemotePartialResult<T> partialResult)
        {
            return new RemoteResults<T>(partialResult.Report);
        }

        /// <summary>
        /// The partial result as a results sink for progress values: each posted value is reported to it.
        /// </summary>
        public static IRemoteResults<T> ToRemoteResult<T>(this IRemotePartialResult<T> partialResult)
        {
            return new RemoteResults<T>(partialResult.Report);
        }
    }
}
