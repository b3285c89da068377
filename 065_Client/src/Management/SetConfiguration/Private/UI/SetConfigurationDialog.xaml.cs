/*
 * Code-behind for the set-configuration dialog. Apart from construction, it only reports to
 * telemetry which example request the user picked from the drop-down.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using CA.Core.Telemetring;
using Client.Common.RenderWindow;
using Client.Management.SetConfiguration.Private;

namespace Client.Management.SetConfiguration.Private.UI
{
    public partial class SetConfigurationDialog
    {
        public SetConfigurationDialog()
        {
            InitializeComponent();
        }

        private void GroupBoxExample_OnDropDownClosed(object sender, EventArgs e)
        {
            // If the sender is not a ComboBox, or its shown item is not a DeviceRequest (for
            // instance when nothing is selected), the text "ERROR" is sent instead of a name.
            var selection =
                (((sender as ComboBox)?.SelectionBoxItem as DeviceRequest)?
                    .NiceName ?? "ERROR");

            var param = new Dictionary<string, string> { { "selection", selection } };
            Telemetry.EventDynamicKey(TelemetryCategory.DeviceSetConfiguration, "SetConfigurationSelectExample", param);
        }
    }
}
