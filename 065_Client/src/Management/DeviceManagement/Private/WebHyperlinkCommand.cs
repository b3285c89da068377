/*
 * ICommand that opens the string parameter through Process.Start, logging a Win32Exception instead
 * of throwing it.
 */
namespace Client.Management.DeviceManagement.Private
{
	using System;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Windows.Input;
	using Telvonex.Core.Logging;
	using Client.Common;

	public class WebHyperlinkCommand : ICommand
	{
		/// <summary>
		/// Empty accessors mean the event is never raised, because CanExecute depends only on the
		/// parameter.
		/// </summary>
		public event EventHandler CanExecuteChanged { add { } remove { } }

		public void Execute(object parameter)
		{
			PageTelemetry.CommandExecuted(this);
			var url = (string)parameter;
			if(string.IsNullOrEmpty(url))
			{
				return;
			}

			Log.Info("ControlEvent - Opening webpage {0}", url);
			try
			{
				Process.Start(url);
			}
			catch(Win32Exception e)
			{
				// https://learn.microsoft.com/en-us/windows/win32/debug/system-error-codes--0-499-

				Log.Error("Error launching the webpage {0}", e);
			}
		}

		public bool CanExecute(object parameter)
		{
			// A non-string parameter throws InvalidCastException here; null gives false.
			var url = (string)parameter;
			return !string.IsNullOrEmpty(url);
		}
	}
}
