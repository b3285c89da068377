/*
 * Opens an address with the operating system's shell and reports success as a bool, logging a
 * warning instead of throwing when the start fails.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

namespace Client.Configuration.ConnectedServices.HealthMonitoring.Private
{
	public class BrowserStarter : IBrowserStarter
	{
		public bool TryStarBrowser(Uri address)
		{
			Asserter.Requires(address != null, "Address cannot be null");

			try
			{
				// UseShellExecute makes the shell pick the program registered for the address,
				// rather than running the string as an executable.
				Process.Start(new ProcessStartInfo(address.ToString()) { UseShellExecute = true });
				return true;
			}
			catch (Exception ex) when (ex.IsNotFatal())
			{
				Log.Warn($"Could not open web page {address} : {ex}");
				return false;
			}
			catch (Win32Exception ex) 
			{
				Log.Warn($"Could not open web page {address} : {ex}");
				return false;
			}
		}
	}
}
