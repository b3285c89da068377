/*
 * Decides, after a log-on, which license prompts the user sees and whether the client's main
 * window should open, based on the server's license mode, demo status and grace flags.
 * ShowLicenseWindowAsync works through the mode and shows message boxes or license dialogs. In the
 * no-mode and expired-demo cases, a user who may manage the system is given a license selection
 * dialog, and the mode chosen there is written back into the passed LicenseStatusDO.
 * ShouldContinue reads that same object to decide whether to continue, and shows an about dialog
 * as a nag screen for an active demo. Both admin checks go through CanManageSystemAsync, which
 * refreshes the server's user permission cache first if it has not been flushed.
 */
namespace Client.Configuration.Server.License.Private
{
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;
    using System.Windows;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.DependencyInjection;
    using Telvonex.Core.Logging;
    using Telvonex.UI.Controls.Progress;
    using Telvonex.UI.Mvvm;
    using Client.Application.ApplicationWindow;
    using Client.Application.LogOn;
    using Client.Common.Cache;
    using Client.Configuration.Server.License.Data;
    using Client.Configuration.Server.License.UI;
    using Client.Configuration.Server.UserPermission;
    using Client.Properties;
    using WindowsClientApi.Video.Licensing;

    /// <summary>
    /// Holds only injected services and keeps no per-call state; every decision comes from the
    /// LicenseStatusDO passed in, which ShowLicenseWindowAsync changes in place.
    /// </summary>
    [SingleInstance]
    public class LicenseStartCheck : ILicenseStartCheck
    {
        private readonly IProgressService progressService;
        private readonly IViewService viewService;
        private readonly IAcsMainWindowViewModel acsMainWindowViewModel;
        /// <summary>
        /// Factory that builds the about dialog view model from its parameters; used only by
        /// ShouldContinue to show the demo nag screen.
        /// </summary>
        private readonly Func<AboutDialogViewModelParameters, IAboutDialogViewModel> aboutDialogViewModelProvider;

        public LicenseStartCheck(
            IProgressService progressService,
            IViewService viewService,
            IAcsMainWindowViewModel acsMainWindowViewModel,
            Func<AboutDialogViewModelParameters, IAboutDialogViewModel> aboutViewModelProvider)
        {
            this.progressService = progressService;
            this.viewService = viewService;
            this.acsMainWindowViewModel = acsMainWindowViewModel;
            this.aboutDialogViewModelProvider = aboutViewModelProvider;
        }

        /// <summary>
        /// Sets promptUser only in the None and Demo branches, from the permission checks; the
        /// Registered branch handles its own dialogs and always yields false. When promptUser is
        /// true, the selection dialog may replace licenseStatus.LicenseMode, so a later
        /// ShouldContinue call on the same object sees the newly chosen mode.
        /// </summary>
        public async Task ShowLicenseWindowAsync(IViewModelBase owner, LogOnResult logOnResult, LicenseStatusDO licenseStatus)
        {
            bool promptUser = false;
            string serverName = logOnResult.Name;
            var serverId = logOnResult.ServerId;

            switch (licenseStatus.LicenseMode)
            {
                case LicenseModeDto.None:
                    promptUser = await this.LicenseModeIsNotSelectedAsync(owner, serverId, serverName);
                    // Clears the all-licenses-expired flag so that, if the selection dialog
                    // switches the mode to Registered, ShouldContinue does not block on an old
                    // grace value.
                    licenseStatus.LicenseMode = LicenseModeDto.None;
                    licenseStatus.GraceModeExpiredForAllLicenses = false;
                    break;

                case LicenseModeDto.One:
                    licenseStatus.LicenseMode = LicenseModeDto.One;
                    break;

                case LicenseModeDto.Demo:
                    // True only for a demo that is no longer active and a user who can manage the
                    // system; an active demo never reaches the selection dialog here.
                    promptUser = await this.LicenseModeIsDemoAsync(owner, serverId, serverName, licenseStatus);
                    licenseStatus.LicenseMode = LicenseModeDto.Demo;
                    break;

                case LicenseModeDto.Registered:
                    // Shows the grace-mode prompts and possibly the license list dialog itself,
                    // then returns false.
                    promptUser = await this.LicenseModeIsLicensedAsync(owner, serverId, serverName, licenseStatus);
                    licenseStatus.LicenseMode = LicenseModeDto.Registered;
                    break;

                default:
                    Asserter.Fail("Unexpected license mode: {0}", licenseStatus.LicenseMode);
                    break;
            }

            // Example: mode None, user can manage the system, so promptUser is true and the
            // selection dialog opens; mode None without permission shows the no-privilege message
            // and nothing more.
            if (promptUser)
            {
                this.ShowLicenseWindowInternal(owner, licenseStatus, serverId, serverName);
            }
        }

