using Client.Configuration.Application.Settings.Servers;

namespace Client.Configuration.Application.ServerLists.UI.Private
{
    /// <summary>
    /// A server of a list in the server lists dialog; a server without a name shows its address.
    /// </summary>
    internal class ServerViewModel : IServerViewModel
    {
        public ServerViewModel(ServerData model)
        {
            Model = model;
        }

        public string ServerName => string.IsNullOrEmpty(Model.Name) ? Model.AddressAndPort : Model.Name;

        public ServerData Model { get; set; }
    }
}
