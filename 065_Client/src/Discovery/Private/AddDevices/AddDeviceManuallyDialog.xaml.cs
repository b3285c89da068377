/*
 * Code-behind for the manual add-device dialog. After a paste into the address box, it cuts a
 * pasted URI down to its host, or to host:port when the port is not the scheme's default.
 */
using System;
using Client.Common.RenderWindow;
using System.Windows;
using System.Windows.Controls;
using CA.Core.Net;
using System.Windows.Input;
using Telvonex.Core.Logging;

namespace Client.Discovery.Private.AddDevices
{
    public partial class AddDeviceManuallyDialog : ChromeWindow
    {
        public AddDeviceManuallyDialog()
        {
            InitializeComponent();
            // Passing true for handledEventsToo lets this handler also run for paste commands the
            // text box has already marked handled.
            deviceAddressTextBox.AddHandler(CommandManager.ExecutedEvent, new RoutedEventHandler(CommandExecuted), true);
        }

        private void CommandExecuted(object sender, RoutedEventArgs e)
        {
            var args = e as ExecutedRoutedEventArgs;

            if (args == null || args.Command != ApplicationCommands.Paste)
            {
                return;
            }

            try
            {
                if (!UriHelper.IsUri(deviceAddressTextBox.Text))
                {
                    var uri = new Uri(deviceAddressTextBox.Text);
                    deviceAddressTextBox.Text = uri.IsDefaultPort ? uri.Host : uri.Host + @":" + uri.Port;
                }
            }
            catch (UriFormatException)
            {
                // Text that System.Uri cannot parse is left exactly as pasted and is only traced.
                Log.Trace("Pasted text not an URI: {0}", deviceAddressTextBox.Text);
            }
        }
    }
}