        /// <summary>
        /// Pure decision apart from logging and the demo nag dialog: None returns false, One
        /// returns true, Demo returns true only while DemoStatus is Active, and Registered returns
        /// false only when grace has expired for every license. An unknown mode fails the assertion
        /// and falls through as false.
        /// </summary>
        public bool ShouldContinue(LogOnResult logOnResult, LicenseStatusDO licenseStatus)
        {
            bool shouldShowWindow = false;
            switch (licenseStatus.LicenseMode)
            {
                case LicenseModeDto.None:
                    Log.Info("License mode is not selected -> Do not display main window");
                    shouldShowWindow = false;
                    break;

                case LicenseModeDto.One:
                    Log.Info("License mode is One -> Display main window");
                    shouldShowWindow = true;
                    break;

                case LicenseModeDto.Demo:
                    if (licenseStatus.DemoStatus == DemoStatusDto.Active)
                    {
                        Log.Info("License mode is demo -> Display main window after nag screen");
                        shouldShowWindow = true;
                    }
                    else
                    {
                        Log.Info("License mode is expired demo -> Do not display main window");
                        shouldShowWindow = false;
                    }

                    if (shouldShowWindow)
                    {
                        // The nag dialog is owned by the main window view model rather than a
                        // caller-supplied owner, and it is shown before true is returned.
                        AboutDialogViewModelParameters parameters = new AboutDialogViewModelParameters(
                            DtoDOConverter.ConvertToDto(licenseStatus),
                            false,
                            logOnResult.Name,
                            true);

                        var diaologModel = this.aboutDialogViewModelProvider(parameters);
                        this.viewService.ShowDialog<AboutDialog>(this.acsMainWindowViewModel, diaologModel);
                    }

                    break;

                case LicenseModeDto.Registered:
                    // Grace mode for only some licenses still lets the user in; only the flag for
                    // all licenses blocks.
                    shouldShowWindow = !licenseStatus.GraceModeExpiredForAllLicenses;
                    if (shouldShowWindow)
                    {
                        Log.Info("License mode is licensed -> Display main window");
                    }
                    else
                    {
                        Log.Info("License mode is licensed but grace has expired for all licenses -> Do not display main window");
                    }

                    break;

                default:
                    Asserter.Fail("Unknown license mode {0}", licenseStatus.LicenseMode);
                    break;
            }

            return shouldShowWindow;
        }

        /// <summary>
        /// Gives the dialog a fresh LicenseStatusDO instead of the caller's object, then copies
        /// back only LicenseMode; other fields such as DemoStatus and the grace flags keep their
        /// earlier values.
        /// </summary>
        private void ShowLicenseWindowInternal(IViewModelBase owner, LicenseStatusDO licenseStatus, ServerId serverId, string serverName)
        {
            Log.Info("Display license selection dialog");
            var licenseSelectionDialog = new LicenseSelectionDialog(serverId)
            {
                ServerName = serverName,
                LicenseStatus = new LicenseStatusDO()
            };

            this.viewService.ShowNonMvvmDialog(owner, licenseSelectionDialog);
            licenseStatus.LicenseMode = licenseSelectionDialog.LicenseStatus.LicenseMode;
        }

        /// <summary>
        /// Returns false for ServerId.Empty without touching the cache. Otherwise it uses the
        /// permission cache for that server and refreshes it first if needed, so the
        /// CanManageSystem flag it reads reflects the server rather than an unfilled cache.
        /// </summary>
        private async Task<bool> CanManageSystemAsync(IViewModelBase owner, ServerId serverId)
        {
            bool canManageSystem;
            var cacheService = ServiceLocator.Get<ICacheService>();
            if (serverId != ServerId.Empty)
            {
                IUserPermissionCache userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);
                // The flush runs inside a progress view with the license title and status message;
                // any Exception raised by FlushNowAsync is reported with the license-status-failed
                // text, and the cancellation token from the progress view is passed through to the
                // flush.
                if (!userPermissionCache.HasBeenFlushed)
                {
                    await this.progressService.ShowProgressAsync(
                        owner,
                        delegate (IProgressViewModel model, System.Threading.CancellationToken ct)
                        {
                            model.Title = Resources.License_Title;
                            model.Message = Resources.License_LicenseStatus;
                            model.AddErrorMessage<Exception>(Resources.License_LicenseStatusFailed);
                            return userPermissionCache.FlushNowAsync(ct);
                        });
                }

                // Read after the flush attempt, whatever its outcome, from the cache's Permissions
                // object.
                canManageSystem = userPermissionCache.Permissions.CanManageSystem;
            }
            else
            {
                canManageSystem = false;
            }

            return canManageSystem;
        }

