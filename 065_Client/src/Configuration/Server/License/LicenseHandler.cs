/*
 * Shows the license dialog for a server, and turns the result of a grace-to-licensed conversion
 * into a message box and a log entry. DisplayLicenseDialog reads the server's cached license
 * status and user permissions. It opens a selection dialog or a license list depending on the
 * license mode, or reports missing privilege. IsConversionSuccessfulAsync calls the license
 * manager and reports each outcome through MessageBoxLicenseRegistration, the shared helper that
 * shows every message under the registration title.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows;
using Telvonex.ClientCommunication.Prism;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.UI.Controls.ServerSelection;
using Client.Configuration.Server.License.Data;
using Client.Configuration.Server.License.UI;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using WindowsClientApi.Video.Licensing;

namespace Client.Configuration.Server.License
{
    public static class LicenseHandler
    {
        /// <summary>
        ///     Display suitable license dialog according to license mode
        /// </summary>
        public static void DisplayLicenseDialog(Window owner, ServerId serverId)
        {
            // Both services come from the ServiceLocator, and the caches below are fetched per
            // serverId, so every value here belongs to the one server passed in.
            var cacheService = ServiceLocator.Get<ICacheService>();
            var serverInformationService = ServiceLocator.Get<IServerInformationService>();

            var licenseStateCache = cacheService.GetCache<IAcsUserPermissionCache>(serverId).LicenseStatus;
            // The cached license status is converted to a domain object, which the selection
            // dialog receives whole and which supplies the mode for the switch.
            var licenseStatus = DtoDOConverter.ConvertToDO(licenseStateCache);

            var userPermissionCache = cacheService.GetCache<IUserPermissionCache>(serverId);


            // Only users with the manage-system permission see any license dialog; everyone else
            // gets the no-privilege message instead.
            if (userPermissionCache.Permissions.CanManageSystem)
            {
                switch (licenseStatus.LicenseMode)
                {
                    // An undefined mode falls through to the grace case, so both open the
                    // selection dialog.
                    case LicenseModeDto.Undefined:
                    case LicenseModeDto.Grace:
                        {
                            var dialog = new LicenseSelectionDialog(serverId)
                            {
                                Owner = owner,
                                ServerName = 
                                    serverInformationService.TryGetServerInformation(serverId).Name,
                                LicenseStatus = licenseStatus,
                            };
                            dialog.ShowDialog();

                            break;
                        }
                    case LicenseModeDto.Licensed:
                        {
                            // The trailing predicate limits server selection to entries where the
                            // user can manage the system; the resulting view model's
                            // ControlVisibility decides whether the list dialog shows its info
                            // message.
                            var parameters = new ServerSelectionControlParameters(serverId, true,
                                permission => permission.CanManageSystem);

                            var dialogViewModelProvider = ServiceLocator.Get<DialogServerSelectionViewModelProvider>();
                            var dialogViewModel = dialogViewModelProvider(parameters);

                            var dialog = new ListLicensesDialog(serverId)
                            {
                                Owner = owner,
                                ServerName = serverInformationService.TryGetServerInformation(serverId).Name,
                                ShowInfoMessage = dialogViewModel.ControlVisibility
                            };

                            dialog.ShowDialog();

                            break;
                        }
                    default:
                        {
                            // Any mode other than Undefined, Grace or Licensed fails this
                            // assertion and shows no dialog.
                            Asserter.Requires(false, "DisplayLicenseDialog - Unexpected case was reached");
                            break;
                        }
                }
            }
            else
            {
                // Regex.Unescape turns escape sequences stored in the resource text, such as \n,
                // into real characters before display.
                MessageBoxLicenseRegistration(owner, Regex.Unescape(Resources.License_NoPrivilege));
            }
        }

        internal static void MessageBoxLicenseRegistration(Window owner, string message)
        {
            // DisplayLicenseDialog passes its owner here unchecked, so a null owner only throws on
            // the no-privilege path or from the conversion method.
            if (owner == null)
            {
                throw new ArgumentNullException(nameof(owner));
            }

            var viewService = ServiceLocator.Get<IViewService>();

            viewService.ShowMessageBox(
                owner,
                message,
                Resources.License_RegistrationTitle,
                MessageBoxButton.OK,
                MessageBoxImage.Asterisk);
        }

        /// <summary>
        ///     True if license conversion was succesful, false if failed
        /// </summary>
        internal static async System.Threading.Tasks.Task<bool> IsConversionSuccessfulAsync(Window owner, ServerId serverId,
            KeyLicenseDO license)
        {
            // Both arguments are checked before the license manager is called, so a null license
            // or owner fails before any conversion is attempted.
            Parameter.RequiresNotNull(license);
            Parameter.RequiresNotNull(owner);

            // The flag stays false unless the outcome is Success, so canceled, failed and
            // unexpected results all return false.
            var isConversionSuccesful = false;

            var licenseManager = ServiceLocator.Get<ILicenseManagement>();
            var licenseResult = await licenseManager.ConvertGraceToLicensedAsync(owner, serverId, license.LicenseKey, license.AccessCode);

            // Each failure message puts the shared convert-failed header on the first line and the
            // specific reason on the next.
            var invalidCodeMessage = Resources.License_ConvertFailed + Environment.NewLine + Resources.License_ConvertInvalidLicenseCodeError;
            var unkownErrorMessage = Resources.License_ConvertFailed + Environment.NewLine + Resources.License_ConvertUnknownError;
            var addUserPrivileges = Resources.License_ConvertFailed + Environment.NewLine + Resources.License_AddUserPrivilegesError;

            switch (licenseResult)
            {
                case KeyLicenseOperationOutcomeDto.Success:
                    {
                        MessageBoxLicenseRegistration(owner, Resources.License_ConvertSuccess);
                        isConversionSuccesful = true;
                        Log.Info("License successfully converted from grace to licensed");
                        break;
                    }
                case KeyLicenseOperationOutcomeDto.InvalidLicenseError:
                    {
                        MessageBoxLicenseRegistration(owner, invalidCodeMessage);
                        Log.Warn(@"Failed to convert license from grace to licensed (InvalidLicenseError)");
                        break;
                    }
                case KeyLicenseOperationOutcomeDto.UnknownError:
                    {
                        MessageBoxLicenseRegistration(owner, unkownErrorMessage);
                        Log.Warn(@"Failed to convert license from grace to licensed (UnknownError)");
                        break;
                    }
                case KeyLicenseOperationOutcomeDto.UserPrivilegesError:
                    {
                        MessageBoxLicenseRegistration(owner, addUserPrivileges);
                        Log.Warn(@"Failed to convert license from grace to licensed (UserPrivilegesError)");
                        break;
                    }
                // A canceled conversion shows no message and logs nothing.
                case KeyLicenseOperationOutcomeDto.Canceled:
                    {
                        break;
                    }
                default:
                    {
                        // An unrecognised outcome is only logged as an error; the user sees no
                        // message box.
                        Log.Error(@"GetGraceToLicensedResult - Unexpected case was reached ");
                        break;
                    }
            }


            return isConversionSuccesful;
        }
    }
}
