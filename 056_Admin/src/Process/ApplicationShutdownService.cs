using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Windows;
using Telvonex.Core.Logging;

namespace Admin.Process
{
	public class ApplicationShutdownService : IApplicationShutdownService
	{
		private readonly string eventName;

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationShutdownService"/> class.
		/// </summary>
		/// <param name="eventName">Event that is waited on. When the event is signaled, the application will shut down.</param>
		public ApplicationShutdownService(string eventName)
		{
			this.eventName = eventName;
		}

		/// <summary>
		/// Starts listening for shutdown requests.
		/// </summary>
		public void Start()
		{
			bool _;

			// The handle is never disposed; the registered wait holds it for the process lifetime.
			// Executing only once suits a manual-reset event, which would otherwise fire the
			// callback repeatedly once set.
			ThreadPool.RegisterWaitForSingleObject(
				new EventWaitHandle(false, EventResetMode.ManualReset, eventName, out _, CreateEventSecurityObject()),
				OnShutdownRequested,
				null,
				Timeout.Infinite,
				true
			);
		}

		/// <summary>
		/// Creates the access rules allowing Authenticated Users to do anything.
		/// </summary>
		/// <returns>Access rules for Authenticated Users.</returns>
		private static EventWaitHandleSecurity CreateEventSecurityObject()
		{
			// The SID is translated to an account name, so this rule works on any system language.
			// Without it, processes running as other users could not open the event to signal it.
			var allowEveryone = new EventWaitHandleAccessRule(
				new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null)
					.Translate(typeof(NTAccount))
					.ToString(),
				EventWaitHandleRights.FullControl,
				AccessControlType.Allow);

			var securityObject = new EventWaitHandleSecurity();
			securityObject.AddAccessRule(allowEveryone);

			return securityObject;
		}

		/// <summary>
		/// Will be called when shutdown event is signaled.
		/// </summary>
		/// <param name="state">Ignored.</param>
		/// <param name="timedout">Ignored.</param>
		private static void OnShutdownRequested(object state, bool timedout)
		{
			// The callback runs on a thread-pool thread, so shutdown has to be marshalled to the
			// UI dispatcher.
			if (Application.Current.Dispatcher.CheckAccess())
			{
				Log.Info("Application shutdown requested via WaitEventHandle");
				Application.Current.Shutdown();
			}
			else
			{
				Application.Current.Dispatcher.BeginInvoke(
					new System.Action(() =>
					{
						Log.Info("Application shutdown requested via WaitEventHandle");
						Application.Current.Shutdown();
					})
				);
			}
		}
	}
}
