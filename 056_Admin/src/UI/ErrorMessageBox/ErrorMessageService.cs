/*
 * Shows error message boxes to the user, owned by the application's main window and titled with
 * the configured application title. Each public method builds a localized message for one failure
 * case and passes it to TryShowErrorDialogToUser. Some messages are filled in with product names
 * built from the product information. Every method returns false when there is no main window to
 * own the box, and otherwise whether the box returned OK.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Admin.Components.StatusReceiving;
using Admin.Data;
using Admin.Properties;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.Properties;

namespace Admin.UI.ErrorMessageBox
{
    [SingleInstance]
    public class ErrorMessageService : IErrorMessageService
    {
        private readonly IAdminConfiguration adminConfiguration;
        private readonly IProductInformation productInformation;

        public ErrorMessageService(
            IAdminConfiguration adminConfiguration,
            IProductInformation productInformation)
        {
            this.adminConfiguration = adminConfiguration;
            this.productInformation = productInformation;
        }

        public bool TryShowErrorDialogToUser(string text)
        {
            var mainWindow = Application.Current.MainWindow;

            if (mainWindow != null)
            {
                // Activating the main window brings it to the foreground before the modal box it
                // owns is shown.
                mainWindow.Activate();

                var result = MessageBox.Show(
                    mainWindow,
                    text,
                    adminConfiguration.ApplicationTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                return result == MessageBoxResult.OK;
            }

            return false;
        }

        public bool TryShowAcsMissingFilesFatalError()
        {
            var serverProductName = GetServerProductName();

            var text = Resources.ACS_MissingFiles_FaultedState.FormatUI(serverProductName);

            return TryShowErrorDialogToUser(text);
        }

        public bool TryShowIncomingPortsBlocked(IReadOnlyCollection<int> ports)
        {
            var serverProductName = GetServerProductName();

            var serviceControlProductName = GetServiceControlProductName();

            // Ports are joined in collection order, so {80, 443} becomes "80, 443"; an empty
            // collection gives an empty string.
            var portsString = string.Join(", ", ports);

            var text = Resources.ServerStatusEvent_IncomingPortsBlocked.FormatUI(
                serverProductName,
                portsString,
                serviceControlProductName);

            return TryShowErrorDialogToUser(text);
        }

        public bool TryShowDatabaseFailedInitialization()
        {
            var serverProductName = GetServerProductName();

            var text = Resources.Unsupported_OnDisk_File.FormatUI(serverProductName);

            return TryShowErrorDialogToUser(text);
        }

        /// <summary>
        /// Picks one message by checks in a fixed order: an Entity Framework downgrade, then any
        /// other Entity Framework case, then an ACS.FDB database below version 168, then a plain
        /// version downgrade, and finally the no-path message.
        /// </summary>
        public bool TryShowDatabaseUpgradeUnsupported(UpgradeStatus status)
        {
            var isOldOriginDatabase = 
                status.DatabaseName.Equals("ACS.FDB", System.StringComparison.OrdinalIgnoreCase) &&
                status.CurrentDatabaseVersion < 168;

            var isEntityFrameworkDowngrade =
                status.IsEntityFramework &&
                status.IsMigrationDowngrade;

            // For example, a database at version 170 with target 165 counts as a downgrade, but
            // this only matters when none of the earlier checks matched.
            var isDowngradeOccurs =
                status.CurrentDatabaseVersion > status.UpgradeTargetVersion;

            string text;

            if (isEntityFrameworkDowngrade)
            {
                text = Resources.UpgradeUnsupported_Downgrade_Message;
            }
            else if (status.IsEntityFramework)
            {
                text = Resources.UpgradeUnsupported_NoPath_Message;
            }
            else if (isOldOriginDatabase)
            {
                // Only this message is formatted, with the bare product name; the other upgrade
                // messages are shown as stored.
                text = Resources.UpgradeUnsupported_OldOrigin_Message.FormatUI(productInformation.ProductName);
            }
            else if (isDowngradeOccurs)
            {
                text = Resources.UpgradeUnsupported_Downgrade_Message;
            }
            else
            {
                text = Resources.UpgradeUnsupported_NoPath_Message;
            }

            return TryShowErrorDialogToUser(text);
        }

        private string GetServerProductName()
        {
            // Both names append a fixed suffix to the product name, so "X" becomes "X Server" or
            // "X Service Control".
            return productInformation.ProductName + " Server";
        }

        private string GetServiceControlProductName()
        {
            return productInformation.ProductName + " Service Control";
        }
    }
}
