/*
 * Base for WPF commands that act on the devices selected in the device list. It holds the view
 * service, the owner view model and a delegate that reads the current selection. Derived classes
 * supply CanExecute and Execute. It also offers a maintenance warning dialog whose
 * do-not-show-again choice is stored through settings, and a helper that turns device DTOs into
 * server and device id pairs.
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

namespace Client.Management.WorkspaceCameraManagement.ManagementView.DeviceList.Commands
{
    internal abstract class DeviceSelectionCommandBase : ICommand
    {
        private readonly IGeneralUserSettings generalUserSettings;
        /// <summary>
        /// A delegate rather than a list, so every read of SelectedDevices sees the selection as it
        /// is at that moment, not as it was at construction.
        /// </summary>
        private readonly Func<IEnumerable<DeviceViewModel>> selectedDevices;

        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);

        protected DeviceSelectionCommandBase(
            IViewService viewService,
            IGeneralUserSettings generalUserSettings,
            DeviceSelectionCommandParameters deviceSelectionParameters)
        {
            Parameter.RequiresNotNull(viewService, "viewService");
            Parameter.RequiresNotNull(deviceSelectionParameters, "deviceSelectionParameters");

            // Not null-checked; only the single-argument ShowMaintenanceWarning overload uses it,
            // so a null value fails there.
            this.generalUserSettings = generalUserSettings;

            ViewService = viewService;
            Owner = deviceSelectionParameters.Owner;
            selectedDevices = deviceSelectionParameters.SelectedDevices;
        }

        /// <summary>
        /// Handlers are forwarded to CommandManager.RequerySuggested, so CanExecute is re-queried
        /// whenever WPF suggests a requery; nothing in this class raises the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        protected IViewService ViewService { get; }

        protected ViewModelBase Owner { get; }

        protected IEnumerable<DeviceViewModel> SelectedDevices
        {
            get
            {
                // Invokes the delegate on each access, so repeated reads within one Execute can
                // differ if the selection changes in between.
                return selectedDevices();
            }
        }

        /// <summary>
        /// Uses the general maintenance flag from the user's do-not-show-again settings and adds no
        /// extra message.
        /// </summary>
        protected bool ShowMaintenanceWarning(bool isSingleDeviceOperation)
        {
            var doNotShowAgainList = generalUserSettings.DoNotShowAgainElements;
            return ShowMaintenanceWarning(
                isSingleDeviceOperation,
                null,
                () => doNotShowAgainList.IsDeviceMaintenanceWarningSuppressed,
                isSuppressed => { doNotShowAgainList.IsDeviceMaintenanceWarningSuppressed = isSuppressed; });
        }

        /// <summary>
        /// Returns true without a dialog when the getter reports the warning as suppressed.
        /// Otherwise it returns true only if the user clicks Yes.
        /// </summary>
        protected bool ShowMaintenanceWarning(
            bool isSingleDeviceOperation,
            string extendedMessage,
            Func<bool> getIsWarningSuppressed,
            Action<bool> setIsWarningSuppressed)
        {
            var result = true;

            if (!getIsWarningSuppressed())
            {
                var dialog = CreateWarningDialog(isSingleDeviceOperation, extendedMessage);
                ViewService.ShowNonMvvmDialog(Owner, dialog);

                // Closing the dialog or clicking No both give false.
                result = dialog.ButtonClicked == MessageBoxResult.Yes;

                // The checkbox state is saved only on Yes, so ticking do-not-show-again and then
                // declining leaves the warning active.
                if (result)
                {
                    setIsWarningSuppressed(dialog.DoNotShowThisDialogAgain);
                }
            }

            return result;
        }

        protected static IEnumerable<IdDto> ToIdDtos(IEnumerable<ManageableDeviceDto> devices)
        {
            // Id is a nullable value, so a DTO without an Id makes .Value throw.
            return devices.Select(device => new IdDto(device.ServerId, device.Id.Value)).Evaluate();
        }

        private static DoNotShowThisAgainDialog CreateWarningDialog(bool isSingleDeviceOperation, string extendedMessage)
        {
            // Regex.Unescape turns escape sequences stored in the text, such as \n, into real
            // characters.
            var
                warningMessage =
                    string.IsNullOrEmpty(extendedMessage) ? string.Empty : Regex.Unescape(extendedMessage);

            // The standard warning is appended straight after the extended message, with no
            // separator added between them.
            warningMessage += isSingleDeviceOperation
                ? Regex.Unescape(Resources.CameraManagement_Maintenance_Warning_Single)
                : Regex.Unescape(Resources.CameraManagement_Maintenance_Warning);
            // Yes is the default button, matching the true result of ShowMaintenanceWarning.
            return new DoNotShowThisAgainDialog
            {
                Caption = Resources.CameraManagement_Maintenance_Title,
                MessageBoxText = warningMessage,
                Button = MessageBoxButton.YesNo,
                IconImage = MessageBoxImage.Exclamation,
                DefaultResult = MessageBoxResult.Yes
            };
        }
    }
}
