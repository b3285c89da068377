/*
 * Shows error dialogs over the application's main window, titled with the configured application
 * title. Each specific error builds its text from a resource, most of them filling in names
 * derived from the product UI name, and then goes through TryShowErrorDialogToUser. Its boolean
 * tells the caller whether the dialog could be shown and was acknowledged with OK.
 */
namespace ServiceControl.UI.ErrorMessageBox
{
    using System.Collections.Generic;
    using System.Windows;
    using ServiceControl.Data;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.ApplicationSettings;
    using CA.Core.Properties;
    using ServiceControl.Properties;
    using ServiceControl.Components.StatusReceiving;
    using WindowsClientApi.Common;
    using CA.Core.ServiceControlCommunication.Messages;

    [SingleInstance]
    public class ErrorMessageService : IErrorMessageService
    {
        private readonly IServiceControlConfiguration serviceControlConfiguration;
        private readonly IProductInformation productInformation;

        public ErrorMessageService(IServiceControlConfiguration serviceControlConfiguration, IProductInformation productInformation)
        {
            this.serviceControlConfiguration = serviceControlConfiguration;
            this.productInformation = productInformation;
        }

        public bool TryShowErrorDialogToUser(string text)
        {
            // Without a main window nothing is shown and false is returned; otherwise the window
            // is activated first, so the box appears over it.
            var window = Application.Current.MainWindow;
            if (window != null)
            {
                window.Activate();
                var result = MessageBox.Show(window, text, serviceControlConfiguration.ApplicationTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return result == MessageBoxResult.OK;
            }
            return false;
        }

        public bool TryShowAcsMissingFilesFatalError()
        {
            var serverName = GetServerProductUIName();
            var text = Resources.ACS_MissingFiles_FaultedState.FormatUI(serverName);
            return TryShowErrorDialogToUser(text);
        }

        public bool TryShowIncomingPortsBlocked(IReadOnlyCollection<int> ports)
        {
            var serverName = GetServerProductUIName();
            var serviceControlName = GetServiceControlProductUIName();
            // The ports are joined as e.g. "8080, 8081" before being inserted into the message.
            var portsAsText = string.Join(", ", ports);
            var text = Resources.ServerStatusEvent_IncomingPortsBlocked.FormatUI(serverName, portsAsText, serviceControlName);
            return TryShowErrorDialogToUser(text);
        }
        public bool TryShowDatabaseFailedInitialization()
        {
            var serverName = GetServerProductUIName();
            var message = Resources.Unsupported_OnDisk_File.FormatUI(serverName);
            return TryShowErrorDialogToUser(message);
        }

        public bool TryShowDatabaseUpgradeUnsupported(UpgradeStatus status)
        {
            string message;

            // The branches are checked in order, so the IsEntityFramework flags win over any
            // version test; they are compared with == true, so a null flag counts as false.
            if (status.IsEntityFramework == true && status.IsMigrationDowngrade == true)
            {
                message = Resources.UpgradeUnsupported_Downgrade_Message;
            }
            else if (status.IsEntityFramework == true)
            {
                message = Resources.UpgradeUnsupported_NoPath_Message;
            }
            else if (status.DatabaseName == DatabaseName.RavenDB && status.FromVersion < 168)
            {
                message = Resources.UpgradeUnsupported_OldOrigin_Message.FormatUI(productInformation.ProductUIName);
            }
            else if (status.FromVersion > status.TargetVersion)
            {
                message = Resources.UpgradeUnsupported_Downgrade_Message;
            }
            else
            {
                message = Resources.UpgradeUnsupported_NoPath_Message;
            }

            return TryShowErrorDialogToUser(message);
        }

        private string GetServerProductUIName()
        {
            // The suffix is appended directly to the product UI name; the Service Control variant
            // below works the same way.
            return productInformation.ProductUIName + " Server";
        }

        private string GetServiceControlProductUIName()
        {
            return productInformation.ProductUIName + " Service Control";
        }
    }
}
