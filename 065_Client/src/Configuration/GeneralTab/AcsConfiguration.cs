/*
 * Static helpers for configuration pages, sharing no state. Each helper either takes its services
 * as parameters or resolves them from the service locator. AddCamerasIfMissing keeps prompting
 * until the server's camera cache is non-empty, sending the user to device discovery through
 * GoToCameraDiscovery each time OK is chosen. ShowPasswordWarningDialog lists the cameras that
 * report a default password. The remaining helpers check for SMTP accounts and build a
 * server-selection view model through a provider delegate.
 */
using System;
using Client.Configuration.Tab;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;
using CefSharp;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using Client.Common.UI.Controls.ServerSelection;
using Client.Common.UI.Dialogs;
using Client.Configuration.Application.Smtp;
using Client.Configuration.Devices.AddEditDevices;
using Client.Configuration.Workspace;
using Client.Properties;
using WindowsClientApi.Common;
using WindowsClientApi.Common.Mail;
using WindowsClientApi.Common.UserHandling;


using WindowsClientApi.Video.Cameras;

namespace Client.Configuration.GeneralTab
{
    static class AcsConfiguration


    {
        internal static void GoToCameraDiscovery()
        {
            IConfigurationPageService configurationPageService = ServiceLocator.Get<IConfigurationPageService>();

            configurationPageService.GoToConfigurationPage(ConfigureItemId.DeviceDiscovery);
        }


        internal static void ShowPasswordWarningDialog(Window owner, IEnumerable<CameraResultDto> cameraResults, IViewService viewService)
        {
            Parameter.RequiresNotNull(owner);
            // This is a lazy query. Any() and the ObservableCollection constructor each enumerate
            // cameraResults again.
            IEnumerable<InsecureDeviceViewModel> insecureDevices =
                cameraResults.Where(cameraResult => cameraResult.HasDefaultPassword).Select(cameraResult =>
                    new InsecureDeviceViewModel((ServerId)cameraResult.CameraConfigDto.ServerId, cameraResult.DeviceId,
                        cameraResult.CameraConfigDto.Name, cameraResult.CameraConfigDto.Address));

            string text = Regex.Unescape(Resources.PasswordWarning_Camera_MessageText);
            // When no camera has a default password, the method returns without showing anything.
            if (!insecureDevices.Any())
            {
                return;
            }

            if (viewService.ShowMessageBox(owner, text, Resources.PasswordWarning_Camera_MessageTitle,
                    MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
            {
                // The dialog listing the insecure cameras opens only after the user answers Yes.
                var viewModel = new PasswordWarningDialog(PasswordWarningDialogMode.Camera)
                {
                    Owner = owner,
                    InsecureCameras = new ObservableCollection<InsecureDeviceViewModel>(insecureDevices)
                };
                viewModel.ShowDialog();
            }
        }

        internal static bool AddCamerasIfMissing(Window owner, ServerId serverId,  IViewService viewService)
        {
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            var cacheService = ServiceLocator.Get<ICacheService>();
            ICameraCache cache = cacheService.GetCache<ICameraCache>(serverId);

            // The cache count is read again on every pass. If OK is chosen but no camera gets
            // added, the prompt appears again. The only ways out are a non-empty cache (true) or
            // any answer other than OK (false).
            while (cache.List.Count == 0)
            {
                MessageBoxResult result = viewService.ShowMessageBox(owner, Resources.NoCameras_Message, Resources.NoCameras_Title, MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);

                if (result == MessageBoxResult.OK)
                {
                    GoToCameraDiscovery();
                }
                else
                {
                    return false;
                }
            }
            return true;
        }

        private static async Task<bool?> IsSystemAlarmPreconditionFulfilledAsync(Window owner, ServerId serverId, ISmtpServers smtpServers)
        {
            MailAccountListDto smtpAccounts = await smtpServers.GetAsync(owner, serverId);
            // Returns a tri-state result: null when no account list was obtained, true for one or
            // more SMTP servers, and false for zero.
            if (smtpAccounts == null)
            {
                return null;
            }
            return smtpAccounts.Servers.Count > 0;
        }

        private static IServerSelectionControlViewModel CreateServerSelectionViewModel(
            ServerId selectedServerId,
            bool isDisplayingText,
            Func<WindowsClientApi.Common.UserHandling.PrincipalIdentity.TotalUserPermissionsDto, bool> hasPermission,
            bool hideInSystemServerMode)
        {
            var parameters = new ServerSelectionControlParameters(
                selectedServerId,
                isDisplayingText,
                hasPermission,
                hideInSystemServerMode);

            // The provider is a delegate resolved from the service locator. It is invoked with the
            // packed parameters to create the view model.
            DialogServerSelectionViewModelProvider createServerSelectionViewModel =
                ServiceLocator.Get<DialogServerSelectionViewModelProvider>();
            return createServerSelectionViewModel(parameters);
        }
    }
}
