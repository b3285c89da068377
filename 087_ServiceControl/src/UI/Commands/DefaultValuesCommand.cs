/*
 * Gives a settings form a command that resets it to server defaults. On execution it builds a new
 * Data.ServerSettings from the IServerDefaultValues resolved from SettingsService and passes it to
 * the caller's setValues callback. Whether the command is enabled is left to the caller's
 * canExecute predicate, which WPF re-queries through CommandManager.RequerySuggested.
 * Reverse-proxy ports and the firewall flag are filled in only when the product type is not Acm;
 * otherwise they keep whatever ServerSettings starts with.
 */
using System;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using CA.Core.ApplicationSettings;

namespace ServiceControl.UI.Commands
{
    public class DefaultValuesCommand : ICommand
    {
        private readonly Func<bool> canExecute;
        private readonly Action<Data.ServerSettings> setValues;

        /// <summary>
        /// Static and readonly, so it is resolved once, when the type is first used, and all
        /// instances share it.
        /// </summary>
        private static readonly IServerDefaultValues ServerDefaultValues = SettingsService.Get<IServerDefaultValues>();

        public DefaultValuesCommand(Func<bool> canExecute, Action<Data.ServerSettings> setValues)
        {
            // Both delegates are called later without null checks, so they are guarded here.
            Parameter.RequiresNotNull(canExecute);
            Parameter.RequiresNotNull(setValues);

            this.canExecute = canExecute;
            this.setValues = setValues;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute.Invoke();
        }

        public void Execute(object parameter)
        {
            // The command parameter is ignored.
            setValues.Invoke(DefaultServerSettings);
        }

        private static Data.ServerSettings DefaultServerSettings
        {
            get
            {
                // The getter builds a new object on every read, so the callback may keep or change
                // it without affecting later resets. The product type is looked up again on each
                // read, unlike ServerDefaultValues.
                var settings = new Data.ServerSettings
                {
                    BackupCount = ServerDefaultValues.DefaultBackupCount,
                    BackupDir = ServerDefaultValues.DefaultDatabaseBackupDir,
                    ServerFriendlyName = ServerDefaultValues.DefaultFriendlyName,
                    ServerPort = ServerDefaultValues.DefaultRemotingBasePort
                };

                // ACM's server has no reverse proxy and leaves the firewall alone (its defaults refuse both).
                if (SettingsService.Get<IProductInformation>().TelvonexProductType != CA.Core.TelvonexProductType.Acm)
                {
                    settings.ReverseProxyPort = ServerDefaultValues.DefaultReverseProxyPort;
                    settings.ReverseProxyPortInternal = ServerDefaultValues.DefaultReverseProxyPortInternal;
                    settings.IsFirewallConfigured = ServerDefaultValues.IsFirewallConfigured;
                }

                return settings;
            }
        }
    }
}