        /// <summary>
        /// A user who may manage the system gets true and goes on to choose a mode; any other user
        /// only sees the no-privilege notice and gets false.
        /// </summary>
        private async Task<bool> LicenseModeIsNotSelectedAsync(IViewModelBase owner, ServerId serverId, string serverName)
        {
            bool userPermission = await this.CanManageSystemAsync(owner, serverId);
            if (!userPermission)
            {
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into real characters before display.
                this.viewService.ShowMessageBox(
                    owner,
                    Regex.Unescape(Resources.License_NoPrivilege),
                    GetMessageBoxCaption(serverName),
                    MessageBoxButton.OK,
                    MessageBoxImage.Asterisk);
            }

            return userPermission;
        }

        private async Task<bool> LicenseModeIsDemoAsync(IViewModelBase owner, ServerId serverId, string serverName, LicenseStatusDO licenseStatus)
        {
            bool userPermission;

            // Only a demo that is not Active needs action; an active demo is handled later by the
            // nag screen in ShouldContinue.
            if (licenseStatus.DemoStatus != DemoStatusDto.Active)
            {
                userPermission = await this.CanManageSystemAsync(owner, serverId);
                if (!userPermission)
                {
                    this.viewService.ShowMessageBox(owner, Resources.License_DemoExpired, GetMessageBoxCaption(serverName), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else
            {
                userPermission = false;
            }

            return userPermission;
        }

        /// <summary>
        /// Without licenses in grace mode, nothing is shown. With them, the message depends on
        /// whether grace has expired for all licenses and on the user's manage-system permission.
        /// Admins get a Yes/No prompt, and answering Yes opens the license list; other users get an
        /// OK notice. The method always returns false.
        /// </summary>
        private async Task<bool> LicenseModeIsLicensedAsync(IViewModelBase owner, ServerId serverId, string serverName, LicenseStatusDO licenseStatus)
        {
            if (licenseStatus.HasLicensesInGraceMode)
            {
                if (licenseStatus.GraceModeExpiredForAllLicenses)
                {
                    bool userPermission = await this.CanManageSystemAsync(owner, serverId);
                    if (userPermission)
                    {
                        MessageBoxResult result = this.viewService.ShowMessageBox(
                            owner,
                            Regex.Unescape(Resources.License_GraceAllExpired),
                            GetMessageBoxCaption(serverName),
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Asterisk);

                        // Any answer other than Yes just closes the prompt; ShouldContinue will
                        // still block when grace has expired for all licenses.
                        if (result == MessageBoxResult.Yes)
                        {
                            this.ShowLicenseDialog(owner, serverId, serverName, licenseStatus);
                        }
                    }
                    else
                    {
                        this.viewService.ShowMessageBox(
                            owner,
                            Regex.Unescape(Resources.License_GraceHasExpired),
                            GetMessageBoxCaption(serverName),
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);
                    }
                }
                else
                {
                    bool userPermission = await this.CanManageSystemAsync(owner, serverId);
                    if (userPermission)
                    {
                        MessageBoxResult result = this.viewService.ShowMessageBox(
                            owner,
                            Regex.Unescape(Resources.License_LicensesInGraceMode),
                            GetMessageBoxCaption(serverName),
                            MessageBoxButton.YesNo,
                            MessageBoxImage.Asterisk);

                        if (result == MessageBoxResult.Yes)
                        {
                            this.ShowLicenseDialog(owner, serverId, serverName, licenseStatus);
                        }
                    }
                    else
                    {
                        this.viewService.ShowMessageBox(
                            owner,
                            Regex.Unescape(Resources.License_GraceExpiresSoon),
                            GetMessageBoxCaption(serverName),
                            MessageBoxButton.OK,
                            MessageBoxImage.Asterisk);
                    }
                }
            }

            // The selection dialog is never requested in registered mode, even after the license
            // list dialog closes.
            return false;
        }

        private void ShowLicenseDialog(IViewModelBase owner, ServerId serverId, string serverName, LicenseStatusDO licenseStatus)
        {
            // Unlike the selection dialog, this one receives the caller's own LicenseStatusDO, and
            // its info message area is hidden.
            var licenseDialog = new ListLicensesDialog(serverId)
            {
                ServerName = serverName,
                ShowInfoMessage = System.Windows.Visibility.Collapsed,
                LicenseStatus = licenseStatus
            };

            Log.Info("Display license dialog");
            this.viewService.ShowNonMvvmDialog(owner, licenseDialog);
        }

        /// <summary>
        /// Inserts the server name into the registration dialog title resource using the current
        /// culture, so every license message box names the server it concerns.
        /// </summary>
        private static string GetMessageBoxCaption(string serverName)
        {
            return string.Format(CultureInfo.CurrentCulture, Resources.LicenseRegistrationDialog_Title, serverName);
        }
    }
}
