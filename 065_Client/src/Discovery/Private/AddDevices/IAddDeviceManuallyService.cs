namespace Client.Discovery.Private.AddDevices
{
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="AddDeviceManuallyService"/>.
    /// </summary>
    internal interface IAddDeviceManuallyService
    {
        Task ExecuteAddManuallyAsync(IViewModelBase viewModelBase, ServerId serverId);
    }
}
