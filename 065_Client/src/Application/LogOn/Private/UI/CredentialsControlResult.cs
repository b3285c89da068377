/*
 * Carries the credentials view's outcome: either a change-server request or the chosen servers to
 * log on with. The authentication mode takes the enum default when not passed.
 */
using Telvonex.ClientCommunication.Servers;

namespace Client.Application.LogOn.Private.UI
{
	public class CredentialsControlResult
	{
		public CredentialsControlResult(
			bool shouldChangeServer,
			ChosenServers chosenServers,
			ServerAuthenticationMode authenticationMode = default)
		{
			this.ShouldChangeServer = shouldChangeServer;
			this.ChosenServers = chosenServers;
			AuthenticationMode = authenticationMode;
		}

		public bool ShouldChangeServer { get; private set; }

		public ChosenServers ChosenServers { get; set; }

		public ServerAuthenticationMode AuthenticationMode { get; }
	}
}
