namespace Client.Discovery.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="CredentialsService"/>.
    /// </summary>
    internal interface ICredentialsService
    {
        Task VerifyCredentialsAsync( DiscoveredDevice discoveredDevice, string userName, string password, bool validateAllCameras, CancellationToken ct);

        void EditCredentials( IViewModelBase viewModelBase, IDiscoveredDeviceViewModel selectedDevice);
    }
}
