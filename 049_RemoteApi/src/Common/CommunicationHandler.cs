/*
 * Two result-sink interfaces: one accepts posted results and lets callers await posting, the other
 * receives partial results.
 */
namespace WindowsClientApi.Common
{
    using System.Threading;
    using System.Threading.Tasks;

    public interface IRemoteResults<in T>
    {
        void Post(T result);

        Task WhenPostedAsync(CancellationToken ct = default);
    }

    public interface IRemotePartialResult<T>
    {
        void Report(T result);
    }
}
