/*
 * Extends IMenuViewModelBase, which already carries the selected workspace, with read-only
 * ICommand properties for device, connection, configuration sheet, report, support, About and exit
 * menu entries.
 */
namespace Client.Application.ApplicationWindow
{
    using System.Collections.Generic;
    using Telvonex.UI.Mvvm;
    using Client.Application.ApplicationWindow.Private.Menus;
    using Client.Common.UI;
    using Common;
    using System.Windows.Input;

    public interface IAcmApplicationMenuViewModel : IMenuViewModelBase
    {
        ICommand DeviceReportCommand { get; }

        ICommand NewConnectionCommand { get; }

        ICommand ServerListsCommand { get; }

        ICommand DisconnectAllCommand { get; }

        ICommand ExitCommand { get; }

        ICommand OnlineSupportCommand { get; }

        ICommand ClientConfigurationSheetCommand { get; }

        ICommand ServerConfigurationSheetCommand { get; }

        ICommand SystemReportCommand { get; }

        ICommand AboutCommand { get; }

        ICommand AddDevicesFromDiscoveryCommand { get; }

        ICommand AddDevicesFromIPRangeCommand { get; }

        ICommand AddDeviceCommand { get; }

        /// <summary>
        /// Entries for switching workspace; each item has a Name and a settable IsActive flag, and
        /// raises property changes so bound menu items update.
        /// </summary>
        IEnumerable<IWorkspaceMenuItemViewModel> WorkspaceMenuItems { get; }
    }
}
