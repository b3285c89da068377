/*
 * Shared base for device-list commands. It holds the view service, the owning view model and a
 * delegate that yields the current device selection. It ties CanExecuteChanged to WPF's
 * RequerySuggested, so enabled state is re-queried by the command manager rather than raised by
 * each command. Helpers show a maintenance warning with an optional "do not show again" setting
 * and turn device DTOs into id DTOs. DeviceSelectionCommandParameters carries the owner and the
 * selection delegate into every command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Application.Settings;
using Client.Common.UI.Dialogs;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Management.DeviceManagement.List.DeviceList.Commands
{
    /// <inheritdoc />
    internal abstract class DeviceSelectionCommandBase : ICommand
    {
        private readonly IGeneralUserSettings generalUserSettings;
        private readonly Func<IEnumerable<DeviceViewModel>> selectedDevices;

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged
        {
            // Commands never raise this event themselves; WPF's CommandManager raises
            // RequerySuggested when it decides to re-evaluate CanExecute.
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        protected IViewService ViewService { get; }

        protected ViewModelBase Owner { get; }

        /// <summary>
        /// The delegate is called on each access, so every read, including repeated Any, Count and
        /// First calls in one method, sees the current selection.
        /// </summary>
        protected IEnumerable<DeviceViewModel> SelectedDevices => selectedDevices();

        /// <inheritdoc />
        public abstract bool CanExecute(object parameter);

        /// <inheritdoc />
        public abstract void Execute(object parameter);

        protected DeviceSelectionCommandBase(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters)
        {
            // Stored before the null checks and is never checked, so a null value fails only when
            // ShowMaintenanceWarning runs.
            this.generalUserSettings = generalUserSettings;
            Parameter.RequiresNotNull(viewService, nameof(viewService));
            Parameter.RequiresNotNull(deviceSelectionParameters, nameof(deviceSelectionParameters));

            ViewService = viewService;
            Owner = deviceSelectionParameters.Owner;
            selectedDevices = deviceSelectionParameters.SelectedDevices;
        }

        protected bool ShowMaintenanceWarning(bool isSingleDeviceOperation)
        {
            var doNotShowAgainList = generalUserSettings.DoNotShowAgainElements;

            // Regex.Unescape turns escape sequences written in the resource text, such as \n, into
            // real characters before display.
            var maintenanceWarningMessage = isSingleDeviceOperation
                                                ? Regex.Unescape(Resources.CameraManagement_Maintenance_Warning_Single)
                                                : Regex.Unescape(Resources.CameraManagement_Maintenance_Warning);

            // The suppression flag is read and written through the shared DoNotShowAgainElements
            // settings object.
            return ShowDoNotShowThisAgainDialog(
                Resources.CameraManagement_Maintenance_Title,
                maintenanceWarningMessage,
                () => doNotShowAgainList.IsDeviceMaintenanceWarningSuppressed,
                isSuppressed => doNotShowAgainList.IsDeviceMaintenanceWarningSuppressed = isSuppressed);
        }

        protected bool ShowDoNotShowThisAgainDialog(string title, string message, Func<bool> getIsWarningSuppressed, Action<bool> setIsWarningSuppressed)
        {
            var result = true;
            // When the warning is suppressed, no dialog is shown and the method returns true, so
            // the operation proceeds.
            if (!getIsWarningSuppressed())
            {
                var dialog = new DoNotShowThisAgainDialog
                {
                    Caption = title,
                    MessageBoxText = message,
                    Button = MessageBoxButton.YesNo,
                    IconImage = MessageBoxImage.Warning,
                    DefaultResult = MessageBoxResult.No
                };

                ViewService.ShowNonMvvmDialog(Owner, dialog);

                // Only Yes counts as consent; No, the default, or closing the dialog gives false.
                result = dialog.ButtonClicked == MessageBoxResult.Yes;

                if (result)
                {
                    // The "do not show again" choice is saved only on Yes, so ticking it and
                    // answering No leaves the warning active.
                    setIsWarningSuppressed(dialog.DoNotShowThisDialogAgain);
                }
            }

            return result;
        }

        protected static IReadOnlyList<IdDto> ToIdDtos(IEnumerable<ManageableDeviceDto> devices)
        {
            // Each device must have an Id value, and its server id is taken per device, so
            // mixed-server input gives mixed id DTOs.
            return devices.Select(device => new IdDto(device.ServerId, device.Id!.Value))
                          .Evaluate();
        }
    }

    public class DeviceSelectionCommandParameters
    {
        public DeviceSelectionCommandParameters(ViewModelBase owner, Func<IEnumerable<DeviceViewModel>> selectedDevices)
        {
            // Both arguments are required; the selection delegate is stored as given and is called
            // only when a command reads SelectedDevices.
            Parameter.RequiresNotNull(owner, nameof(owner));
            Parameter.RequiresNotNull(selectedDevices, nameof(selectedDevices));

            this.Owner = owner;
            this.SelectedDevices = selectedDevices;
        }

        public ViewModelBase Owner { get; }

        public Func<IEnumerable<DeviceViewModel>> SelectedDevices { get; }
    }
}
