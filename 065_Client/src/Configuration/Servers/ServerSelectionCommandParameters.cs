namespace Client.Configuration.Servers
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core.Contracts;

    /// <summary>
    /// Defines the server selection command parameters
    /// </summary>
    public class ServerSelectionCommandParameters
    {
        /// <summary>
        /// Both arguments are required. The selection is passed as a function so that commands read
        /// it when they run, not when this object is built.
        /// </summary>
        public ServerSelectionCommandParameters(IServersControlViewModel owner, Func<IEnumerable<ServerViewModel>> selectedServers)
        {
            Parameter.RequiresNotNull(owner, "owner");
            Parameter.RequiresNotNull(selectedServers, "selectedServers");

            Owner = owner;
            // The function is stored rather than its result, so each call yields the selection at
            // that moment.
            SelectedServers = selectedServers;
        }

        /// <summary>
        /// Gets the owner of the parameters.
        /// </summary>
        public IServersControlViewModel Owner
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets a function returning the currently selected servers.
        /// </summary>
        public Func<IEnumerable<ServerViewModel>> SelectedServers
        {
            get;
            private set;
        }
    }
}
