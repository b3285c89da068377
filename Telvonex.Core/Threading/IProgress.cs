namespace Telvonex.Core.Threading
{
    /// <summary>Receives progress reports of a running job.</summary>
    public interface IProgress<in T>
    {
        void Report(T value);
    }
}
