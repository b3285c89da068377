/*
 * A WPF command that resets the editable server and web-service settings to the defaults from a
 * shared default-values source. It does this by passing freshly built settings objects to a
 * caller-supplied callback. Whether it is enabled depends entirely on the caller's predicate.
 * CanExecuteChanged is routed to CommandManager.RequerySuggested, so WPF re-queries the command on
 * its own schedule. When the configuration does not support the developer API, the web-service
 * part passed to the callback is null.
 */
namespace Admin.UI.Commands
{
    using System;
    using System.Windows.Input;

    using Admin.Data;

    using Telvonex.Core.Contracts;
    using Telvonex.Net;

    using CA.Core.ApplicationSettings;

    public class DefaultValuesCommand : ICommand
    {
        /// <summary>
        /// Resolved once, when the type initializes, and shared by every instance of the command.
        /// </summary>
        private static readonly IServerDefaultValues ServerDefaultValues = SettingsService.Get<IServerDefaultValues>();

        private readonly Func<bool> canExecute;
        private readonly Action<ServerSettings, WebServiceSettings> setValues;
        private readonly IAdminConfiguration adminConfiguration;

        public DefaultValuesCommand(
            Func<bool> canExecute,
            Action<ServerSettings, WebServiceSettings> setValues,
            IAdminConfiguration adminConfiguration)
        {
            // Only the two delegates are required here; adminConfiguration is first read when
            // Execute builds the web-service defaults.
            Parameter.RequiresNotNull(canExecute);
            Parameter.RequiresNotNull(setValues);

            this.canExecute = canExecute;
            this.setValues = setValues;
            this.adminConfiguration = adminConfiguration;
        }

        /// <summary>
        /// The command never raises the event itself; subscribers are notified only when WPF
        /// suggests a requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        private static ServerSettings DefaultServerSettings
        {
            get
            {
                // A new object is built on every read, so changes the receiver makes to it cannot
                // alter defaults handed out later.
                var result = new ServerSettings
                {
                    BackupCount = ServerDefaultValues.DefaultBackupCount,
                    BackupDir = ServerDefaultValues.DefaultDatabaseBackupDir,
                    Proxy = ServerDefaultValues.DefaultProxyHost,
                    ProxyBypass = ServerDefaultValues.DefaultProxyBypass,
                    ProxyExceptions = ServerDefaultValues.DefaultProxyExceptions,
                    ProxyPort = ServerDefaultValues.DefaultProxyPort,
                    ProxyType = (ProxyType)ServerDefaultValues.DefaultProxyType,
                    ServerFriendlyName = ServerDefaultValues.DefaultFriendlyName,
                    ServerPort = ServerDefaultValues.DefaultRemotingBasePort
                };
                return result;
            }
        }

        private WebServiceSettings DefaultWebServerSettings
        {
            get
            {
                // The callback must accept a null WebServiceSettings, because this branch returns
                // null instead of an object with default values.
                if (!adminConfiguration.IsSupportingDeveloperApi)
                {
                    return null;
                }

                var result = new WebServiceSettings
                {
                    UseMetadataExchange = ServerDefaultValues.DefaultUseMetadataExchange,
                    UseSsl = ServerDefaultValues.DefaultUseSsl,
                    UseWebServices = ServerDefaultValues.DefaultUseWebServices,
                    WebServicePort = ServerDefaultValues.DefaultWebServicePort
                };

                return result;
            }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute();
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored, and both default properties are evaluated anew on
            // each execution.
            setValues(DefaultServerSettings, DefaultWebServerSettings);
        }
    }
}
