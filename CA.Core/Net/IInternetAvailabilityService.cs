namespace CA.Core.Net
{
    /// <summary>
    /// Whether this machine has a network connection; followed between Start and Stop.
    /// </summary>
    public interface IInternetAvailabilityService
    {
        bool IsConnectedToInternet { get; }

        void Start();

        void Stop();
    }
}
