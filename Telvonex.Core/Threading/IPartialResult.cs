namespace Telvonex.Core.Threading
{
    /// <summary>Receives the parts of a result while the work that makes them is still running.</summary>
    public interface IPartialResult<in T>
    {
        void Report(T value);
    }
}
