namespace CA.Core.Lifecycle
{
    using System.Threading.Tasks;

    /// <summary>
    /// A service whose stop is awaited when the program ends.
    /// </summary>
    public interface IAsyncStoppableService
    {
        Task StopAsync();
    }
}
