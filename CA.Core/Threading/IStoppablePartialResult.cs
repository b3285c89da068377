using Telvonex.Core.Threading;

namespace CA.Core.Threading
{
    /// <summary>A partial result whose receiver may stop the work that reports to it.</summary>
    public interface IStoppablePartialResult<in T> : IPartialResult<T>
    {
    }
}
