/*
 * Builds dialog titles that name the server only when more than one server is known; the
 * parameterless constructor takes the server information service from the service locator, while
 * the other accepts one directly.
 */
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using CA.Core.Text.FormattingTools;
using Client.Properties;

namespace Client.Configuration.Devices.AddEditDevices.Commands
{
    /// <summary>
    /// Creates the proper title depending on if there is one or more servers.
    /// </summary>
    internal class DialogTitleCreator
    {
        private readonly IServerInformationService serverInformationService;

        internal DialogTitleCreator()
            : this(ServiceLocator.Get<IServerInformationService>())
        {
        }

        internal DialogTitleCreator(IServerInformationService serverInformationService)
        {
            this.serverInformationService = serverInformationService;
        }

        internal string CreateTitle(string title, string serverName)
        {
            Parameter.Requires(!string.IsNullOrEmpty(title));
            Parameter.Requires(!string.IsNullOrEmpty(serverName));

            // Both arguments must be non-empty even when the server name goes unused; with one
            // server the title comes back unchanged, otherwise both fill the ServerDialogTitle
            // resource template under the current culture.
            if (!this.serverInformationService.HasMoreThanOneServer)
            {
                return title;
            }

            return StringFormat.CurrentCulture(Resources.ServerDialogTitle, title, serverName);
        }
    }
}
