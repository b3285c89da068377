using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

namespace Client.Common.UI.Controls.Web.Private
{
    [SingleInstance]
    internal sealed class WebPopupWindowService : IWebPopupWindowService
    {
        private readonly HashSet<Window> windows = new HashSet<Window>();

        public void Track(Window window)
        {
            // Subscribing only on first add keeps one Closed handler per window even if Track is
            // called again for it.
            if (windows.Add(window))
            {
                window.Closed += OnWindowClosed;
            }
        }

        public void CloseAll()
        {
            // Returns early so nothing is logged when no page opened a window.
            if (windows.Count == 0)
            {
                return;
            }

            Log.Info($"Closing {windows.Count} window(s) opened by web pages.");

            // Do not close a Window while iterating the live collection: the Closed handler removes
            // each window from it. Close from a snapshot instead.
            foreach (var window in windows.ToList())
            {
                try
                {
                    window.Close();
                }
                catch (InvalidOperationException ex)
                {
                    // A window can already be mid-close (Closing/Closed); nothing useful to do.
                    Log.Debug($"A window opened by a web page could not be closed: {ex.Message}");
                }
            }
        }

        private void OnWindowClosed(object sender, EventArgs e)
        {
            var window = (Window) sender;
            // Unsubscribing drops the service's reference from the window's event so a closed
            // window can be collected.
            window.Closed -= OnWindowClosed;
            windows.Remove(window);
        }
    }
}
