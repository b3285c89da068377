/*
 * Wraps a ServerData for binding and shows its AddressAndPort as HostName. The model is set once
 * in the constructor, and no change notification is raised for either property.
 */
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.NewConnection
{
    public class ServerDataViewModel : ViewModelBase
    {
        public ServerDataViewModel(ServerData model)
        {
            ServerData = model;
        }

        public string HostName
        {
            get { return ServerData.AddressAndPort; }
        }

        public ServerData ServerData { get; private set; }
    }
}
