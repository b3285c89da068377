namespace CA.Core.Net.Private
{
    using System.Net.NetworkInformation;
    using Telvonex.Core.DependencyInjection;

    [SingleInstance]
    internal class InternetAvailabilityService : IInternetAvailabilityService
    {
        public InternetAvailabilityService()
        {
            IsConnectedToInternet = NetworkInterface.GetIsNetworkAvailable();
        }

        public bool IsConnectedToInternet { get; private set; }

        public void Start()
        {
            IsConnectedToInternet = NetworkInterface.GetIsNetworkAvailable();
            NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
        }

        public void Stop()
        {
            NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
        }

        private void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            IsConnectedToInternet = e.IsAvailable;
        }
    }
}
