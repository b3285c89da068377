using System.Diagnostics.CodeAnalysis;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Configuration.Application.Settings.Servers;

namespace Client.Application.LogOn.Private.UI
{
    /// <summary>
    /// Log-on list item wrapping a saved or blank server entry.
    /// </summary>
    public class RemoteServerViewModel : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RemoteServerViewModel"/> class. 
        /// </summary>
        /// <param name="model"> A saved server, or a blank </param>
        public RemoteServerViewModel(ServerData model)
        {            
            ServerData = model;
            // The address is copied once here, so later changes to the model are not reflected.
            AddressAndPort = model.AddressAndPort;
        }

        

        /// <summary>
        /// Gets the server's address.
        /// </summary>
        public string AddressAndPort { get; private set; }

        /// <summary>
        /// Gets the server's data.
        /// </summary>
        public ServerData ServerData { get; private set; }
    }
}
