/*
 * Opens a web link passed as the command parameter, after logging it. CanExecute and Execute both
 * treat a null or empty string as nothing to open. Launch failures of type Win32Exception are
 * logged and swallowed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Application.Workspace;
using Client.Common;
using Client.Properties;

namespace Client.Management.WorkspaceCameraManagement.Private
{
    public class WebHyperlinkCommand : ICommand
    {
        /// <summary>
        /// Handlers are dropped and the event is never raised, so nothing is told when CanExecute
        /// would change.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }
        
        public void Execute(object parameter)
        {
            PageTelemetry.CommandExecuted(this);

            // A non-null parameter that isn't a string makes this cast throw.
            string webHyperlink = (string)parameter;
            if (string.IsNullOrEmpty(webHyperlink))
            {
                return;
            }

            Log.Info("ControlEvent - Opening webpage {0}", webHyperlink);

            try
            {
                // On .NET Framework, Process.Start with a string uses the shell, so a URL opens in
                // its registered handler.
                Process.Start(webHyperlink);
            }
            catch (Win32Exception e)
            {
                Log.Error("Error launching the webpage {0}", e);
            }
        }

        public bool CanExecute(object parameter)
        {
            string webHyperlink = (string)parameter;

            return !string.IsNullOrEmpty(webHyperlink);
        }
    }
}
