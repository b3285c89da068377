namespace CA.Core.Lifecycle
{
    /// <summary>
    /// A service that is stopped synchronously when the program ends.
    /// </summary>
    public interface IStoppableService
    {
        void Stop();
    }
}
