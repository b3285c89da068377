using Telvonex.Core.Logging;
using CA.Core.OS;

namespace SetupSystemRequirements
{
	/// <summary>
	/// Class that is responsible for the domain started class.
	/// </summary>
	static class Domain
	{
		/// <summary>
		/// Get value that tells if user computer is connected to a domain.
		/// </summary>
		/// <returns>
		/// 0 if user computer is not connected to a domain,
		/// 1 if user computer is connected to a domain.
		/// </returns>
		internal static int IsUserConnected()
		{
			Log.Info("IsUserConnected");

			bool connected = SystemInformation.IsPartOfDomain;
			
			Log.Info("IsUserConnected - connected: {0}", connected);

			// The result is the process exit code, so an installer reads 1 as joined to a domain
			// and 0 as not joined.
			return connected ? 1 : 0;
		}
	}
}
