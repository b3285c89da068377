/*
 * Declares what a tools view binds to: commands for maintenance, a system report, network logging
 * and opening a Wireshark link, with flags that describe them.
 */
using System;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace ServiceControl.UI.Tools
{
    public interface IToolsControlViewModel : IViewModelBase
    {
        string NetworkLoggingButtonText { get; }
        
        Uri WireSharkUrl { get; }

        bool IsNetworkLoggingEnabled { get; }

        bool IsNetworkLoggingAvailable { get; }

        /// <summary>
        /// The only settable member here, so code outside the view model can allow or block
        /// database maintenance.
        /// </summary>
        bool IsDatabaseMaintenanceAllowed { get; set; }

        ICommand RunMaintenanceCommand { get; }

        ICommand RunSystemReportCommand { get; }

        ICommand RunNetworkLoggingCommand { get; }

        ICommand OpenWiresharkUrl { get; }
    }
}
