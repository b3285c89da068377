namespace Telvonex.Core
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Receives values (e.g. progress) posted while work runs; the handler runs on the poster's synchronization
    /// context, and WhenPostedAsync waits until every posted value has been handled.
    /// </summary>
    public interface IResults<in T>
    {
        void Post(T value);

        Task WhenPostedAsync(CancellationToken ct);
    }
}
